/*
 * Builds three fixed lists of uint type identifiers, one per class, each filled in its constructor
 * by copying that class's array in order, so a new list holds exactly those entries and callers
 * may add or remove more afterwards. The arrays are instance fields, so every new list copies its
 * own array. The lists differ only in their entries: the plain and the WithName variants differ in
 * their first identifier and share the other five, and the prefetch variant leaves out the first
 * two and keeps the last four.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Persistence;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    internal class ConfiguredTypesTrimmerList : List<uint>
    {
        private uint[] s_OMSpTypeInfos = 
        {
            3,     // Automation.Basics.Persistence.FormatInfo
            1502,  // Siemens.Automation.ObjectFrame.Caching.PlaceholderInfo
            1503,  // Siemens.Automation.ObjectFrame.Caching.PlaceholderValueInfo
            611,   // Siemens.Automation.ObjectFrame.StreamableObjectAttribute
            529,   // Siemens.Automation.ObjectFrame.StreamableObjectHeader
            410,   // Siemens.Automation.ObjectFrame.StreamableObjectInfo
        };

        public ConfiguredTypesTrimmerList()
        {
            // Copies in array order, so index 0 of the list is the first identifier in the array
            // above.
            for (int i = 0; i < s_OMSpTypeInfos.Length; i++)
            {
                Add(s_OMSpTypeInfos[i]);
            }
        }
    }

    internal class ConfiguredTypesTrimmerListWithName : List<uint>
    {
        private uint[] s_OMSpTypeInfos = 
        {
            2,     // Automation.Basics.Persistence.TypeInfoBase
            1502,  // Siemens.Automation.ObjectFrame.Caching.PlaceholderInfo
            1503,  // Siemens.Automation.ObjectFrame.Caching.PlaceholderValueInfo
            611,   // Siemens.Automation.ObjectFrame.StreamableObjectAttribute
            529,   // Siemens.Automation.ObjectFrame.StreamableObjectHeader
            410,   // Siemens.Automation.ObjectFrame.StreamableObjectInfo
        };

        public ConfiguredTypesTrimmerListWithName()
        {
            // Same copy loop as the plain list, so only the first entry tells the two lists apart.
            for (int i = 0; i < s_OMSpTypeInfos.Length; i++)
            {
                Add(s_OMSpTypeInfos[i]);
            }
        }
    }

    internal class ConfiguredTypesPrefetchTrimmerList : List<uint>
    {
        private uint[] s_OMSpTypeInfos = 
        {
            1503,  // Siemens.Automation.ObjectFrame.Caching.PlaceholderValueInfo
            611,   // Siemens.Automation.ObjectFrame.StreamableObjectAttribute
            529,   // Siemens.Automation.ObjectFrame.StreamableObjectHeader
            410,   // Siemens.Automation.ObjectFrame.StreamableObjectInfo
        };

        public ConfiguredTypesPrefetchTrimmerList()
        {
            for (int i = 0; i < s_OMSpTypeInfos.Length; i++)
            {
                Add(s_OMSpTypeInfos[i]);
            }
        }
    }
}
