using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.Aspects;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    /// <summary>Provides access to decentral interface submodule related functionality.</summary>
    internal class DecentralInterfaceBLAspectFactory
    {
        #region Public methods

        /// <summary>Gets a decentral interface submodule BL aspect.</summary>
        /// <param name="interfaceSubmodule">The interface submodule to get related data from.</param>
        /// <param name="repo">An <see cref="T:Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IRepository"/> to access the interface submodule.</param>
        /// <returns>An instance of a submodule BL aspect implementing <see cref="T:Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IDecentralInterfaceSubmoduleBLAspect"/>.</returns>
        /// <exception cref="T:System.ArgumentNullException">Is thrown in the case of <paramref name="interfaceSubmodule"/> or <paramref name="repo"/> is <c>null</c>.</exception>
        public IDecentralInterfaceSubmoduleBLAspect Create(IDecentralInterfaceSubmodule interfaceSubmodule, IRepository repo)
        {
            if (interfaceSubmodule == null)
                throw new ArgumentNullException(nameof(interfaceSubmodule));

            if (repo == null)
                throw new ArgumentNullException(nameof(repo));

            // Order matters: a virtual module that is also a PN/PN coupler falls through to the
            // next checks.
            if (interfaceSubmodule.IsVirtualModule && !interfaceSubmodule.IsPnPnCoupler)
                return new VirtualInterfaceBLAspect(repo, interfaceSubmodule.ID);

            // Checked only for non-virtual modules or couplers; a virtual, non-coupler module
            // never reaches this.
            if (interfaceSubmodule.IsProjectIntegratedSharedDeviceCapable)
                return new ProjectIntegratedSharedInterfaceBLAspect(repo, interfaceSubmodule.ID);

            // Fallback for every other module; it always asks for two connectors.
            return new StandardInterfaceBLAspect(repo, interfaceSubmodule.ID);
        }

        #endregion
    }
}
