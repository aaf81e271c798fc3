/*
 * Wraps an existing IGrouping so it can be used under its own type while keeping the wrapped key
 * and items. Equality and the hash code depend only on Key, so two wrappers with the same key are
 * equal whatever their items. Key and enumeration both go through the wrapped grouping, which the
 * parameterless constructor leaves null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TorneFen.Phone.Model
{
    public class GroupList<TabEntity> : IGrouping<string, TabEntity>
    {
        private readonly IGrouping<string, TabEntity> _internalGrouping;

        public GroupList() { }

        public GroupList(IGrouping<string, TabEntity> internalGrouping)
        {
            _internalGrouping = internalGrouping;
        }

        public override bool Equals(object obj)
        {
            var other = obj as IGrouping<string, TabEntity>;
            return other != null && Key.Equals(other.Key);
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }
        public string Key
        {
            get { return _internalGrouping.Key; }
        }

        #region Implementation of IEnumerable

        public IEnumerator<TabEntity> GetEnumerator()
        {
            return _internalGrouping.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _internalGrouping.GetEnumerator();
        }

        #endregion
    }
}
