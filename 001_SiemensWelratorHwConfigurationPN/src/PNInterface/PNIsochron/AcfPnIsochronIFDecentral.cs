/*
 * Adds isochronous-mode behaviour for a decentral PN interface submodule on top of its base ACF.
 * Each time it is needed, the interface's sync domain is looked up through the config object. Its
 * AcfSyncDomain ACF runs the Cytato and SLC sequence and supplies the results CalculatedPartIrt
 * and LocalRxPeriodNoSyncValues. Turning PnIsochron on first tries to switch the interface to
 * IrtFlex and then reruns that sequence, while turning it off clears clock sync mode. InitActions
 * registers the CalculateTimeIoOutputValid generic method, and UnregisterGenericMethods removes it
 * along with GetIsochronousModeData.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron
{
    /// <summary>
    /// Acf for decentral interface cubbmodule.
    /// </summary>
    [Acf("AcfPnIsochronIFDecentral", 12, 0, 0, 0)]
    internal class AcfPnIsochronIFDecentral : AcfPnIsochronIFDecentralBase, IFinalizeImportOrMigration
    {
        /// <summary>
        /// Each read repeats the lookup, and the result can be null, so every caller checks it
        /// before use.
        /// </summary>
        private IConfigBase SyncDomain
        {
            get
            {
                return this.ConfigObject.GetSyncDomainOfInterface();
            }
        }

        internal AcfPnIsochronIFDecentral(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <inheritdoc />
        protected override void GenericMethodCalculatePnIsoToValid(IMethodData methodData)
        {
            // Outside cell automation state, the sequence is rerun with all counters cleared
            // before the per-submodule value is read. In cell automation state the value comes
            // from the existing results.
            if (SyncDomain != null && (methodData.ConfigObject.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemStates.IsCellAutomation) != EngineeringSystemStates.IsCellAutomation)
            {
                var acf = SyncDomain.ConfigObject.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
                acf.ExecuteCytatoAndSlcSequence("", (byte)(ExecOptions.ClearSlaveCounters | ExecOptions.ClearSyncMasterCounters | ExecOptions.ExecCytato | ExecOptions.ExecSlc));
            }

            methodData.ReturnValue = GetLocalRxPeriodNoSyncValues();
        }

        /// <summary>
        /// Returns the local PnIsoT_IO_OutputValid when it exceeds the sync domain's
        /// CalculatedPartIrt or when PnIsoUseDeviceLocalOutputValid is true, and the remote value
        /// otherwise. For example, local 500, remote 800 and flag false give 800; equal values also
        /// give the remote value.
        /// </summary>
        private void GenericMethodCalculateTimeIoOutputValid(IMethodData methodData)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            long localValue = this.ConfigObject.AttributeAccess.GetAnyAttribute<long>("PnIsoT_IO_OutputValid", attributeAccessCode.GetNew(), 0L);

            // Stays 0 when there is no sync domain or no AcfSyncDomain, so any positive local
            // value is returned.
            long remoteValue = 0;
            var syncDomain = this.ConfigObject.GetSyncDomainOfInterface();
            if (syncDomain != null)
            {
                var acf = syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
                if (acf != null)
                {
                    remoteValue = (long)acf.SlcAndCytatoResults.CalculatedPartIrt;
                }
            }

            if (localValue > remoteValue
                || this.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsoUseDeviceLocalOutputValid", attributeAccessCode.GetNew(), false))
            {
                methodData.ReturnValue = localValue;
            }
            else
            {
                methodData.ReturnValue = remoteValue;
            }
        }

        /// <summary>
        /// Init the generic methods. Registering generic methods to ensure they only get called when needed. (via configuration method)
        /// </summary>
        protected override void InitActions()
        {
            base.InitActions();

            // The name registered here must match the one removed in UnregisterGenericMethods.
            this.AcfManager.ConfigObject.BaseActions.RegisterMethod("CalculateTimeIoOutputValid", this.GenericMethodCalculateTimeIoOutputValid);
        }

        /// <inheritdoc />
        protected override void MethodConsistencyCheck(IMethodData methodData)
        {
            base.MethodConsistencyCheck(methodData);

            ICheckConsistencyMethodData checkConsistencyData = (ICheckConsistencyMethodData)methodData;
            // Copy or cut operations return after the base check and skip the IRT top and
            // isochronous mode check.
            if ((checkConsistencyData.ConfigObject.OperationalMode & OperationalModes.CopyOrCutPublic) != 0)
            {
                return;
            }

            if (checkConsistencyData.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", new AttributeAccessCode(), false))
            {
                PnIsochronUtilities.CheckIRTtopAndIsochronMode(checkConsistencyData.ConfigObject, checkConsistencyData);
            }
        }

        /// <inheritdoc />
        protected override void UnregisterGenericMethods(IBaseActions baseActions)
        {
            base.UnregisterGenericMethods(baseActions);

            baseActions.UnregisterMethod("GetIsochronousModeData");
            baseActions.UnregisterMethod("CalculateTimeIoOutputValid");
        }

        /// <summary>
        /// Handling the isoActive changed. Enable or disable the ClockSyncMode.
        /// </summary>
        /// <param name="isoActive">PnIsochron attribute set to?</param>
        protected override void IsoActiveChanged(bool isoActive)
        {
            // Deactivation only turns off clock sync mode and sets the dirty flag; the sync domain
            // sequence is not rerun.
            if (!isoActive)
            {
                this.TurnOffClockSyncMode();
                AttributeUtilities.SetDirtyFlagForPVCUpdate(ConfigObject);
                return;
            }

            // If IrtFlex cannot be set, an error is logged and the method returns without
            // rerunning the sequence or setting the dirty flag.
            if (!this.EnableIrt(this.ConfigObject))
            {
                ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "CC_IRT_NOT_POSSIBLE", DisplayStrategy.Error, new MessageCellParameters((ILocationNavigator)null));
                return;
            }

            var syncDomain = ConfigObject.GetSyncDomainOfInterface();
            // Both lookups resolve the same GetSyncDomainOfInterface call, and the sequence runs
            // only when the domain and its AcfSyncDomain exist.
            var acf = this.SyncDomain == null ? null : this.SyncDomain.ConfigObject.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
            if (acf != null && syncDomain != null)
            {
                // The SLC counters of the address containers are increased before the sequence
                // runs with cleared slave and sync-master counters.
                AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(syncDomain);
                acf.ExecuteCytatoAndSlcSequence("", (byte)(ExecOptions.ClearSlaveCounters | ExecOptions.ClearSyncMasterCounters | ExecOptions.ExecCytato | ExecOptions.ExecSlc));
            }

            AttributeUtilities.SetDirtyFlagForPVCUpdate(ConfigObject);
        }

        /// <summary>
        /// Succeeds only when the common sync protocols contain PnIrtTiming and the common frame
        /// classes contain IrtFlex. In that case RtClass is written as IrtFlex through the
        /// PnIrtIFDecentralBL service, which is disposed after the write.
        /// </summary>
        private bool EnableIrt(IConfigBase interfaceSubmodule)
        {
            var data = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
            data.Name = "GetCommonSyncProtocolsAndFrameClasses";
            interfaceSubmodule.BaseActions.CallMethod(data);
            // ReturnValue must be a true bool and both argument lists must be set before they are
            // cast to their list types.
            if (data.ReturnValue != null && (bool)data.ReturnValue && data.Arguments["CommonSyncProtocols"] != null && data.Arguments["CommonFrameClasses"] != null)
            {
                var commonSyncProtocols = (List<PnIrtSupportedSyncProtocols>)data.Arguments["CommonSyncProtocols"];
                var commonFrameClasses = (List<PnIoFrameClass>)data.Arguments["CommonFrameClasses"];
                if (commonSyncProtocols.Contains(PnIrtSupportedSyncProtocols.PnIrtTiming) && commonFrameClasses.Contains(PnIoFrameClass.IrtFlex))
                {
                    using (var pnIrtIFDecentralBlService = BLServiceFactory.GetBLService<IBaseBehavior>(ConfigObject, "PnIrtIFDecentralBL"))
                    {
                        var rtClass = pnIrtIFDecentralBlService.GetBLProperty<byte>("RtClass");
                        rtClass.PropertyValue = (byte)PnIoFrameClass.IrtFlex;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up this submodule, keyed by its submodule name with container and station, in the
        /// sync domain's LocalRxPeriodNoSyncValues. A missing domain, missing results or missing
        /// key all give 0.
        /// </summary>
        private uint GetLocalRxPeriodNoSyncValues()
        {
            long valueToPass = 0;
            var syncDomain = SyncDomain;
            if (syncDomain != null)
            {
                var acfSyncDomain = syncDomain.ConfigObject.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
                if (acfSyncDomain != null && acfSyncDomain.SlcAndCytatoResults.LocalRxPeriodNoSyncValues != null)
                {
                    acfSyncDomain.SlcAndCytatoResults.LocalRxPeriodNoSyncValues.TryGetValue(ConfigObject.CoreObject.GetSubmoduleNameWithContainerAndStation(), out valueToPass);
                }
            }

            // Convert.ToUInt32 throws OverflowException for values below 0 or above uint.MaxValue.
            return Convert.ToUInt32(valueToPass);
        }
    }
}
