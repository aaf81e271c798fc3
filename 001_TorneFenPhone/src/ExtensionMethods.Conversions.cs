/*
 * Conversion and formatting helpers, written as extension methods on object, strings, collections
 * and assemblies. The type checks return their argument cast to a phone list control or
 * GeneralViewModel, or null when it is something else. The text helpers build URL query pairs from
 * Fields values, split delimited strings, turn non-ASCII characters into numeric character
 * references and fill "<x:name/>" placeholders from an object's properties. The version helpers
 * read an assembly's version and fall back to parsing its full name. All members are static and
 * share no state.
 */
using TorneFen.Phone.Security;
using Microsoft.Phone.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace TorneFen.Phone
{
    /// <summary>
    /// 扩展方法
    /// </summary>
    public static partial class ExtensionMethods
    {

        /// <summary>
        /// 转为GeneralViewModel
        /// </summary>
        /// <param name="dataContext"></param>
        /// <returns></returns>
        public static GeneralViewModel AsViewModel(this object dataContext)
        {
            // Same result as the as operator: the instance when it is a GeneralViewModel or a
            // subclass, otherwise null, including for null input.
            if(dataContext is GeneralViewModel)
            {
                return dataContext as GeneralViewModel;
            }
            return null;
        }

        /// <summary>
        /// As LongListSelector
        /// </summary>
        /// <param name="listControls"></param>
        /// <returns></returns>
        public static LongListSelector AsLongListSelector(this object listControls)
        {
            if (listControls is LongListSelector)
            {
                return listControls as LongListSelector;
            }
            return null;
        }

        /// <summary>
        /// As MultiselectList
        /// </summary>
        /// <param name="listControls"></param>
        /// <returns></returns>
        public static MultiselectList AsMultiselectList(this object listControls)
        {
            if (listControls is MultiselectList)
            {
                return listControls as MultiselectList;
            }
            return null;
        }

     

        /// <summary>
        /// As ListBox
        /// </summary>
        /// <param name="listControls"></param>
        /// <returns></returns>
        public static ListBox AsListBox(this object listControls)
        {
            if (listControls is ListBox)
            {
                return listControls as ListBox;
            }
            return null;
        }


        /// <summary>
        /// 获取当前选中对象
        /// </summary>
        /// <param name="listControls"></param>
        /// <returns></returns>
        public static object GetCurrentSelectedItem(this object listControls)
        {
            // Only ListBox and LongListSelector are checked; any other control, or null, gives
            // null.
            if (listControls is ListBox)
            {
                return (listControls as ListBox).SelectedItem;
            }
            else if (listControls is LongListSelector)
            {
                return (listControls as LongListSelector).SelectedItem;
            }
            return null;
        }

        /// <summary>
        /// 合并
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="collection"></param>
        /// <param name="newlist"></param>
        /// <param name="clearList"></param>
        public static void AddRange<TEntity>(this ObservableCollection<TEntity> collection, List<TEntity> newlist, bool clearList = false)
        {
            if (collection == null)
            {
                collection = new ObservableCollection<TEntity>();
            }
            else if (clearList && collection.Count > 0)
            {
                collection.Clear();
            }

            if (newlist != null && newlist.Count > 0)
            {
                // Items are added one at a time, so an ObservableCollection raises one change
                // notification per item. A null or empty newlist adds nothing, though the clear
                // above may still have run.
                newlist.ForEach(item => collection.Add(item));
            }
        }

  

        /// <summary>
        /// 为空
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="collection"></param>
        /// <returns></returns>
        public static bool IsEmpty<TEntity>(this IList<TEntity> collection)
        {
            // Treats null the same as an empty list, so callers need no separate null check.
            return collection == null || collection.Count == 0;
        }

        /// <summary>
        /// 转为int
        /// </summary>
        /// <param name="inputValue"></param>
        /// <returns></returns>
        public static int AsInt(this object inputValue)
        {
            // Delegates to the overload below with 0 as the fallback, so null, blank or
            // non-numeric input gives 0.
            return inputValue.AsInt(0);
        }

        /// <summary>
        /// Get DictionaryValue
        /// </summary>
        /// <param name="list"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static string Get(this IDictionary<string, string> list, Fields fieldName)
        {
            string value = string.Empty;
            if (list != null)
            {
                // The key is the enum member's name exactly as written, so Fields.SerialID looks
                // up "SerialID". TryGetValue sets value to null when the key is absent, so a
                // missing key returns null, while a null dictionary returns an empty string.
                list.TryGetValue(fieldName.ToString(), out value);
            }
            return value;
        }

        /// <summary>
        /// 转为Int
        /// </summary>
        /// <param name="inputValue"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static int AsInt(this object inputValue, int defaultValue)
        {
            // Parses the trimmed ToString text. Anything int.TryParse rejects, such as "3.5" or a
            // number beyond int range, leaves defaultValue. Example: " 42 " gives 42, and "abc"
            // with default 7 gives 7.
            if (inputValue != null && !string.IsNullOrEmpty(inputValue.ToString()))
            {
                int value;
                if (int.TryParse(inputValue.ToString().Trim(), out value)) defaultValue = value;
            }
            return defaultValue;
        }

        /// <summary>
        /// 转为匿名对象
        /// </summary>
        /// <typeparam name="TAnonymousType"></typeparam>
        /// <param name="anonymousEntity"></param>
        /// <param name="anonymousObject"></param>
        /// <returns></returns>
        public static TAnonymousType ToAnonymousType<TAnonymousType>(this object anonymousEntity, TAnonymousType anonymousObject)
        {
            // The second argument is used only so the compiler can infer TAnonymousType from an
            // anonymous-object sample. The cast throws InvalidCastException when the runtime type
            // differs.
            return (TAnonymousType)anonymousEntity;
        }

        /// <summary>
        /// 转为Ascii编码
        /// </summary>
        /// <param name="inputContent"></param>
        /// <returns></returns>
        public static string ToExtendAsciiCode(this string inputContent)
        {
            if (string.IsNullOrEmpty(inputContent))
            {
                return string.Empty;
            }
            // Capacity starts at the input length; each replaced character adds several more, so
            // the builder may grow past it.
            var resultBuilder = new StringBuilder(inputContent.Length);
            var charArray = inputContent.ToCharArray();
            foreach (var chr in charArray)
            {
                var chrInt32 = Convert.ToInt32(chr);
                // Characters above 127 become decimal character references. Example: "é" (233)
                // becomes "&#233;". Each UTF-16 unit is handled alone, so a surrogate pair yields
                // two references.
                if (chrInt32 > 127)
                {
                    resultBuilder.AppendFormat("&#{0};", chrInt32);
                }
                else
                {
                    resultBuilder.Append(chr);
                }
            }
            return resultBuilder.ToString();
        }

        /// <summary>
        /// EQ连接
        /// </summary>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="field"></param>
        /// <param name="fieldValue"></param>
        /// <returns></returns>
        public static string EQ<TValue>(this Fields field, TValue fieldValue)
        {
            string eq = string.Empty;
            if (fieldValue != null)
            {
                // Only the value is URL-encoded; the key is the lower-cased enum name. Example:
                // Fields.SerialID.EQ(12) gives "serialid=12", and a null value gives "serialid="
                // with nothing after the equals sign.
                eq = HttpUtility.UrlEncode(fieldValue.ToString());
            }
            return field.ToString().ToLower() + "=" + eq;
        }

        /// <summary>
        /// 转为数组
        /// </summary>
        /// <param name="source"></param>
        /// <param name="split"></param>
        /// <returns></returns>
        public static string[] ToArrayString(this object source, char split)
        {
            if (source == null)
            {
                // Null yields an empty array rather than an array holding one null.
                return new string[] { };
            }
            return ToArrayString(source.ToString(), split);
        }

        /// <summary>
        /// 转为数组
        /// </summary>
        /// <param name="source"></param>
        /// <param name="split"></param>
        /// <returns></returns>
        public static string[] ToArrayString(this string source, char split)
        {
            // Without the separator the input comes back as a one-element array: "abc" with ','
            // gives {"abc"}, and a null or empty string gives one null or empty element. With the
            // separator, Split keeps empty pieces, so "a,,b" gives {"a", "", "b"}.
            string[] sources = new string[] { source };
            if (!string.IsNullOrEmpty(source) && source.Contains(split.ToString()))
            {
                sources = source.Split(split);
            }
            return sources;
        }

        /// <summary>
        /// 替换内容
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="templateContent"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static string ReplaceContent<T>(this string templateContent, T model)
        {
            var templateBuilder = new StringBuilder(templateContent);
            // model must not be null, since its runtime type decides which placeholders are
            // filled.
            var type = model.GetType();
            foreach (var property in type.GetProperties())
            {
                // Placeholders use the lower-cased property name, and StringBuilder.Replace
                // matches case-sensitively. A property Title therefore fills only "<x:title/>", at
                // every occurrence.
                var key = "<x:" + property.Name.ToLower() + "/>";
                var val = string.Empty;
                var obj = property.GetValue(model, null);
                if (obj != null)
                {
                    // DateTime values are converted to local time and written in the current
                    // culture's full date, short time pattern. A null property value erases its
                    // placeholder.
                    val = obj is DateTime ? ((DateTime)obj).ToLocalTime().ToString("f") : obj.ToString();
                }
                templateBuilder.Replace(key, val);
            }
            return templateBuilder.ToString();
        }

        #region Assembly

        /// <summary>
        /// 获取当前版本
        /// </summary>
        /// <param name="currentAssembly"></param>
        /// <returns></returns>
        public static Version GetCurrentVersion(this System.Reflection.Assembly currentAssembly)
        {
            if (currentAssembly == null)
            {
                return null;
            }
            Version version = null;
            try
            {
                // If GetName throws, the version is parsed out of FullName instead, and it stays
                // null when FullName is empty.
                version = currentAssembly.GetName().Version;
            }
            catch (Exception)
            {
                if (!string.IsNullOrEmpty(currentAssembly.FullName))
                {
                    version = GrabVersion(currentAssembly.FullName);
                }
            }
            return version;
        }

        /// <summary>
        /// 抓取
        /// </summary>
        /// <param name="assemblyFullName"></param>
        /// <returns></returns>
        public static Version GrabVersion(string assemblyFullName)
        {
            Version version = null;
            Match match = Regex.Match(assemblyFullName, @"Version=(?<ver>[^,]+)", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                try
                {
                    // Captured text that Version cannot parse, such as "1", leaves the result null
                    // because the exception is swallowed.
                    version = new Version(match.Groups["ver"].Value);
                }
                catch (Exception)
                {
                }
            }
            return version;
        }
        #endregion

    }
}
