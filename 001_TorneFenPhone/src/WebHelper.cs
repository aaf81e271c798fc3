/*
 * Fetches a URL on the thread pool and hands the outcome to at most one callback. A stream
 * callback, when set, gets the raw bytes and takes precedence. Otherwise the body is read as
 * UTF-8, decrypted when the URL is marked encrypted, and passed on as text. Network errors and
 * failed decryption both go to RequestFailedCallback with a message for the user.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using TorneFen.Phone.Security;

namespace TorneFen.Phone
{
    /// <summary>
    /// 异步 GET 请求；回调在后台线程执行
    /// </summary>
    public class WebHelper
    {
        public WebHelper(WebUrl url)
        {
            Url = url;
        }

        public WebHelper(string url)
            : this(new WebUrl(url))
        {
        }

        public WebUrl Url { get; set; }

        public Action<string> ResponseContentCallback { get; set; }

        public Action<Stream> ResponseStreamCallback { get; set; }

        public Action<WebError> RequestFailedCallback { get; set; }

        public void BeginRequest()
        {
            // Returns at once; the request and every callback run off the calling thread.
            Task.Run(Request);
        }

        private async Task Request()
        {
            // Url is read once, so a change made during the request cannot mix addresses between
            // the fetch and the error.
            var url = Url;
            byte[] body;
            try
            {
                // 每次新建 HttpClient，使用当前的默认代理
                using (var client = new HttpClient())
                {
                    body = await client.GetByteArrayAsync(url.GetRequestUrl());
                }
            }
            catch (Exception)
            {
                // Every failure lands here, including a non-success status, for which
                // GetByteArrayAsync throws.
                Fail(url, "网络连接失败，请稍后重试！");
                return;
            }

            if (ResponseStreamCallback != null)
            {
                ResponseStreamCallback(new MemoryStream(body));
                return;
            }
            var content = Encoding.UTF8.GetString(body);
            if (url.IsEncrypted)
            {
                // 校验不通过时 Decrypt 返回空
                content = AsymmetricCrypto.Decrypt(content);
                if (string.IsNullOrEmpty(content))
                {
                    Fail(url, "数据校验失败，请稍后重试！");
                    return;
                }
            }
            if (ResponseContentCallback != null)
            {
                ResponseContentCallback(content);
            }
        }

        private void Fail(WebUrl url, string message)
        {
            if (RequestFailedCallback != null)
            {
                RequestFailedCallback(new WebError(url == null ? null : url.BaseUrl) { PromptMessage = message });
            }
        }
    }
}
