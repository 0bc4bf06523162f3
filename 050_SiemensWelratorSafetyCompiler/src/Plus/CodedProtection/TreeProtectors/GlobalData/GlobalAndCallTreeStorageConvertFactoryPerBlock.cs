using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Storage;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
     class GlobalAndCallTreeStorageConvertFactoryPerBlock : IStorageConverter<IGlobalAndCallTreeStorage, BlockContextGroupStorageBase>,
                                                                 IBlockContextGroupDispatcher<bool, IGlobalAndCallTreeStorage>,
                                                                 IAccessRecordDispatcher< bool, IGlobalContextLocalAccessRecord>,
                                                                 IAccessSubRecordDispatcher<IGlobalContextLocalAccessRecord,bool>,
                                                                 IGlobalContextGroupDispatcher<GlobalAndCallTreeStorageConvertFactoryPerBlock.GlobalContextData, IGlobalContextGroup>,
                                                                 IGlobalContextGroupIdentiferDispatcher<bool, GlobalContextGroupIdentifier>,
                                                                 IGlobalContextElementDispatcher<GlobalAndCallTreeStorageConvertFactoryPerBlock.GlobalContextData, IGlobalContextElement>
    {
        private readonly IGlobalTreeFactory m_GlobalTreeFactory;
        private readonly IGlobalAndCallTreeSerializationMapper m_Mapper;
        private readonly IInstructionBlock m_InstructionBlock;
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;
        private readonly IDataContractFactory m_DataContractFactory;

        /// <summary>
        /// Built on first use and then reused for the life of this converter, so block references
        /// are resolved once per block.
        /// </summary>
        private IDictionary<string, IOfflineBlockBase> m_BlockReferences; 
        private IDictionary<string, IOfflineBlockBase> BlockReferences
        {
            get
            {
                if (m_BlockReferences == null) 
                {
                    // Assumes the block of the instruction block is a code block; any other block
                    // makes this cast throw.
                    m_BlockReferences = ((IFCodeBlock)m_InstructionBlock.Block).GetOldBlockNameLookupTableFobSplitSupport(m_InstructionBlock.CodedTree.BlockReferenceResolver);
                }
                return m_BlockReferences;
            }            
        }

        /// <summary>
        /// State shared while converting the groups of one block.
        /// </summary>
        private class GlobalContextData
        {
            public IGlobalContextLocalAccessRecord LocalAccessRecord { get; set; }
            public List<IGlobalContextGroup> Groups { get; set; }
        }

        /// <summary>
        /// The instruction block and interface value factory are not checked for null; they are
        /// used only once conversion starts.
        /// </summary>
        public GlobalAndCallTreeStorageConvertFactoryPerBlock(IGlobalTreeFactory globalTreeFactory, IGlobalAndCallTreeSerializationMapper mapper, IInstructionBlock instructionBlock, IInterfaceValueFactory interfaceValueFactory, IDataContractFactory dataContractFactory)
        {
            if (globalTreeFactory == null)
            {
                throw new ArgumentNullException("globalTreeFactory");
            }
            if (mapper == null)
            {
                throw new ArgumentNullException("mapper");
            }
            if (dataContractFactory == null)
            {
                throw new ArgumentNullException("dataContractFactory");
            }
            m_GlobalTreeFactory = globalTreeFactory;
            m_Mapper = mapper;
            m_InstructionBlock = instructionBlock;
            m_InterfaceValueFactory = interfaceValueFactory;
            m_DataContractFactory = dataContractFactory;
        }

        private List<IGlobalContextGroup> ConvertContextGroups(BlockWithGlobalsContextGroupStorage instance, IGlobalContextLocalAccessRecord accessRecord)
        {

            var result = new List<IGlobalContextGroup>();
            // One context object is shared by every group and element of the block: it carries the
            // block's local access record, which positions index into, and the growing list of
            // converted groups.
            GlobalContextData globalbdata = new GlobalContextData()
            {
                LocalAccessRecord = accessRecord,
                Groups = result

            };
            foreach (var groupStorage in instance.GlobalContextGroups)
            {
                // The shared Groups list is the same list the caller returns, so every group is
                // added as soon as it is built and later groups, such as corrections, can look up
                // earlier ones.
                var group = groupStorage.Accept(this, globalbdata);
                result.Add(group);
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the in-memory tree from its stored form by visiting the stored block group; the
        /// bool passed through the visitors carries no information.
        /// </summary>
        public IGlobalAndCallTreeStorage Convert(BlockContextGroupStorageBase instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            return instance.Accept(this, true);
        }

        /// <summary>
        /// The reverse direction is handed entirely to the mapper.
        /// </summary>
        public BlockContextGroupStorageBase Convert(IGlobalAndCallTreeStorage instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            return m_Mapper.Map(instance.BlockContextGroup);
        }

        public IGlobalAndCallTreeStorage CreateNew()
        {
            return m_GlobalTreeFactory.CreateGlobalAndCallTreeStorage();
        }
        
        /// <summary>
        /// Builds a fresh storage for the block: the access record first, then the groups, then the
        /// block group that joins them.
        /// </summary>
        IGlobalAndCallTreeStorage IBlockContextGroupDispatcher<bool, IGlobalAndCallTreeStorage>.Visit(BlockWithGlobalsContextGroupStorage instance, bool data)
        {
            var globalAndCallTreeStorage = CreateNew();
            // The access record is converted and locked before any group, because the groups and
            // elements take sub items from it by position.
            var groupAccessRecord = instance.AccessRecord.Accept(this, true);
            var groups = this.ConvertContextGroups(instance, groupAccessRecord);
            var blockContextGroup = m_GlobalTreeFactory.CreateBlockContextGroup(m_InstructionBlock,
                                                                    groupAccessRecord,
                                                                    groups,
                                                                    instance.ContainsGlobalContext,
                                                                    instance.ContainsPropagation);

            globalAndCallTreeStorage.BlockContextGroup = blockContextGroup;

            return globalAndCallTreeStorage;
        }

        IGlobalContextLocalAccessRecord IAccessRecordDispatcher<bool, IGlobalContextLocalAccessRecord>.Visit(GlobalContextAccessRecordListStorage instance, bool data)
        {
            var record = m_GlobalTreeFactory.CreateGlobalContextLocalAccessRecord();

            foreach (var subRecordStorage in instance.GlobalContextAccessSubRecord)
            {
                subRecordStorage.Accept(this, record);
            }

            // The record is locked once all sub records are inserted, so groups that index into it
            // see a fixed set of entries.
            record.Lock();
            return record;
        }


        bool IAccessSubRecordDispatcher<IGlobalContextLocalAccessRecord, bool>.Visit(GlobalContextLocalAccessSubRecordToDatamemberStorage ccorrRecord, IGlobalContextLocalAccessRecord data)
        {
            // Only ccorr reads can be rebuilt; any other item type stops the conversion.
            if (ccorrRecord.ItemType != GlobalContextLocalAccessSubItemType.CCorrRead)
            {
                throw new InvalidOperationException("Only reads on ccorrs are supported.");
            }
            // Members of other blocks are resolved by block name through the lazily built block
            // reference table; an unknown name throws from the dictionary lookup.
            var record = m_DataContractFactory.ResolveDataMemberReference<ICompileInterfaceMember>(ccorrRecord.DataMember, z => BlockReferences[z].CompileInterface);
            data.InsertCCorrReadRecord(record);
            
            return true;
        }

        /// <summary>
        /// Plain item records carry only their type and length and need no resolving.
        /// </summary>
        bool IAccessSubRecordDispatcher<IGlobalContextLocalAccessRecord, bool>.Visit(GlobalContextLocalAccessSubRecordToItemDataStorage itemstorage, IGlobalContextLocalAccessRecord data)
        {
            data.InsertRecord(itemstorage.ItemType, itemstorage.Length);
            return true;
        }

        IGlobalContextGroup IGlobalContextGroupDispatcher<GlobalContextData, IGlobalContextGroup>.Visit(GlobalContextCutPointGroupStorage globalcontextcutpointgroupstorage, GlobalContextData data)
        {
            var childNodes = ((ICallAndAccessTreeFactory)this.m_GlobalTreeFactory).CreateCutPointContextGroup(globalcontextcutpointgroupstorage.ContextGroupType,
                                                          globalcontextcutpointgroupstorage.Identifiers.Select(x => GetIdentifier(x)).ToArray());
            AddNodes(childNodes, globalcontextcutpointgroupstorage.ContextNode, data);
            return childNodes;
        }
 

        /// <summary>
        /// Resolves the called block, then builds the call group with the access record entries for
        /// the call and for propagation.
        /// </summary>
        IGlobalContextGroup IGlobalContextGroupDispatcher<GlobalContextData, IGlobalContextGroup>.Visit(GlobalContextCallContextGroupStorage callContextData, GlobalContextData data)
        {
            var localAccessRecord = data.LocalAccessRecord;
            ICallable callee;
            // A multi instance is looked up by name as a member of this block's own interface; any
            // other call resolves the called instance block through the block reference table and
            // checks it first.
            if (callContextData.IsMultiInstance) 
            {
                var multiInstanceMember = m_InstructionBlock.CompileInterface.GetCompileInterfaceMember(callContextData.CalledInstanceName);
                callee = m_InstructionBlock.CodedTree.GetEvtalinbleFor<ICallable>(multiInstanceMember);
            }
            else
            {
                var calledIdb = GetCalledIdb(callContextData);
                this.VerifiyCalledIdb(calledIdb);
                callee = m_InstructionBlock.CodedTree.GetCallableFor(calledIdb);
            }

            var result = ((ICallAndAccessTreeFactory)this.m_GlobalTreeFactory).CreateCallContextGroup(callee,
                                                                callContextData.LocalNumberOfCallable,
                                                                callContextData.CallNumber,
                                                                callContextData.PositionCall >= 0 ? (IGlobalContextLocalAccessSubRecord)localAccessRecord[callContextData.PositionCall] : null,
                                                                callContextData.PositionPropagation >= 0 ? (IGlobalContextLocalAccessSubRecord)localAccessRecord[callContextData.PositionPropagation] : null,
                                                                callContextData.InstanceBSignatureValue,
                                                                callContextData.ContextGroupType);
           
            AddNodes(result, callContextData.ContextNode, data);
            return result;
        }


        /// <summary>
        /// Throws a user compile error when the called instance block does not match, except when
        /// this block is an organisation block, the callee has a coded block with a plain block, or
        /// this block has no coded block.
        /// </summary>
        private void VerifiyCalledIdb(IFInstanceDataBlock calledIdb)
        {
            var fblockExtension = calledIdb.FBlockExtension as IFCodedBlock;
            if (m_InstructionBlock.Block is IFOrganisationBlock) 
            {
                return;
            }
            if (fblockExtension != null && fblockExtension.HasPlainBlock) 
            {
                return;
            }
            IFCodedBlock codedBlock;
            if (!m_InstructionBlock.TryGetCodedBlock(out codedBlock))
            {
                return;
            }
            // The error is reported against the plain block of this block, so the message points
            // at the user's code rather than its coded form.
            var plainBlock = codedBlock.PlainBlock.FBlock;
            var feedback = FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(plainBlock);

            var entry = FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateBlockSectionWithoutRuntimegroupEntry(FeedbackType.Global, plainBlock), MessageClass.Error, FeedbackMessage.NonCorrespondingInstanceDBs, plainBlock.Cpu, feedback, plainBlock.BlockName);
            throw new FCompilerUserException(entry);

        }

        private IFInstanceDataBlock GetCalledIdb(GlobalContextCallContextGroupStorage groupdata)
        {
            var callee = BlockReferences[groupdata.CalledInstanceName];
            // The cast throws when the name resolves to a block that is not an instance data
            // block, and the lookup throws when the name is not in the table.
            var calledIdb = (IFInstanceDataBlock)callee;
            return calledIdb;
        }

        IGlobalContextGroup IGlobalContextGroupDispatcher<GlobalContextData, IGlobalContextGroup>.Visit(GlobalContextCorrectionContextGroupStorage correctionData, GlobalContextData data)
        {
            var identifiers = correctionData.Identifiers.Select(x => GetIdentifier(x)).ToArray();
            // Exactly one identifier of type CorrectionLabelName is required; Single throws when
            // there is none or more than one.
            var labelName = identifiers.Single(t => t.Type == GlobalContextGroupIdentifierType.CorrectionLabelName).Value;
            // Each correction group must find exactly one jump group with its label among the
            // groups already converted in this block, so its jump group has to come earlier in the
            // stored order; with none or with two, Single throws.
            var jumpContextGroup = data.Groups.OfType<IJumpGlobalContextGroup>().Single(t => t.CorrectionLabelName == labelName);

            var correctionFopGroup = ((ICallAndAccessTreeFactory)m_GlobalTreeFactory).CreateCorrectionBlockContextGroup(correctionData.ContextGroupType,
                                                                                                    correctionData.ContainsBlockCalls,
                                                                                                    correctionData.CorrectionBlockNumber,
                                                                                                    correctionData.Position >= 0 ? (IGlobalContextLocalAccessSubRecord)data.LocalAccessRecord[correctionData.Position] : null,
                                                                                                    jumpContextGroup,
                                                                                                    identifiers
                                                                                                     );

            AddNodes(correctionFopGroup, correctionData.ContextNode, data);
            return correctionFopGroup;
        }

        IGlobalContextGroup IGlobalContextGroupDispatcher<GlobalContextData, IGlobalContextGroup>.Visit(GlobalContextJumpLabelContextGroupStorage jumpData, GlobalContextData data)
        {
            var jumpContextGroup = ((ICallAndAccessTreeFactory)m_GlobalTreeFactory).CreateJumpGlobalContextGroup(jumpData.JumpLabelDirection, jumpData.Identifiers.Select(x => GetIdentifier(x)).ToArray());
            AddNodes(jumpContextGroup, jumpData.ContextNode, data);
   
            return jumpContextGroup;

        }

        GlobalContextGroupIdentifier IGlobalContextGroupIdentiferDispatcher<bool, GlobalContextGroupIdentifier>.Visit(GlobalContextGroupTypeValueIdentifierStorage globalcontextgrouptypevalueidentifierstorage, bool data)
        {
            return m_GlobalTreeFactory.CreateGlobalContextGroupIdentifier(globalcontextgrouptypevalueidentifierstorage.Type, globalcontextgrouptypevalueidentifierstorage.Value);
        }

        /// <summary>
        /// Elements are converted and added in stored order, so the order of nodes in a group
        /// matches the stored form.
        /// </summary>
        private void AddNodes(IGlobalContextGroup result, IEnumerable<GlobalContextElementStorageBase> contextNode, GlobalContextData data)
        {
            foreach (var contextElement in contextNode.Select(x => x.Accept(this, data)))
            {
                result.Add(contextElement);
            }
        }

        IGlobalContextElement IGlobalContextElementDispatcher<GlobalContextData, IGlobalContextElement>.Visit(GlobalContextElementWithMemberAndRestrictionsStorage elementData, GlobalContextData data)
        {
            var datamember = m_DataContractFactory.ResolveDataMemberReference<ICompileInterfaceMember>(elementData.Member, z => BlockReferences[z].CompileInterface);
            var referenceValue = m_InterfaceValueFactory.CreateInterfaceValue(datamember, m_InstructionBlock.CodedTree, false);
            // The older element form has no additional value, so null is always passed.
            IInterfaceValue additionalReferenceValue = null;
            // A negative position means no linked sub item; zero or more indexes into the block's
            // local access record.
            var localAccessRecordSubItem = (elementData.Position >= 0) ? data.LocalAccessRecord[elementData.Position] : null;
            return ((ICallAndAccessTreeFactory)this.m_GlobalTreeFactory).CreateGlobalContextElement(referenceValue, elementData.NodeType, elementData.DirectionType, localAccessRecordSubItem, elementData.BSignatureValue, elementData.BSignatureDebug, elementData.InstanceBSignatures.ToArray(), elementData.Restrictions, elementData.MacroId, additionalReferenceValue);
        }

        IGlobalContextElement IGlobalContextElementDispatcher<GlobalContextData, IGlobalContextElement>.Visit(GlobalContextElementWithMemberAndRestrictionsV15Storage elementData, GlobalContextData data)
        {
            var datamember = m_DataContractFactory.ResolveDataMemberReference<ICompileInterfaceMember>(elementData.Member, z => BlockReferences[z].CompileInterface);
            var referenceValue = m_InterfaceValueFactory.CreateInterfaceValue(datamember, m_InstructionBlock.CodedTree, false);
            IInterfaceValue additionalReferenceValue = null;
            // The additional value is optional; without it null is passed on, as for the older
            // element form.
            if (elementData.AdditionalValue!= null) 
            {
                var additionaldatamember = m_DataContractFactory.ResolveDataMemberReference<ICompileInterfaceMember>(elementData.AdditionalValue, z => BlockReferences[z].CompileInterface);
                additionalReferenceValue = m_InterfaceValueFactory.CreateInterfaceValue(additionaldatamember, m_InstructionBlock.CodedTree, false);
            }
            var localAccessRecordSubItem = (elementData.Position >= 0) ? data.LocalAccessRecord[elementData.Position] : null;
            return ((ICallAndAccessTreeFactory)m_GlobalTreeFactory).CreateGlobalContextElement(referenceValue, elementData.NodeType, elementData.DirectionType, localAccessRecordSubItem, elementData.BSignatureValue, elementData.BSignatureDebug, elementData.InstanceBSignatures.ToArray(), elementData.Restrictions, elementData.MacroId, additionalReferenceValue);
        }

        private GlobalContextGroupIdentifier GetIdentifier(GlobalContextGroupIdentifierStorageBase identifierStorage)
        {
            return identifierStorage.Accept(this, true);
        }
    }
}
