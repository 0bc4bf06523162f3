/*
 * Read-only view of target limits and capabilities: size, pointer, nesting, dimension and member
 * count limits, byte order, versions, language level and the supported data types, plus checks for
 * whether a data type or a block class with a number is supported.
 */
using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.MC7plus.External.Data;
using Siemens.Welrator.Lang.Model.Offsets;
using Siemens.Welrator.Language.Common.CommonTypes;
using Siemens.Welrator.Language.Entity;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


namespace Siemens.Welrator.Lang.BlockInterface
{
    internal interface IMDDCache
    {
        PlcFamily PlcFamily { get; }
        int MaxOptimizedDbBitSize { get; }
        int MaxStandardDbBitSize { get; }
        int MaxLocalPointerCount { get; }

        byte MaxStructureNesting { get; }

        int MaxArrayDimensions { get; }

        int MaxNumberFirstLevelMember { get; }

        bool SupportsEnhancedAdonisMemcopy { get; }
        Endian Endian { get; }
        OMSVersion OmsVersion { get; }

        bool LIDSortedConfiguredTypes { get; }

        bool CompactTypeInfo { get; }

        PlcLanguageLevel TargetLanguageLevel { get; }

        IEnumerable<TypeClass> SupportedDataTypes { get; }

        /// <summary>
        /// Both flags default to false, so IsSupported(ot) performs the plain check.
        /// </summary>
        bool IsSupported(TypeClass ot, bool checkSystemOperandTypes = false, bool useUnfilteredTypes = false);

        bool IsSupported(BlockClass bt, int blockNo);

        void FilterOperandTypes(IEnumerable<TypeClass> filter);

        /// <summary>
        /// Unlike the fixed limits above, the local stack limit is computed for a given
        /// declaration.
        /// </summary>
        int GetMaxLocalStackBitsize(IDeclaration decl);
    }
}
