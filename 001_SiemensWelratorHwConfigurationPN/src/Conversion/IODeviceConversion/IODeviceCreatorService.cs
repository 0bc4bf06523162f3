using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.Basics.SystemData.SystemRedundancy;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.IODeviceConversion
{
    /// <summary>
    /// This is the custom service that is used by the PnControllerSynchronizerDCB to create a new IODevice during synchronization  
    /// </summary>
    internal class IODeviceCreatorService : IIODeviceCreatorService
    {
        /// <param name="facade">The hwcn facade.</param>
        /// <param name="interfaceSubmodule">The interface submodule in which the ioDevice should be created.</param>
        internal IODeviceCreatorService(IHwcnBasicsFacade facade, ICoreObject interfaceSubmodule, ISystemRedundancyFeatureChecks systemRedundancyFeatureChecks = null)
        {
            // Facade and interface submodule are required; the redundancy checks default to the
            // standard implementation when none is passed.
            m_Facade = facade ?? throw new ArgumentNullException("facade");
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException("interfaceSubmodule");
            this.m_SystemRedundancyFeatureChecks = systemRedundancyFeatureChecks ?? new SystemRedundancyFeatureChecks();
    }
        
        /// <summary>
        /// Creates a new IODevice in the interface submodule if an additional IODevice connector is needed.
        /// </summary>
        /// <returns>Returns the created IODevice object or null if no connector has to be created (which is usual in case of not-synchronized communication PN-PN coupler).</returns>
        public ICoreObject CreateIODevice()
        {
            List<ICoreObject> ioDevices = NavigationUtilities.GetIODevices(m_InterfaceSubmodule);

            if (!IsAdditionalIoDeviceConnectorNeeded(ioDevices))
            {
                return null;
            }

            // The first existing device is the template whose type and attributes are copied. The
            // need check above guarantees the list has exactly one entry here.
            ICoreObject sourceIoDevice = ioDevices[0];
            return CreateIODevice(sourceIoDevice);
        }

        /// <summary>
        /// Creates a new IODevice that is used only to carry the data of the passed one.
        /// </summary>
        /// <param name="firstIoDevice">The IODevice from which the new one should be created.</param>
        /// <returns>Returns the created IODevice object.</returns>
        public ICoreObject CreateIODevice(ICoreObject firstIoDevice)
        {
            if (firstIoDevice != null)
            {
                Dictionary<string, Object> sourceAttributes = GetAttributesAndValues(firstIoDevice);

                // get types
                String pnIoDeviceTypeName = sourceAttributes["ConfigObjectTypeName"]?.ToString();
                // The read-only flag is read from the source device, so the new connector follows
                // the source's read-only state.
                bool createAsLink = ShouldCreateAsLink(firstIoDevice);

                // create ioDevice
                ICoreObject ioDevice = PnObjectUtilities.CreateIoDevice(m_InterfaceSubmodule, GetAdditionalInfos(), m_Facade, pnIoDeviceTypeName, createAsLink);
                // The type name only picks the type at creation and must not be copied back as an
                // expando attribute in UpdateAttributes.
                sourceAttributes.Remove("ConfigObjectTypeName");

                if (ioDevice != null)
                {
                    ICoreObject station = NavigationUtilities.GetDevice(firstIoDevice);

                    // Links and persistent defaults are set before the copied attributes, so the
                    // source's values overwrite the defaults.
                    InitLinks(ioDevice, station);
                    PnObjectUtilities.InitPersistentAttributes(ioDevice, m_Facade);
                    UpdateAttributes(ioDevice, sourceAttributes);

                    return ioDevice;
                }
            }

            // A null source or a failed creation both give null, the same result as "no connector
            // needed".
            return null;
        }

        /// <summary>
        /// Indicates whether an additional ioDevice conncetor is needed.
        /// </summary>
        /// <param name="ioDeviceConnectors">All IODevice connectors of the current station.</param>
        /// <returns>True if an additional ioDevice connector is needed.</returns>
        public bool IsAdditionalIoDeviceConnectorNeeded(ICollection<ICoreObject> ioDeviceConnectors)
        {
            // no ioDevice -> no additional connector needed
            if (ioDeviceConnectors == null || ioDeviceConnectors.Count == 0)
            {
                return false;
            }
            // 2 or more ioDevices -> no creation needed
            else if (IsRedundantAssignmentPossible(ioDeviceConnectors))
            {
                return false;
            }

            // check if the iSubmodule has a parent and if this parent is the CP then no creation is needed since the CP will be the only possible master
            ICoreObject parent = m_InterfaceSubmodule.GetParent();
            if (parent != null && DeviceItemType.IsCp(parent))
            {
                return false;
            }

            // If we have an IDevice (redundant capable), then we return true
            if (IsRedundantCapableIDevice())
            {
                return true;
            }

            // Check for hardware configurations which are indicating that we already have the right configuration 
            bool ioDeviceSubmoduleIsPnPnCoupler = Subtype.IsPnPnCoupler(m_InterfaceSubmodule);
            foreach (ICoreObject submodule in m_InterfaceSubmodule.GetLinkedObjects(DeviceItemData.DeviceItems))
            {
                // HW-Hwcn-FB-IDevice-21:
                // If we have inserted an IDevice, we have one virtual module with a MasterSystemCarrier and thus no additional ioDevice must be created
                if (DeviceItemType.IsIOSystemConnector(submodule) &&
                    DeviceItemType.IsMastersystemCarrier(submodule))
                {
                    return false;
                }
                if (DeviceItemType.IsVirtual(submodule) && !ioDeviceSubmoduleIsPnPnCoupler)
                {
                    return false;
                }
            }

            // No rule matched, so a second connector is needed.
            return true;
        }

        /// <summary>
        /// Creates CompositeAttributeMap containing Version info attribute.  
        /// </summary>
        /// <returns>The CompositeAttributeMap containing version info attribute.</returns>
        private CompositeAttributeMap GetAdditionalInfos()
        {
            CompositeAttributeMap additionalInfos = new CompositeAttributeMap();
            // The version of this assembly is stored on the new device as read-only metadata under
            // CreatedByVersion.
            Version oldVersion = typeof(IODeviceCreatorService).Assembly.GetName().Version;
            string metaData = s_ReadOnly + oldVersion.GetType().FullName;
            string oldVersionString = oldVersion.ToString();
            additionalInfos.Add(s_CreatedByVersion, oldVersionString, metaData);
            return additionalInfos;
        }

        /// <summary>
        /// Indicates whether the given object is read-only and the IODevice should therefore be created as a link. 
        /// </summary>
        /// <param name="interfaceSubmodule">The object to check.</param>
        /// <returns>True if the IODevice should be created as a link, otherwise false.</returns>
        private bool ShouldCreateAsLink(ICoreObject interfaceSubmodule)
        {
            long browsingParameters;
            // If the attribute is missing the default 0 is used, which has no flags set, so the
            // device is not created as a link.
            CoreAttributeAccess.GetAttributeFast(interfaceSubmodule, "BrowsingParameters", typeof(IBrowsingAttributes), out browsingParameters, 0L, true);
            if (((BrowsingParameters)browsingParameters).HasFlag(BrowsingParameters.DeviceStateReadOnly)) { return true; }
            return false;
        }

        /// <summary>
        /// Initiates the links to the IODevice
        /// </summary>
        /// <param name="ioDevice">The new IODevice object</param>
        /// <param name="station">The station in which the IODevice is contained</param>
        private void InitLinks(ICoreObject ioDevice, ICoreObject station)
        {
            // add logical container
            if (ioDevice != null && station != null)
            {
                ioDevice.AddLink(DeviceItemData.LogicalContainer, station);
            }
        }

        /// <summary>
        /// Get all attribute values (Only attributes which have a value are returned)
        /// </summary>
        /// <param name="coreObject">The core object with attributes</param>
        /// <returns>Returns all attribures of the source core object and their values</returns>
        private Dictionary<string, Object> GetAttributesAndValues(ICoreObject coreObject)
        {
            Dictionary<string, Object> attributeValues = new Dictionary<string, object>();

            if (coreObject == null)
            {
                return attributeValues;
            }

            // Only these expando attributes are copied; missing values are left out so they are
            // never written to the new device.
            List<string> listOfDPExpandoAttributes = new List<string>
            {
                "IsSlaveType"
            };

            foreach (string attribName in listOfDPExpandoAttributes)
            {
                object attribValue = AttributeUtilities.GetAttribute(coreObject, s_PersistentExpandoDataName, attribName);
                if (attribValue != null)
                {
                    attributeValues[attribName] = attribValue;
                }
                else
                {
                    attributeValues.Remove(attribName);
                }
            }

            // Always stored, even when null. CreateIODevice reads this key without checking that
            // it exists.
            attributeValues["ConfigObjectTypeName"] = AttributeUtilities.GetAttribute(coreObject, s_ConfigBaseDataName, "ConfigObjectTypeName");

            return attributeValues;
        }

        private void UpdateAttributes(ICoreObject coreObject, Dictionary<string, Object> attributeValues)
        {
            if ((coreObject == null) || (attributeValues == null) || (attributeValues.Count == 0))
            {
                return;
            }

            foreach (string attribName in attributeValues.Keys)
            {
                object value;
                CoreAttributeAccess.AccessCode result = CoreAttributeAccess.GetAttribute(coreObject, attribName, s_PersistentExpandoDataName, out value);
                if (result == CoreAttributeAccess.AccessCode.Success)
                {
                    // Compared as object references, so boxed values that are equal still count as
                    // different and get written again.
                    if (value != attributeValues[attribName])
                    {
                        CoreAttributeAccess.SetAttribute(coreObject, attribName, s_PersistentExpandoDataName, attributeValues[attribName]);
                    }
                }
                else if (result != CoreAttributeAccess.AccessCode.Success)
                {
                    CoreAttributeAccess.AddAttribute<object>(coreObject, attribName, s_PersistentExpandoDataName, attributeValues[attribName], false);
                }
            }
        }

        /// <summary>
        ///  Returns true if system redundancy is supported and the interface submodule supports a redundant configuration.
        /// </summary>
        private bool IsRedundantCapableIDevice()
        {
            // s-d-r functionality available?
            if (!m_SystemRedundancyFeatureChecks.IsSdrSystemRedundancySupported())
            {
                return false;
            }

            bool isRedundantCapableIDevice;
            // Defaults to false when the attribute cannot be read.
            CoreAttributeAccess.AccessCode result = CoreAttributeAccess.GetAttributeFast(m_InterfaceSubmodule, "PnIoRedundantConfigurationSupported", typeof(IPersistentExpandoData), out isRedundantCapableIDevice, false, true);
            if (result.Equals(CoreAttributeAccess.AccessCode.Success))
            {
                return isRedundantCapableIDevice;
            }
            return false;
        }

        /// <summary>
        /// Returns true if a redundant ioDevice assignment is possible.
        /// </summary>
        /// <param name="ioDeviceConnectors">All IODevice connectors of the current station.</param>
        /// <returns>True if a redundant ioDevice connector assignment is possible.</returns>
        private bool IsRedundantAssignmentPossible(ICollection<ICoreObject> ioDeviceConnectors)
        {
            return ioDeviceConnectors.Count >= 2;
        }

        // ====================================================================
        // Private Members, Properties and Subclasses
        // ====================================================================

        private const string s_CreatedByVersion = "CreatedByVersion";
        private const string s_ReadOnly = "ReadOnly;";
        private const string s_PersistentExpandoDataName = "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData";
        private const string s_ConfigBaseDataName = "Siemens.Simatic.HwConfiguration.Model.IConfigBaseData";

        private IHwcnBasicsFacade m_Facade;
        private ICoreObject m_InterfaceSubmodule;

        // Interfaces:
        private readonly ISystemRedundancyFeatureChecks m_SystemRedundancyFeatureChecks;
    }
}
