using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    /// <summary>
    /// Read view of one block interface member: its flags, ids, offsets, names and properties.
    /// </summary>
    public interface IMemberStructureData : IMemberStructureDataBase, IServiceProvider
    {
        /// <summary>
        /// See IMemberStorage.IsHmiVisible (at least on recent member-structure-data objects it will always be the same as IMemberStorage.IsHmiVisible)
        /// </summary>
        bool IsHmiVisible { get; }

        /// <summary>
        /// See IMemberStorage.IsHmiAccessible (at least on recent member-structure-data objects it will always be the same as IMemberStorage.IsHmiAccessible)
        /// </summary>
        bool IsHmiAccessible { get; }

        /// <summary>
        /// See IMemberStorage.IsHmiReadonly (at least on recent member-structure-data objects it will always be the same as IMemberStorage.IsHmiReadonly)
        /// </summary>
        bool IsHmiReadonly { get; }

        /// <summary>
        /// See IMemberStorage.IsUserHidden
        /// </summary>
        bool IsUserHidden { get; }

        /// <summary>
        /// See IMemberStorage.IsUserReadOnly
        /// </summary>
        bool IsUserReadOnly { get; }

        /// <summary>
        /// See IMemberStorage.IsPassedBySlot (this value is taken literally, without any other checks)
        /// </summary>
        bool IsPassedBySlot { get; }

        /// <summary>
        /// IMemberStorage.LocalId
        /// </summary>
        UInt32 LocalId { get; }

        /// <summary>
        /// Ienumerable LocalIdPath of this member.
        /// </summary>
        IEnumerable<UInt32> LocalIdPath { get; }

        /// <summary>
        /// Returns the bit-size of this member.
        /// </summary>
        int BitSize { get; }

        /// <summary>
        /// Returns the relative offset of this member in the storage of its parent.
        /// </summary>
        int RelativeBitoffset { get; }

        /// <summary>
        /// Returns the absolute offset of this member in the interface.
        /// </summary>
        UInt32 AbsoluteBitOffset { get; }

        /// <summary>
        /// Gets the unique identification of this member.
        /// </summary>
        MSDMemberId MemberId { get; }

        /// <summary>
        /// <inheritdoc cref="IMemberStorage.QuotedNamePathWithRoot"></inheritdoc>
        /// </summary>
        string QuotedNamePathWithRoot { get; }

        /// <summary>
        /// <inheritdoc cref="IMemberStructureDataBase.NamePath"/>
        /// </summary>
        IEnumerable<string> NamePath { get; }

        /// <summary>
        /// Indicates whether a member is occupying space in the storage.
        /// </summary>
        bool AllocatesMemory { get; }

        /// <summary>
        /// Gets the container providing typed access to the properties of interface member.
        /// </summary>
        IPropertyContainer PropertyContainer { get; }

        /// <summary>
        /// Gets the unified parent of this member.
        /// </summary>
        IMemberStructureDataBase UnifiedParent { get; }

        /// <summary>
        /// Returns whether the member-structure-data is still valid - often interesting after the ReferenceModel had changed (e.g. updated to a new type-version)
        /// </summary>
        bool Valid { get; }

        /// <summary>
        /// Information about the context in which this member resides.
        /// </summary>
        BlockContextInfo Context { get; }

        /// <summary>
        /// Display value
        /// </summary>
        string DisplayValue { get; }

        /// <summary>
        /// IsSection.
        /// </summary>
        bool IsSection { get; }

        /// <summary>
        /// IsBase
        /// </summary>
        bool IsBase { get; }

        /// <summary>
        /// IsSetPoint
        /// </summary>
        bool IsSetPoint { get; }

        /// <summary>
        /// Section.
        /// </summary>
        string Section { get; }

        /// <summary>
        /// Accessiblity.
        /// </summary>
        string Accessiblity { get; }

        /// <summary>
        /// Remanence.
        /// </summary>
        string Remanence { get; }

        /// <summary>
        /// Indicates whether the member is an overlay member.
        /// </summary>
        bool IsOverlayMember { get; }

        /// <summary>
        /// Id of the parent member this one is overlaying.
        /// </summary>
        object OverlayOfMember { get; }

        /// <summary>
        /// indicates if this member is in the first level of the block's data interface.
        /// </summary>
        bool IsFirstLevelMember { get; }

        /// <summary>
        /// Indicates additional member data, that differ from the type info in governance of the block, the member is part of. This is the case when the member is an overlay member
        /// and the base member has a different plc language type than the overlay member. It contains the plc language type info in governance of the block (the overlay member).
        /// </summary>
        string AdditionalTypeInfo { get; }

        /// <summary>
        /// Constants defined on this member, keyed by name.
        /// </summary>
        IDictionary<string, string> Constants { get; }

        /// <summary>
        /// Gets a dictionary of all UDAs assigned to this member.
        /// </summary>
        IDictionary<string, string> UdaDictionary { get; }
    }
}
