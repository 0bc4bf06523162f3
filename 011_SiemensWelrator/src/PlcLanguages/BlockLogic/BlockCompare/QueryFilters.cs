using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// None is 1, not 0, so a test for None must check the flag and cannot compare with 0.
    /// </summary>
    [Flags]
    internal enum QueryFilters
    {
        None = 1,
        // anything safety
        Safety = 2,
        // a normal DB but not TO_DB or typed instance DB
        DB_Normal = 4,
        // technology object DB and TO instance-DB
        DB_TO = 8,
        // objects below units is units are hidden
        ObjectsInUnit = 16,
        /// <summary>
        /// -1 has every bit set, so All includes every flag, present and future.
        /// </summary>
        All = -1
    }
}
