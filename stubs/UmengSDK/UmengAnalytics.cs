// Stand-in for the Umeng analytics SDK: records page starts/ends, launches and errors in memory;
// update always answers "no update".
using System;
using System.Collections.Generic;

namespace UmengSDK
{
    public static class UmengAnalytics
    {
        public delegate void UpdateEventHandler(int statusCode, UpdateEventArgs e);

        public static event UpdateEventHandler UpdateEvent;

        /// <summary>Stand-in only: what was reported, e.g. "onPageStart More", for tests to read.</summary>
        public static readonly List<string> Records = new List<string>();

        private static void Record(string what, string value)
        {
            lock (Records)
                Records.Add(what + " " + value);
        }

        public static void onPageStart(string page) { Record("onPageStart", page); }
        public static void onPageEnd(string page) { Record("onPageEnd", page); }
        public static void onLaunching(string appKey) { Record("onLaunching", appKey); }
        public static void onLaunching(string appKey, string channel) { Record("onLaunching", appKey + " " + channel); }
        public static void onActivated(string appKey) { Record("onActivated", appKey); }
        public static void reportError(Exception error) { Record("reportError", error == null ? null : error.Message); }

        // Answers at once with status 0 and no newer version.
        public static void update(string appKey)
        {
            Record("update", appKey);
            var handler = UpdateEvent;
            if (handler != null)
                handler(0, new UpdateEventArgs { update = false });
        }
    }

    public class UpdateEventArgs : EventArgs
    {
        public bool update { get; set; }
        public bool Handled { get; set; }
        public string VersionName { get; set; }
        public string UpdateLog { get; set; }
        public string ProductID { get; set; }
    }
}
