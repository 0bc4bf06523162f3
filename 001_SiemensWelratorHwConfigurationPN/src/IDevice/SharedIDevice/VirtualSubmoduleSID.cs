using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Implements <see cref="IVirtualSubmoduleSID" />
    /// </summary>
    internal class VirtualSubmoduleSID : SubmoduleSID, IVirtualSubmoduleSID
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualSubmoduleSID" /> class
        /// </summary>
        /// <param name="coreOrConfig">The core object or config object wrapped by this <see cref="IDomainObjectSID"/>.</param>
        public VirtualSubmoduleSID(CoreOrConfigObject coreOrConfig) : base(coreOrConfig)
        {
        }

        /// <summary>
        /// Returns the parent as <see cref="IVirtualModuleSID"/>
        /// </summary>
        public IVirtualModuleSID Parent => GetParent() as IVirtualModuleSID;

        /// <summary>
        /// Returns the grand parent (i.e. the <see cref="IVirtualSlaveSID"/> of the parent of this virtual submodule).
        /// </summary>
        public IVirtualSlaveSID VirtualSlave => Parent?.Parent;

        /// <summary>
        /// Returns <c>true</c> if this virtual submodule belongs to a shared IO or I device (i.e. either <see cref="SubmoduleSID.AssignedAr" /> or <see cref="IVirtualModuleSID"/>.<see cref="Parent" /> belongs to a shared IO or I device), <c>false</c> otherwise.
        /// </summary>
        public bool BelongsToSharedIDevice => AssignedAr != null || (Parent?.BelongsToSharedIDevice ?? false);

        /// <summary>
        /// Returns the shared access attributes of this virtual submodule.
        /// </summary>
        public SharedAccessResult SharedAccess => SharedIDeviceService.GetSynchronizedAssignment(this);

        /// <summary>
        /// Indicates whether the submodule is a PDev submodule or not.
        /// </summary>
        public override bool IsPDevSubmodule => false;

        /// <summary>
        /// Returns the associated <see cref="IIoDeviceConnectorSID"/>.
        /// </summary>
        public IIoDeviceConnectorSID AssignedIoDeviceConnector
        {
            get
            {
                var ioDeviceConnector = SharedAccess.AssignedIODeviceConnectorId;
                // The null id means nothing is assigned, so the interface lookup is skipped.
                if (ioDeviceConnector == ObjectId.Null)
                    return null;

                // Search for assigned IO device in corresponding I device:
                var interfaceSubmoduleSID = Parent.Parent.InterfaceSubmodule;
                // Null when the interface has no connector with the assigned id.
                return interfaceSubmoduleSID.IoDeviceConnectors.FirstOrDefault(it => it.CoreObject.Id == ioDeviceConnector);
            }
        }

        /// <summary>
        /// Gets the mirrored DPV1DS/DPV1CC submodule on the opposite side.
        /// </summary>
        public IVirtualSubmoduleSID OppositeSubmodule
        {
            get
            {
                // Null from the utility means there is no mirrored submodule; it is passed on as
                // null.
                var oppositeSubmodule = IDeviceUtility.GetOppositeVirtualSubmodule(ConfigObject);
                return oppositeSubmodule == null ? null : DomainObjectFactorySID.FromVirtualSubmodule(oppositeSubmodule);
            }
        }

        /// <summary>
        /// Gets the partner module pair for this virtual submodule, if existing. For IO devices, only DPV1DS/DPV1CC is expected. For integrated function pairs (HWFO-4073), e.g. DTSync, the partner is expected to be the Reciprocal partner submodule.
        /// </summary>
        public IVirtualSubmoduleSID Partner
        {
            get
            {
                // The attribute is read without meta access; a set attribute may still hold null,
                // which is checked below.
                if (CoreObject.GetAttribute<ICoreObject>("PartnerModule", typeof(IPersistentExpandoData), null, false).HasValue)
                {
                    var partner = CoreObject.GetAttribute<ICoreObject>("PartnerModule", typeof(IPersistentExpandoData), null, false);
                    if (partner.Value != null)
                    {
                        return DomainObjectFactorySID.FromVirtualSubmodule(partner.Value);
                    }
                }

                // Reached when the attribute is missing or empty.
                return null;
            }
        }
    }
}
