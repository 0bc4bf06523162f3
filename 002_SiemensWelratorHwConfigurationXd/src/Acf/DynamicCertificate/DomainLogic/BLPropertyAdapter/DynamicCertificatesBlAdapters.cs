/*
 * Builds the five property adapters that show one dynamic certificate folder: group id, service
 * type, folder name, folder Guid and application URI. All five are bound to the child object found
 * at position number 254 below the config object. Getters read the folder object directly, except
 * the application URI, which combines that object's ApplicationURI attribute with the encoded
 * folder name. Renaming goes through the folder-name adapter: ValidateFolderName checks the input
 * against a freshly fetched configuration, and SetFolderNameHandler writes the name back through a
 * method call and refreshes the URI adapter. GetPropertyAdapters must run before any handler that
 * uses m_ApplicationUriAdapter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    internal class DynamicCertificatesBlAdapters : IOpcUaClientBlAdapters
    {
        private readonly IConfigObject m_ConfigObject;
        private readonly IDynamicCertificateFolder m_DynamicCertificateFolder;
        /// <summary>
        /// Set by GetPropertyAdapters and replaced on each call; the URI getter reads the folder
        /// from its owner and the rename handler refreshes it.
        /// </summary>
        private IPropertyAdapter m_ApplicationUriAdapter;

        /// <summary>
        /// Looked up once in the constructor; every adapter is bound to it and to its core object.
        /// </summary>
        private readonly IConfigObject m_OpcUaObject;

        /// <summary>
        /// Shared by the group id, service type, folder name and application URI adapters; the
        /// folder Guid adapter observes no attributes.
        /// </summary>
        private readonly List<string> m_AttributesToObserve = new List<string>
        {
            "OpcUaServerDynamicCertificateConfiguration",
            "WebServerDynamicCertificateConfiguration",
            "ApplicationURI"
        };

        public DynamicCertificatesBlAdapters(IConfigObject configObject, IDynamicCertificateFolder dynamicCertificateFolder)
        {
            this.m_ConfigObject = configObject;
            this.m_DynamicCertificateFolder = dynamicCertificateFolder;
            m_OpcUaObject = NavigationUtilities.GetElementByPositionNumber(m_ConfigObject, 254);
        }

        public IList<IPropertyAdapter> GetPropertyAdapters()
        {
            var listOfAdapters = new List<IPropertyAdapter>();

            // Group id and folder Guid are created with Enable false; only the folder-name adapter
            // has a setter and a validator.
            var groupIdAdapter = new ThinPropertyAdapter(m_OpcUaObject, m_OpcUaObject.ConfigObject.CoreObject)
            {
                PropertyName = "DynamicConfigurationGroupId",
                ReadOnly = false,
                Enable = false,
                PropertyType = typeof(uint),
                GetHandler = GetGroupId,
                AttributesToObserve = m_AttributesToObserve,
                DescriptionProvider = GetDescription
            };

            var serviceTypeAdapter = new ThinPropertyAdapter(m_OpcUaObject, m_OpcUaObject.ConfigObject.CoreObject)
            {
                PropertyName = "DynamicConfigurationServiceType",
                ReadOnly = true,
                Enable = true,
                PropertyType = typeof(string),
                GetHandler = GetServiceTypeHandler,
                AttributesToObserve = m_AttributesToObserve
            };

            var folderNameAdapter = new ThinPropertyAdapter(m_OpcUaObject, m_OpcUaObject.ConfigObject.CoreObject)
            {
                PropertyName = "DynamicConfigurationGroupFolderName",
                ReadOnly = false,
                Enable = true,
                PropertyType = typeof(string),
                GetHandler = GetFolderNameHandler,
                SetHandler = SetFolderNameHandler,
                PropertyValidationValidateValue = ValidateFolderName,
                AttributesToObserve = m_AttributesToObserve,
                DescriptionProvider = GetDescription
            };

            var folderAdapter = new ThinPropertyAdapter(m_OpcUaObject, m_OpcUaObject.ConfigObject.CoreObject)
            {
                PropertyName = "DynamicConfigurationFolderGuId",
                ReadOnly = false,
                Enable = false,
                PropertyType = typeof(System.Guid),
                GetHandler = GetFolderGuidHandler
            };


            m_ApplicationUriAdapter = new ThinPropertyAdapter(m_OpcUaObject, m_OpcUaObject.ConfigObject.CoreObject)
            {
                PropertyName = "DynamicConfigurationApplicationUri",
                ReadOnly = true,
                Enable = true,
                PropertyType = typeof(string),
                GetHandler = GetApplicationUriHandler,
                AttributesToObserve = m_AttributesToObserve,
                PropertyOwner = m_DynamicCertificateFolder
            };

            // Adapters are returned in this fixed order, and each call creates new instances.
            listOfAdapters.Add(groupIdAdapter);
            listOfAdapters.Add(serviceTypeAdapter);
            listOfAdapters.Add(folderNameAdapter);
            listOfAdapters.Add(folderAdapter);
            listOfAdapters.Add(m_ApplicationUriAdapter);

            return listOfAdapters;
        }

        private object GetApplicationUriHandler(PropertyAdapterBase adapter)
        {
            // The service type comes from the URI adapter's owner, which GetPropertyAdapters sets
            // to this folder.
            var serviceType = ((IDynamicCertificateFolder)m_ApplicationUriAdapter.PropertyOwner).ServiceType;
            var isService = serviceType == DynamicCertificateServiceType.Service;
            // The position-254 element is looked up again here; if it is missing, the
            // null-conditional yields a null base URI.
            var applicationUridataConfigObjects = NavigationUtilities.GetElementByPositionNumber(m_ConfigObject, 254)?.AttributeAccess.GetAnyAttribute<string>("ApplicationURI", new AttributeAccessCode(), null);
            // Service folders use the bare base URI. Other types append a slash and the encoded
            // folder name, so base urn:a and folder name F give urn:a/ followed by the encoding of
            // F, and a null base gives a result starting with the slash.
            if (isService) return applicationUridataConfigObjects;
            var certificateFolder = GeneralUtilities.EncodeToApplicationURI(m_DynamicCertificateFolder.CertificateFolderName);
            var result = $"{applicationUridataConfigObjects}/{certificateFolder}";
            return result;
        }

        private object GetFolderGuidHandler(PropertyAdapterBase adapter)
        {
            return m_DynamicCertificateFolder.FolderGuid;
        }


        private void SetFolderNameHandler(PropertyAdapterBase adapter, object propertyValue)
        {
            // A null value is ignored: nothing is stored, called or refreshed.
            if (propertyValue != null)
            {
                // The name is stored on the folder object first, so the method call below carries
                // the new value.
                m_DynamicCertificateFolder.CertificateFolderName = propertyValue.ToString();

                // GenericMethodUpdateConfiguration receives the folder's Guid, Id, new name and
                // service type as named arguments.
                var methodData = m_ConfigObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = "GenericMethodUpdateConfiguration";
                methodData.Arguments["guid"] = m_DynamicCertificateFolder.FolderGuid;
                methodData.Arguments["ID"] = m_DynamicCertificateFolder.Id;
                methodData.Arguments["folderName"] = m_DynamicCertificateFolder.CertificateFolderName;
                methodData.Arguments["Type"] = m_DynamicCertificateFolder.ServiceType;
                m_ConfigObject.BaseActions.CallMethod(methodData);
                // Both adapters are refreshed because the application URI of non-service folders
                // is built from the folder name.
                adapter.Refresh();
                (m_ApplicationUriAdapter as PropertyAdapterBase)?.Refresh();
            }
        }

        private object GetFolderNameHandler(PropertyAdapterBase adapter)
        {
            return m_DynamicCertificateFolder.CertificateFolderName;
        }

        private bool ValidateFolderName(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // A null value stays null and is caught by the empty check below.
            var input = inputValue?.ToString();

            ////Validation Checks
            //Check Empty
            if (string.IsNullOrEmpty(input))
            {
                errorInfo.ErrorDescription = new MultiLanguageString(DynamicCertificateResources.DynamicCertFolderNameNullOrEmpty).ToString(CultureInfo.CurrentUICulture);
                errorInfo.ErrorState = ErrorState.Error;
                return false;
            }
            //Check Unique
            var dynamicCertificateClients = GetDynamicCertificateAddOns();

            // The fresh configuration holds the folder being edited under its current name, so that
            // one match is allowed only when the input equals that name, ignoring case.
            if (dynamicCertificateClients != null)
            {
                // Example: editing folder Alpha with input alpha gives one allowed match, so a
                // configuration holding only Alpha passes. Input Beta while another folder is
                // named Beta gives zero allowed and one match, which is reported as not unique.
                var allowedMatches = string.Equals(m_DynamicCertificateFolder.CertificateFolderName, input, System.StringComparison.OrdinalIgnoreCase) ? 1 : 0;
                // If DynamicCertificateAddOn is null, the lifted comparison is false and no error
                // is set.
                if (dynamicCertificateClients.DynamicCertificateAddOn?.Count(g => string.Equals(g.CertificateFolderName, input, System.StringComparison.OrdinalIgnoreCase)) > allowedMatches)
                {
                    errorInfo.ErrorDescription = new MultiLanguageString(DynamicCertificateResources.DynamicCertFolderNameNotUnique).ToString(CultureInfo.CurrentUICulture);
                    errorInfo.ErrorState = ErrorState.Error;
                }
            }

            //Check for printable ASCII characters

            if (input.Any(c => c < ' ' || c > '~'))
            {
                // Any character below space or above tilde, such as a tab or an accented letter,
                // sets the invalid-characters error; it replaces any description set by the
                // uniqueness check.
                errorInfo.ErrorDescription = new MultiLanguageString(DynamicCertificateResources.DynamicCertFolderNameInvalidCharacters).ToString(CultureInfo.CurrentUICulture);
                errorInfo.ErrorState = ErrorState.Error;
            }

            return true;
        }

        private string GetServiceTypeHandler(PropertyAdapterBase adapter)
        {
            // Shows the Description attribute text of the folder's service type, or null when that
            // member has none.
            return GetDescription(m_DynamicCertificateFolder.ServiceType);
        }

        private static string GetDescription(System.Enum value)
        {
            var enumValue = value.GetType();
            var enumName = System.Enum.GetName(enumValue, (object)value);
            // Enum.GetName returns null for a value that matches no named member, such as a cast
            // integer outside the enum.
            if (enumName == null) return null;

            var field = enumValue.GetField(enumName);
            if (field != null)
            {
                if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attrib)
                {
                    return attrib.Description;
                }
            }
            return null;
        }
        private object GetGroupId(PropertyAdapterBase adapter)
        {
            return m_DynamicCertificateFolder.Id;
        }

        private void GetDescription(Automation.Basics.DataBinding.IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Registered only on the group id and folder name adapters, so any name other than
            // DynamicConfigurationGroupId is treated as the folder name.
            var propertyDescription = adapter.PropertyName == "DynamicConfigurationGroupId" ? "Id" : "RunTime FolderName";

            // The resource text is formatted with the field label and the folder's current name.
            simpleDescription = new MultiLanguageString(nameof(DynamicCertificateResources.ModifyOpcUaClient), typeof(DynamicCertificateResources), propertyDescription, m_DynamicCertificateFolder.CertificateFolderName);
            detailedDescription = "ReturnDetailedDescription";
            tooltipText = "ReturnTooltipText";
        }

        private IDynamicCertificateAddOns GetDynamicCertificateAddOns()
        {
            // Fetches the configuration on each call, so uniqueness is checked against current
            // data rather than the add-on set read when the containers were built.
            var methodData = m_ConfigObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetDynamicCertificateConfiguration";
            ((IConfigObject)m_ConfigObject.ConfigObject).BaseActions.CallMethod(methodData);

            // A return value of any other type, or none, gives null, which skips the uniqueness
            // check.
            return methodData.ReturnValue as IDynamicCertificateAddOns;
        }
    }
}
