using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Implements <see cref="IVirtualSlaveSID" />
    /// </summary>
    internal class VirtualSlaveSID : DeviceItemSID, IVirtualSlaveSID
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualSlaveSID" /> class
        /// </summary>
        /// <param name="coreOrConfig">The core object or config object wrapped by this <see cref="IDomainObjectSID"/>.</param>
        protected VirtualSlaveSID(CoreOrConfigObject coreOrConfig) : base(coreOrConfig)
        {
        }

        /// <summary>
        /// False when no interface submodule is found through the ISlave link or the parent.
        /// </summary>
        public virtual bool BelongsToSharedIDevice => InterfaceSubmodule?.IsSharedIDeviceCapable ?? false;

        /// <summary>
        /// Returns the interface submodule of the virtual slave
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
        public IInterfaceSubmoduleSID InterfaceSubmodule => GetLinkedObject<IInterfaceSubmoduleSID>(DeviceItemBaseData.ISlave) ?? GetParent() as IInterfaceSubmoduleSID;

        /// <summary>
        /// Returns the all virtual module childs
        /// </summary>
        public IEnumerable<IVirtualModuleSID> VirtualModules
        {
            // Only device item children whose type is virtual module are returned.
            get { return GetLinkedObjects<IVirtualModuleSID>(HWObjectData.DeviceItems, DeviceItemTypes.VirtualModule); }
        }

        /// <summary>
        /// Get VirtualSubmodule
        /// </summary>
        /// <param name="positionNumber">PositionNumber of VirtualSubmodule</param>
        /// <returns>VirtualSubmodul</returns>
        public IConfigObject GetVirtualSubmodule(int positionNumber)
        {
            // Works on the config object, so the wrapper must hold a config object that is an
            // IConfigObject or the cast throws.
            return VirtualObjectsUtility.GetVirtualSubmodule((IConfigObject)ConfigObject, positionNumber);
        }
    }
}
