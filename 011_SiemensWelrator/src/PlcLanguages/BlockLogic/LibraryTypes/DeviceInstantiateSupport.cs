/*
 * Provides instantiation support for one device as a DLC-independent helper. It keeps the device
 * it was created with and answers requests for instance targets. For a requested target, it asks
 * the library type helper facade for that project device's controller target, and wraps the target
 * in a by-copy instance target object only when such a controller exists.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support.Device;
using Siemens.Automation.Extensions.TargetService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.PLC.Targets;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// The DeviceInstantiateSupport class provides the default implementation of the
    /// IDeviceInstantiateSupport interface for foreign device targets.
    /// </summary>
    internal class DeviceInstantiateSupport : IDeviceInstantiateSupport
    {
        private readonly IBrowsable m_Target;

        public DeviceInstantiateSupport(IBrowsable target, ILibraryTypeHelperFacade libraryTypeHelperFacade)
        {
            m_Target = target;
            LibraryTypeHelperFacade = libraryTypeHelperFacade;
        }

        private ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; }

        #region IDeviceSupport Members

        /// <summary>
        /// Returns the device object supported.
        /// </summary>
        public IBrowsable Device => m_Target;

        #endregion

        #region IDeviceInstantiateSupport Members

        public IInstanceTargetObject GetInstanceTargetObject(IBrowsable target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            IInstanceTargetObject instanceTargetObject = null;

            // Check if the instance target is valid by the platform team.
            var devicePeerObject = LibraryTypeHelperFacade.GetControllerTargetFromProjectDevice((ICoreObject)target);
            if (devicePeerObject != null)
            {
                // The requested target itself is wrapped; the controller found by the facade only
                // decides whether a target object is created, and without it null is returned.
                instanceTargetObject = new ByCopyInstanceTargetObject((ICoreObject)target);
            }
            return instanceTargetObject;
        }

        #endregion
    }
}
