/*
 * Provides update and instantiate support for project devices and registers as a DLC. Both lookups
 * ask the library type helper facade for the controller target behind a device. When one exists,
 * they return true with a support object built for that controller; otherwise they return false
 * and set the output to null. The facades default to their shared singletons unless passed to the
 * second constructor, and the IDlc members only store or clear the working context.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library.Support.Device;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Types;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Implementation of IDeviceSupportProvider for Data Libraries.
    /// </summary>
    internal class DeviceSupportProvider : DeviceSupportProviderBase, IDlc
    {
        private IWorkingContext m_WorkingContext;

        private ICoreExtensionFacade CoreExtensionFacade { get; } = PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade.Instance;
        private ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; } = LibraryTypes.LibraryTypeHelperFacade.Instance;

        #region Construction/Destruction

        public DeviceSupportProvider()
        {
        }

        /// <summary>
        /// Replaces both singleton facades with the given ones, stored as given without null
        /// checks; the same facades are handed on to every support object this provider creates.
        /// </summary>
        public DeviceSupportProvider(ICoreExtensionFacade coreExtensionFacade, ILibraryTypeHelperFacade libraryTypeHelperFacade)
        {
            CoreExtensionFacade = coreExtensionFacade;
            LibraryTypeHelperFacade = libraryTypeHelperFacade;
        }

        #endregion  // Construction/Destruction

        #region DeviceSupportProviderBase

        protected override bool PerformTryGetDeviceUpdateSupport(IBrowsable device,
                                                                 out IDeviceUpdateSupport deviceUpdateSupport)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            var deviceUpdateSupportFound = false;
            deviceUpdateSupport = null;

            // The as-cast turns a device that is not an ICoreObject into null, which is passed on
            // to the facade rather than throwing here.
            var devicePeerObject = LibraryTypeHelperFacade.GetControllerTargetFromProjectDevice(device as ICoreObject);

            if (devicePeerObject != null)
            {
                deviceUpdateSupportFound = true;
                // The update support is built for the controller target, not for the device that
                // was passed in.
                deviceUpdateSupport = new DeviceUpdateSupport(devicePeerObject, CoreExtensionFacade, LibraryTypeHelperFacade);
            }

            return deviceUpdateSupportFound;
        }

        protected override bool PerformTryGetDeviceInstantiateSupport(IBrowsable device,
                                                                      out IDeviceInstantiateSupport deviceInstantiateSupport)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            var deviceInstantiateSupportFound = false;
            deviceInstantiateSupport = null;

            //Leave if Device is not supported
            var devicePeerObject = LibraryTypeHelperFacade.GetControllerTargetFromProjectDevice((ICoreObject)device);

            if (devicePeerObject != null)
            {
                // The controller target becomes the Device of the new support object, and it is
                // cast to IBrowsable directly.
                deviceInstantiateSupport = new DeviceInstantiateSupport((IBrowsable)devicePeerObject, LibraryTypeHelperFacade);
                deviceInstantiateSupportFound = true;
            }

            return deviceInstantiateSupportFound;
        }

        #endregion  // DeviceSupportProviderBase

        #region IDlc Members

        // Perform the Attach operation.
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        // Perform the PostAttach operation.
        void IDlc.PostAttach()
        {
        }

        // Handle the PreDetach operation.
        void IDlc.PreDetach()
        {
        }

        // Perform the Detach operation.
        void IDlc.Detach()
        {
            m_WorkingContext = null;
        }

        /// <summary>
        /// Returning null means no clone is made for another working context.
        /// </summary>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            // No 'Cloning' is supported.
            return null;
        }

        /// <summary>
        /// Unloading is always accepted.
        /// </summary>
        PreDetachResults IDlc.CanUnload => PreDetachResults.Accepted;

        string IDlc.ClassName => GetType().FullName;

        IWorkingContext IDlc.WorkingContext => m_WorkingContext;

        #endregion    // IDlc Members
    }
}
