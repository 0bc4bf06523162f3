/*
 * Turns a global access and call tree into storage objects by walking it from the top down. The
 * tree yields block context groups; each of these yields its access record and its global context
 * groups, and each global context group yields its identifiers and context elements. Every storage
 * object is created by the injected factory, and child sequences are passed on as lazy Select
 * projections. The Map overloads are chosen by the argument's static type, so each lambda reaches
 * the matching one.
 */
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    /// <summary>
    /// Converts the in-memory global access and call tree into data contracts created by the
    /// factory.
    /// </summary>
    class GlobalAndCallTreeSerializationMapper : IGlobalAndCallTreeSerializationMapper
    {
        /// <summary>
        /// The only state: the mapper keeps nothing between calls, so one instance can map several
        /// trees.
        /// </summary>
        private readonly IDataContractFactory m_DataContractFactory;

        /// <summary>
        /// A null factory is rejected here so every Map call can use the field without a check.
        /// </summary>
        public GlobalAndCallTreeSerializationMapper(IDataContractFactory dataContractFactory)
        {
            if (dataContractFactory == null) throw new ArgumentNullException(nameof(dataContractFactory));

            m_DataContractFactory = dataContractFactory;
        }

        public GlobalAndCallTreeStorageBase Map(IGlobalAndCallTree globalAndCallTree)
        {
            // Block context groups are mapped lazily through Select, so the factory decides when
            // enumeration happens.
            return m_DataContractFactory.CreateGlobalAndCallTree(globalAndCallTree.Select(blockContextGroup => Map(blockContextGroup)));
        }


        /// <summary>
        /// Stores the block's name rather than the block itself, along with its two flags, its
        /// access record and its global context groups. The access record's storage object is
        /// created during this call, while the groups are mapped lazily.
        /// </summary>
        public BlockContextGroupStorageBase Map(IBlockContextGroup blockContextGroup)
        {
            return m_DataContractFactory.CreateBlockContextGroup(blockContextGroup.Block.Name, blockContextGroup.HasGlobalContext, blockContextGroup.HasPropagationExpectation,
                Map(blockContextGroup.AccessRecord),
                blockContextGroup.Select(globalContextGroup => Map(globalContextGroup)));
        }

        private GlobalContextGroupStorageBase Map(IGlobalContextGroup globalContextGroup)
        {
            // Each cast yields null when the group does not implement that interface, and the
            // count below relies on this.
            var callContextGroup = globalContextGroup as ICallContextGroup;
            var correctionContextGroup = globalContextGroup as ICorrectionBlockContextGroup;
            var jumpContextGroup = globalContextGroup as IJumpGlobalContextGroup;

            // The type checks below take the first match. A group implementing more than one
            // interface would be serialized ambiguously, so it is rejected instead.
            if (KroneckerDelta(callContextGroup) + KroneckerDelta(correctionContextGroup) + KroneckerDelta(jumpContextGroup) > 1)
            {
                throw new NotSupportedException("Class hierarchy has changed. We expect that at most one interface is implemented. Cannot serialize this.");
            }

            // The ambiguity check above means the order of these three tests does not matter for
            // any group it accepts.
            if (callContextGroup != null)
            {
                return MapCallContextGroup(callContextGroup);
            }
            if (correctionContextGroup != null)
            {
                return MapCorrectionContextGroup(correctionContextGroup);
            }
            if (jumpContextGroup != null)
            {
                return MapJumpContextGroup(jumpContextGroup);
            }
            // A group that is none of the three specialised kinds is stored as a plain cutpoint
            // group.
            return MapSimpleCutpointGroup(globalContextGroup);
        }


        private GlobalContextGroupStorageBase MapCallContextGroup(ICallContextGroup callContextGroup)
        {
            // A missing call or propagation record is stored as position -1; the call number,
            // instance data, local call number and multi-instance flag are copied as they are.
            return m_DataContractFactory.CreateCallCorrectionGroup(callContextGroup.GlobalContextGroupType,
                callContextGroup.Identifiers.Select(MapIdentifier),
                callContextGroup.Select(MapNode),
                callContextGroup.CallNumber, callContextGroup.InstanceBSignatureValue, callContextGroup.CalledInstanceName,
                callContextGroup.CallRecord?.Position ?? -1, callContextGroup.PropagationRecord?.Position ?? -1,
                callContextGroup.LocalCallNumberOfCallable,
                callContextGroup.IsMultiinstance);
        }

        private GlobalContextGroupStorageBase MapCorrectionContextGroup(ICorrectionBlockContextGroup correctionBlockContextGroup)
        {
            // As with call groups, a missing access sub-record is stored as position -1, and the
            // block-call flag and correction block number are copied unchanged.
            return m_DataContractFactory.CreateCorrectionGroup(correctionBlockContextGroup.GlobalContextGroupType,
                correctionBlockContextGroup.Identifiers.Select(MapIdentifier),
                correctionBlockContextGroup.Select(MapNode),
                correctionBlockContextGroup.ContainsBlockCalls,
                correctionBlockContextGroup.AccessSubRecord?.Position ?? -1,
                correctionBlockContextGroup.CorrectionBlockNumber);
        }

        private GlobalContextGroupStorageBase MapJumpContextGroup(IJumpGlobalContextGroup jumpGlobalContextGroup)
        {
            // Jump groups add only the jump direction to the fields that every group shares.
            return m_DataContractFactory.CreateJumpLabelGroup(jumpGlobalContextGroup.GlobalContextGroupType,
                jumpGlobalContextGroup.Identifiers.Select(MapIdentifier),
                jumpGlobalContextGroup.Select(MapNode),
                jumpGlobalContextGroup.Direction);
        }

        private GlobalContextGroupStorageBase MapSimpleCutpointGroup(IGlobalContextGroup globalContextGroup)
        {
            // Carries only the shared fields: the group type, its identifiers and its elements.
            return m_DataContractFactory.CreateCutpointGroup(globalContextGroup.GlobalContextGroupType,
                globalContextGroup.Identifiers.Select(MapIdentifier), globalContextGroup.Select(MapNode));
        }

        private GlobalContextElementStorageBase MapNode(IGlobalContextElement globalContextElement)
        {
            // Value is always mapped to a data member reference, so a null Value would throw here.
            // AdditionalValue is mapped only when HasAdditionalValue is true and is null
            // otherwise. InstanceBSignatures is copied into a list at mapping time, while the
            // group sequences stay lazy.
            return m_DataContractFactory.CreateContextElement(globalContextElement.NodeType, globalContextElement.DirectionType,
                globalContextElement.AccessSubRecord?.Position ?? -1,
                m_DataContractFactory.CreateDataMemberReference(globalContextElement.Value.CompileIntefaceMember),
                globalContextElement.Restrictions, globalContextElement.BSignatureValue, globalContextElement.MacroId,
                globalContextElement.BSignatureDebug, globalContextElement.InstanceBSignatures.ToList(),
                globalContextElement.HasAdditionalValue ? m_DataContractFactory.CreateDataMemberReference(globalContextElement.AdditionalValue.CompileIntefaceMember) : null);
        }

        private GlobalContextGroupIdentifierStorageBase MapIdentifier(GlobalContextGroupIdentifier arg)
        {
            // Copies an identifier's type and value unchanged.
            return m_DataContractFactory.CreateContextIdentifier(arg.Type, arg.Value);
        }

        /// <summary>
        /// Yields 1 for a non-null reference and 0 for null, so summing the results counts how many
        /// interfaces matched.
        /// </summary>
        private int KroneckerDelta(object o)
        {
            return o != null ? 1 : 0;
        }


        /// <summary>
        /// Maps each sub-record of the access record in its enumeration order.
        /// </summary>
        private GlobalContextAccessRecordStorageBase Map(IGlobalContextLocalAccessRecord accessRecord)
        {
            return m_DataContractFactory.CreateAccessRecord(accessRecord.Select(accessSubRecord => Map(accessSubRecord)));
        }

        private GlobalContextAccessSubRecordStorageBase Map(IGlobalContextLocalAccessSubRecordBase subRecord)
        {
            // Item sub-records are checked first. Anything else must be a simple-member
            // sub-record, or the cast below throws InvalidCastException.
            var itemRecord = subRecord as IGlobalContextLocalAccessSubRecord;

            if (itemRecord != null)
            {
                // An item sub-record stores only its item type and length, with no member
                // reference.
                return m_DataContractFactory.CreateAccessRecordToItem(itemRecord.ItemType, itemRecord.Length);
            }

            // A simple-member sub-record stores its item type and a reference to its correction
            // member.
            var simpleMemberRecord = (IGlobalContextLocalAccessSubRecordSimpleMember)subRecord;
            return m_DataContractFactory.CreateAccessRecordToDataMember(simpleMemberRecord.ItemType, m_DataContractFactory.CreateDataMemberReference(simpleMemberRecord.CorrectionMember));
        }
    }
}
