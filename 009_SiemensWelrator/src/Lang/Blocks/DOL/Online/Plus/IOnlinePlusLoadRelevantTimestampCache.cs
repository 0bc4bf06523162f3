/*
 * Exposes a validity flag, a Set that takes a regeneration callback returning bool, and Reset.
 */
using System;

namespace Siemens.Welrator.Lang.Blocks.DOL.Online.Plus
{
    internal interface IOnlinePlusLoadRelevantTimestampCache
    {
        bool IsValid { get; }
        bool Set(Func<bool> regenerate);
        void Reset();
    }
}
