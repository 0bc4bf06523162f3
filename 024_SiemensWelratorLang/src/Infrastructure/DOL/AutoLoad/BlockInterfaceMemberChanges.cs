/*
 * Turns one batch of block interface events into notification entries. Each constructor walks the
 * event arguments of one kind and calls Add once per event. Add records a MemberChange and ORs
 * that entry's change types into the combined ChangeTypes. For property changes, ToChangeTypes
 * maps the changed property flags through the static table and falls back to Attribute for flags
 * the table does not name. Each entry answers GetService with itself or with its structure item.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.AutoLoad
{
    /// <summary>
    /// The member changes of one block interface event batch (all deletions, all additions or all
    /// property changes), as the structure notification forwarder passes them on: the combined change
    /// types and one entry per changed member.
    /// </summary>
    internal sealed class BlockInterfaceMemberChanges
    {
        /// <summary>
        /// The block interface's member properties and the change types they are notified as.
        /// </summary>
        private static readonly KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>[] s_PropertyChangeTypes =
        {
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.Name, BlockInterfaceNotificationChangeTypes.Name),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.Type, BlockInterfaceNotificationChangeTypes.Type),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.Children, BlockInterfaceNotificationChangeTypes.Children),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.Remanence, BlockInterfaceNotificationChangeTypes.Remanence),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.Value, BlockInterfaceNotificationChangeTypes.Value),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.Comment, BlockInterfaceNotificationChangeTypes.Comment),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.Accessibility, BlockInterfaceNotificationChangeTypes.Accessibility),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.HmiVisible, BlockInterfaceNotificationChangeTypes.HmiVisible),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.HmiAccessible, BlockInterfaceNotificationChangeTypes.HmiAccessible),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.SetPoint, BlockInterfaceNotificationChangeTypes.SetPoint),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.S7_HiddenAssignment, BlockInterfaceNotificationChangeTypes.S7_HiddenAssignment),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.S7_PredefinedAssignment, BlockInterfaceNotificationChangeTypes.S7_PredefinedAssignment),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.SnapshotValue, BlockInterfaceNotificationChangeTypes.SnapshotValue),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.Offset, BlockInterfaceNotificationChangeTypes.Offset),
            new KeyValuePair<MemberProperty, BlockInterfaceNotificationChangeTypes>(MemberProperty.ArrayBulkValue, BlockInterfaceNotificationChangeTypes.ArrayBulkValue),
        };

        /// <summary>
        /// Only Add fills this list, one entry per event in event order. Several events for the
        /// same member stay separate entries.
        /// </summary>
        private readonly PEList<IBlockInterfaceNotificationChanges> m_ChangedMembers = new PEList<IBlockInterfaceNotificationChanges>();

        /// <summary>
        /// Deleted members: each is notified as Deleted; a deleted member has no structure item left.
        /// </summary>
        public BlockInterfaceMemberChanges(ICollection<DeletedEventArgs> deletedEventArgs)
        {
            // Deletions pass no root and no member, so these entries answer GetService only with
            // themselves.
            foreach (DeletedEventArgs args in deletedEventArgs)
                Add(null, args.MemberID, null, BlockInterfaceNotificationChangeTypes.Deleted);
        }

        /// <summary>
        /// Added members: each is notified as Created.
        /// </summary>
        public BlockInterfaceMemberChanges(ICollection<AddedEventArgs> addedEventArgs)
        {
            // An added member's IMember is kept only if it is also an IStructureItem; otherwise
            // the entry's Member is null.
            foreach (AddedEventArgs args in addedEventArgs)
                Add(null, args.MemberID, args.Member, BlockInterfaceNotificationChangeTypes.Created);
        }

        /// <summary>
        /// Changed members of the block: the change types follow the changed properties; a change
        /// that exchanged the interface root sets RootWasExchanged.
        /// </summary>
        public BlockInterfaceMemberChanges(IIECPLObject iecplObject, ICollection<ChangedEventArgs> changedEventArgs)
        {
            // A null block gives a null root for every entry instead of failing.
            ICoreObject root = iecplObject?.CoreObject;
            foreach (ChangedEventArgs args in changedEventArgs)
            {
                // The flag is only ever set, never cleared, so one exchanging event marks the
                // whole batch.
                if (args.WasRootExchanged)
                    RootWasExchanged = true;
                Add(root, args.MemberID, args.Member, ToChangeTypes(args.ChangedProperty));
            }
        }

        /// <summary>
        /// The change types of all members together.
        /// </summary>
        public BlockInterfaceNotificationChangeTypes ChangeTypes { get; private set; }

        /// <summary>
        /// This stays false for deletion and addition batches, whose constructors never set it.
        /// </summary>
        public bool RootWasExchanged { get; }

        /// <summary>
        /// Returns the internal list itself, not a copy.
        /// </summary>
        public PEList<IBlockInterfaceNotificationChanges> GetChangedMembers()
        {
            return m_ChangedMembers;
        }

        /// <summary>
        /// Converts the MemberID into an MSDMemberId built from its id path and indices arrays, so
        /// entries no longer hold the event's own id.
        /// </summary>
        private void Add(ICoreObject root, MemberID memberId, IMember member, BlockInterfaceNotificationChangeTypes changeTypes)
        {
            // OR-ing makes ChangeTypes the union of all entries. For example, one member changed
            // by Name and another by Value give Name | Value.
            ChangeTypes |= changeTypes;
            m_ChangedMembers.Add(new MemberChange(root, new MSDMemberId(memberId.IdPathArray, memberId.IndicesArray), member as IStructureItem, changeTypes));
        }

        /// <summary>
        /// Example: Name | Comment maps through the table to Name | Comment. A flag outside the
        /// table on its own gives Attribute. Mixed with a table flag, only the table flag's change
        /// type is reported. None gives None.
        /// </summary>
        private static BlockInterfaceNotificationChangeTypes ToChangeTypes(MemberProperty changedProperty)
        {
            BlockInterfaceNotificationChangeTypes result = BlockInterfaceNotificationChangeTypes.None;
            foreach (var propertyChangeType in s_PropertyChangeTypes)
            {
                // Each table entry is tested on its own, so several set properties add up to
                // several change types.
                if ((changedProperty & propertyChangeType.Key) != 0)
                    result |= propertyChangeType.Value;
            }
            // Other properties (user defined attributes, HMI read-only ...) are reported as attribute changes.
            if (result == BlockInterfaceNotificationChangeTypes.None && changedProperty != MemberProperty.None)
                result = BlockInterfaceNotificationChangeTypes.Attribute;
            // The result is None only when changedProperty itself is None.
            return result;
        }

        /// <summary>
        /// The change of one member.
        /// </summary>
        private sealed class MemberChange : IBlockInterfaceNotificationChanges
        {
            public MemberChange(ICoreObject root, MSDMemberId structureProviderId, IStructureItem member, BlockInterfaceNotificationChangeTypes changeTypes)
            {
                Root = root;
                StructureProviderId = structureProviderId;
                Member = member;
                ChangeTypes = changeTypes;
            }

            public IStructureItem Member { get; }

            /// <summary>
            /// This is settable, unlike the other members. A later change here does not update the
            /// batch's combined ChangeTypes, which Add fixed when the entry was made.
            /// </summary>
            public BlockInterfaceNotificationChangeTypes ChangeTypes { get; set; }

            public MSDMemberId StructureProviderId { get; }

            public ICoreObject Root { get; }

            /// <summary>
            /// Asks the entry first, then its structure item. serviceType must not be null, since
            /// IsInstanceOfType is called on it.
            /// </summary>
            public object GetService(Type serviceType)
            {
                if (serviceType.IsInstanceOfType(this))
                    return this;
                // With a null Member, IsInstanceOfType returns false, so any type the entry does
                // not implement gives null.
                return serviceType.IsInstanceOfType(Member) ? Member : null;
            }
        }
    }
}
