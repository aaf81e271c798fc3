/*
 * Describes a failed request. Url can be set only through the constructor and stays null with the
 * parameterless one.
 */
namespace TorneFen.Phone
{
    /// <summary>
    /// 请求错误
    /// </summary>
    public class WebError
    {
        public WebError() { }

        public WebError(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }

        /// <summary>
        /// 提示用户的信息
        /// </summary>
        public string PromptMessage { get; set; }
    }
}
