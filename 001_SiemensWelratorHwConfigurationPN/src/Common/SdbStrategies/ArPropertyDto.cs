/*
 * Exposes the properties of a device's PN interface submodule that ArPropertyProvider weighs when
 * it chooses a startup mode: the redundancy level, CIR support on the device and on the
 * controller, and advanced startup support on both sides. The controller side is found by asking
 * the link navigator for the interfaces of assigned masters and taking the first result. Nothing
 * is cached, so each getter queries the model again on every read.
 */
using CoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

using System;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies
{
    internal class ArPropertyDto : IArPropertyDto
    {
        private CoreObject m_PnInterfaceSubmodule;

        private IHwcnBasicsFacade m_Facade;

        /// <summary>
        /// Returns the first interface from GetInterfacesOfAssignedMastersExt, or null when the
        /// query returns nothing. The navigator runs on every read, so a caller that reads this
        /// twice queries twice.
        /// </summary>
        private CoreObject ControllerPnIterfaceSubmodule
        {
            get
            {
                IHwcnCoreObjectCollection hwcnCoreObjectCollection = m_Facade.LinkNavigator.GetObjects(m_PnInterfaceSubmodule, Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.LinkNavigator.LinkNavigatorNamespace, "GetInterfacesOfAssignedMastersExt");
                if (hwcnCoreObjectCollection is null || hwcnCoreObjectCollection.Count < 1)
                {
                    return null;
                }

                return hwcnCoreObjectCollection[0];
            }
        }

        public RedundancyLevel RedundancyLevel => m_PnInterfaceSubmodule.GetRedundancyLevel(m_Facade);

        public bool IsAdvancedStartupSupportedByControllerAndDevice
        {
            get
            {
                // Both typed model objects are disposed by their using blocks. The device must
                // list ADVANCED first, and the controller is looked up only when it does.
                using (ITypedModelObjectPNInterface typedModelObject = m_PnInterfaceSubmodule.GetTypedModelObject<ITypedModelObjectPNInterface>(m_Facade))
                {
                    if (!typedModelObject.StartupModes.Contains(PnIoArStartupMode.ADVANCED))
                    {
                        return false;
                    }

                    if (ControllerPnIterfaceSubmodule is null)
                    {
                        return false;
                    }

                    // ControllerPnIterfaceSubmodule is evaluated again here, which runs the
                    // navigator query a second time.
                    using (ITypedModelObjectPNInterface controllerTypedModelObject = ControllerPnIterfaceSubmodule.GetTypedModelObject<ITypedModelObjectPNInterface>(m_Facade))
                    {
                        return controllerTypedModelObject.StartupModes.Contains(PnIoArStartupMode.ADVANCED);
                    }
                }
            }
        }

        public bool IsCirSupportedByController
        {
            get
            {
                // Reads PnIoCIR_Supported from the container of the controller interface. If the
                // controller, its container or its config object is missing, the chain yields
                // null, and null becomes false.
                CoreObject coreObject = ControllerPnIterfaceSubmodule;
                CoreObject container = null;
                if (coreObject != null)
                {
                    container = coreObject.GetLinkedObject(BaseDeviceItemData.Container);
                }

                bool? flag = ((IConfigObject)container?.GetConfigObject())?.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false);
                return flag ?? false;
            }
        }

        public bool IsCirSupportedByIODevice
        {
            get
            {
                // Same check on the device side, reading the attribute from the container of this
                // interface submodule itself.
                CoreObject coreObject = m_PnInterfaceSubmodule.GetLinkedObject(BaseDeviceItemData.Container);
                bool? flag = ((IConfigObject)coreObject?.GetConfigObject())?.AttributeAccess.GetAnyAttribute<bool>("PnIoCIR_Supported", new AttributeAccessCode(), false);
                return flag ?? false;
            }
        }

        public ArPropertyDto(CoreObject pnInterfaceSubmodule, IHwcnBasicsFacade facade)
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
    }
}
