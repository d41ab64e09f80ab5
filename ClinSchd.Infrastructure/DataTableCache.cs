/*
 * Holds one cached read result (a DataTable, a jagged string array or a single string) stamped
 * with its creation time, and reports it stale once the expiry minutes pass; DataTableKey gives
 * value equality, so a freshly built key finds an existing entry in a dictionary.
 */
using System;
using System.Data;

namespace ClinSchd.Infrastructure
{
    public class DataTableKey
    {
        public string IEN { get; private set; }
        public string Name { get; private set; }

        public DataTableKey(string ien, string name)
        {
            IEN = ien;
            Name = name;
        }

        /// <summary>Keys with the same IEN and name are equal, so a new key finds its cache entry.</summary>
        public override bool Equals(object obj)
        {
            var other = obj as DataTableKey;
            return other != null && other.IEN == IEN && other.Name == Name;
        }

        public override int GetHashCode()
        {
            // A null IEN or Name hashes as the empty string; this matches Equals, which treats two
            // nulls as equal.
            return (IEN ?? string.Empty).GetHashCode() ^ (Name ?? string.Empty).GetHashCode();
        }
    }

    public class DataTableCache
    {
        private readonly int _expiresInMinutes;

        public DataTable Table { get; }

        public string[][] Array { get; private set; }

        public string SingleValue { get; }

        private DateTime _readTime { get; }

        /// <summary>
        /// With the default 15 minutes, a value read at 10:00 turns stale after 10:15.
        /// </summary>
        public bool IsStale => DateTime.Now > _readTime.AddMinutes(_expiresInMinutes);

        /// <summary>
        /// Each constructor fills only one payload, so the other two stay null.
        /// </summary>
        public DataTableCache(DataTable table, int expiresInMinutes = 15)
        {
            Table = table;
            _readTime = DateTime.Now;
            _expiresInMinutes = expiresInMinutes;
        }

        public DataTableCache(string[][] array, int expiresInMinutes = 15)
        {
            Array = array;
            _readTime = DateTime.Now;
            _expiresInMinutes = expiresInMinutes;
        }

        public DataTableCache(string singleValue, int expiresInMinutes = 15)
        {
            SingleValue = singleValue;
            _readTime = DateTime.Now;
            _expiresInMinutes = expiresInMinutes;
        }

    }
}
