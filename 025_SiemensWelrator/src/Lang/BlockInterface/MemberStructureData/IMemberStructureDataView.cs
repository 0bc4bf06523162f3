/*
 * Describes the root view of a block's member structure, with block facts such as number, size,
 * kind and PLC family, the block's core object and target, and a list of instances. Members are
 * found by one of three lookups: by access path, by absolute bit offset and size, or by member id.
 * GenerateMemberList turns a found member into structure items. Four events report changes,
 * additions, deletions and global changes.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.IPI.Utilities;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    public interface IMemberStructureDataView : IMemberStructureDataBase, IServiceProvider, IWorkingContextProvider
    {
        IMemberStructureDataView SourceRoot { get; }

        int Number { get; }

        /// <summary>
        /// Redeclares the BitSize of IMemberStructureDataBase with the same type, so one implicit
        /// property implementation serves both.
        /// </summary>
        int BitSize { get; }

        ICoreObject CoreObjectOfBlock { get; }

        uint RuntimeId { get; }

        bool IsOptimized { get; }

        bool IsDerivedFromLibraryType { get; }

        bool IsInstanceDatablock { get; }

        bool IsDatablock { get; }

        bool IsUserDefinedDataType { get; }

        string GetBlockType();

        bool IsLibraryElement { get; }

        bool HasValidOffsets { get; }

        bool ContainsTypeErrors { get; }

        BlockContextInfo BlockContextInfo { get; }

        bool BelowPlusPLC { get; }

        bool BelowClassicPLC { get; }

        ICoreObject TargetRoot { get; }

        IStructureTarget Target { get; }

        IEnumerable<ValueTuple<string, uint>> GetInstances();

        event EventHandler<UnifiedChangedEventArgs> Changed;

        event EventHandler<UnifiedAddedEventArgs> Added;

        event EventHandler<UnifiedDeletedEventArgs> Deleted;

        event EventHandler<UnifiedChangedEventArgs> GlobalChange;

        /// <summary>
        /// Unlike the other two lookups, this one returns an AccessResult wrapper rather than the
        /// member itself.
        /// </summary>
        AccessResult<IMemberStructureData> Lookup(AccessPath accessPath);

        IMemberStructureData AbsoluteLookup(uint offsetToRoot, int bitSize);

        IMemberStructureData Lookup(MSDMemberId memberId);

        IEnumerable<IStructureItem> GenerateMemberList(IMemberStructureData foundMember, int offsetToRoot);
    }
}
