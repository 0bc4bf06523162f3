using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Implements base class for <see cref="ISubmoduleSID" />
    /// </summary>
    internal class SubmoduleSID : DeviceItemSID, ISubmoduleSID
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubmoduleSID" /> class
        /// </summary>
        /// <param name="coreOrConfig">The core object or config object wrapped by this <see cref="IDomainObjectSID"/>.</param>
        public SubmoduleSID(CoreOrConfigObject coreOrConfig) : base(coreOrConfig)
        {
        }

        /// <summary>
        /// Returns the assigned H/C device if any
        /// </summary>
        public ICapableIoDeviceConnectorSID AssignedAr
        {
            get
            {
                // The connector is found through the AR relation of the core object; the factory
                // turns the result into the capable connector wrapper.
                return DomainObjectFactorySID.FromCapableIoDeviceConnector(IntegratedSharedIAndIoDeviceService.GetIODeviceConnectorViaArRelation(CoreObject));
            }
        }

        /// <summary>
        /// Returns submodule attribute 'SharedIoAssignment'.<br />
        /// Do NOT use this attribute in logic,
        /// </summary>
        public AttributeValue<SharedIoAssignment> SharedIoAssignment
        {
            get
            {
                // Attribute read on the core object with meta access, defaulting to 0 when it is
                // not set; the access code is kept alongside the value.
                var result = CoreObject.GetAttribute<uint>("SharedIoAssignment", typeof(IPersistentExpandoData), 0, true);
                // The raw uint is cast to the enum without a range check, so unknown numbers pass
                // through unchanged.
                return new AttributeValue<SharedIoAssignment>((SharedIoAssignment)result.Value, result.AccessCode);
            }
        }

        /// <summary>
        /// Returns submodule attribute 'SharedIoAssignment'.<br />
        /// Do NOT use this attribute in logic,
        /// The attribute will not be read with Property.GetValue for performance reasons
        /// </summary>
        public AttributeValue<SharedIoAssignment> SharedIoAssignmentViaConfigObject
        {
            get
            {
                // The access code is filled in by the config-side read below and returned with the
                // value.
                AttributeAccessCode outAccessCode = new AttributeAccessCode();
                return new AttributeValue<SharedIoAssignment>(
                    (SharedIoAssignment)((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<uint>("SharedIoAssignment", outAccessCode, 0),
                    outAccessCode);
            }
        }


        /// <summary>
        /// Indicates whether the submodule is a PDEV submodule or not.
        /// </summary>
        public virtual bool IsPDevSubmodule => SharedDeviceUtility.IsPDEVSubmodule(this.CoreObject, this.HwcnBasicsFacade);

        /// <summary>
        /// True only when the cached device item type is a sub-submodule.
        /// </summary>
        public bool IsSubSubModule => DeviceItemType.SubSubmodule;

    }
}
