/*
 * Holds stored Weibo credentials. HasToken needs both the access token and the refresh token to be
 * non-empty, and it ignores AccessTokenSecret.
 */
using System.Data.Linq.Mapping;

namespace TorneFen.Phone.Model
{
    public class WeiboToken
    {
        public string AccessToken { get; set; }

        public string RefleshToken { get; set; }

        public string AccessTokenSecret { get; set; }

        public bool HasToken()
        {
            return 
                !string.IsNullOrEmpty(AccessToken) &&
                !string.IsNullOrEmpty(RefleshToken);
        }
    }
}
