// Stands in for what the newer runtime gives and net48 lacks: the deconstruction of a key/value pair
// (foreach (var (key, value) in dictionary)), which the PLC languages use.
namespace System.Collections.Generic
{
    public static class KeyValuePairExtensions
    {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
