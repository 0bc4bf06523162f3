using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.ConfigObjects;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    /// <summary>Provides access to data of decentral interface submodules.</summary>
    internal class DecentralInterfaceSubmodule : IDecentralInterfaceSubmodule
    {
        #region Fields

        /// <summary>
        /// Wrapped submodule; the constructor guarantees it is never null, so the properties below
        /// do not check it.
        /// </summary>
        private readonly ICoreObject m_DecentralInterfaceSubmodule;

        #endregion

        #region Implementation of IDomainObject

        /// <summary>Read-only: Gets the unique identifier of the decentral interface submodule.</summary>
        /// <value>The identifier of the decentral interface submodule.</value>
        public string ID { get { return m_DecentralInterfaceSubmodule.Id.ToString(); } }

        #endregion

        #region Implementation of IDecentralInterfaceSubmodule

        /// <summary>Read-only: Gets a value indicating whether the decentral interface submodule represents a virtual module.</summary>
        /// <value><c>true</c> if the decentral interface submodule represents a virtual module, <c>false</c> otherwise.</value>
        public bool IsVirtualModule
        {
            get
            {
                // Reads from the submodule's own config object, while IsSharedDeviceCapable reads
                // from the submodule's parent.
                var parent = m_DecentralInterfaceSubmodule.GetConfigObject();
                var accessCode = new AttributeAccessCode();
                // The attribute value is discarded; only the access code is kept, to tell whether
                // "VirtualModuleType" exists on the object. With no config object, nothing is read
                // here.
                parent?.AttributeAccess.GetAnyAttribute("VirtualModuleType", accessCode, string.Empty);
                var isIDevice = parent != null && parent.IsIDevice();
                // The && keeps IsSharedIDeviceCapable from being called with a null parent.
                var isIDeviceProxyByChangedRules = isIDevice && SharedIDeviceService.IsSharedIDeviceCapable(parent.CoreObject);
                var iDeviceProxyByCreationRule = isIDevice && new Basics.SystemData.SystemRedundancy.SystemRedundancyFeatureChecks().IsSdrSystemRedundancySupported();
                // Any one of the three conditions is enough: the attribute exists, the IDevice is
                // shared-IDevice capable, or the IDevice runs where SDR system redundancy is
                // supported.
                return accessCode.IsOkay || isIDeviceProxyByChangedRules || iDeviceProxyByCreationRule;
            }
        }

        /// <summary>Read-only: Gets a value indicating whether the decentral interface submodule is a PN/PN coupler.</summary>
        /// <value><c>true</c> if the decentral interface submodule is a PN/PN coupler, <c>false</c> otherwise.</value>
        public bool IsPnPnCoupler { get { return Subtype.Get(m_DecentralInterfaceSubmodule).PnPnCoupler; } }

        /// <summary>Gets a value indicating whether the decentral interface submodule is a shared device capable module.</summary>
        /// <value><c>true</c> if the decentral interface submodule is a shared device capable module, <c>false</c> otherwise.</value>
        public bool IsSharedDeviceCapable
        {
            get
            {
                var parent = m_DecentralInterfaceSubmodule.GetParent();
                // A missing parent or config object yields null, and null is reported below as
                // false.
                var result = parent?.GetConfigObject()?.AttributeAccess.GetAnyAttribute("PnIoSharedDeviceSupported", new AttributeAccessCode(), false);
                return result.GetValueOrDefault();
            }
        }

        /// <summary>Gets a value indicating whether the decentral interface submodule is a project integrated shared device capable module.</summary>
        /// <value><c>true</c> if the decentral interface submodule is a project integrated shared device capable module, <c>false</c> otherwise.</value>
        public bool IsProjectIntegratedSharedDeviceCapable { get { return IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(m_DecentralInterfaceSubmodule); } }

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="T:Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.DecentralInterfaceSubmodule"/> class.</summary>
        /// <param name="decentralInterfaceSubmodule">A decentral interface submodule representing the underlying <see cref="T:Siemens.Automation.ObjectFrame.ICoreObject"/>.</param>
        /// <exception cref="T:System.ArgumentNullException">The parameter <paramref name="decentralInterfaceSubmodule"/> is <c>null</c>.</exception>
        public DecentralInterfaceSubmodule(ICoreObject decentralInterfaceSubmodule)
        {
            // Every property dereferences the wrapped object, so it is rejected here instead of
            // failing later.
            if (decentralInterfaceSubmodule == null)
                throw new ArgumentNullException(nameof(decentralInterfaceSubmodule));

            // setting an instance of ICoreObject is required in order to set attributes of this submodule
            m_DecentralInterfaceSubmodule = decentralInterfaceSubmodule;
        }

        #endregion
    }
}
