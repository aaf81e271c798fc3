/*
 * Describes a request address and how to treat it: whether GetRequestUrl adds a signature and
 * whether WebHelper must decrypt the reply. Instances cannot change after construction, and the
 * one-argument constructor sets neither signing nor encryption.
 */
using TorneFen.Phone.Security;

namespace TorneFen.Phone
{
    /// <summary>
    /// 请求地址：可签名，可标明回复已加密
    /// </summary>
    public class WebUrl
    {
        public static readonly WebUrl Empty = new WebUrl(string.Empty);

        public WebUrl(string url)
            : this(url, false, false)
        {
        }

        public WebUrl(string url, bool hasSign, bool isEncrypted)
        {
            BaseUrl = url;
            HasSign = hasSign;
            IsEncrypted = isEncrypted;
        }

        /// <summary>
        /// 完整地址（含查询）
        /// </summary>
        public string BaseUrl { get; private set; }

        /// <summary>
        /// 请求时签名
        /// </summary>
        public bool HasSign { get; private set; }

        /// <summary>
        /// 回复已加密，需 AsymmetricCrypto.Decrypt 解密验证
        /// </summary>
        public bool IsEncrypted { get; private set; }

        public bool IsEmpty()
        {
            // True for both null and empty addresses, such as WebUrl.Empty.
            return string.IsNullOrEmpty(BaseUrl);
        }

        /// <summary>
        /// 实际请求的地址，签名地址相同输入得到相同结果
        /// </summary>
        public string GetRequestUrl()
        {
            return HasSign ? AsymmetricCrypto.GetSignUrl(BaseUrl) : BaseUrl;
        }
    }
}
