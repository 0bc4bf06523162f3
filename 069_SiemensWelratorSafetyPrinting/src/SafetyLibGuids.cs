using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// LibGuids Class for SafetyPrinting
    /// </summary>
    internal static class SafetyLibGuids
    {
        /// <summary>
        /// List with all GUIDs of all Safety Libraries
        /// </summary>
        public static List<Guid> AllSafetyLibGuidsList = new List<Guid>
            {
                LibGuids.SafetyFunctions,
                LibGuids.SafetyTimer,
                LibGuids.SafetyCounter,
                LibGuids.SafetyConversion,
                LibGuids.SafetyOperate,
                LibGuids.SafetyShiftAndRotate,
                LibGuids.ProfibusProfinet,
                LibGuids.S7Communication,
                LibGuids.Move
                // BEWARE:
                // Safe Sys library is not in this list! The SS is a special LIB 
            };

        /// <summary>
        /// Guid of safesys library
        /// </summary>
        public static Guid SafeSysLibGuid = new Guid("99BE5FAB-BC91-4803-AAC3-85A073A90F20"); // SafeSys LibraryRootNode ID
    }
}
