/*
 * Time-stamp ACF that registers two generic methods on the configured object's base actions in
 * InitAcf and removes them again in PrepareRemove. CheckTimeStampIsConfigurable walks from the
 * configured object to its head module's PNIO interface and reports whether that interface is a
 * PTCP device with a controller and PTCP enabled. GetRsAdjustObserverData runs only when time
 * stamping is active. It reads the channel count and the per-channel active and edge-evaluation
 * arrays, builds one RsAdjustBlock per active channel, and returns the serialized observer block
 * inside a parameter dataset under the "RSAdjustObserverData" argument.
 */
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Ptcp;
using Siemens.Welrator.HwConfiguration.PNFunctions.TimeSyncOverPTCP;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SoE
{
    /// <summary>
    /// ACF Implementation for SoE Interrupt/Status
    /// </summary>
    [AcfAttribute("AcfTimeStamp", 18, 0, 0, 0)]
    public class AcfTimeStamp : AcfBase
    {
        #region Constants
        /// <summary>
        /// Attribute names read from the module in GetRsAdjustObserverBlock: the channel count and
        /// two per-channel arrays indexed by channel number.
        /// </summary>
        private const string c_TimeStampNumberOfChannels = "TimeStampNumberOfChannels";
        private const string c_ActiveTimeStampChannelSettings = "TimeStampChannelSettings[Active]";
        private const string c_EdgeEvaluationTimeStampChannelSettings = "TimeStampChannelSettings[EdgeEvaluation]";

        /// <summary>
        /// Fixed value written as MaxScanDelay into every RsAdjustBlock.
        /// </summary>
        private const int c_RsMaxScanDelay = 10000;

        #endregion // Constants
        #region enums

        /// <summary>
        /// Incident numbering (1 and 2) differs from the EdgeEvaluation attribute numbering (0 and
        /// 1). BuildRsAdjustBlock translates between them, for example edge value 0 becomes
        /// incident 1.
        /// </summary>
        private enum Incident
        {
            RisingEdge = 1,
            FallingEdge = 2
        }
        private enum EdgeEvaluation
        {
            RisingEdge = 0,
            FallingEdge = 1
        }
        #endregion // enums
        #region Constructor and further Overrides
        /// <summary>
        /// Constructor, simply create the ACF object.
        /// </summary>
        /// <param name="acfInfo">ACfInfo</param>
        public AcfTimeStamp(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// Perform the required initialization of the ACF.
        /// </summary>
        /// <param name="acfManager">The ACF Manager to be used.</param>
        public override void InitAcf(IAcfManager acfManager)
        {
            // With a null manager, neither the base initialization nor the method registration
            // runs.
            if (acfManager == null)
            {
                return;
            }

            base.InitAcf(acfManager);

            IBaseActions baseActions = acfManager.ConfigObject.BaseActions;
            // These names must match the ones unregistered in PrepareRemove, or the handlers stay
            // registered after removal.
            baseActions.RegisterMethod("CheckTimeStampIsConfigurable",
                GenericMethodCheckTimeStampIsConfigurable);
            baseActions.RegisterMethod("GetRsAdjustObserverData",
                GenericMethodGetRsAdjustObserverData);
        }

        /// <summary>
        /// Do the needed cleanup for the ACF.
        /// </summary>
        public override void PrepareRemove()
        {
            base.PrepareRemove();

            IBaseActions baseActions = AcfManager.ConfigObject.BaseActions;
            baseActions.UnregisterMethod("CheckTimeStampIsConfigurable");
            baseActions.UnregisterMethod("GetRsAdjustObserverData");
        }
        #endregion // Constructor and further Overrides

        #region Generic Methods
        private void GenericMethodCheckTimeStampIsConfigurable(IMethodData methodData)
        {
            bool result = false;
            // Navigation runs from the called object to its head module, then to that module's
            // PNIO interface submodule. The controller is looked up from that device interface.
            IConfigBase parentPnioInterface = NavigationUtilities.GetPnioInterfaceSubmodule(NavigationUtilities.GetHeadmodule(methodData.ConfigObject));
            IPtcpInterfaceSubModule ptcpInterface = PtcpInterfaceSubModuleBuilder.BuildIPtcpInterfaceSubModule(parentPnioInterface);
            IConfigObject controller = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(parentPnioInterface);

            // The result is true only when the PTCP interface exists, has the device role, a
            // controller interface was found, and PTCP is enabled; every other case reports false.
            if (ptcpInterface != null
                && ptcpInterface.IoRole == IoRole.Device && controller != null)
            {
                TimeSyncOverPtcpConsistencyChecker tsoConsChecker = new TimeSyncOverPtcpConsistencyChecker(ptcpInterface);
                result = tsoConsChecker.CheckIfPTCPEnabledInInterface();
            }

            methodData.ReturnValue = result;
        }

        private void GenericMethodGetRsAdjustObserverData(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            // ReturnValue is set to false before the later early returns. A missing submodule,
            // inactive time stamping or a null block all report false.
            methodData.ReturnValue = false;
            IConfigObject submodule = methodData.ConfigObject;

            if (submodule == null)
            {
                return;
            }

            // A missing IsTimeStampActive attribute counts as inactive.
            bool isActive = submodule.AttributeAccess.GetAnyAttribute<bool>("IsTimeStampActive",
                new Basics.Basics.AttributeAccessCode(), false);

            if (!isActive)
            {
                // No RsAdjustObserverData if SoE not active
                return;
            }

            // Null only when one of the two array attributes is missing. With zero channels the
            // result is a non-null observer with no adjust blocks, and ReturnValue still becomes
            // true.
            byte[] rsAdjustObserverBlock = GetRsAdjustObserverBlock(submodule);

            if (rsAdjustObserverBlock != null)
            {
                // The dataset carries a single parameter block, the serialized observer, with the
                // fixed dataset number and identifier 0.
                ParameterDatasetStruct rsAdjustObserverData = new ParameterDatasetStruct(true);
                rsAdjustObserverData.ParaDSNumber = 0x80cf;
                rsAdjustObserverData.ParaDSIdentifier = (byte)0;
                rsAdjustObserverData.AddParaBlock(rsAdjustObserverBlock);
                methodData.Arguments["RSAdjustObserverData"] = rsAdjustObserverData;
                methodData.ReturnValue = true;
            }
        }
        #endregion // Generic Methods

        #region Private-Methods

        private byte[] GetRsAdjustObserverBlock(IConfigObject module)
        {
            var rsAdjustObserverBlock = new RsAdjustObserver();
            Basics.Basics.AttributeAccessCode code = new Basics.Basics.AttributeAccessCode();

            // The count defaults to 0, in which case the loop adds no blocks.
            int channelCount = module.AttributeAccess.GetAnyAttribute<int>(c_TimeStampNumberOfChannels,
                code.GetNew(), 0);
            IArrayAccess<uint> activeChannels =
                module.AttributeAccess.GetArrayAttribute<uint>(c_ActiveTimeStampChannelSettings,
                    code.GetNew(), null);
            IArrayAccess<uint> edgeValues =
                module.AttributeAccess.GetArrayAttribute<uint>(c_EdgeEvaluationTimeStampChannelSettings,
                    code.GetNew(), null);

            if (activeChannels == null || edgeValues == null)
            {
                return null;
            }

            for (int channel = 0; channel < channelCount; channel++)
            {
                uint activeChannelValue;

                // Only channels whose active entry exists and is exactly 1 get a block. Channels
                // missing from the array are skipped.
                if (activeChannels.TryGetValue(channel, out activeChannelValue) &&
                    activeChannelValue == 1)
                {
                    uint edgeValue;
                    edgeValues.TryGetValue(channel, out edgeValue);

                    // Any edge value other than 0, including values outside the enum, is treated
                    // as falling edge in BuildRsAdjustBlock.
                    BuildRsAdjustBlock(rsAdjustObserverBlock, channel, (EdgeEvaluation)edgeValue);
                }
            }

            return rsAdjustObserverBlock.ToByteArray();
        }

        private void BuildRsAdjustBlock(RsAdjustObserver rsAdjustObserverBlock, int channelNumber, EdgeEvaluation edgeValue)
        {
            RsAdjustBlock rsAdjustBlock = new RsAdjustBlock();

            rsAdjustBlock.ChannelNumber = channelNumber;
            rsAdjustBlock.MaxScanDelay = c_RsMaxScanDelay;
            // Edge value 0 gives Incident 1 (rising). Every other value gives Incident 2
            // (falling).
            rsAdjustBlock.Incident = edgeValue == EdgeEvaluation.RisingEdge
                ? (int)Incident.RisingEdge
                : (int)Incident.FallingEdge;

            // Blocks are appended in ascending channel order, matching the loop in
            // GetRsAdjustObserverBlock.
            rsAdjustObserverBlock.AddRsAdjustBlock(rsAdjustBlock.ToByteArray());
        }
        #endregion // Private-Methods
    }
}
