namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    using System.Collections.Generic;

    using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    /// <summary>
    /// BL-Wrapper class for the IE/PB-Link PNIO decentral interface.
    /// </summary>
    internal class PnIOIFDecentralIePbLinkBlWrapperPoc : PnIOIFDecentralBLWrapperPoc, IPnIOIFDecentralIePbLinkBLWrapper, INewPnIOIFDecentralIePbLinkBLWrapper
    {
        #region Construction

        /// <summary>
        ///  Constructor
        /// </summary>
        /// <param name="interfaceSubmodule">The PN interface submodule.</param>
        public PnIOIFDecentralIePbLinkBlWrapperPoc(IConfigBase interfaceSubmodule) : base(interfaceSubmodule)
        {

        }
        #endregion

        /// <summary>
        /// Get the frame data of the first slave connected to the IE/PB-link.
        /// </summary>
        public static List<IPnFrameData> GetFrameDataOfSlaves(IConfigBase iODevice)
        {
            // Returns null rather than an empty list when there is no device, no slave head module
            // or no frame data.
            if (iODevice == null)
            {
                return null;
            }

            // Get the List of Slaves, we want the Hash Value of the modules
            var dpSlaveHeadmodules = GetSlaveHeadmodules(iODevice);

            if (dpSlaveHeadmodules != null && dpSlaveHeadmodules.Count > 0)
            {
                // Only the first slave head module is used. The hash of its core object Id selects
                // the frame data of the device.
                var checkHash = dpSlaveHeadmodules[0].ConfigObject.CoreObject.Id.GetHashCode();
                return iODevice.GetPnFrameDataListOfIODevice(checkHash, false, null);
            }

            return null;
        }

        /// <summary>
        /// Get the SlaveHeadmodule List of the IE/PB Link IO Device.
        /// </summary>
        internal static IConfigObjectCollection GetSlaveHeadmodules(IConfigBase iODevice)
        {
            // iODevice must not be null; the head modules are looked up from its parent object.
            return AcfPnIODeviceIePbLink.GetDpSlaveHeadmodules(iODevice.LinkAccess.ParentObject);
        }

        internal override bool IsFastStartUpEnabledOnInterface(out bool needsConnectorCheck)
        {
            // A connector check is never requested for this interface type.
            needsConnectorCheck = false;

            var result = false;
            var pnPdevSupportedModel = InterfaceSubmodule.GetPnPdevSupportedModel();

            // Fast start-up is reported only when the interface has a PDEV model above zero and
            // the controller announces at least one start-up mode. A missing controller or
            // attribute gives false.
            if (pnPdevSupportedModel > 0)
            {
                var controllerSubmodule = ControllerSubmodule;

                if (controllerSubmodule != null)
                {
                    var ac = new AttributeAccessCode();
                    var pnIoSuppStartupModes = controllerSubmodule.AttributeAccess.GetAnyAttribute("PnIoSuppStartupModes", ac, 0u);

                    if (pnIoSuppStartupModes != 0u)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        protected override void UpdatePersistentSlcVariables()
        {
            // Base variables are updated first. The reduction ratio of the first frame data entry
            // is then stored on the IO device. With no device or no frame data the attribute is
            // left unchanged.
            base.UpdatePersistentSlcVariables();

            var configObject = NavigationUtilities.GetIODevice(InterfaceSubmodule, null);

            if (configObject != null)
            {
                var frameDataList = GetFrameDataOfSlaves(configObject);
                if (frameDataList != null && frameDataList.Count > 0)
                {
                    configObject.AttributeAccess.SetAnyAttribute<long>("PnDeviceLocalReductionRatioIePbLink", frameDataList[0].DeviceLocalReductionRatio);
                }
            }
        }

        #region INewPnIOIFDecentralIePbLinkBLWrapper Members

        /// <summary>
        /// Both interface methods go to the same override, so callers of either one get the same
        /// update.
        /// </summary>
        void IPnIOIFDecentralIePbLinkBLWrapper.UpdatePersistentSlcVariables()
        {
            UpdatePersistentSlcVariables();
        }

        void INewPnIOIFDecentralIePbLinkBLWrapper.UpdatePersistentSlcVariables()
        {
            UpdatePersistentSlcVariables();
        }
        #endregion
    }

    /// <summary>
    /// Null BL-Wrapper class for the IE/PB-Link PNIO decentral interface.
    /// </summary>
    internal class PnIOIFDecentralIePbLinkNullBlWrapper : PnIOIFDecentralNullBlWrapper, IPnIOIFDecentralIePbLinkBLWrapper, INewPnIOIFDecentralIePbLinkBLWrapper
    {
        public void UpdatePersistentSlcVariables()
        {
            // Do nothing
        }
    }

    internal static class PnIOIFDecentralIePbLinkBLWrapperFactory
    {
        #region Methods

        /// <summary>
        /// Create an interface BL wrapper.
        /// </summary>
        /// <param name="interfaceSubModule">The PN interface submodule.</param>
        /// <returns>Null wrapper if interfaceSubModule is null, otherwise IE/PB-Link wrapper.</returns>
        public static IPnIOIFDecentralIePbLinkBLWrapper Create(IConfigBase interfaceSubModule)
        {
            // A null submodule gives the null wrapper, whose update does nothing, so callers need
            // no null check.
            if (interfaceSubModule == null)
            {
                return new PnIOIFDecentralIePbLinkNullBlWrapper();
            }

            return new PnIOIFDecentralIePbLinkBlWrapperPoc(interfaceSubModule);
        }

        #endregion
    }
}
