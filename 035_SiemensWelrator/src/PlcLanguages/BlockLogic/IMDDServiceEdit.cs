/*
 * Describes what the controller permits when editing programs: data type ids, integer maxima per
 * area, and block count and length limits. It also gives number ranges per block class, version
 * maps keyed by integer, and nesting limits. Type support can be asked per TypeClass with a
 * filter, or read as id arrays, name sets and a bit array. Block numbers are checked through
 * IsSupported(BlockClass, int), and GetBlockNumberRange gives the range for a block class.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public interface IMDDServiceEdit
    {
        int[] DataTypes { get; }
        int[] SystemReachableDataTypes { get; }
        int MaxI { get; }
        int MaxQ { get; }
        int MaxM { get; }
        int MaxRetain { get; }
        int GetMaxRetentive();
        int MaxT { get; }
        int MaxC { get; }
        int MaxLCycle { get; }
        int MaxLEvent { get; }
        int MaxDBCount { get; }
        int MaxDBLen { get; }
        int MaxDBCompleteLen { get; }
        int MaxOBCount { get; }
        int MaxOBLen { get; }
        int MaxFBCount { get; }
        int MaxFBLen { get; }
        int MaxFCCount { get; }
        int MaxFCLen { get; }
        MDDMinMax DBRange { get; }
        MDDMinMax FBRange { get; }
        MDDMinMax FCRange { get; }
        /// <summary>
        /// Unlike DBRange, FBRange and FCRange, this is a list of MDDMinMax, so OB numbers can span
        /// several separate ranges.
        /// </summary>
        List<MDDMinMax> OBRangeList { get; }
        PEDictionary<Int32, int> SfcVersionDictionary { get; }
        PEDictionary<Int32, int> SfbVersionDictionary { get; }
        int MaxCallHierarchy { get; }
        int MaxStructureNesting { get; }
        int MaxArrayDimensions { get; }
        int MaxNumberOfBlocks { get; }
        int MaxNumberFirstLevelMember { get; }
        int[] HardwareDataTypes { get; }
        HashSet<string> AllDataTypes { get; }
        HashSet<string> AllAndSysReachableDataTypes { get; }
        /// <summary>
        /// The filter defaults to IsSupportedFilter.UserAccessible, so a call that omits it tests
        /// only that filter.
        /// </summary>
        bool IsSupported(TypeClass ot, IsSupportedFilter filter = IsSupportedFilter.UserAccessible);
        System.Collections.BitArray AllSupportedTypesByMDD { get; }
        bool IsSupported(BlockClass blockType, int blockNo);
        MDDMinMax GetBlockNumberRange(BlockClass blockType);
        List<int> LanguageFeatures { get; }

    }
}
