/*
 * Pairs a display key with a value; ToString returns the key, so lists that show these objects
 * show their keys.
 */
using System.Collections.Generic;

namespace Zalvira.Biz.Common
{
    public class KeyValueOption<TValue>
    {
        public KeyValueOption(string key, TValue value)
        {
            Key = key;
            Value = value;
        }
        
        public string Key { get; }

        public TValue Value { get; }

        public override string ToString()
        {
            return Key;
        }
    }

    /// <summary>
    /// Compares only Value and ignores Key. Options "A" and "B" with values 1.0m and 1.00m count as
    /// equal, because decimal equality ignores trailing zeros.
    /// </summary>
    public class DecimalKeyValueOptionComparer : IEqualityComparer<KeyValueOption<decimal>>
    {
        public bool Equals(KeyValueOption<decimal> x, KeyValueOption<decimal> y)
        {
            return x.Value == y.Value;
        }

        public int GetHashCode(KeyValueOption<decimal> obj)
        {
            return obj.Value.GetHashCode();
        }
    }
}
