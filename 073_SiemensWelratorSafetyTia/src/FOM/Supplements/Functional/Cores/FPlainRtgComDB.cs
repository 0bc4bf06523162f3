/*
 * Plain source data block that can take part in runtime group communication. It extends
 * FPlainSourceDb, exposes its coded counterpart typed as IFCodedRtgComDB, and can convert itself
 * back to an FPlainSourceDb through the functional type changer. It also resolves the linked
 * runtime group communication object on demand. HasRuntimegroupCommunication and
 * RuntimegroupCommunication both run the same link lookup, so each call queries the model again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Additionals;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FPlainRtgComDB: FPlainSourceDb, IFPlainRtgComDB
    {
        private readonly IFunctionalTypeChanger m_FunctionalTypeChanger;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public FPlainRtgComDB(FunctionalBlockData functionalBlockData,
            IFHasDataBlock dataBlock,
            IFunctionalTypeChanger functionalTypeChanger,
            IFailsafeObjectFactory failsafeObjectFactory,
            IPlainCodedLinkLogic plainCodedLinkLogic) :
            base(functionalBlockData, dataBlock, functionalTypeChanger, plainCodedLinkLogic)
        {
            if (functionalTypeChanger == null) throw new ArgumentNullException("functionalTypeChanger");

            m_FunctionalTypeChanger = functionalTypeChanger;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// Explicit implementation that casts the base CodedBlock to the communication-specific
        /// coded type; the cast throws InvalidCastException if the linked coded block is of another
        /// kind.
        /// </summary>
        IFCodedRtgComDB IFPlainBlock<IFCodedRtgComDB>.CodedBlock
        {
            get { return (IFCodedRtgComDB)CodedBlock; }
        }

        public IFPlainSourceDb ChangeToFPlainSourceDb()
        {
            // Passes this wrapper and its underlying block to the changer and returns the wrapper
            // the changer produces.
            return m_FunctionalTypeChanger.ChangeFPlainRtgComDBToFPlainSourceDb(this, BlockData.FBlock);
        }

        public bool HasRuntimegroupCommunication { get { return GetRuntimegroupCommunicationBlock() != null; } }
        public IFRuntimegroupCommunication RuntimegroupCommunication { get { return GetRuntimegroupCommunicationBlock(); } }

        private IFRuntimegroupCommunication GetRuntimegroupCommunicationBlock()
        {
            // Follows the relation from this data block to RuntimegroupCommunicationInfo. When
            // several objects are linked, only the first is used. When none is linked, the result
            // is null, which HasRuntimegroupCommunication reports as false.
            IEnumerable<ICoreObject> coreObjects = CoreObject.GetLinkedObjects(RuntimegroupCommunicationInfo.InRelations.SafetyCommunicationDataBlockToRuntimegroupCommunicationInfo).ToListAndDispose();
            if (coreObjects.Any())
            {
                ICoreObject runtimeGroupCommunicationBlock = coreObjects.First();
                return m_FailsafeObjectFactory.Create<IFRuntimegroupCommunication>(runtimeGroupCommunicationBlock);
            }
            return null;
        }
    }
}
