using System;
using System.Collections.Generic;
using TorneFen.Phone.Model;
using Newtonsoft.Json;

namespace TorneFen.Phone
{
    /// <summary>
    ///  JSon数据序列， 反序列化 扩展方法类
    /// </summary>
    public class JsonHelper
    {
        /// <summary>
        /// Json内容反序列化父类型对象
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="jsonContent"></param>
        /// <returns></returns>
        public static TEntity Deserialize<TEntity>(string jsonContent)
        {
            // Exceptions from malformed JSON reach the caller; use TryDeserialize to swallow them.
            return JsonConvert.DeserializeObject<TEntity>(jsonContent);
        }
        /// <summary>
        /// Json内容反序列化泛型列表
        /// </summary>
        /// <typeparam name="TEntity">泛型参数</typeparam>
        /// <param name="jsonContent"></param>
        /// <returns></returns>
        public static List<TEntity> DeserializeList<TEntity>(string jsonContent)
        {
            return JsonConvert.DeserializeObject<List<TEntity>>(jsonContent);
        }
        /// <summary>
        /// 反序列化字典列表
        ///  <example>DeserializeDictionary&lt;double&gt;("{\"A\":1.1}")</example>
        /// </summary>
        /// <typeparam name="T">字典值类型</typeparam>
        /// <param name="jsonContent"></param>
        /// <returns></returns>
        public static Dictionary<string, T> DeserializeDictionary<T>(string jsonContent)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, T>>(jsonContent);
        }
        /// <summary>
        /// Json内容反序列化匿名类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonContent"></param>
        /// <param name="anonymousObject">与基类对象保持成员一致的匿名类型</param>
        /// <returns></returns>
        public static  T DeserializeAnonymous<T>(string jsonContent, T anonymousObject)
        {
            // The sample object only supplies the type; its values are not used as defaults.
            return JsonConvert.DeserializeAnonymousType(jsonContent, anonymousObject);
        }
        /// <summary>
        /// 尝试反序列化
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="jsonContent"></param>
        /// <returns></returns>
        public static bool TryDeserialize<TEntity>(string jsonContent, out TEntity entity)
        {
            // On any failure entity stays default, so callers must check the return value rather
            // than the out value.
            entity = default(TEntity);
            try
            {
                entity = Deserialize<TEntity>(jsonContent);
                // Valid JSON that deserializes to null, such as "null", counts as failure. For a
                // value type, default is not null, so any successful parse returns true.
                return entity != null;
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
