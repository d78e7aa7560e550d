/*
 * Declares keyed storage with optional expiry by duration or by instant, key listing, removal, a
 * size query and clearing; what Get does on a missing key is left to the implementation.
 */
using System;
using System.Collections.Generic;

namespace Alsaren.IUS.Common.Utilities
{
    /// <summary>
    /// A key-value store whose entries may expire.
    /// </summary>
    public interface ICache
    {
        T Get<T>(string key);

        void Set<T>(string key, T value);

        void Set<T>(string key, T value, TimeSpan expired);

        void Set<T>(string key, T value, DateTime expiredAt);

        bool Contain(string key);

        ICollection<string> Keys();

        bool Remove(string key);

        long Size();

        void Clear();
    }
}
