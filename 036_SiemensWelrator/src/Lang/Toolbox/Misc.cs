using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// Small helpers the PLC languages use everywhere: pairs (also as <c>key.MakePair(value)</c>) and tuples
    /// built with their type arguments inferred, and the exchange of two variables.
    /// </summary>
    public static class Misc
    {
        public static KeyValuePair<TKey, TValue> MakePair<TKey, TValue>(this TKey key, TValue value)
        {
            return new KeyValuePair<TKey, TValue>(key, value);
        }

        public static Tuple<T1, T2> MakeTuple<T1, T2>(T1 item1, T2 item2)
        {
            return Tuple.Create(item1, item2);
        }

        public static Tuple<T1, T2, T3> MakeTuple<T1, T2, T3>(T1 item1, T2 item2, T3 item3)
        {
            return Tuple.Create(item1, item2, item3);
        }

        public static void Swap<T>(ref T first, ref T second)
        {
            T temp = first;
            first = second;
            second = temp;
        }
    }
}
