/*
 * Supplies the device-side tailoring logic that TailorSdbLogicBase drives for an IO device
 * interface. The device interface goes to the base class, and the controller interface is kept for
 * the IoControllerInterface override. InitTailorProperties runs the base initialization first. It
 * then derives the device mode, address tailoring enablement and PDIR frame tailoring from
 * attributes of the interface submodule, its node object and the controller. PDIR frame tailoring
 * also depends on the IRT forwarding mode, which CalculateTailorPDIRData reads.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnInterfaceType;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.RSI;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.ASOM_SDB
{
    /// <summary>
    /// Implements logic of tailoring for SDB-2002 structure.
    /// </summary>
    class TailorSdbLogicDecentral : TailorSdbLogicBase
    {
        /// <summary>
        /// Controller-side interface, used for the ipless communication query in
        /// InitTailorProperties; the constructor cast requires the passed object to implement
        /// IConfigObject.
        /// </summary>
        private IConfigObject m_IoControllerInterface;

        public TailorSdbLogicDecentral(IConfigBase ioControllerInterface, IConfigBase ioDeviceInterface)
            : base((IConfigObject)ioDeviceInterface)
        {
            m_IoControllerInterface = (IConfigObject)ioControllerInterface;
        }

        /// <summary>
        /// If PRrDR mode data will be calculate the block must be a synchronized mode slot (device mode 0 or 1)
        /// </summary>
        public override bool HasPDIRData()
        {
            // The result depends on the interface submodule and on PnInterfaceType, which this
            // class fixes to IoDevice.
            return SdbUtility.IsSynchronized(InterfaceSubmodule, PnInterfaceType);
        }

        /// <summary>
        /// Initializes all DeviceTailorProperties.
        /// </summary>
        public override void InitTailorProperties()
        {
            // Base initialization runs first so its values are in place before the device-specific
            // entries below are set.
            base.InitTailorProperties();

            // A device must support address tailoring in general to deliver suitable tailor data.
            var AddressTailoringSupportEnabled = AddressTailoringEnabled;
            var DeviceMode = MachineTailorUtility.IsOptionalDeviceEnabled(InterfaceSubmodule);

            // The node object holding the IP suite and NodeIPProtocolUsed attributes is taken from
            // the interface submodule's config object.
            var nameNode = NavigationUtilities.GetNode(InterfaceSubmodule.ConfigObject, 3);
            var PnIoDeviceNameViaOtherPath = false;
            // Missing attributes read as false. PnPnIpSuiteViaOtherPath is read first, and
            // PnIoIpSuiteViaOtherPath is read only when it is false; only the OR of the two is
            // used below, so the result is the same as reading both.
            var PnPnDeviceNameViaOtherPath = nameNode.AttributeAccess.GetAnyAttribute<bool>("PnPnIpSuiteViaOtherPath", new AttributeAccessCode(), false);
            if (!PnPnDeviceNameViaOtherPath)
            {
                PnIoDeviceNameViaOtherPath = nameNode.AttributeAccess.GetAnyAttribute<bool>("PnIoIpSuiteViaOtherPath", new AttributeAccessCode(), false);
            }
            // Asked through the resolver's IRsiIplessCommunication service for this controller and
            // device pair; a true result blocks address tailoring below.
            var IplessCommunicationActive = IoControllerInterface.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IRsiIplessCommunication>().IsIplessCommunicationActive(IoControllerInterface.ConfigObject.CoreObject, InterfaceSubmodule.ConfigObject.CoreObject);
            var OverwriteProfinetDeviceName = nameNode.AttributeAccess.GetAnyAttribute<bool>("NodeIPProtocolUsed", new AttributeAccessCode(), false);

            DeviceTailorProperties.SetBlockElement(DeviceTailorPropertiesEnum.DeviceMode, DeviceMode);
            var EnablePnProfinetDeviceReplacementWithoutExchangeMedium = (OverwriteProfinetDeviceName && !IplessCommunicationActive);
            var PnAddressViaOtherPath = (PnIoDeviceNameViaOtherPath || PnPnDeviceNameViaOtherPath);
            var isIDevice = AttributeUtilities.IsIDevice((IConfigObject)InterfaceSubmodule.ConfigObject);
            // All conditions must hold. Example: tailoring enabled, NodeIPProtocolUsed true, no
            // ipless communication and an IP suite set via another path gives false for a plain
            // device and true for an I-device; with no IP suite via another path, both get true.
            DeviceTailorProperties.SetBlockElement(DeviceTailorPropertiesEnum.PnEnableAddressTailoring, AddressTailoringSupportEnabled && EnablePnProfinetDeviceReplacementWithoutExchangeMedium && (!PnAddressViaOtherPath || isIDevice));
            // Uses this class's CalculateTailorPDIRData, which adds the forwarding-mode condition
            // to the base result.
            DeviceTailorProperties.SetBlockElement(DeviceTailorPropertiesEnum.TailorPDIRFrameData, CalculateTailorPDIRData());
        }

        public override PnInterfaceType PnInterfaceType { get { return PnInterfaceType.PnInterfaceType_IoDevice; } }

        /// <summary>
        /// Fixed to true for this device-side logic.
        /// </summary>
        public override bool IsDSHeaderMotorolaFormat { get { return true; } }

        protected override IConfigObject IoControllerInterface { get { return m_IoControllerInterface; } }

		protected bool CalculateTailorPDIRData() 
        {
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            // A missing attribute yields 0 cast to the enum, and whether the read succeeded is
            // recorded in attrAccessCode.
            var PnIrtForwardingMode = (PnIrtForwardingMode)InterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtForwardingMode", attrAccessCode, 0);

            // If the frame handling mode is forwarding mode('NRT frames are forwarded across port boundaries in preferential mode') this data should not be written
            if (base.CalculateTailorPDIRData() && PnIrtForwardingMode != PnIrtForwardingMode.PreferentialMode && attrAccessCode.IsOkay)
                return true;
            else
                return false;
        }
	}
}
