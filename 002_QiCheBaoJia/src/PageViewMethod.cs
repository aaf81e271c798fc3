/*
 * Extension methods that turn a PageView into its XAML path and into a relative navigation Uri,
 * optionally with a query string built from key/value pairs.
 */
using System;

namespace QiCheBaoJia
{
    public static class PageViewMethod
    {
        public static Uri AsUri(this PageView pageView)
        {
            return AsUri(pageView, new object[0]);
        }

        /// <summary>
        /// parameters are read as alternating keys and values; an empty or null array adds no query
        /// string.
        /// </summary>
        public static Uri AsUri(this PageView pageView, params object[] parameters)
        {
            string uriStr = AsPagePath(pageView);
            if (parameters != null && parameters.Length > 0)
            {
                uriStr += GetQueryParameter(parameters);
            }
            return new Uri(uriStr, UriKind.Relative);
        }

        private static string GetQueryParameter(object[] parameters)
        {
            System.Collections.Generic.List<string> parameterList = new System.Collections.Generic.List<string>();
            // Stepping by two while i < Length - 1 drops an unpaired last element, and a pair
            // whose key is not a Fields value is skipped.
            for (int i = 0; i < parameters.Length - 1; i += 2)
            {
                if (parameters[i] is TorneFen.Phone.Fields)
                {
                    string key = ((TorneFen.Phone.Fields)parameters[i]).ToString();
                    // "%", "&" and "=" in a value are escaped so they do not break the query string;
                    // the page reads the value unescaped.
                    string value = parameters[i + 1] == null ? string.Empty : parameters[i + 1].ToString().Replace("%", "%25").Replace("&", "%26").Replace("=", "%3D");
                    // Replacing "%" first keeps the "%" in "%26" and "%3D" from being escaped a
                    // second time; a value "a&b" under key k becomes "k=a%26b".
                    parameterList.Add(key + "=" + value);
                }
            }
            if (parameterList.Count == 0)
            {
                return string.Empty;
            }
            return "?" + string.Join("&", parameterList);
        }

        public static string AsPagePath(this PageView pageView)
        {
            // MainPage sits at the root and every other page sits under /View, named by its
            // ToString, so a page P gives "/View/P.xaml".
            return pageView == PageView.MainPage ? "/MainPage.xaml" : "/View/" + pageView.ToString() + ".xaml";
        }

    }
}
