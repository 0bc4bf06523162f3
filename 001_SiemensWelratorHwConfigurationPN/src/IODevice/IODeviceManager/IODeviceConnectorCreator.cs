using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    /// <summary>Provides creation functionality for IO devices below interface submodules.</summary>
    internal class IODeviceConnectorCreator : IIODeviceConnectorCreator
    {
        #region Fields

        /// <summary>
        /// Resolves submodule and IO device IDs to core objects; never null after construction.
        /// </summary>
        private readonly IRepository m_Repository;

        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="T:Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IIODeviceConnectorCreator" /> class.</summary>
        /// <param name="repository">An instance of <see cref="T:Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IRepository" />.</param>
        /// <exception cref="System.ArgumentNullException">Is thrown, if repository is <c>null</c>.</exception>
        public IODeviceConnectorCreator(IRepository repository)
        {
            if (repository == null)
                throw new ArgumentNullException(nameof(repository));

            m_Repository = repository;
        }

        #endregion

        #region Implementation of IIODeviceConnectorCreator

        /// <summary>Create an IODeviceConnector, which is an IO Device insiede an interface submodule.</summary>
        /// <param name="interfaceSubmoduleID">ID of the interface submodule.</param>
        /// <param name="isIepbLink">Whether an IEPBLink or an IODevice is created.</param>
        /// <param name="createAsLink">
        /// Whether the IO device must be inserted as a link into an IOD slave (i.e. configuration for an IOD slave is
        /// not downloaded to the CPU).
        /// </param>
        /// <returns>true if creation was successful. Otherwise false.</returns>
        public bool Create(string interfaceSubmoduleID, bool isIepbLink, bool createAsLink)
        {
            // Do not allow null parameters and empty strings
            if (string.IsNullOrEmpty(interfaceSubmoduleID))
                return false;

            // Get ICoreObject of interface submodule.
            var interfaceSubmodule = m_Repository.GetObjectByID(interfaceSubmoduleID);
            // An ID that does not resolve yields false instead of an exception, so a caller's
            // creation loop can stop.
            if (interfaceSubmodule == null)
                return false;

            // Load the basics facade of the interface submodule.
            var projectContext = interfaceSubmodule.LoadHwcnBasicsFacadeDlc();
            // Without the basics facade neither the config object nor the IePbLink type info can
            // be loaded.
            if (projectContext == null)
                return false;

            // Null keeps the default IO device type; only IePbLinks override it.
            IConfigObjectTypeInfo configObjectTypeInfo = null;
            if (isIepbLink)
            {
                configObjectTypeInfo = GetConfigObjectTypeInfo(projectContext);
            }

            // Success means only that a device object was returned.
            return CreateIODeviceConnector(projectContext.GetConfigObject(interfaceSubmodule), configObjectTypeInfo, createAsLink) != null;
        }

        /// <summary>
        /// Adds n IO devices next to the existing device ioConnectorId, using it as a template for
        /// type name and SLC attributes. Zero, negative or empty input returns false and creates
        /// nothing.
        /// </summary>
        public bool CreateAdditionalIODevices(string ioConnectorId, int n, bool cloneSlcAttributes=true)
        {
            if (string.IsNullOrEmpty(ioConnectorId) || n <= 0)
                return false;

            var interfaceSubmodule = m_Repository.GetObjectByID(ioConnectorId)?.GetConfigObject();
            if (interfaceSubmodule == null)
                return false;

            // New devices go under the template's parent, the interface submodule, not under the
            // template.
            var parent = NavigationUtilities.GetParent(interfaceSubmodule.CoreObject)?.GetConfigObject(interfaceSubmodule.HwcnBasicsFacade);
            if (parent == null)
                return false;
            
            // This list holds the existing devices too, so the ACF reload below covers all of
            // them.
            var ioDevices = parent.GetIODevices();
            var browseDistIo = HasBrowsingFlagPnvShowDistributedIOAsLink(interfaceSubmodule.CoreObject);
            
            var configObjectTypeName = AttributeUtilities.GetAttribute(interfaceSubmodule.CoreObject, "Siemens.Welrator.HwConfiguration.Model.IConfigBaseData", "ConfigObjectTypeName") as string;
            // With cloning off, an empty dictionary is passed, so UpdateAttributes sets no SLC
            // attributes on the new devices.
            var attributesAndValues = cloneSlcAttributes ? GetAttributesAndValues(interfaceSubmodule) : new Dictionary<string, object>();
            
            for (var i = 0; i < n; i++)
            {
                var ioDevice = PnObjectUtilities.CreateIODevice(parent, browseDistIo, configObjectTypeName);
                // Runs before the device is added and its attributes updated, so every added
                // device carries the flag.
                SetEsObjectOnly(ioDevice);
                ioDevices.Add(ioDevice);
                AcfPnIODeviceBase.UpdateAttributes(ioDevice.AcfManager, attributesAndValues);
            }
            
            // Runs once after all devices exist, not per device inside the loop.
            ReloadACFsOfIoDevices(ioDevices);

            return true;
        }

        private static void SetEsObjectOnly(IConfigBase ioDevice)
        {
            // Reads the flag set (0 when missing) and ORs in EsObjectOnly, so flags already set
            // are kept.
            var deviceItemFeatures = (DeviceItemFeatures)ioDevice.AttributeAccess.GetAnyAttribute("DeviceItemFeatures", new AttributeAccessCode(), 0L);
            ioDevice.AttributeAccess.SetAnyAttribute("DeviceItemFeatures", (long) (deviceItemFeatures | DeviceItemFeatures.EsObjectOnly));
        }

        private static Dictionary<string, object> GetAttributesAndValues(IConfigObject existingIODevice)
        {
           var attributesAndValues = new Dictionary<string, object>();
           var slcAttributes = PnObjectUtilities.IODeviceSlcAttributes;

           foreach (var slcAttribute in slcAttributes)
           {
               // An attribute the template lacks is stored as null rather than skipped, so every
               // SLC attribute name is always a key.
               var attributeValue = existingIODevice.AttributeAccess.GetGenericAttribute(slcAttribute, new AttributeAccessCode(), null);
               attributesAndValues[slcAttribute] = attributeValue;
           }

           return attributesAndValues;
        }

        private static bool HasBrowsingFlagPnvShowDistributedIOAsLink(ICoreObject ioDevice)
        {
            // A missing attribute reads as 0, which has no flags set, so the result is false.
            ioDevice.GetAttributeFast("BrowsingParameters", typeof(IBrowsingAttributes),
                out int currentValueInt32, 0, true);

            var currentBrowsingParameters = (BrowsingParameters)currentValueInt32;
            return currentBrowsingParameters.HasFlag(BrowsingParameters.BrowseDistIo);
        }

        private static void ReloadACFsOfIoDevices(IEnumerable<IConfigObject> ioDevices)
        {
            foreach (var ioDevice in ioDevices)
            {
                ioDevice.AcfManager.LoadAcfs();
            }
        }

        private IConfigObjectTypeInfo GetConfigObjectTypeInfo(IHwcnBasicsFacade facade)
        {
            return facade.HwcnMetaService.GetConfigObjectTypeInfo("IODevice_PROFINET_IePbLink", new Automation.Basics.DlcVersion(-1, -1, -1, -1));
        }

        /// <summary>Creates the io device connector.</summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="configObjectTypeInfo">The config object type information to override the default type of the new IO device</param>
        /// <param name="createAsLink">Whether <paramref name="interfaceSubmodule"/>-IO device is a link.</param>
        /// <returns>The newly created IODevice within the <paramref name="interfaceSubmodule" />.</returns>
        private IConfigBase CreateIODeviceConnector(IConfigBase interfaceSubmodule, IConfigObjectTypeInfo configObjectTypeInfo, bool createAsLink)
        {
            return PnObjectUtilities.CreateIODevice(interfaceSubmodule, configObjectTypeInfo, createAsLink);
        }

        #endregion
    }
}
