/*
 * NHibernate cache provider whose BuildCache returns a new LocalCache, with its own dictionary, on
 * every call; the properties passed in are ignored.
 */
using System.Collections.Generic;
using NHibernate.Cache;

namespace jalneLio.Common.Hibernate
{
    public sealed class LocalCacheProvider : ICacheProvider
    {
        public ICache BuildCache(string regionName, IDictionary<string, string> properties)
        {
            return new LocalCache(regionName);
        }

        public long NextTimestamp()
        {
            return Timestamper.Next();
        }

        public void Start(IDictionary<string, string> properties)
        {

        }

        public void Stop()
        {

        }
    }
}
