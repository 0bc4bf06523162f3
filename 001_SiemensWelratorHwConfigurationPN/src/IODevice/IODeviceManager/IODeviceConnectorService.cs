using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    /// <summary>Provides IODevice creation server functions for test isolation.</summary>
    internal class IODeviceConnectorService
    {
        /// <summary>Creates the <see cref="T:Siemens.Welrator.HwConfiguration.Model.IBasicsConfigBase" /> (IODevice) objects for the given InterfaceSubmodule.</summary>
        /// <param name="decentralInterfaceSubmodule">An instance of <see cref="T:Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IDecentralInterfaceSubmoduleBLAspect" />.</param>
        /// <param name="creator">Creator to use for IO device creation.</param>
        /// <param name="context">Contextual information about the IO-Device manager.</param>
        /// <exception cref="System.ArgumentNullException">Is thrown in the case of parameter <paramref name="decentralInterfaceSubmodule" /> is <c>null</c>.</exception>
        public void CreateIODeviceConnectors(IDecentralInterfaceSubmoduleBLAspect decentralInterfaceSubmodule, IIODeviceConnectorCreator creator, IIODeviceManagerContext context)
        {
            if (decentralInterfaceSubmodule == null)
                throw new ArgumentNullException(nameof(decentralInterfaceSubmodule));
            if (creator == null)
                throw new ArgumentNullException(nameof(creator));
            // A missing context becomes an empty one, which lacks IsDecentralInterface, so the
            // method then returns without creating anything.
            if (context == null)
                context = new IODeviceManagerContext();
            if (!context.GetParameter(IODeviceManagerContextParameter.IsDecentralInterface))
                return;

            var isIepbLink = context.GetParameter(IODeviceManagerContextParameter.IsIEPBLink);
            var createAsLink = context.GetParameter(IODeviceManagerContextParameter.CreateAsLink);

            // The count is re-read each pass, so creation must raise CurrentNumberOfIOConnectors;
            // otherwise only a failed Create ends the loop.
            while (decentralInterfaceSubmodule.CurrentNumberOfIOConnectors < decentralInterfaceSubmodule.NumberOfIOConnectorsToCreate)
            {
                // Stopping on the first failure keeps a failing creation from looping forever;
                // devices made before it stay.
                if (!creator.Create(decentralInterfaceSubmodule.ID, isIepbLink, createAsLink))
                    break;
            }
        }

        /// <summary>This method will make sure that all required IO Devices are created according to <paramref name="context"/>.</summary>
        /// <param name="decentralInterfaceSubmodule">The interface module.</param>
        /// <param name="creator">Creator to use for IO device creation.</param>
        /// <param name="context">Contextual information about the IO-Device manager.</param>
        /// <exception cref="System.ArgumentNullException">Is thrown in the case of parameter <paramref name="decentralInterfaceSubmodule" /> is <c>null</c>.</exception>
        /// <returns><c>true</c> if the <paramref name="decentralInterfaceSubmodule"/> has enough IO Devices
        ///          or <c>false</c> if creation of additional IO Devices failed; <c>false</c> in case of non-decentral interface submodules in the <paramref name="context"/></returns>
        public bool EnsureAllNeededIODevicesAreCreated(IDecentralInterfaceSubmoduleBLAspect decentralInterfaceSubmodule, IIODeviceConnectorCreator creator, IIODeviceManagerContext context)
        {
            if (decentralInterfaceSubmodule == null)
                throw new ArgumentNullException(nameof(decentralInterfaceSubmodule));
            if (creator == null)
                throw new ArgumentNullException(nameof(creator));
            if (context == null)
                context = new IODeviceManagerContext();
            if (!context.GetParameter(IODeviceManagerContextParameter.IsDecentralInterface))
                return false;

            // The existing default device is the template for the new ones; without it there is
            // nothing to clone.
            var ioDeviceId = decentralInterfaceSubmodule.DefaultIOConnectorId;
            if (string.IsNullOrEmpty(ioDeviceId))
                return false;

            // Example: target 2 and current 1 give delta 1. A delta of 0 or below
            // means enough devices already exist.
            var delta = decentralInterfaceSubmodule.NumberOfIOConnectorsToCreate - decentralInterfaceSubmodule.CurrentNumberOfIOConnectors;
            if (delta <= 0)
                return true;

            return creator.CreateAdditionalIODevices(ioDeviceId, delta);
        }
    }
}
