using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    internal class IoDeviceConnectorSID : DeviceItemSID, IIoDeviceConnectorSID
    {
        public IoDeviceConnectorSID(CoreOrConfigObject coreOrConfig) : base(coreOrConfig)
        {

        }

        /// <summary>
        /// Derived connectors override this; the base connector never reports shared capability.
        /// </summary>
        public virtual bool IsSharedCapable => false;


        public bool IsEsObjectOnly => DeviceItemFeature.Get(this.CoreObject).EsObjectOnly;

        public IMastersystemSID Mastersystem
        {
            get { return GetLinkedObject<IMastersystemSID>(DeviceItemBaseData.HeadModuleToMastersystem); }
        }

        /// <summary>
        /// Null when no mastersystem is linked; otherwise the name of the mastersystem's target.
        /// </summary>
        public string TargetName => Mastersystem?.CoreObject.GetTarget().GetName();

        /// <summary>
        /// Gets the parent as <see cref="IInterfaceSubmoduleSID"/>.
        /// </summary>
        /// <remarks>
        /// <para>Generally, the parent should be an interface submodule.</para>
        /// 
        /// <para>
        /// However, there are IODC-like pseudo-interface submodule, i.e. submodules that have no ISlave 
        /// and consequently no interface submodule child. To identify most of them, the method's result is checked for null.
        /// Remaining pseudo-interface submodule need additional handling elsewhere.
        /// </para>
        /// </remarks>
        public IInterfaceSubmoduleSID Parent => GetParent() as IInterfaceSubmoduleSID;
    }
}
