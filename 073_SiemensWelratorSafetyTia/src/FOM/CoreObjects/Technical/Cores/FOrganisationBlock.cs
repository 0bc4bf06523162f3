using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    /// <summary>
    /// An F-organisation block (cyclic interrupt, program cycle, synchronous cycle): a code block whose priority, cycle
    /// time and phase shift are those of its OB event, and which calls the main safety block of its F-runtime group.
    /// </summary>
    internal abstract class FOrganisationBlock : FCodeBlock, IFOrganisationBlock
    {
        protected FOrganisationBlock(ICoreObject iecplBlock, BlockData blockData, IStorageConverter<ICompilerBlockVersion, CompilerBlockVersionStorageBase> converter, IInterfaceCommonFactory commonFactory, IBlocknameLookupStorage blocknameLookupStorage)
            : base(iecplBlock, blockData, converter, commonFactory, blocknameLookupStorage)
        {
        }

        /// <summary>
        /// The subtype of the block ("OB.CyclicInterrupt.Safety" ...).
        /// </summary>
        public string Subtype => CommonUtilities.GetSubtype(CoreObject);

        /// <summary>
        /// The event data of the OB, as the block's OB data gives its event.
        /// </summary>
        public IFEventData EventData
            => BlockData.FomTechnicalCoreObjectsBlFactory.CreateFEventData(CoreObject, (Block as IOnlinePlusCodeBlock)?.OBData?.Event);

        public int Priority
        {
            get { return EventData.Priority; }
            set { EventData.Priority = value; }
        }

        public int CycleTime
        {
            get { return EventData.Cycletime; }
            set { EventData.Cycletime = value; }
        }

        public int Phaseshift
        {
            get { return EventData.Phaseshift; }
            set { EventData.Phaseshift = value; }
        }

        /// <summary>
        /// Whether the OB is the caller of the main safety block of an F-runtime group (linked from the group's
        /// information by RuntimegroupInfoToMainSafetyCallers).
        /// </summary>
        public bool HasFRuntimegroup => RuntimegroupInfoCore != null;

        /// <summary>
        /// The F-runtime group whose main safety block the OB calls; null when it calls none.
        /// </summary>
        public IFRuntimegroup FRuntimegroup
        {
            get
            {
                ICoreObject runtimegroupInfo = RuntimegroupInfoCore;
                return runtimegroupInfo == null
                    ? null
                    : ((IAbstractFailsafeObjectFactory<ICoreObject>)BlockData.FailsafeObjectFactory).Create<IFRuntimegroup>(runtimegroupInfo);
            }
        }

        private ICoreObject RuntimegroupInfoCore
            => CoreObject.GetLinkedObject(RuntimegroupInfo.InRelations.MainSafetyCallerToRuntimegroupInfos);
    }
}
