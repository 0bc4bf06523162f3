/*
 * Wraps a module for the slot-width logic, either as a configured object or as a bare type
 * description. With a configured module, reads and writes go to its attributes, and missing values
 * read as -99. With only type info, the widths come from the type's attributes, the position reads
 * -99, the setters do nothing and the module never counts as unplugged.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane
{
    internal class ModuleRole : IModuleRole
    {
        /// <summary>
        /// Exactly one of m_Module and m_ModuleConfigObjectInfo is set, depending on the
        /// constructor; every accessor branches on m_Module being null.
        /// </summary>
        private readonly IConfigBase m_Module;
        private const int c_DefaultValue = -99;
        private readonly IConfigObjectTypeInfo m_ModuleConfigObjectInfo;

        internal ModuleRole(IConfigBase module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }
            m_Module = module;
        }

        internal ModuleRole(IConfigObjectTypeInfo moduleConfigObjectInfo)
        {
            if (moduleConfigObjectInfo == null)
            {
                throw new ArgumentNullException("moduleConfigObjectInfo");
            }
            m_ModuleConfigObjectInfo = moduleConfigObjectInfo;
        }

        int IModuleRole.ModuleWidth
        {
            get { return GetModuleWidth(); }
        }

        int IModuleRole.DeviceItemWidth
        {
            get { return GetDeviceItemWidth(); }
            set { SetDeviceItemWidth(value); }
        }

        int IModuleRole.PositionNumber
        {
            get
            {
                return GetPositionNumber();
            }
            set
            {
                SetPositionNumber(value);
            }
        }

        bool IModuleRole.IsUnplugged
        {
            get
            {
                if (m_Module != null)
                {
                    // Walks up the Container links from the module until it meets its logical
                    // container or reaches null. If the logical container never appears on that
                    // chain, the module counts as unplugged. With no logical container the walk
                    // ends at null, which equals lcont, so the result is false.
                    ICoreObject modLogContainer = m_Module.CoreObject;
                    ICoreObject lcont = modLogContainer.GetLinkedObject( DeviceItemData.LogicalContainer);
                    while ((modLogContainer != null) && (modLogContainer != lcont))
                    {
                        modLogContainer = modLogContainer.GetLinkedObject( DeviceItemData.Container);
                    }
                    return (lcont != modLogContainer);
                }
                return false;
            }
        }

        private int GetPositionNumber()
        {
            if (m_Module == null)
            {
                return c_DefaultValue;
            }
            return AttributeUtilities.GetPositionNumber(m_Module);
        }

        private void SetPositionNumber(int positionNumber)
        {
            if (m_Module != null)
            {
                m_Module.AttributeAccess.SetAnyAttribute("PositionNumber", positionNumber);
            }
        }

        private int GetDeviceItemWidth()
        {
            if (m_Module != null)
            {
                // The -99 default comes back when the module carries no DeviceItemWidth attribute.
                return m_Module.AttributeAccess.GetAnyAttribute<int>("DeviceItemWidth",
                    new AttributeAccessCode(), c_DefaultValue);
            }

            int deviceItemWidth;
            m_ModuleConfigObjectInfo.GetTypeAttributeAsInt32("DeviceItemWidth", out deviceItemWidth);
            return deviceItemWidth;
        }

        private void SetDeviceItemWidth(int deviceItemWidth)
        {
            // Setters only act on a configured module; on a type-only role the value is dropped.
            if (m_Module != null)
            {
                m_Module.AttributeAccess.SetAnyAttribute("DeviceItemWidth", deviceItemWidth);
            }
        }

        private int GetModuleWidth()
        {
            if (m_Module != null)
            {
                return m_Module.AttributeAccess.GetAnyAttribute<int>("ModuleWidth",
                    new AttributeAccessCode(), c_DefaultValue);
            }

            int moduleWidth;
            m_ModuleConfigObjectInfo.GetTypeAttributeAsInt32("ModuleWidth", out moduleWidth);
            return moduleWidth;
        }
    }
}
