using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Builds the serializable storage objects. The kind of context element depends on the safety
    /// compatibility major version.
    /// </summary>
    internal class DataContractFactory : IDataContractFactory
    {
        public DataContractFactory(IFailsafeReleaseManagementService failsafeReleaseManagementService)
        {
            if (failsafeReleaseManagementService == null)
            {
                throw new ArgumentNullException("failsafeReleaseManagementService");
            }
            m_FailsafeReleaseManagementService = failsafeReleaseManagementService;
        }
        private readonly IFailsafeReleaseManagementService m_FailsafeReleaseManagementService;

        // DataMemberReferenceStorageBase

        /// <summary>
        /// Creates a new data member reference for the given member.
        /// </summary>
        /// <param name="member">Member</param>
        /// <returns>Storage object of the member.</returns>
        public DataMemberReferenceStorageBase CreateDataMemberReference(IInterfaceMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            // Members that are not on a block are rejected, because the stored path always starts
            // at a block name.
            if (!member.HasBlock)
            {
                throw new NotSupportedException("Currently we only support storing members on blocks");
            }
            // The path runs from the block down to the member, with the member itself as the last
            // qualifier.
            return new DataMemberOnBlockStorage(member.Block.Name, this.GenerateQualifiers(member));
        }

        /// <summary>
        /// Resolves a member that refers to a data member using the given data member reference.
        /// </summary>
        /// <typeparam name="MemberType">Container type of the member, e.g. IInterface. This is needed to avoid casting issues.</typeparam>
        /// <param name="storage">Storage object.</param>
        /// <param name="blockResolver">Method that resolves a node that contains next level members. Needed to resolve child members recursively.</param>
        /// <returns>Resolved storage object.</returns>
        public MemberType ResolveDataMemberReference<MemberType>(DataMemberReferenceStorageBase storage, Func<string, IContainedMembersBase<MemberType>> blockResolver) where MemberType : IInterfaceMember
        {
            if (storage == null)
            {
                throw new ArgumentNullException("storage");
            }
            // A name that cannot be resolved throws InvalidOperationException containing that
            // name.
            return new DataMemberReferenceStorageResolver().ResolveDataMemberReference<MemberType>(storage, blockResolver, name => { throw new InvalidOperationException("Could not find member " + name); });
        }

        /// <summary>
        /// Creates an instance of the requested type.
        /// </summary>
        /// <param name="blockName">Block name.</param>
        /// <param name="refId">RefID.</param>
        /// <param name="partName">Part name.</param>
        /// <returns>New block mapping object.</returns>
        public BlockMappingStorageBase CreateBlockMapping(string blockName, int refId, string partName)
        {
            if (blockName == null)
            {
                throw new ArgumentNullException("blockName");
            }
            // An empty part name is treated like null, so the plain mapping without PartName is
            // stored.
            if (string.IsNullOrEmpty(partName))
            {
                return new BlockToRefIdMappingStorage(blockName, refId);
            }
            return new BlockToRefIdMappingWithPartNameStorage(blockName, refId, partName);
        }

        /// <summary>
        /// Creates an instance of a BlockMapStorage.
        /// </summary>
        /// <param name="mappings">Mappings to store.</param>
        /// <returns>Requested object.</returns>
        public BlockMapStorageBase CreateBlockMap(IEnumerable<BlockMappingStorageBase> mappings)
        {
            if (mappings == null)
            {
                throw new ArgumentNullException("mappings");
            }
            return new BlockMapListStorage(mappings);
        }

        /// <summary>
        /// Creates an instance of the requested type.
        /// </summary>
        /// <param name="blockName">Name of the block.</param>
        /// <returns>New block mapping object.</returns>
        public BlockMappingStorageBase CreateBlockSelfReferenceMapping(string blockName)
        {
            // There is no check here; a null blockName throws in the mapping constructor.
            return new BlockLoopbackMappingStorage(blockName);
        }

        /// <summary>
        /// Creates an instance of type GlobalAndCallTreeStorage
        /// </summary>
        /// <param name="blockContextGroups">Instruction block context group containing access records</param>
        /// <returns>New object of tpye GlobalAndCallTreeStorage</returns>
        public GlobalAndCallTreeStorageBase CreateGlobalAndCallTree(IEnumerable<BlockContextGroupStorageBase> blockContextGroups)
        {
            return new GlobalAndCallTreeListStorage(blockContextGroups);
        }

        /// <summary>
        /// Creates an instance of type BlockWithGlobalsContextGroupStorage based on the passed parameters
        /// </summary>
        /// <param name="instuctionblockname">Name of the instruction block</param>
        /// <param name="containsglobalcontext">Does the instruction block contains global contexts</param>
        /// <param name="containspropagation">Does the instruction block contains propagations</param>
        /// <param name="accessrecord">Context group containing access records</param>
        /// <param name="globalcontextgroups">Conections in terms of context groups</param>
        /// <returns>New object of type BlockWithGlobalsContextGroupStorage</returns>
        public BlockContextGroupStorageBase CreateBlockContextGroup(
            string instuctionblockname,
            bool containsglobalcontext,
            bool containspropagation,
            GlobalContextAccessRecordStorageBase accessrecord,
            IEnumerable<GlobalContextGroupStorageBase> globalcontextgroups)
        {
            return new BlockWithGlobalsContextGroupStorage(instuctionblockname, containsglobalcontext, containspropagation, accessrecord, globalcontextgroups);
        }

        /// <summary>
        /// Creates an instance of type GlobalContextAccessRecordListStorage with passed parameters.
        /// </summary>
        /// <param name="globalcontextaccesssubrecord">Collection of global access sub records</param>
        /// <returns>An instance of type GlobalContextAccessRecordListStorage.</returns>
        public GlobalContextAccessRecordStorageBase CreateAccessRecord(IEnumerable<GlobalContextAccessSubRecordStorageBase> globalcontextaccesssubrecord)
        {
            return new GlobalContextAccessRecordListStorage(globalcontextaccesssubrecord);
        }

        /// <summary>
        /// Creates an instance of type GlobalContextLocalAccessSubRecordToItemDataStorage with passed parameters.
        /// </summary>
        /// <param name="itemtype">Item Type</param>
        /// <param name="length">Length</param>
        /// <returns>An instance of type GlobalContextLocalAccessSubRecordToItemDataStorage</returns>
        public GlobalContextLocalAccessSubRecordToItemDataStorage CreateAccessRecordToItem(
            GlobalContextLocalAccessSubItemType itemtype,
            int length)
        {
            return new GlobalContextLocalAccessSubRecordToItemDataStorage(itemtype, length);
        }

        /// <summary>
        /// Creates an instance of type GlobalContextLocalAccessSubRecordToDatamemberStorage with passed parameters.
        /// </summary>
        /// <param name="itemType">Item Type</param>
        /// <param name="dataMemberReference">Data member reference</param>
        /// <returns>An instance of type GlobalContextLocalAccessSubRecordToDatamemberStorage</returns>
        public GlobalContextAccessSubRecordStorageBase CreateAccessRecordToDataMember(GlobalContextLocalAccessSubItemType itemType,
            DataMemberReferenceStorageBase dataMemberReference)
        {
            return new GlobalContextLocalAccessSubRecordToDatamemberStorage(itemType, dataMemberReference);
        }

        /// <summary>
        /// Creates an instance of type GlobalContextCutPointGroupStorage with passed parameters.
        /// </summary>
        /// <param name="contextgrouptype">Context Group Type</param>
        /// <param name="identifiers">Collection of identifiers</param>
        /// <param name="contextnode">Collection of Connections in terms of GlobalContextElementStorageBase</param>
        /// <returns>Instance of type GlobalContextCutPointGroupStorage</returns>
        public GlobalContextGroupStorageBase CreateCutpointGroup(GlobalContextGroupType contextgrouptype,
            IEnumerable<GlobalContextGroupIdentifierStorageBase> identifiers,
            IEnumerable<GlobalContextElementStorageBase> contextnode)
        {
            return new GlobalContextCutPointGroupStorage(contextgrouptype, identifiers, contextnode);
        }

        /// <summary>
        /// Creates an instance of type GlobalContextGroupIdentifierStorageBase with passed parameters.
        /// </summary>
        /// <param name="type">GlobalContextGroupIdentifierType enumeration</param>
        /// <param name="value">Value of the identifier</param>
        /// <returns>Instance of type GlobalContextGroupTypeValueIdentifierStorage</returns>
        public GlobalContextGroupIdentifierStorageBase CreateContextIdentifier(GlobalContextGroupIdentifierType type, string value)
        {
            return new GlobalContextGroupTypeValueIdentifierStorage(type, value);
        }

        /// <summary>
        /// Creates an instance of type GlobalContextJumpLabelContextGroupStorage with passed parameters.
        /// </summary>
        /// <param name="contextgrouptype">Context Group Type</param>
        /// <param name="identifiers">Collection of identifiers</param>
        /// <param name="contextnode">Collection of Connections in terms of GlobalContextElementStorageBase</param>
        /// <param name="jumplabeldirection">Direction of identifier</param>
        /// <returns>Instance of type GlobalContextJumpLabelContextGroupStorage</returns>
        public GlobalContextGroupStorageBase CreateJumpLabelGroup(GlobalContextGroupType contextgrouptype,
            IEnumerable<GlobalContextGroupIdentifierStorageBase> identifiers,
            IEnumerable<GlobalContextElementStorageBase> contextnode,
            JumpLabelDirection jumplabeldirection)
        {
            return new GlobalContextJumpLabelContextGroupStorage(contextgrouptype, identifiers, contextnode, jumplabeldirection);
        }

        /// <summary>
        /// Creates an instance of type GlobalContextCorrectionContextGroupStorage with passed parameters.
        /// </summary>
        /// <param name="contextgrouptype">Context Group Type</param>
        /// <param name="identifiers">Collection of identifiers</param>
        /// <param name="contextnode">Collection of Connections in terms of GlobalContextElementStorageBase</param>
        /// <param name="containsblockcalls">Are blockcalls contained</param>
        /// <param name="position">Position in code</param>
        /// <param name="correctionblocknumber">Correction blocknumber</param>
        /// <returns>Instance of type GlobalContextCorrectionContextGroupStorage</returns>
        public GlobalContextGroupStorageBase CreateCorrectionGroup(GlobalContextGroupType contextgrouptype,
            IEnumerable<GlobalContextGroupIdentifierStorageBase> identifiers,
            IEnumerable<GlobalContextElementStorageBase> contextnode,
            bool containsblockcalls, int position, uint correctionblocknumber)
        {
            return new GlobalContextCorrectionContextGroupStorage(contextgrouptype, identifiers, contextnode, containsblockcalls, position,
                correctionblocknumber);
        }

        /// <summary>
        /// Creates an instance of type GlobalContextCallContextGroupStorage with passed parameters.
        /// </summary>
        /// <param name="contextgrouptype">Group Type</param>
        /// <param name="identifiers">Collection of identifiers</param>
        /// <param name="contextnode">Collection of Connections in terms of GlobalContextElementStorageBase</param>
        /// <param name="callnumber">Number of the call</param>
        /// <param name="instancebsignaturevalue">Bsignature value of the instance</param>
        /// <param name="calledinstancename">Name of the called instance</param>
        /// <param name="positioncall">Position in code where call occurs</param>
        /// <param name="positionpropagation">Position in code of the propagation</param>
        /// <param name="localnumberofcallable">Local number of the callable</param>
        /// <param name="ismultiinstance">Is the block call multiinstance or not</param>
        /// <returns>Instance of type GlobalContextCallContextGroupStorage</returns>
        public GlobalContextGroupStorageBase CreateCallCorrectionGroup(GlobalContextGroupType contextgrouptype,
            IEnumerable<GlobalContextGroupIdentifierStorageBase> identifiers,
            IEnumerable<GlobalContextElementStorageBase> contextnode,
            uint callnumber, int instancebsignaturevalue, string calledinstancename, int positioncall, int positionpropagation,
            uint localnumberofcallable, bool ismultiinstance)
        {
            return new GlobalContextCallContextGroupStorage(contextgrouptype, identifiers, contextnode, callnumber, instancebsignaturevalue,
                calledinstancename, positioncall, positionpropagation, localnumberofcallable, ismultiinstance);
        }

        /// <summary>
        /// Creates an instance of type GlobalContextElementWithMemberAndRestrictionsStorage with passed parameters.
        /// </summary>
        /// <param name="nodetype">Type of the node</param>
        /// <param name="directiontype">Direction type value GlobalContextDirectionType</param>
        /// <param name="position">Position</param>
        /// <param name="member">Reference to the data member</param>
        /// <param name="restrictions">Restrictions value WiringRestrictionsEnum</param>
        /// <param name="bsignaturevalue">Bsignature value</param>
        /// <param name="macroid">Macro ID</param>
        /// <param name="bsignaturedebug">Bsignature value for debugging</param>
        /// <param name="instancebsignatures">Bsignature values of multi instances</param>
        /// <param name="additionalValue">Reference to the data member (additional values from V15 plus interfaces)</param>
        /// <returns>Instance of type GlobalContextElementStorageBase</returns>
        public GlobalContextElementStorageBase CreateContextElement(GlobalContextNodeType nodetype,
            GlobalContextDirectionType directiontype, int position, DataMemberReferenceStorageBase member,
            WiringRestrictionsEnum restrictions,
            int bsignaturevalue, long macroid, string bsignaturedebug, IEnumerable<int> instancebsignatures, DataMemberReferenceStorageBase additionalValue = null)
        {
            // Versions below 15 get the older contract, and additionalValue is dropped. Example:
            // 14.x ignores it, while 15.0 stores it.
            if (this.m_FailsafeReleaseManagementService.SafetyCompatibilityVersion.Major < 15)
                return new GlobalContextElementWithMemberAndRestrictionsStorage(nodetype, directiontype, position, member, restrictions, bsignaturevalue, macroid, bsignaturedebug, instancebsignatures);

            else
                return new GlobalContextElementWithMemberAndRestrictionsV15Storage(nodetype, directiontype, position, member, restrictions, bsignaturevalue, macroid, bsignaturedebug, instancebsignatures, additionalValue);
        }


        #region Helpers

        private IEnumerable<QualifierIdentifierStorageBase> GenerateQualifiers(IInterfaceMember member)
        {
            // Parents are emitted in reverse order, and the member itself comes last.
            foreach (IInterfaceMember p in member.Parents.Reverse())
            {
                yield return CreateSingleIdentifierStorage(p);
            }
            yield return this.CreateSingleIdentifierStorage(member);
        }

        private QualifierIdentifierStorageBase CreateSingleIdentifierStorage(IInterfaceMember member)
        {
            // Only the last entry of ArrayIndices is stored. Example: {{1},{2,3}} stores [2,3].
            if (member.AreYouA(DataMemberContext.MemberOfArray))
            {
                int[][] indices = member.ArrayIndices;
                // An empty ArrayIndices would throw here.
                return new QualifierArrayIdentifierStorage(member.Name, indices[indices.Length - 1]);
            }
            return new QualifierNameIdentifierStorage(member.Name);
        }

        #endregion
    }
}
