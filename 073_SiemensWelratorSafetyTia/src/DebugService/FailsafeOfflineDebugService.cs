namespace Siemens.Welrator.Safety.Tia.DebugService
{
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.TagSystem.Internal;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
    using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
    using Siemens.Welrator.Safety.Interfaces;
    using System;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Failsafe debug service for an offline controller target
    /// </summary>
    internal class FailsafeOfflineDebugService : FailsafeDebugServiceBase
    {
        #region Constructor

        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="controllerTarget">see <see cref="ControllerTarget"/></param>
        /// <param name="failsafeObjectFactory">domain objects factory to create failsafe objects from controllerTarget <paramref name="controllerTarget"/></param>
        /// <param name="classifier">see <see cref="IClassifier"/></param>
        /// <param name="failsafeDebugBlFactory">factory to create needed instances for failsafe debugging</param>
        /// <param name="failsafeKnowHowFactory">know how to get FROM spezific numbers</param>
        /// <param name="fDebugUtilities">debug utilities provider</param>
        /// <param name="failsafeDebugWriteAccessProxy">proxy to handel setting failsafe debug values in failsafe feedback</param>
        public FailsafeOfflineDebugService( ICoreObject controllerTarget, IFailsafeObjectFactory failsafeObjectFactory, IClassifier classifier, IFailsafeDebugBlFactory failsafeDebugBlFactory, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFDebugUtilities fDebugUtilities, IFailsafeDebugWriteAccessProxy failsafeDebugWriteAccessProxy )
            : base( controllerTarget, failsafeObjectFactory, classifier, failsafeDebugBlFactory, fDebugUtilities, failsafeKnowHowFactory, failsafeDebugWriteAccessProxy )
        {
        }

        #endregion Constructor

        #region Public Methods
        /// <summary>
        /// Checks whether the given address is failsafe. Global operands are checked by the classifier,
        /// input and output operands by looking for an F-module at the address.
        /// </summary>
        /// <param name="address">Address to look for.</param>
        /// <returns>True if address is failsafe, false otherwise.</returns>
        public override bool IsF( IOperand address )
        {
            if (address is IGlobalAccess)
            {
                return IsGlobalOperandFailsafe(address as IGlobalAccess);
            }

            if (address is ISimpleAccess && IsInputOrOutput(address as ISimpleAccess))
            {
                return IsSimpleOperandFailsafe(address as ISimpleAccess);
            }

            return false;
        }

        /// <summary>
        /// Modification of a IEntry
        /// </summary>
        /// <param name="triggerEvent">see <see cref="TriggerEvent"/></param>
        /// <param name="triggerMode">see <see cref="TriggerMode"/></param>
        /// <param name="entry">IEntry <paramref name="entry"/> within one debug job</param>
        /// <returns><see cref="IMessageCell"/>if modification is not allowed and <see langword="null"/>otherwise</returns>
        public override IMessageCell ModifyDebugEntry( TriggerEvent triggerEvent, TriggerMode triggerMode, IFailsafeEntry entry )
        {
            if (entry == null)
            {
                return LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
            }

            IOperand ioperand = entry.Address;
            ISimpleAccess simpleOperand;
            IGlobalAccess globalOperand;
            simpleOperand = ioperand as ISimpleAccess;
            globalOperand = ioperand as IGlobalAccess;

            if (simpleOperand == null && globalOperand == null)
            {
                return LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
            }

            if (globalOperand != null)
            {
                return null;
            }

            switch (simpleOperand.Range)
            {
                case OperandRange.Input:
                case OperandRange.Output:
                case OperandRange.UcInput:
                case OperandRange.UcOutput:
                    break;

                case OperandRange.Db:
                case OperandRange.Block:
                    return null;  // returning null here to allow dereferencing result of future call to this.ModifyJobEntry

                default:
                    return LogMessageCellFromMessageId("S7FDO_ERR_INTERNAL_DEBUG_ERROR", null, true, "FeedbackFDebugService");
            }

            IFModule fModule = AddressModuleKnowHow.FindFModuleByPeripherieAddress(m_FailsafeObjectFactory.Create<IFCpu>(ControllerTarget), simpleOperand);

            FailsafeDriverChannelType channelType;
            IFailsafeAddress failsafeAddress;

            if (fModule != null && fModule.AddressLogic.GetChannelAtAddr(
                    FailsafeDebugBlFactory.CreateFailsafeAddress(
                        simpleOperand.Range,
                        (int)simpleOperand.AbsOffset / 8,
                        (int)simpleOperand.AbsOffset % 8),
                    simpleOperand.Range,
                    out channelType,
                    out failsafeAddress))
            {
                if (channelType == FailsafeDriverChannelType.Output || channelType == FailsafeDriverChannelType.CommonUp)
                {
                    return LogMessageCellFromMessageId("S7FDO_WARN_MODIFYING_NOT_ALLOWED", new[] { string.Format(CultureInfo.InvariantCulture, "{0} {1}.{2}", simpleOperand.Range, simpleOperand.AbsOffset / 8, simpleOperand.AbsOffset % 8) }, false, "FeedbackFDebugService");
                }
            }

            if (!IsChannelStructMatching(ioperand))
            {
                return LogMessageCellFromMessageId("S7FDO_ERR_DONT_MATCH_CHANNEL_STRUCT", null, true, "FeedbackFDebugService");
            }

            return null;
        }

        /// <summary>
        /// Not allowed for an offline controller target
        /// </summary>
        /// <param name="type">Type of the debug job</param>
        /// <returns>never returns</returns>
        /// <exception cref="InvalidOperationException">always</exception>
        public override CanJobResult CanJob( JobType type )
        {
            throw new InvalidOperationException("It is not allowed to Call CanJob in DebugService created for an offline controllertarget");
        }

        /// <summary>
        /// Not allowed for an offline controller target
        /// </summary>
        /// <param name="jobId">ID of the job being installed</param>
        /// <param name="type">Type of the job</param>
        /// <param name="triggerEvent">Trigger event</param>
        /// <param name="triggerMode">Processing mode</param>
        /// <param name="entryList">List of entries</param>
        /// <param name="protectionLevel">Security token</param>
        /// <returns>never returns</returns>
        /// <exception cref="InvalidOperationException">always</exception>
        public override IMessageCell PreInstall( int jobId, JobType type, TriggerEvent triggerEvent, TriggerMode triggerMode, IFailsafeEntry[] entryList, Automation.DomainServices.NeededProtectionLevel protectionLevel )
        {
            throw new InvalidOperationException("It is not allowed to Call PreInstall in DebugService created for an offline controllertarget");
        }

        /// <summary>
        /// Not allowed for an offline controller target
        /// </summary>
        /// <param name="jobId">ID of the job status of which is changed</param>
        /// <param name="type">Type of the debug job</param>
        /// <param name="triggerEvent">see <see cref="TriggerEvent"/></param>
        /// <param name="triggerMode">see <see cref="TriggerMode"/></param>
        /// <param name="state">State of the debugjob see <see cref="JobState"/></param>
        /// <param name="entryList">List of entries</param>
        /// <returns>never returns</returns>
        /// <exception cref="InvalidOperationException">always</exception>
        public override IMessageCell JobStateChanged( int jobId, JobType type, TriggerEvent triggerEvent, TriggerMode triggerMode, JobState state, IFailsafeEntry[] entryList )
        {
            throw new InvalidOperationException("It is not allowed to Call JobStateChanged in DebugService created for an offline controllertarget");
        }
        #endregion Public Methods

        /// <summary>
        /// Checks whether the F-channel groups of absolute address (2.0 Byte) and end address assigned
        /// to an ident (e.g. @P#Input8.2 to @P#Input9.3) and to the full byte multiples in between to is
        /// identical (e.g. byte three is accessed but "@P#Input8.2 to @P#Input9.3" is not within that region).
        /// </summary>
        /// <param name="address"><see cref="IIdent"/>Address of the independent value or operand of the debug entry</param>
        /// <returns>True if structure of <paramref name="address"/> is matching to channelgrouping of <paramref name="address"/></returns>
        protected override bool IsChannelStructMatching( IOperand address )
        {
            if (address is IGlobalAccess)
            {
                return true;
            }

            ISimpleAccess simpleAccess = address as ISimpleAccess;
            if (simpleAccess == null)
            {
                return false;
            }

            IFailsafeAddress endAddress;
            IFailsafeAddress startAddress;
            endAddress = AddressModuleKnowHow.GetEndAdr(address, out startAddress);

            IFCpu fCpu = m_FailsafeObjectFactory.Create<IFCpu>(ControllerTarget);
            IFModule fm = AddressModuleKnowHow.FindFModuleByPeripherieAddress(fCpu, startAddress);

            if (fm == null)
            {
                fm = AddressModuleKnowHow.FindFModuleByPeripherieAddress(fCpu, endAddress);

                if (fm == null)
                {
                    return true;
                }
            }

            Siemens.Welrator.Safety.Interface.Feedback.IFeedbackDescription[] fd;

            if (AddressModuleKnowHow.CheckFPeripherieAccessChannelCompliance(simpleAccess, fm, fCpu, out fd))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks for existence of an F-module at the actual <paramref name="simpleOperand"/>
        /// </summary>
        /// <param name="simpleOperand">Address for checking the existence of an F-module<see cref="ISimpleAccess"/></param>
        /// <returns><see langword="true"/> if an F-module exists at <paramref name="simpleOperand"/> otherwise <see langword="false"/></returns>
        private bool IsSimpleOperandFailsafe(ISimpleAccess simpleOperand)
        {
            return AddressModuleKnowHow.FindFModuleByPeripherieAddress(m_FailsafeObjectFactory.Create<IFCpu>(ControllerTarget), simpleOperand) != null;
        }

        /// <summary>
        /// Checks whether the actual <paramref name="globalOperand"/> is classified as failsafe
        /// </summary>
        /// <param name="globalOperand">Address to classify<see cref="IGlobalAccess"/></param>
        /// <returns><see langword="true"/> if <paramref name="globalOperand"/> is in the failsafe domain otherwise <see langword="false"/></returns>
        private bool IsGlobalOperandFailsafe(IGlobalAccess globalOperand)
        {
            return m_Classifier.IsInDomain(globalOperand) == ClassifierResult.FailSafe;
        }

        private IAddressModuleKnowHow AddressModuleKnowHow
        {
            get
            {
                return FailsafeKnowHowFactory.GetAddressModuleKnowHow(ControllerTarget);
            }
        }
    }
}
