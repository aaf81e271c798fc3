/*
 * Sorts a list of entities into alphabetical index buckets. TabByName creates one TabInGroup for
 * each character of "#ABCDEFGHIJKLMNOPQRSTUVWXYZ", in that order and including empty ones. It then
 * places each entity in the bucket that matches its upper-cased key.
 */
using System;
using System.Collections.Generic;
namespace TorneFen.Phone.Model
{
    public class TabInGroup<TabEntity>:List<TabEntity>

    {
        public TabInGroup() { }

        public TabInGroup(string tabName, IEnumerable<TabEntity> entitys):base(entitys)
        {
            Key = tabName;
        }

        public TabInGroup(string tabName)
        {
            Key = tabName;
        }

        public string Key { get; set; }

        /// <summary>
        /// 是否存在车系
        /// </summary>
        public bool HasItems { get { return Count > 0; } }
    }

    public class TabByName<TabEntity> : List<TabInGroup<TabEntity>>
    {
        private const string Groups = "#ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        public List<TabEntity> AllTabs { get; private set; }

        public TabByName(){}

        public TabByName(List<TabEntity> allTabs)
        {
            AllTabs = allTabs;
            Initialize();
        }

        private void Initialize()
        {
            var accessor = new Dictionary<string, TabInGroup<TabEntity>>();
            // All 27 buckets are added before any entity is placed. The list therefore always has
            // the same order and length, and empty letters report HasItems as false.
            foreach (var key in Groups)
            {
                var keyStr = key.ToString();
                var group = new TabInGroup<TabEntity>(keyStr);
                Add(group);
                accessor[keyStr] = group;
            }
            foreach (var tab in AllTabs)
            {
                // Only a CarMaster yields a key, which is its Initial, so a lower-case b lands in
                // bucket B. An entity is placed in no bucket if its key is null, empty or more
                // than one character long, or if it is of any other type.
                var key = (GetTabEntityKey(tab) ?? string.Empty).ToUpper();
                if (!string.IsNullOrEmpty(key) && accessor.ContainsKey(key))
                {
                    accessor[key].Add(tab);
                }
            }
        }

        private static string GetTabEntityKey(TabEntity tab)
        {
            string str = string.Empty;
            if (tab is CarMaster)
            {
                str = (tab as CarMaster).Initial;
            }
            return str;
        }
    }
}
