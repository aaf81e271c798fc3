/*
 * Builds the feedback submission URL: the OS name is fixed, the product goes by its enum name, and
 * the optional fields are passed even when empty.
 */
using TorneFen.Phone.Model;

namespace TorneFen.Phone.Feed
{
    /// <summary>
    /// 其他
    /// </summary>
     public static class Other
    {
        public static WebUrl Feedback(Product proName ,string content,string title="",string phone="",string email="")
         {
             string queryArgu = Config.JoinUrlQuery("feedback2.ashx",
                 "osName".Set("WindowsPhone7"),
                 "proName".Set( proName.ToString()), 
                 "content".Set(content),
                 "title".Set(title),
                 "phone".Set(phone),
                 "email".Set(email));

             // The joined query is appended to a fixed base instead of going through
             // Config.GetWebApi.
             return new WebUrl("http://m.tornefen.com/g/ext/" + queryArgu);
         }
    }
}
