/*
 * Base for services that request one URL, convert the response text into a list and hand that list
 * to callbacks set by the caller. A subclass passes the URL and the cache choice to the
 * constructor, and its LoadData usually calls LoadDataFromWeb. On success, ConvertData runs and
 * RaiseUpdateAction delivers the list. On failure, the error callback fires and, when caching is
 * on, the saved list follows. Fresh first-page results are saved under the MD5 of the request URL,
 * and IsCacheData stops data read from that store from being written back.
 */
using System;
using System.Collections.Generic;
using TorneFen.Phone.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace TorneFen.Phone.DataService
{
    /// <summary>
    /// 数据服务
    /// </summary>
    public abstract class DataServiceBase<TEntity>
    {
        #region 属性字段
        protected DataServiceBase(WebUrl urlData)
            : this(urlData, false)
        {

        }
        protected DataServiceBase(WebUrl urlData, bool allowCache)
        {
            AllowCache = allowCache;
            CurrentRequest = new WebHelper(urlData);
        }

        protected bool AllowCache { get; set; }

        /// <summary>
        /// True after a non-empty cache read; set false again when a web response arrives.
        /// </summary>
        public bool IsCacheData { get; set; }

        /// <summary>
        /// Empty when no URL is set, which turns cache reads off.
        /// </summary>
        protected string GetCacheName()
        {
            if (CurrentRequest.Url.IsEmpty())
            {
                return string.Empty;
            }
            string url = CurrentRequest.Url.GetRequestUrl();
            return url.ToMd5();
        }

        protected bool TryGetLocalCache(out List<TEntity> cacheList)
        {
            string name = GetCacheName();
            if (string.IsNullOrEmpty(name))
            {
                cacheList = null;
                return false;
            }
            else
            {
                cacheList = AppData.GetList<TEntity>(name);
                IsCacheData = cacheList != null && cacheList.Count > 0;
                return IsCacheData;
            }
        }




        private void AddLocalFileCache(List<TEntity> result)
        {
            // Empty results and later pages are not stored, so the cache holds only the first
            // page; PageIndex 0 or 1 both count as first.
            if (result.IsEmpty() || PageIndex > 1) { return; }
            string name = GetCacheName();

            //保存本地
            AppData.AddList(name, result);
        }

        /// <summary>
        /// 绑定额外的信息
        /// </summary>
        public object ExtendData { get; set; }

        #endregion

        #region 加载数据
        public abstract void LoadData();

        /// <summary>
        /// 从网络中读取数据
        /// </summary>
        protected virtual void LoadDataFromWeb()
        {
            // Callbacks are assigned only while still null. A reused WebHelper keeps its first
            // pair, and a replaced WebHelper gets them on its next load.
            if (CurrentRequest.ResponseContentCallback == null)
                CurrentRequest.ResponseContentCallback = RequestEndCallback;
            if (CurrentRequest.RequestFailedCallback == null)
                CurrentRequest.RequestFailedCallback = RequestFailedCallback;
            CurrentRequest.BeginRequest();
        }

        /// <summary>
        /// The error is always reported first; a cached list, if any, then follows as an update.
        /// </summary>
        protected virtual void RequestFailedCallback(WebError error)
        {
            RaiseErrorAction(error);

            List<TEntity> cacheList;
            if (AllowCache && TryGetLocalCache(out cacheList))
            {
                RaiseUpdateAction(cacheList);
            }
        }
        protected virtual void RequestEndCallback(string responseContent)
        {
            // Reset before converting, so RaiseUpdateAction saves this fresh result.
            IsCacheData = false;
            try
            {
                List<TEntity> dataResult = ConvertData(responseContent);
                RaiseUpdateAction(dataResult);
            }
            catch (Newtonsoft.Json.JsonSerializationException jsonError)
            {
                DefaultResult result;
                // On a signed URL, a JSON mismatch may be a server reply shaped as DefaultResult;
                // its Message becomes the prompt. Otherwise a generic parse error is reported.
                if (CurrentRequest.Url.HasSign && JsonHelper.TryDeserialize(responseContent, out result))
                {
                    RaiseErrorAction(new WebError() { PromptMessage = result.Message });
                }
                else
                {
                    RaiseException(jsonError);
                }
            }
            catch (Exception exp)
            {
                RaiseException(exp);
            }
        }

        /// <summary>
        /// The exception itself is not passed on; the callback receives a fixed parse-error prompt.
        /// </summary>
        private void RaiseException(Exception exp)
        {
            WebError error = new WebError() { PromptMessage = "解析出错" };
            RaiseErrorAction(error);
        }

        public Action<List<TEntity>> UpdateDataAction { get; set; }

        public Action<List<TEntity>, Object> UpdateDataExtendAction { get; set; }

        /// <summary>
        /// Only one callback runs, and UpdateDataAction wins over UpdateDataExtendAction. With
        /// neither set, an error is raised but caching still happens. Any exception, including one
        /// thrown by a callback, becomes a data-binding error.
        /// </summary>
        protected void RaiseUpdateAction(List<TEntity> result)
        {
            try
            {
                if (UpdateDataAction != null)
                {
                    UpdateDataAction(result);
                }
                else if (UpdateDataExtendAction != null)
                {
                    UpdateDataExtendAction(result, ExtendData);
                }
                else
                {
                    RaiseErrorAction(new WebError() { PromptMessage = "没有关联更新事情" });
                }
                //如果非缓存数据，进行本地缓存
                if (AllowCache && !IsCacheData)
                {
                    AddLocalFileCache(result);
                }
            }
            catch (Exception)
            {
                RaiseErrorAction(new WebError() { PromptMessage = "数据绑定出错" });
            }
        }

        public Action<WebError> UpdateErrorAction { get; set; }
        /// <summary>
        /// Errors are dropped when no UpdateErrorAction is set.
        /// </summary>
        protected void RaiseErrorAction(WebError error)
        {
            if (UpdateErrorAction != null)
            {
                UpdateErrorAction(error);
            }
        }

        public abstract List<TEntity> ConvertData(string responseContent);

        #endregion




        #region 公共属性

        public WebHelper CurrentRequest { get; set; }

        public int PageIndex { get; set; }

        public int PageSize { get; set; }

        #endregion
    }
}
