using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>The filter value for the specific project item.</summary>
    [Flags]
    [PublicUse]
    public enum BlockFilterSetting
    {
        /// <summary>Standard filter setting for the specified block object.</summary>
        Standard = 1,
        /// <summary>Filter setting for showing C blocks.</summary>
        CBlocks = 2,
        /// <summary>Filter setting for showing F blocks.</summary>
        FBlocks = 4,
        /// <summary>No filter setting.</summary>
        None = 0,
        /// <summary>Filter setting for showing the S7-Safety-specific blocks.</summary>
        AllFailsafe = FBlocks + CBlocks,
        /// <summary>Filter setting for showing all project items.</summary>
        All = Standard + CBlocks + FBlocks,
        /// <summary>Filter setting of a compare: hide the standard blocks.</summary>
        FilterStandardBlocks = 8,
        /// <summary>Filter setting of a compare: hide the fail-safe blocks.</summary>
        FilterFailsafeBlocks = 16,
        /// <summary>Filter setting of a compare: no filter flag set, all blocks shown.</summary>
        AllBlocks = None
    }
}
