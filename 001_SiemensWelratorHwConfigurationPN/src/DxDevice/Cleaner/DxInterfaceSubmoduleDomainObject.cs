/*
 * Exposes an interface submodule to the cleaner. It lists the submodule's direct-data-exchange
 * objects and virtual devices as wrapper lists built fresh on each read, and it reads or writes
 * the provider and consumer flags, the sync role and the frame class. The flags live on the
 * submodule itself, while sync role and frame class are read and written on the IO controller
 * found by navigating from the submodule. Every attribute access goes through two private helpers
 * that validate their arguments and call CoreAttributeAccess with the persistent expando data
 * type's full name.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.Factory;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using PnIoFrameClass = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIoFrameClass;
using PnIrtSyncRole = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIrtSyncRole;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner
{
    internal class DxInterfaceSubmoduleDomainObject : IDxInterfaceSubmoduleDomainObject
    {
        private readonly ICoreObject m_InterfaceSubmodule;
        private readonly IDxDomainObjectFactory m_DxDomainObjectFactory;
        private readonly IPnDxUtilityHelper m_Helper;
        /// <summary>
        /// Holds the result of NavigationUtilities.GetIOController. A null result is not kept, so
        /// the lookup runs again on the next access until it finds a controller.
        /// </summary>
        private ICoreObject m_IOControllerConnector;
        private ICoreObject IOControllerConnector
        {
            get
            {
                if (m_IOControllerConnector == null)
                {
                    m_IOControllerConnector = NavigationUtilities.GetIOController(m_InterfaceSubmodule);
                }

                return m_IOControllerConnector;
            }
        }

        /// <summary>
        /// The as cast yields null instead of throwing if the returned set is not an
        /// IGenericAttributeSet.
        /// </summary>
        public IGenericAttributeSet PersistentExpandoAttributeSet
        {
            get
            {
                return m_InterfaceSubmodule.GetAttributeSet(typeof(HwConfiguration.Model.IPersistentExpandoData)) as IGenericAttributeSet;
            }
        }

        public DxInterfaceSubmoduleDomainObject(ICoreObject interfaceSubmodule,
                                                IDxDomainObjectFactory dxDomainObjectFactory,
                                                IPnDxUtilityHelper helper)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException("interfaceSubmodule");
            m_DxDomainObjectFactory = dxDomainObjectFactory ?? throw new ArgumentNullException("dxDomainObjectFactory");
            m_Helper = helper ?? throw new ArgumentNullException("helper");
        }

        /// <summary>
        /// Builds a new list on every read, so callers can delete the wrapped objects while
        /// enumerating. A null collection from the helper gives an empty list.
        /// </summary>
        public IEnumerable<IDirectDataExchangeDomainObject> DirectDataExchangeObjects
        {
            get
            {
                IList<IDirectDataExchangeDomainObject> directDataExchangeList = new List<IDirectDataExchangeDomainObject>();

                ICoreObjectCollection collection = m_Helper.GetDirectDataExchangeObjects(m_InterfaceSubmodule);
                if (collection != null)
                {
                    foreach (ICoreObject item in collection)
                    {
                        IDirectDataExchangeDomainObject directDataExchange = m_DxDomainObjectFactory.CreateDirectDataExchange(item);
                        directDataExchangeList.Add(directDataExchange);
                    }
                }

                return directDataExchangeList;
            }
        }


        /// <summary>
        /// Same pattern as DirectDataExchangeObjects: a new list on each read, and an empty list
        /// when the helper returns null.
        /// </summary>
        public IEnumerable<IDxVirtualDeviceDomainObject> VirtualDevices
        {
            get
            {
                IList<IDxVirtualDeviceDomainObject> virtualDeviceList = new List<IDxVirtualDeviceDomainObject>();

                IList<ICoreObject> virtualDevices = m_Helper.GetVirtualDevices(m_InterfaceSubmodule);
                if (virtualDevices != null)
                {
                    foreach (ICoreObject item in virtualDevices)
                    {
                        IDxVirtualDeviceDomainObject device = m_DxDomainObjectFactory.CreateVirtualDevice(item);
                        virtualDeviceList.Add(device);
                    }
                }

                return virtualDeviceList;
            }
        }

        /// <summary>
        /// Stored under C_IsSender. The getter unboxes the raw value directly, so if the read
        /// leaves it null the cast throws instead of yielding false.
        /// </summary>
        public bool IsProvider
        {
            get
            {
                return (bool)GetValueFromPersistentAttributeSet(m_InterfaceSubmodule, HwConfiguration.Model.IPersistentExpandoData.C_IsSender);
            }
            set
            {
                SetValueToPersistentAttributeSet(m_InterfaceSubmodule, HwConfiguration.Model.IPersistentExpandoData.C_IsSender, value);
            }
        }

        /// <summary>
        /// Same as IsProvider, but backed by C_IsReceiver.
        /// </summary>
        public bool IsConsumer
        {
            get
            {
                return (bool)GetValueFromPersistentAttributeSet(m_InterfaceSubmodule, HwConfiguration.Model.IPersistentExpandoData.C_IsReceiver);
            }
            set
            {
                SetValueToPersistentAttributeSet(m_InterfaceSubmodule, HwConfiguration.Model.IPersistentExpandoData.C_IsReceiver, value);
            }
        }

        public PnIrtSyncRole PnIrtSyncRole
        {
            get
            {
                object rawValue = GetValueFromPersistentAttributeSet(IOControllerConnector, 
                                                                     HwConfiguration.Model.IPersistentExpandoData.C_PnIrtSyncRole);
                // Enum.Parse accepts digit strings, so a stored byte 2 becomes "2" and parses to
                // the enum value 2; a stored member name parses as well.
                return (PnIrtSyncRole)Enum.Parse(typeof(PnIrtSyncRole), rawValue.ToString());
            }
            set
            {
                // Written as a byte on the IO controller. If no controller is found, the helper
                // throws ArgumentNullException for coreObject.
                SetValueToPersistentAttributeSet(IOControllerConnector, 
                                                 HwConfiguration.Model.IPersistentExpandoData.C_PnIrtSyncRole, 
                                                 (byte)value);
            }
        }

        public PnIoFrameClass PnIoFrameClass
        {
            get
            {
                object rawValue = GetValueFromPersistentAttributeSet(IOControllerConnector, 
                                                                     "PnIoFrameClass");
                // Parsed through its string form as PnIrtSyncRole is, but the attribute name is
                // the literal "PnIoFrameClass" and the setter stores an Int64, not a byte.
                return (PnIoFrameClass)Enum.Parse(typeof(PnIoFrameClass), rawValue.ToString());
            }
            set
            {
                SetValueToPersistentAttributeSet(IOControllerConnector, 
                                                 "PnIoFrameClass", 
                                                 (Int64)value);
            }
        }

        /// <summary>
        /// Returns the raw out value from CoreAttributeAccess.GetAttribute, read from the attribute
        /// set named by the persistent expando data type's full name. Callers cast or parse the
        /// value themselves.
        /// </summary>
        private object GetValueFromPersistentAttributeSet(ICoreObject coreObject, string attributeName)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // An empty name is reported with ArgumentNullException, the same exception as for
            // null.
            if (String.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentNullException("attributeName");
            }
            object rawValue = null;
            CoreAttributeAccess.GetAttribute(coreObject, 
                                            attributeName, 
                                            typeof(HwConfiguration.Model.IPersistentExpandoData).FullName, 
                                            out rawValue);
            return rawValue;
        }

        /// <summary>
        /// Mirrors the reader, with the same validation and attribute-set name. The value is passed
        /// through boxed as given, so each caller decides the stored type: bool, byte or Int64.
        /// </summary>
        private void SetValueToPersistentAttributeSet(ICoreObject coreObject, 
                                                     string attributeName, 
                                                     object newValue)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            if (String.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentNullException("attributeName");
            }
            CoreAttributeAccess.SetAttribute(coreObject, 
                                             attributeName, 
                                             typeof(HwConfiguration.Model.IPersistentExpandoData).FullName,
                                             newValue);
        }
    }
}
