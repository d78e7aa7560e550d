/*
 * Thread-safe in-memory key/value store in which each entry may carry an absolute expiry instant.
 * Expired entries are dropped lazily when Get reads them. A background task started by the
 * constructor also sweeps them out about once a minute. Contain, Keys and Size read the dictionary
 * without checking expiry, so they can still count entries that have expired but not yet been
 * swept.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Alsaren.IUS.Common.Log;

namespace Alsaren.IUS.Common.Utilities
{
    public class Cache : ICache,IDisposable
    {
        private readonly ConcurrentDictionary<string, CacheEntity> _cache =
            new ConcurrentDictionary<string, CacheEntity>();

        /// <summary>
        /// Never signalled in the shown code; the one-minute timeout of WaitOne on it paces the
        /// sweep loop.
        /// </summary>
        private readonly ManualResetEvent _event = new ManualResetEvent(false);

        public Cache()
        {
            StartExpireCheckTask();
        }

        public T Get<T>(string key)
        {
            // An expired entry is removed on read and reported as default(T); the cast throws if
            // the stored value is not a T.
            if (_cache.TryGetValue(key, out var entity))
            {
                if (entity.IsExpired)
                {
                    Remove(key);
                    return default(T);
                }

                return (T) entity.Value;
            }

            return default(T);
        }

        public void Set<T>(string key, T value, TimeSpan expired)
        {
            // The relative span is turned into an absolute UTC instant at the moment of the call.
            Set(key, value, DateTimeOffset.UtcNow + expired);
        }

        public void Set<T>(string key, T value)
        {
            Set(key, value, null);
        }

        public void Set<T>(string key, T value, DateTime expiredAt)
        {
            var expiredAtUtc = expiredAt.ToUniversalTime();
            // A value that converts to DateTime.MinValue, such as default(DateTime), means the
            // entry never expires.
            if (expiredAtUtc <= DateTimeOffset.MinValue.UtcDateTime)
            {
                Set(key, value);
                return;
            }

            // The DateTimeOffset constructor takes the offset from the value's Kind, so the expiry
            // check compares the same instant against UtcNow.
            Set(key, value, new DateTimeOffset(expiredAt));
        }

        private void Set<T>(string key, T value, DateTimeOffset? expiredAt)
        {
            var entity = new CacheEntity
            {
                Key = key,
                Value = value,
                AbsoluteExpiration = expiredAt
            };
            // Both the add and update paths return the new entity, so Set always replaces the
            // value and resets its expiry.
            _cache.AddOrUpdate(key, id => { return entity; }, (id, exist) => { return entity; });
        }

        public bool Contain(string key)
        {
            return _cache.ContainsKey(key);
        }

        public ICollection<string> Keys()
        {
            return _cache.Keys;
        }

        public bool Remove(string key)
        {
            return _cache.TryRemove(key, out _);
        }

        public long Size()
        {
            return _cache.Count();
        }

        public void Clear()
        {
            _cache.Clear();
        }

        private void StartExpireCheckTask()
        {
            Task.Run(() =>
            {
                try
                {
                    while (!_event.WaitOne(TimeSpan.FromMinutes(1)))
                    {
                        // Expired keys are collected into a list first, and removed afterwards.
                        _cache.Where(m => m.Value.IsExpired).Select(m => m.Key).ToList().ForEach(m =>
                        {
                            Remove(m);
                        });
                    }
                }
                catch (Exception e)
                {
                    // Any exception ends the sweep loop for good; it is only logged and not
                    // restarted.
                    Logger.WriteLineInfo($"Start expire check error，{e}");
                }
            });
        }

        public void Dispose()
        {
            _event.Dispose();
            _cache.Clear();
        }
    }

    internal class CacheEntity
    {
        public string Key { get; set; }

        public object Value { get; set; }

        internal DateTimeOffset? AbsoluteExpiration { get; set; }

        public bool IsExpired
        {
            get
            {
                if (!AbsoluteExpiration.HasValue)
                {
                    return false;
                }

                // A null expiry never expires; at the exact expiry instant the entry already
                // counts as expired.
                return AbsoluteExpiration.Value <= DateTimeOffset.UtcNow;
            }
        }
    }
}
