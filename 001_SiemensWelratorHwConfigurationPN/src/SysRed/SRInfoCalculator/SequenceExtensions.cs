using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator
{
    /// <summary>The actions the calculation's observers and collectors run on each item of a sequence.</summary>
    internal static class SequenceExtensions
    {
        /// <summary>Runs the action on each item, in order.</summary>
        internal static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }
    }
}
