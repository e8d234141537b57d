/*
 * In-process NHibernate cache region backed by a ConcurrentDictionary, with entries that expire by
 * age. Put stores or overwrites an entry and stamps it with SystemTime.Now. Get returns the entity
 * only while less than ObjectLifetime has passed since that stamp; the constructor reads that
 * lifetime once from the localCacheObjectLifetime app setting. The async members call the sync
 * ones, return completed tasks and ignore the cancellation token.
 */
using System;
using NHibernate.Cache;
using Common.Logging;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Module.Common;
using Alrilix.Common;

namespace jalneLio.Common.Hibernate
{
    public sealed class LocalCache : ICache
    {
        class CacheEntry
        {
            public object Entity { get; set; }

            public DateTime LastAccess { get; set; }
        }

        const string LifetimeAppSettingName = "localCacheObjectLifetime";

        TimeSpan ObjectLifetime { get; }

        static ILog Log = LogManager.GetLogger("LocalCache");

        readonly ConcurrentDictionary<object, CacheEntry> cache = new ConcurrentDictionary<object, CacheEntry>();

        public LocalCache(string regionName)
        {
            RegionName = regionName;
            // A missing or unreadable setting makes construction fail, after ResolveObjectLifetime
            // has logged the error.
            ObjectLifetime = ResolveObjectLifetime();
        }

        TimeSpan ResolveObjectLifetime()
        {
            try
            {
                return AppSetting.Get<TimeSpan>(LifetimeAppSettingName);
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to resolve appSetting \"{LifetimeAppSettingName}\"", ex);
                throw;
            }
        }

        public object Get(object key)
        {
            // Get never refreshes LastAccess, so an entry lapses ObjectLifetime after its last
            // Put. With a 10-minute lifetime, an entry put at minute 0 is still returned at minute
            // 9 and gives null at minute 10, since the test is strict. An expired entry stays in
            // the dictionary until a Put or Remove.
            if (cache.TryGetValue(key, out var entry)
                && SystemTime.Now - entry.LastAccess < ObjectLifetime)
            {
                return entry.Entity;
            }
            return null;
        }

        public void Put(object key, object value)
        {
            // A new key gets a fresh CacheEntry; an existing entry has its entity and stamp
            // overwritten in place, which restarts its lifetime.
            cache.AddOrUpdate(key, k => new CacheEntry
                                       {
                                           Entity = value,
                                           LastAccess = SystemTime.Now
                                       },
                              (k, entry) =>
                              {
                                  entry.Entity = value;
                                  entry.LastAccess = SystemTime.Now;
                                  return entry;
                              });
        }

        public void Remove(object key)
        {
            // Removing a key that is not present does nothing.
            cache.TryRemove(key, out var _);
        }

        public void Clear()
        { }

        public void Destroy()
        { }

        public void Lock(object key)
        { }

        public void Unlock(object key)
        { }

        /// <summary>
        /// Delegates to NHibernate's Timestamper, as LocalCacheProvider also does.
        /// </summary>
        public long NextTimestamp()
        {
            return Timestamper.Next();
        }

        public int Timeout
        {
            get { return 245760000; }
        }

        public string RegionName { get; }

        public Task<object> GetAsync(object key, CancellationToken cancellationToken)
        {
            return Task.FromResult(Get(key));
        }

        public Task PutAsync(object key, object value, CancellationToken cancellationToken)
        {
            Put(key, value);
            return Task.CompletedTask;
        }

        public Task RemoveAsync(object key, CancellationToken cancellationToken)
        {
            Remove(key);
            return Task.CompletedTask;
        }

        public Task ClearAsync(CancellationToken cancellationToken)
        {
            Clear();
            return Task.CompletedTask;
        }

        public Task LockAsync(object key, CancellationToken cancellationToken)
        {
            Lock(key);
            return Task.CompletedTask;
        }

        public Task UnlockAsync(object key, CancellationToken cancellationToken)
        {
            Unlock(key);
            return Task.CompletedTask;
        }
    }
}
