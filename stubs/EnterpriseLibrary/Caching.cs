// Stand-in for Microsoft.Practices.EnterpriseLibrary.Caching (not served by NuGet): only the members
// that XAdapter calls. Items are kept in the process, each with its expirations.
using System;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Caching.Expirations;

namespace Microsoft.Practices.EnterpriseLibrary.Caching
{
    public enum CacheItemPriority { None, Low, Normal, High, NotRemovable }

    public interface ICacheItemExpiration
    {
        /// <summary>Whether the item has expired, given when it was last used.</summary>
        bool HasExpired(DateTime lastUsed);
    }

    public interface ICacheItemRefreshAction
    {
        void Refresh(string removedKey, object expiredValue);
    }

    public static class CacheFactory
    {
        private static readonly CacheManager _default = new CacheManager();

        public static CacheManager GetCacheManager()
        {
            return _default;
        }
    }

    public class CacheManager
    {
        private class Entry
        {
            public object Value;
            public DateTime LastUsed;
            public ICacheItemExpiration[] Expirations;
        }

        private readonly Dictionary<string, Entry> _items = new Dictionary<string, Entry>();

        public void Add(string key, object value, CacheItemPriority scavengingPriority, ICacheItemRefreshAction refreshAction, params ICacheItemExpiration[] expirations)
        {
            lock (_items)
                _items[key] = new Entry { Value = value, LastUsed = DateTime.Now, Expirations = expirations ?? new ICacheItemExpiration[0] };
        }

        public object GetData(string key)
        {
            lock (_items)
            {
                Entry e;
                if (!_items.TryGetValue(key, out e))
                    return null;
                foreach (ICacheItemExpiration exp in e.Expirations)
                {
                    if (exp.HasExpired(e.LastUsed))
                    {
                        _items.Remove(key);
                        return null;
                    }
                }
                e.LastUsed = DateTime.Now;
                return e.Value;
            }
        }

        public void Remove(string key)
        {
            lock (_items)
                _items.Remove(key);
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Caching.Expirations
{
    /// <summary>Expires an item that has not been used for the given time.</summary>
    public class SlidingTime : ICacheItemExpiration
    {
        private readonly TimeSpan _itemSlidingExpiration;

        public SlidingTime(TimeSpan slidingExpiration)
        {
            _itemSlidingExpiration = slidingExpiration;
        }

        public bool HasExpired(DateTime lastUsed)
        {
            return DateTime.Now - lastUsed >= _itemSlidingExpiration;
        }
    }
}
