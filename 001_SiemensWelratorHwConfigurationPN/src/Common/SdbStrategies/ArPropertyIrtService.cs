/*
 * Supplies the IRT inputs to ArPropertyProvider: the frame class of the IO device's first frame,
 * and whether advanced startup mode is active on the interface's sync domain. Both answers start
 * from the device's PN interface submodule. The controller interface and the IO device object are
 * derived again on each access through the private navigation properties. Missing config objects,
 * frame data or sync domain data yield 0 or false.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies
{
    internal class ArPropertyIrtService : IArPropertyIrtService
    {
        private ICoreObject m_PnInterfaceSubmodule;
        private IHwcnBasicsFacade m_Facade;

        private ICoreObject ControllerPnIterfaceSubmodule
        {
            get
            {
                // Integrated shareable devices resolve their controller directly from the device.
                // All others take the first interface returned by
                // GetInterfacesOfAssignedMastersExt, or null if there is none.
                if (IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(m_PnInterfaceSubmodule))
                {
                    return m_PnInterfaceSubmodule.GetIOControllerFromIODevice();
                }

                IHwcnCoreObjectCollection hwcnCoreObjectCollection = m_Facade.LinkNavigator.GetObjects(m_PnInterfaceSubmodule, Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.LinkNavigator.LinkNavigatorNamespace, "GetInterfacesOfAssignedMastersExt");
                if (hwcnCoreObjectCollection is null || hwcnCoreObjectCollection.Count < 1)
                {
                    return null;
                }

                return hwcnCoreObjectCollection[0];
            }
        }

        private ICoreObject IODevice
        {
            get
            {
                // Finds the IO system through the controller interface, then finds the IO device
                // that this interface submodule forms within that IO system.
                ICoreObject iOSystemFromIOContollerInterfaceSubmodule = ControllerPnIterfaceSubmodule.GetIOSystemFromIOContollerInterfaceSubmodule();
                if (iOSystemFromIOContollerInterfaceSubmodule == null)
                {
                    return null;
                }

                return m_PnInterfaceSubmodule.GetIODevice(iOSystemFromIOContollerInterfaceSubmodule);
            }
        }

        public ArPropertyIrtService(ICoreObject pnInterfaceSubmodule, IHwcnBasicsFacade facade)
        {
            if (pnInterfaceSubmodule is null)
            {
                throw new ArgumentNullException("pnInterfaceSubmodule");
            }

            if (facade is null)
            {
                throw new ArgumentNullException("facade");
            }

            m_PnInterfaceSubmodule = pnInterfaceSubmodule;
            m_Facade = facade;
        }

        public long GetPnIoFrameClass()
        {
            IConfigObject configObject = (IConfigObject)ControllerPnIterfaceSubmodule?.GetConfigObject();
            if (configObject is null)
            {
                return 0L;
            }

            IConfigObject ioDeviceConfigObject = (IConfigObject)IODevice?.GetConfigObject();
            if (ioDeviceConfigObject is null)
            {
                return 0L;
            }

            List<IPnFrameData> pnFrameDataListOfIODevice = ioDeviceConfigObject.GetPnFrameDataListOfIODevice(false, configObject);
            if (pnFrameDataListOfIODevice == null || pnFrameDataListOfIODevice.Count == 0)
            {
                // When there is no frame data yet, the controller's PrepareForSLCScf method is
                // called with IsCompile set to true and the list is fetched once more. The method
                // returns 0 only if the list is still empty after this second attempt.
                IMethodData methodData = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = "PrepareForSLCScf";
                methodData.Arguments["IsCompile"] = true;
                configObject.BaseActions.CallMethod(methodData);
                pnFrameDataListOfIODevice = ioDeviceConfigObject.GetPnFrameDataListOfIODevice(false, configObject);
                if (pnFrameDataListOfIODevice == null || pnFrameDataListOfIODevice.Count == 0)
                {
                    return 0L;
                }
            }

            // Only the FrameClass of the first frame is reported, and ArPropertyProvider compares
            // it with 3.
            return pnFrameDataListOfIODevice[0].FrameClass;
        }

        public bool IsAdvancedStartupModeActiveOnSyncDomain()
        {
            ICoreObject syncDomainOfInterface = NavigationUtilities.GetSyncDomainOfInterface(m_Facade, m_PnInterfaceSubmodule);
            if (syncDomainOfInterface == null)
            {
                return false;
            }

            // The sync domain's config object must carry a single ACF that implements
            // IAcfSyncDomain. If the config object or that ACF is missing, the pattern match fails
            // and false is returned.
            if (!(((IConfigObject)syncDomainOfInterface.GetConfigObject())?.AcfManager.GetSingleAcfByInterface(typeof(IAcfSyncDomain)) is IAcfSyncDomain acfSyncDomain))
            {
                return false;
            }

            return acfSyncDomain.IsAdvancedStartupModeActive;
        }
    }
}
