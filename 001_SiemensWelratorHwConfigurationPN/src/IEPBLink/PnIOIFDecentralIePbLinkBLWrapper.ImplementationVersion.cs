using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Toolset.PnEditionExports.ImportExportServices;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Welrator.HwConfiguration.Business.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    [ImplementationVersion("BLWrapper", "V11.0.0.0", typeof(IPnIOIFDecentralIePbLinkBLWrapper))]
    [ImplementationVersion("BLWrapper", "V15.1.0.0", typeof(IPnIOIFDecentralIePbLinkBLWrapper))]
    internal class PnIOIFDecentralIePbLinkBLWrapper : PnIOIFDecentralBLWrapper, IPnIOIFDecentralIePbLinkBLWrapper
    {
        #region Public Methods

        public PnIOIFDecentralIePbLinkBLWrapper(IConfigBase interfaceSubmodule)
            : base(interfaceSubmodule)
        {
        }

        /// <summary>
        /// Gets all frameData of all IO-Slaves behind an IELink.
        /// </summary>
        /// <param name="iODevice">IODevice of the IE-to-PB-Link (must be the PnIODevice where the parameterization of IELink is done).</param>
        /// <returns>A list of IPnFrameData of all IO-Slaves behind the IELink. Or null, if no slaves are connected.</returns>
        public static List<IPnFrameData> GetFrameDataOfSlaves(IConfigBase iODevice)
        {
            if (iODevice == null)
                return null; // invalid argument

            IConfigObjectCollection headModules = GetSlaveHeadmodules(iODevice);
            // A null or empty head module collection yields null rather than an empty list.
            if (headModules != null && headModules.Count > 0)
            {
                // The hash of the first head module's core object id is passed as the frame index
                // when reading the frame data of the link's IO device.
                int frIndRegular = headModules[0].ConfigObject.CoreObject.Id.GetHashCode();

                return NavigationUtilities.GetPnFrameDataListOfIODevice(iODevice, frIndRegular, false, null);
            }

            return null;
        }

        /// <summary>
        /// Gibt alle HeadModule der angehängten DPSlaves des IEPBLinks zurück
        /// </summary>
        /// <param name="iODevice">IODevice des IEPBLinks (Muss das IODevice sein, wo das Ankoppeln parametriert ist)</param>
        internal static IConfigObjectCollection GetSlaveHeadmodules(IConfigBase iODevice)
        {
            // The head modules hang below the link submodule that owns the link access of this IO
            // device, so the lookup starts from its parent object.
            IConfigBase linkSubmod = iODevice.LinkAccess.ParentObject;

            return AcfPnIODeviceIePbLink.GetDpSlaveHeadmodules(linkSubmod);
        }
   
        #endregion

        /// <summary>
        /// Determines whether the IO-Device represented by this instance supports FastStartUp
        /// </summary>
        /// <returns>true if FastStartUp is enabled</returns>
        public override bool IsFastStartUpEnabled()
        {
            bool isFastStartUpEnabled = false;
            // A model value of zero marks a link that can never start up fast, so the controller
            // is not consulted.
            if (AttributeUtilities.GetPnPdevSupportedModel(InterfaceSubmodule) > 0) // sonst ist es ein C1 IE/PB Link. Der kann nie schnelles Anlaufen
            {
                IConfigBase controller = ControllerSubmodule;
                if (controller != null)
                {
                    AttributeAccessCode accessCode = new AttributeAccessCode();
                    // Any nonzero value of the controller's supported start-up modes counts as
                    // fast start-up; a missing attribute reads as zero.
                    if (controller.AttributeAccess.GetAnyAttribute<UInt32>("PnIoSuppStartupModes", accessCode, 0) != 0)    // PN-SPEC 363195
                        isFastStartUpEnabled = true;
                }
            }

            return isFastStartUpEnabled;
        }

        protected override void UpdatePersistentSlcVariables()
        {
            // The base values are written first; the link-specific ratio is added afterwards.
            base.UpdatePersistentSlcVariables();

            IConfigBase iODevice = NavigationUtilities.GetIODevice(InterfaceSubmodule, null);
            if (iODevice != null)
            {
                var frameDatas = GetFrameDataOfSlaves(iODevice);

                // Ist im Oberflächenkonzept spätestens ab S7-400 V6.2 festgeschrieben, daß der Reduktionsfaktor für alle Slaves gleich ist
                if (frameDatas != null && frameDatas.Count > 0) 
                    iODevice.AttributeAccess.SetAnyAttribute<long>("PnDeviceLocalReductionRatioIePbLink", frameDatas[0].DeviceLocalReductionRatio);      // PN-SPEC 3620195
            }
        }

        /// <summary>
        /// The explicit interface member forwards to the protected override so interface callers
        /// get the same behaviour.
        /// </summary>
        void IPnIOIFDecentralIePbLinkBLWrapper.UpdatePersistentSlcVariables()
        {
            UpdatePersistentSlcVariables();
        }
    }
}
