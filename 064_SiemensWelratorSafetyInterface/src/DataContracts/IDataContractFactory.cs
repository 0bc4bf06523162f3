/*
 * Declares the factory that builds the serializable storage objects for data member references,
 * block maps and the global-and-call tree, and that turns a stored member reference back into a
 * live member. The composite builders take already-created parts as arguments. Callers therefore
 * build from the bottom up: identifiers and elements first, then groups, access records and block
 * context groups, and the tree last.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    public interface IDataContractFactory
    {
        /// <summary>
        /// Pairs with ResolveDataMemberReference, which maps the storage made here back to an
        /// IInterfaceMember.
        /// </summary>
        DataMemberReferenceStorageBase CreateDataMemberReference(IInterfaceMember member);
        /// <summary>
        /// Resolution goes through blockResolver, which maps a string to a member container;
        /// MemberType is both the container's element type and the return type.
        /// </summary>
        MemberType ResolveDataMemberReference<MemberType>(DataMemberReferenceStorageBase storage,
            System.Func<string, IContainedMembersBase<MemberType>> blockResolver) where MemberType : IInterfaceMember;

        BlockMappingStorageBase CreateBlockMapping(string blockName, int refId, string partName);
        /// <summary>
        /// Takes mappings made by CreateBlockMapping or CreateBlockSelfReferenceMapping.
        /// </summary>
        BlockMapStorageBase CreateBlockMap(IEnumerable<BlockMappingStorageBase> mappings);
        BlockMappingStorageBase CreateBlockSelfReferenceMapping(string blockName);

        /// <summary>
        /// Root of the tree; each group comes from CreateBlockContextGroup.
        /// </summary>
        GlobalAndCallTreeStorageBase CreateGlobalAndCallTree(IEnumerable<BlockContextGroupStorageBase> blockContextGroups);
        /// <summary>
        /// Takes an access record from CreateAccessRecord and groups from the group builders below.
        /// </summary>
        BlockContextGroupStorageBase CreateBlockContextGroup(string instuctionblockname, bool containsglobalcontext, bool containspropagation, GlobalContextAccessRecordStorageBase accessrecord, IEnumerable<GlobalContextGroupStorageBase> globalcontextgroups);
        GlobalContextAccessRecordStorageBase CreateAccessRecord(IEnumerable<GlobalContextAccessSubRecordStorageBase> globalcontextaccesssubrecord);
        GlobalContextLocalAccessSubRecordToItemDataStorage CreateAccessRecordToItem(GlobalContextLocalAccessSubItemType itemtype, int length);
        /// <summary>
        /// Links an access sub-record to a member through a reference from
        /// CreateDataMemberReference.
        /// </summary>
        GlobalContextAccessSubRecordStorageBase CreateAccessRecordToDataMember(GlobalContextLocalAccessSubItemType itemType, DataMemberReferenceStorageBase createDataMemberReference);
        GlobalContextGroupStorageBase CreateCutpointGroup(GlobalContextGroupType contextgrouptype, IEnumerable<GlobalContextGroupIdentifierStorageBase> identifiers, IEnumerable<GlobalContextElementStorageBase> contextnode);
        GlobalContextGroupIdentifierStorageBase CreateContextIdentifier(GlobalContextGroupIdentifierType type, string value);
        GlobalContextGroupStorageBase CreateJumpLabelGroup(GlobalContextGroupType contextgrouptype, IEnumerable<GlobalContextGroupIdentifierStorageBase> identifiers, IEnumerable<GlobalContextElementStorageBase> contextnode, JumpLabelDirection jumplabeldirection);
        GlobalContextGroupStorageBase CreateCorrectionGroup(GlobalContextGroupType contextgrouptype, IEnumerable<GlobalContextGroupIdentifierStorageBase> identifiers, IEnumerable<GlobalContextElementStorageBase> contextnode, bool containsblockcalls, int position, uint correctionblocknumber);
        GlobalContextGroupStorageBase CreateCallCorrectionGroup(GlobalContextGroupType contextgrouptype, IEnumerable<GlobalContextGroupIdentifierStorageBase> identifiers, IEnumerable<GlobalContextElementStorageBase> contextnode, uint callnumber, int instancebsignaturevalue, string calledinstancename, int positioncall, int positionpropagation, uint localnumberofcallable, bool ismultiinstance);
        /// <summary>
        /// Elements are passed to the group builders; additionalValue defaults to null, so callers
        /// without a second member reference can omit it.
        /// </summary>
        GlobalContextElementStorageBase CreateContextElement(GlobalContextNodeType nodetype, GlobalContextDirectionType directiontype, int position, DataMemberReferenceStorageBase member, WiringRestrictionsEnum restrictions, int bsignaturevalue, long macroid, string bsignaturedebug, IEnumerable<int> instancebsignatures, DataMemberReferenceStorageBase additionalValue = null);
    }
}
