using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataSource;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Model;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController
{
    /// <summary>
    /// Creation of property adapters for IOController/EOM
    /// </summary>
    internal class IoControllerEomPropertyAdapterFactory : BaseEomPropertyAdapterFactory
    {
        #region private fields

        // Dictionary adapter names
        public const string s_SyncRole = "SyncRole";
        public const string s_PnDeviceNumber = "PnDeviceNumber";
        public const string s_PnAssignedIOControllerName = "Not assigned";

        private const int s_PriorityPnDeviceNumber = 3000;

        // Priority of property adapters
        private const int s_PrioritySyncRole = 3000;

        // Current object
        private IConfigBase m_CurrentObject;

        // InterfaceObject, parent of the current object
        private readonly IConfigBase m_ParentInterface;

        // Engineering version V17
        private readonly Version m_EngineeringVersionV17;

        #endregion
        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="currentObject"></param>
        public IoControllerEomPropertyAdapterFactory(IConfigBase currentObject)
        {
            m_CurrentObject = currentObject;
            // Parent interface is resolved once here; the master assignment and the send clock
            // update both rely on it.
            m_ParentInterface = NavigationUtilities.GetParent((IConfigObject)m_CurrentObject);
            m_EngineeringVersionV17 = new Version(17, 0, 0, 0);
        }

        #endregion

        #region BaseEomPropertyAdapterFactory overrides

        /// <summary>
        /// Gets a list of names (ids) of all property adapters that can be created with this
        /// property adapter factory.
        /// </summary>
        /// <returns></returns>
        public override IList<string> GetAllPropertyAdapterNames()
        {
            // From engineering version 17 on, SyncRole is listed only when the parent exposes a
            // supported-roles list; older or unknown versions always list both adapters.
            if (EngineeringVersion.GetCurrentVersion() != null && EngineeringVersion.GetCurrentVersion().CompareTo(m_EngineeringVersionV17) >= 0)
            {
                return FilterSyncRoleAttributeDependingOnAccessibility();
            }
            return new List<string> { s_SyncRole, s_PnDeviceNumber };
        }

        /// <summary>
        /// Priorities always cover both names, even when SyncRole is filtered out of the visible
        /// list.
        /// </summary>
        public override IList<string> GetAllPropertyAdapterNamesForPriority()
        {
            return new List<string> { s_SyncRole,  s_PnDeviceNumber };
        }

        /// <summary>
        /// Gets a property adapter by its name.
        /// </summary>
        /// <param name="name">id of the property adapter</param>
        /// <returns>PropertyAdapter</returns>
        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            IPropertyAdapter propertyAdapter = null;
            // Unknown names yield null rather than throwing.
            switch (name)
            {
                case s_SyncRole:
                    propertyAdapter = CreateSyncRolePropertyAdapter(name, s_PrioritySyncRole);
                    break;
                case s_PnDeviceNumber:
                    propertyAdapter = CreatePnDeviceNumberPropertyAdapter(name, s_PriorityPnDeviceNumber);
                    break;
            }
            return propertyAdapter;
        }

        #endregion

        #region Methods for BLService access

        private T GetIoControllerBLPropertyValue<T>(string propertyName)
        {
            T propertyValue;
            // The BL service is disposed after each read, so each get loads the factory and opens
            // a new service; a null factory from the cast throws NullReferenceException here.
            using (IBLService blService = (m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory).GetBLService<IBaseBehavior>(m_CurrentObject, "ITypedModelObjectIOController"))
            {
                var pi = blService.GetBLProperty<T>(propertyName);
                propertyValue = pi.PropertyValue;
            }
            return propertyValue;
        }
        private void SetIoControllerBLPropertyValue<T>(string propertyName, T value)
        {
            // The value is written through the BL property before the service is disposed.
            using (IBLService blService = (m_CurrentObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory).GetBLService<IBaseBehavior>(m_CurrentObject, "ITypedModelObjectIOController"))
            {
                var pi = blService.GetBLProperty<T>(propertyName);
                pi.PropertyValue = value;
            }
        }

        #endregion

        #region SyncRole

        /// <summary>
        /// Create opn property adapter for SyncRole.
        /// </summary>
        /// <param name="requestedAdapterName">Requested property adapter name</param>
        /// <param name="priority">Priority</param>
        /// <returns>The property adapter.</returns>
        private IPropertyAdapter CreateSyncRolePropertyAdapter(string requestedAdapterName, int priority)
        {
            return base.CreateEnumPropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(int), "Siemens.Engineering.HW.SyncRole",
                GetHandlerSyncRole,
                SetHandlerSyncRole,
                IsSyncRolePropertyReadOnly(),
                priority, false);
        }

        /// <summary>
        /// Determine if modification of the SyncRole property adapter is locked
        /// </summary>
        /// <returns> true if SyncRole modification is locked </returns>
        private bool IsSyncRolePropertyReadOnly()
        {
            // The IO controller interface is the parent of the wrapped config object; without it,
            // without its interface node or without a subnet, the role stays read-only.
            var ioCongtrollerInterface = NavigationUtilities.GetParent((IConfigObject)((IConfigObject)m_CurrentObject).ConfigObject);
            if (ioCongtrollerInterface == null)
            {
                return true;
            }
            var ioCongtrollerInterfaceObj = NavigationUtilities.GetNode(m_CurrentObject.HwcnBasicsFacade, ioCongtrollerInterface.CoreObject, (int)NavigationUtilities.ConnectorClassID.I_ETHERNET);
            if (ioCongtrollerInterfaceObj == null)
            {
                return true;
            }
            if (NavigationUtilities.GetSubnet(ioCongtrollerInterfaceObj) == null)
            {
                return true;
            }
            // A decentral IDevice cannot be set to a sync role, so the property is read-only
            if (AttributeUtilities.IsIDevice((IConfigObject)ioCongtrollerInterface) && ((IConfigObject) ioCongtrollerInterface).AttributeAccess.GetAnyAttribute<uint>(Constants.c_PnPdevParametrizationDecentral) == 1U)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets value handler SyncRole
        /// </summary>
        /// <param name="adapter">PropertyAdapter</param>
        /// <returns>SyncRole</returns>
        private object GetHandlerSyncRole(PropertyAdapterBase adapter)
        {
            // The role is stored as a byte and widened to int to match the adapter's int enum
            // type.
            return (int)GetIoControllerBLPropertyValue<byte>(Constants.c_PnIrtSyncRole);
        }

        /// <summary>
        /// Set value handler SyncRole
        /// </summary>
        /// <param name="propertyAdapter">PropertyAdapter</param>
        /// <param name="value">Object to set</param>
        private void SetHandlerSyncRole(PropertyAdapterBase propertyAdapter, object value)
        {
            var newRole = Convert.ToInt32(value);

            // Check that new role is one that is supported
            bool isSupported = false;
            var syncRoleSuppAttribute = GetCompositeAttribute(Constants.c_PnIrtSyncRoleSupp);
            if (syncRoleSuppAttribute != null)
            {
                foreach (var supportedModi in syncRoleSuppAttribute.Children)
                {
                    // Each child of the supported-roles list holds one role value; Convert.ToByte
                    // throws if a value is outside 0..255.
                    var mode = Convert.ToByte(supportedModi.Value);

                    if (mode == newRole)
                    {
                        isSupported = true;
                        break;
                    }
                    else if (newRole == 1 /* Master */ && mode == (int)PnInterfaceType.SyncMasterSubdomain)
                    {
                        // Allow setting SyncMasterSubdomain SyncRole if Master is supported
                        newRole = (int)mode;
                        isSupported = true;
                        break;
                    }
                }
            }
            // An empty or absent supported-roles list also lands here, so the role cannot be set
            // at all on such hardware.
            if (!isSupported)
            {
                throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_SyncRoleNotSupported");
            }

            // Both master variants return here without writing c_PnIrtSyncRole on this object; the
            // sync domain sets the attributes, and it always assigns plain SyncMaster on the
            // parent interface, whichever variant was matched.
            if (newRole == 1 || newRole == (int)PnInterfaceType.SyncMasterSubdomain)
            {
                // All the configuration is delegated to the sync Domain which will take care of setting all the attributes required for this function. 
                var syncDomain = NavigationUtilities.GetSyncDomainOfInterface((IConfigObject)m_ParentInterface);
                if (syncDomain != null && ((IConfigObject)((IConfigObject)syncDomain).ConfigObject).AcfManager.GetAcfByName(CoreString.AcfSyncDomain) is IAcfSyncDomain acfSyncDomain)
                {
                    acfSyncDomain.AssignAsSyncMaster(m_ParentInterface, PnInterfaceType.SyncMaster);
                }
                // If the interface has no sync domain, or the domain has no sync-domain ACF,
                // nothing is changed and no error is raised.
                return;
            }
            // Set role
            ((IConfigObject)m_CurrentObject).AttributeAccess.SetAnyAttribute(Constants.c_PnIrtSyncRole, (byte)newRole);

            // Role 0 skips the send clock update; any other non-master role copies the domain's
            // send clock factor to the IO system after the role is written.
            if (newRole != 0)
            {
                // As per XDD, "SendClockFactor" is moved to PnInterface, so reading from PnInterface
                var syncDomain = NavigationUtilities.GetSyncDomainOfInterface((IConfigObject)m_ParentInterface);
                if (syncDomain != null && ((IConfigObject)((IConfigObject)syncDomain).ConfigObject).AcfManager.GetAcfByName(CoreString.AcfSyncDomain) is IAcfSyncDomain acfSyncDomain)
                {
                    var factor = acfSyncDomain.SendClockFactor;
                    // CPU$IO case, we do not have interface acf but we do not need to update the not accessible attribute 
                    if (factor > 0)
                        Utility.SetSendClockIosystem(m_ParentInterface, Convert.ToByte(Convert.ToSingle(factor)));
                }
            }
        }

        #endregion

        #region PnDeviceNumber

        /// <summary>
        /// Create opn property adapter for PnDeviceNumber.
        /// </summary>
        /// <param name="requestedAdapterName">Requested property adapter name</param>
        /// <param name="priority">Priority</param>
        /// <returns>The property adapter.</returns>
        private IPropertyAdapter CreatePnDeviceNumberPropertyAdapter(string requestedAdapterName, int priority)
        {
            // No setter is passed and the read-only flag is true, so the device number can only be
            // read.
            return base.CreatePropertyAdapter(this, m_CurrentObject, requestedAdapterName, typeof(int), GetHandlerPnDeviceNumber, null, true, priority, false, null, null, true);
        }


        /// <summary>
        /// Gets value handler PnDeviceNumber
        /// </summary>
        /// <param name="adapter">PropertyAdapter</param>
        /// <returns>PnDeviceNumber</returns>
        private object GetHandlerPnDeviceNumber(PropertyAdapterBase adapter)
        {
            // The device number is the first entry of the station numbers array; an empty array
            // throws IndexOutOfRangeException.
            return GetIoControllerBLPropertyValue<int[]>(Constants.c_PnStationNumbersArray)[0];
        }

        #endregion

        #region Common Methods

        /// <summary>
        /// Returns the ICompositeAttribute
        /// </summary>
        /// <param name="attributeName">Attribute name without xdd prefix and '/Enumerated' suffix</param>
        /// <returns>ICompositeAttribute</returns>
        private ICompositeAttribute GetCompositeAttribute(string attributeName)
        {
            // Reads the enumerated XDD attribute from the linked parent device item, e.g. name "X"
            // becomes "Xdd:X" followed by the enumerated suffix.
            return ((IConfigObject)((IConfigObject)m_CurrentObject).LinkAccess.GetLinkedObject((int)DeviceItemData.Parent)).AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:" + attributeName + Constants.c_XddEnumerated);
        }


        /// <summary>
        /// Building the property adapter list of Interface object depending on SyncRole and PnDeviceNumber attribute accessibility.
        /// </summary>
        /// <returns>List of Property Adapter names</returns>
        private IList<string> FilterSyncRoleAttributeDependingOnAccessibility()
        {
            var propertyAdapterList = new List<string>();
            if (GetCompositeAttribute(Constants.c_PnIrtSyncRoleSupp) != null)
            {
                propertyAdapterList.Add(s_SyncRole);
            }

            propertyAdapterList.Add(s_PnDeviceNumber);
            return propertyAdapterList;
        }

        #endregion
    }
}
