/*
 * Wraps a cover instance data block, always reports itself as a cover block, and exposes what it
 * is linked to: the FCommunication reached through the block's encapsulated core object, the cover
 * schema reached through the instance data block's function block, and whether PASS_VALUES holds
 * explicit values. Each property queries the object model on every access and does not cache.
 * Callers must check HasFCommunication before reading FCommunication, because that getter throws
 * when the link is absent.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class CommunicationCoverInstance : FFrameLogicBlock, ICommunicationCoverInstance
    {
        /// <summary>
        /// Turns raw core objects from the model into typed wrappers; the constructor requires it
        /// to be non-null.
        /// </summary>
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public CommunicationCoverInstance(FunctionalBlockData functionalBlockData, IFailsafeObjectFactory failsafeObjectFactory)
            : base(functionalBlockData)
        {
            if (failsafeObjectFactory == null) throw new ArgumentNullException("failsafeObjectFactory");

            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public override bool IsCoverBlock { get { return true; } }

        public IFCommunication FCommunication
        {
            get
            {
                // Tests the same relation that HasFCommunication reads, so the two stay
                // consistent; a new wrapper is created on each successful read.
                if (!HasFCommunication)
                    throw new InvalidOperationException("This cover instance has no FCommuncation. Ask HasFCommunication before.");

                return m_FailsafeObjectFactory.Create<IFCommunication>(BlockData.FBlock.ExtractEncapsulatedCoreObject().GetLinkedObject(Siemens.Welrator.Safety.Model.FCommunication.InRelations.CoverInstanceDataBlockToFCommunication));
            }
        }
        public bool HasFCommunication
        {
            get
            {
                return BlockData.FBlock.ExtractEncapsulatedCoreObject().HasLinkedObject(Siemens.Welrator.Safety.Model.FCommunication.InRelations.CoverInstanceDataBlockToFCommunication);
            }
        }

        public ICommunicationCoverSchema CommunicationCoverSchema
        {
            get
            {
                // Depends on the instance data block having a function block, which is the
                // condition HasCommunicationCoverSchema reports.
                return GetFBlock<IFInstanceDataBlock>().FunctionBlock.GetFBlockExtension<ICommunicationCoverSchema>();
            }
        }

        public bool HasCommunicationCoverSchema
        {
            get { return GetFBlock<IFInstanceDataBlock>().HasFunctionBlock; }
        }

        public bool HasUserDefinedPassValuesSet
        {
            get
            {
                // Returns false when the interface has no PASS_VALUES member; otherwise true only
                // if at least one of its elementary members has an explicit value, so an empty
                // member list also gives false.
                var passValues = FBlock.BlockInterface.GetChildByNameOrDefault("PASS_VALUES");
                if (passValues == null)
                    return false;

                return passValues.AllElementaryMembers.Any(t => t.HasExplicitValue);
            }
        }
    }
}
