/*
 * Downloads raw text from a URL and delivers it as a one-element list through the update action,
 * using its own response callback. With caching on, LoadData first tries a file named from the
 * URL's MD5 hash and skips the web request when that file has content. Downloads of seven or more
 * characters are then saved back as a NewsTemplate.
 */
using System.Collections.Generic;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;

namespace TorneFen.Phone.DataService
{
    /// <summary>
    /// 根据URL加载文件内容
    /// </summary>
    public class UrlContentService : DataServiceBase<string>
    {
        public UrlContentService(string url)
            : this(url, false)
        { }

        public UrlContentService(string url, bool isCache)
            : base(new WebUrl(url))
        {
            // Responses from this request are routed to ReceiveContent.
            CurrentRequest.ResponseContentCallback = ReceiveContent;

            if (!isCache)
                return;

            LocalCache = true;
            // Each URL maps to its 32-character hex MD5 plus ".html", so the same URL always uses
            // the same cache file.
            Filename = url.ToMd5() + ".html";
        }

        /// <summary>
        /// 是否保存在本地（非http请求）
        /// </summary>
        private bool LocalCache { get; set; }

        /// <summary>
        /// 缓存文件名（非http请求）
        /// </summary>
        public string Filename { get; set; }

        private void ReceiveContent(string responseContent)
        {
            // 内容为空
            if (string.IsNullOrEmpty(responseContent) || responseContent.Length < 7)
            {
                if (EmptyContent != null)
                {
                    EmptyContent();
                }
                else
                {
                    // 请求成功，但是无内容。
                    RaiseErrorAction(new WebError(CurrentRequest.Url.BaseUrl) { PromptMessage = "内容为空" });
                }

            }

            UpdateAction(responseContent);

            // Short or empty bodies are never cached, so a later LoadData goes back to the web.
            if (!LocalCache || string.IsNullOrEmpty(responseContent) || responseContent.Length < 7)
                return;

            var newsTemplate = new NewsTemplate()
                                   {
                                       SourceUrl = CurrentRequest.Url.BaseUrl,
                                       Content = responseContent
                                   };
            AppData.AddFile(Filename, newsTemplate);
        }

        private void UpdateAction(string content)
        {
            var list = new List<string>() { content };
            RaiseUpdateAction(list);
        }

        public override void LoadData()
        {
            if (LocalCache && HasCache())
                return;

            LoadDataFromWeb();
        }

        private bool HasCache()
        {
            // A missing or unreadable file and a file with empty Content both count as no cache.
            var cached = AppData.GetFile<NewsTemplate>(Filename);
            var content = cached != null ? cached.Content : string.Empty;
            if (string.IsNullOrEmpty(content))
                return false;

            // Cached text is delivered the same way as a fresh download.
            UpdateAction(content);
            return true;
        }

        /// <summary>
        /// Http请求返回一个空内容
        /// </summary>
        public System.Action EmptyContent
        {
            get;
            set;
        }

        public override List<string> ConvertData(string responseContent)
        {
            return null;
        }
    }
}
