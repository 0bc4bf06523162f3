/*
 * Connects dynamic certificate configuration to the configuration object's action system. InitAcf
 * registers named methods, two multicast methods and an ExchangeInit handler on the object's
 * BaseActions, and PrepareRemove removes them again. Most handlers follow one pattern: read their
 * arguments from IMethodData, build a DynamicCertificateHandlerFactory over the calling config
 * object with a new DynamicClientsSerializer, get a handler for a DynamicCertificateServiceType,
 * and write the handler's result to ReturnValue. During a device exchange, a post-exchange step
 * registered for destination objects resets config flags and the certificate-management runtime
 * service, and can copy a certificate-settings value onto the exchanged CPU.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic._Interface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Exchange;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ExchnageDevice.Interface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums;
using Siemens.Automation.Features;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic
{
    /// <summary>
    /// The class keeps no fields of its own. Every handler builds its factory and handler again
    /// from the config object passed in, so one call never depends on data left by an earlier one.
    /// </summary>
    [Acf("AcfDynamicCertificateManager", 18, 0, 0, 0)]
    internal class AcfDynamicCertificateManager : AcfBase
    {
        public AcfDynamicCertificateManager(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// A null manager returns before base initialization, so no actions are registered for that
        /// instance. Registration uses the BaseActions of the manager's config object.
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                return;
            }

            base.InitAcf(mgr);
            this.RegisterBaseActions(mgr.ConfigObject);
        }

        public override void PrepareRemove()
        {
            this.UnRegisterBaseAction();
        }

        /// <summary>
        /// The numbers passed with the multicast registrations (5000 and 1000) must be repeated
        /// unchanged in UnRegisterBaseAction so that the same subscriptions are removed. Named
        /// methods are looked up by their string, so a renamed string here also needs the matching
        /// change there.
        /// </summary>
        private void RegisterBaseActions(IConfigObject configObject)
        {
            configObject.BaseActions.RegisterMulticastMethod(
                "GetSelectedPropertiesForCommonCommand",
                5000,
                GetDynamicCertificateSelectedProperties);

            configObject.BaseActions.RegisterMethod("GenericMethodAddConfiguration", AddDynamicCertificateConfiguration);

            configObject.BaseActions.RegisterMethod("GenericMethodGetOpcUAClientDynamicConfiguration", this.GenericMethodGetOpcUAClientDynamicConfiguration);

            configObject.BaseActions.RegisterMethod("GetDoesDynamicCertificateFolderExist", GetDoesDynamicCertificateFolderExist);

            configObject.BaseActions.RegisterMethod("GetOpcUaServerDynamicCertificateFolderName", this.GetOpcUaServerDynamicCertificateFolderName);

            configObject.BaseActions.RegisterMethod("GenericMethodUpdateConfiguration", UpdateDynamicCertificateConfiguration);

            configObject.BaseActions.RegisterMethod("GenericMethodDeleteConfiguration", DeleteDynamicCertificateConfiguration);

            configObject.BaseActions.RegisterMethod("GetDynamicCertificateConfiguration", GetDynamicCertificateConfiguration);

            configObject.BaseActions.RegisterMethod("GenericMethodUpdateConfigFlag", this.GenericMethodUpdateConfigFlag);

            configObject.BaseActions.RegisterMulticastMethod("CheckConsistency", 1000, OnCheckConsistency);

            configObject.BaseActions.RegisterMethod("UploadDynamicCertificatesAddOn", UploadDynamicCertificatesAddOn);
            configObject.BaseActions.RegisterMethod("GenericMethodGetOpcUaClientCount", GenericMethodGetOpcUaClientCount);

            configObject.BaseActions.ExchangeInit += OnExchangeInit;
        }

        /// <summary>
        /// Every name and event registered in RegisterBaseActions is removed here. A new
        /// registration needs a matching line in this method, with the same number for multicast
        /// methods, or it stays attached after removal.
        /// </summary>
        private void UnRegisterBaseAction()
        {
            this.AcfManager.BaseActions.UnregisterMulticastMethod(
                "GetSelectedPropertiesForCommonCommand",
                5000,
                GetDynamicCertificateSelectedProperties);
            this.AcfManager.BaseActions.UnregisterMulticastMethod(
                "CheckConsistency",
                1000,
                OnCheckConsistency);
            this.AcfManager.BaseActions.UnregisterMethod("GenericMethodGetOpcUAClientDynamicConfiguration");
            this.AcfManager.BaseActions.UnregisterMethod("GetDoesDynamicCertificateFolderExist");
            this.AcfManager.BaseActions.UnregisterMethod("GetOpcUaServerDynamicCertificateFolderName");
            this.AcfManager.BaseActions.UnregisterMethod("GenericMethodAddConfiguration");
            this.AcfManager.BaseActions.UnregisterMethod("GenericMethodUpdateConfiguration");
            this.AcfManager.BaseActions.UnregisterMethod("GenericMethodDeleteConfiguration");
            this.AcfManager.BaseActions.UnregisterMethod("GenericMethodUpdateConfigFlag");
            this.AcfManager.BaseActions.UnregisterMethod("GetDynamicCertificateConfiguration");
            this.AcfManager.BaseActions.UnregisterMethod("UploadDynamicCertificatesAddOn");
            this.AcfManager.BaseActions.UnregisterMethod("GenericMethodGetOpcUaClientCount");
            this.AcfManager.BaseActions.ExchangeInit -= OnExchangeInit;
        }

        private void OnExchangeInit(object sender, ActionInitEventArgs e)
        {
            // The cast assumes every ExchangeInit passes exchange action data. Any other action
            // data throws InvalidCastException here.
            IExchangeActionData actionData = (IExchangeActionData)e.ActionData;
            ActionObjectRoles roles = actionData.GetRoles(actionData.CurrentObject);
            // Only the destination side of an exchange gets the post-exchange step, so the flag
            // and attribute changes are applied to the object that results from the exchange.
            if (roles.HasFlag(ActionObjectRoles.DestinationConfiguration))
            {
                e.ActionManager.RegisterForStep(
                    6000, this.ExchangePostExchange);
            }
            // The pre-exchange validation runs only during a check-only pass, and only while the
            // dynamic certificate usage feature is enabled.
            if (FeatureSet.Current.IsEnabled("Hwcn-DynamicCertificateUsageSupport")
                && e.ActionManager.IsCheckOnly)
            {
                ValidatePreExchangeAndLogFeedback(actionData);
            }
        }

        /// <summary>
        /// Objects that carry the source role fetch their first source exchange item. Any other
        /// non-null action data goes to the exchange log message provider, which writes upgrade
        /// feedback into the action's feedback context.
        /// </summary>
        private static void ValidatePreExchangeAndLogFeedback(IExchangeActionData actionData)
        {
            // The mask-and-compare test is true when the SourceConfiguration bit is set, whatever
            // other role bits are present.
            if (actionData != null && (actionData.GetRoles(actionData.CurrentObject)
                                       & ActionObjectRoles.SourceConfiguration)
                                       == ActionObjectRoles.SourceConfiguration)
            {
                var item = actionData.GetFirstItem(actionData.CurrentObject, ActionObjectRoles.SourceConfiguration)
                    as IActionDataExchangeItem;
            }
            else
            {
                if (actionData != null)
                {
                    IDynamicCertificateExchangeLogMessageProvider logMessageProvider =
                        new DynamicCertificateExchangeLogMessageProvider(actionData.FeedbackContext);
                    logMessageProvider.ExchangeLogMessageUpgrade(actionData);
                }
            }
        }

        private void ExchangePostExchange(int stepNo, IActionData data)
        {
            IConfigBase currentObject = data.CurrentObject;
            // The source is the object the current destination was exchanged from. When the first
            // destination item is not an exchange item, it stays null, and the early return below
            // is skipped.
            IConfigBase sourceObject =
                ((IExchangeActionData)data).GetFirstItem(currentObject, ActionObjectRoles.DestinationConfiguration) is
                    IActionDataExchangeItem dataExchangeItem
                    ? dataExchangeItem.Source
                    : (IConfigBase)null;

            // Redundant CPUs are excluded from both resets below.
            var isRedundantCpu = this.IsRedundantPlc(currentObject);

            if (this.IsOpcUaClientDynamicCertificateSupported(currentObject) && !isRedundantCpu)
            {
                // The exchange path passes flag value 7, while GenericMethodUpdateConfigFlag
                // passes 3. The two values differ only in bit 2.
                this.UpdateDynamicCertificateConfigFlag(currentObject, 7u);
            }
            // The runtime service is switched off only where the attribute can be read, which is
            // the test made by IsCertificateManagementRuntimeServiceSupported.
            if (IsCertificateManagementRuntimeServiceSupported(currentObject) && !isRedundantCpu)
            {
                currentObject.AttributeAccess.SetAnyAttribute("EnableCertificateManagementRuntimeService", false);
            }

            // When both the old and the new CPU carry WebServerCertificatesSettingsUsage, the
            // value brought over by the exchange is kept. If either one lacks it, the value is
            // taken from the element at position 254.
            if (sourceObject != null && IsAttributeAvailableInCpu(currentObject) && IsAttributeAvailableInCpu(sourceObject))
            {
                return;
            }

            IConfigObject configObject = NavigationUtilities.GetElementByPositionNumber(currentObject, 254);

            if (configObject != null)
            {
                // A missing or unreadable attribute falls back to 0, and that 0 is then written to
                // the CPU.
                uint val = configObject.AttributeAccess.GetAnyAttribute<uint>("OpcUaServerCertificatesSettingsButton", new AttributeAccessCode(), 0u);
                currentObject.AttributeAccess.SetAnyAttribute<uint>("WebServerCertificatesSettingsUsage", val);
            }
        }

        private bool IsRedundantPlc(IConfigBase cpu)
        {
            if (cpu != null)
            {
                // The attribute is read with a default of 0L and cast to the flags enum. An object
                // without it has no flags set, so it is reported as not redundant.
                DeviceItemFeatures deviceItemFeatures = (DeviceItemFeatures)cpu.AttributeAccess.GetAnyAttribute("DeviceItemFeatures", new AttributeAccessCode(), 0L);
                return deviceItemFeatures.HasFlag(DeviceItemFeatures.IsRedundancyCPU);
            }

            return false;
        }

        /// <summary>
        /// Support means the attribute can be read, not that its value is true. The value read is
        /// discarded, and only the access code is checked. If no CPU is found, the result is the
        /// access code's initial state.
        /// </summary>
        private static bool IsCertificateManagementRuntimeServiceSupported(IConfigBase cpuAfterExchange)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            IConfigObject cpu = NavigationUtilities.GetCpu(cpuAfterExchange);
            cpu?.AttributeAccess.GetAnyAttribute("EnableCertificateManagementRuntimeService", accessCode, true);
            return accessCode.IsOkay;
        }

        /// <summary>
        /// Like the other checks, this tests whether the attribute is readable on the object
        /// itself; its boolean value is ignored.
        /// </summary>
        private bool IsOpcUaClientDynamicCertificateSupported(IConfigBase configObject)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            configObject.AttributeAccess.GetAnyAttribute("IsOpcUaClientDynamicCertificateSupported", accessCode, false);
            return accessCode.IsOkay;
        }

        /// <summary>
        /// Readability of WebServerCertificatesSettingsUsage decides whether an object takes part
        /// in the early return of the post-exchange step.
        /// </summary>
        private bool IsAttributeAvailableInCpu(IConfigBase configObject)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            configObject.AttributeAccess.GetAnyAttribute("WebServerCertificatesSettingsUsage", accessCode, 0u);

            return accessCode.IsOkay;
        }

        /// <summary>
        /// Both SelectedProperties and PropertyContainer must be present with these types, because
        /// they are used without a null check. Names the factory returns no adapter for are
        /// skipped. TryAddPropertyAdapter is relied on to handle a name already in the container.
        /// The method always reports true.
        /// </summary>
        private void GetDynamicCertificateSelectedProperties(IMethodData methodData)
        {
            IConfigBase configObject = methodData.ConfigObject;
            IEnumerable<string> strings = methodData.Arguments["SelectedProperties"] as IEnumerable<string>;
            ICertificateConfigurationFactory certificateConfigurationFactory = new CertificateConfigurationFactory(configObject);
            ConfigPropertyContainer container = methodData.Arguments["PropertyContainer"] as ConfigPropertyContainer;

            foreach (string strProperty in strings)
            {
                var propertyAdapter = certificateConfigurationFactory.CreatePropertyAdapter(strProperty);
                if (propertyAdapter != null)
                {
                    container.TryAddPropertyAdapter(propertyAdapter.PropertyName, propertyAdapter);
                }
            }

            methodData.ReturnValue = true;
        }

        /// <summary>
        /// The add-ons are grouped by service type and uploaded once per type that the factory has
        /// a handler for. For example, two client folders and one server folder give two upload
        /// calls. If the argument is missing or holds no add-ons, ReturnValue is left as it was.
        /// </summary>
        private void UploadDynamicCertificatesAddOn(IMethodData methodData)
        {
            IConfigBase configObject = methodData.ConfigObject;

            if (methodData.Arguments["UploadData"]
                is IDynamicCertificateAddOns uploadData &&
                uploadData.DynamicCertificateAddOn is { } addOns &&
                addOns.Any())
            {
                var factory = new DynamicCertificateHandlerFactory(new DynamicClientsSerializer(), configObject);
                var servicetypes = uploadData.DynamicCertificateAddOn.GroupBy(addOn => addOn.ServiceType)
                    .ToDictionary(group => group.Key, group => group.ToList());

                bool isUploaded = false;

                foreach (DynamicCertificateServiceType dynamicCertificateServiceType in servicetypes.Keys)
                {
                    IDynamicCertificateClientHandler dynamicCertificateClientHandler =
                        factory.Create(dynamicCertificateServiceType);

                    if (dynamicCertificateClientHandler != null)
                    {
                        IDynamicCertificateAddOns dynamicCertificateAddOns = new DynamicCertificateAddOns();

                        foreach (IDynamicCertificateFolder addOn in servicetypes[dynamicCertificateServiceType])
                        {
                            dynamicCertificateAddOns.AddNewAddonData(addOn);
                        }

                        if (dynamicCertificateAddOns.Count > 0)
                        {
                            // Each upload overwrites isUploaded, so the returned value is the
                            // result of the last type uploaded in the dictionary's key order. A
                            // failed earlier type is hidden when a later one succeeds.
                            isUploaded = dynamicCertificateClientHandler.UploadClientConfiguration(dynamicCertificateAddOns);
                        }
                    }
                }

                methodData.ReturnValue = isUploaded;
            }
        }

        private void AddDynamicCertificateConfiguration(IMethodData methodData)
        {
            IConfigBase configObject = methodData.ConfigObject;
            // The invariant-culture conversion accepts boxed numbers or numeric strings. A
            // negative or too-large value throws OverflowException, and non-numeric text throws
            // FormatException.
            uint id = Convert.ToUInt32(methodData.Arguments["ID"], CultureInfo.InvariantCulture.NumberFormat);
            string name = methodData.Arguments["folderName"] as string;
            // The unboxing cast needs the argument boxed as the service type enum or its
            // underlying integer type. Any other boxed type throws.
            var type = (DynamicCertificateServiceType)methodData.Arguments["Type"];
            var factory = new DynamicCertificateHandlerFactory(
                new DynamicClientsSerializer(),
                configObject);

            IDynamicCertificateClientHandler
                dynamicCertificateClientHandler = factory.Create(type);

            // The handler is used without a null check, so Type must be a service type the factory
            // can build a handler for.
            methodData.ReturnValue = dynamicCertificateClientHandler.Create(id, name);
        }

        /// <summary>
        /// Reuses the client read, then replaces the collection in ReturnValue with its Count. When
        /// there is no handler or the read returns null, the count is 0.
        /// </summary>
        private void GenericMethodGetOpcUaClientCount(IMethodData methodData)
        {
            this.GenericMethodGetOpcUAClientDynamicConfiguration(methodData);
            methodData.ReturnValue = methodData.ReturnValue is IDynamicCertificateAddOns dynamicCertificateAddsOns
                ? dynamicCertificateAddsOns.Count
                : 0;
        }

        private void GenericMethodGetOpcUAClientDynamicConfiguration(IMethodData methodData)
        {
            IConfigBase configObject = methodData.ConfigObject;
            var factory = new DynamicCertificateHandlerFactory(
                new DynamicClientsSerializer(),
                configObject);
            IDynamicCertificateClientHandler dynamicCertificateClientHandler =
                factory.Create(
                    DynamicCertificateServiceType.OPCUA_CLIENT);

            // No OPC UA client handler from the factory yields null, not an exception.
            methodData.ReturnValue = dynamicCertificateClientHandler != null
                ? dynamicCertificateClientHandler.Read()
                : null;
        }

        /// <summary>
        /// Besides ID and folderName, the method needs a boxed Guid under "guid" to pick the folder
        /// to change. Like Add, it needs a type the factory has a handler for.
        /// </summary>
        private void UpdateDynamicCertificateConfiguration(IMethodData methodData)
        {
            IConfigBase configObject = methodData.ConfigObject;
            uint id = Convert.ToUInt32(methodData.Arguments["ID"], CultureInfo.InvariantCulture.NumberFormat);
            string name = methodData.Arguments["folderName"] as string;
            var guid = (Guid)methodData.Arguments["guid"];
            var type = (DynamicCertificateServiceType)methodData.Arguments["Type"];
            var factory = new DynamicCertificateHandlerFactory(new DynamicClientsSerializer(), configObject);

            IDynamicCertificateClientHandler
                dynamicCertificateClientHandler = factory.Create(type);

            methodData.ReturnValue = dynamicCertificateClientHandler.Update(guid, id, name);
        }

        /// <summary>
        /// Deletes the folder identified by the boxed Guid within the handler for the given service
        /// type. The handler's result is returned as is.
        /// </summary>
        private void DeleteDynamicCertificateConfiguration(IMethodData methodData)
        {
            IConfigBase configObject = methodData.ConfigObject;
            var guid = (Guid)methodData.Arguments["guid"];
            var type = (DynamicCertificateServiceType)methodData.Arguments["Type"];
            var factory = new DynamicCertificateHandlerFactory(new DynamicClientsSerializer(), configObject);

            IDynamicCertificateClientHandler
                dynamicCertificateClientHandler = factory.Create(type);

            methodData.ReturnValue = dynamicCertificateClientHandler.Delete(guid);
        }

        /// <summary>
        /// Merges the reads of all three service types into one collection, in the order of
        /// DynamicCertificateServiceTypes. A null read is skipped, but Create is dereferenced
        /// directly, so each listed type needs a handler.
        /// </summary>
        private void GetDynamicCertificateConfiguration(IMethodData methodData)
        {
            IConfigBase configObject = methodData.ConfigObject;
            var factory =
                new DynamicCertificateHandlerFactory(
                    new DynamicClientsSerializer(),
                    configObject);
            IDynamicCertificateAddOns returnAddOns = new DynamicCertificateAddOns();

            foreach (var type in DynamicCertificateServiceTypes)
            {
                var certificateConfiguration = factory.Create(type).Read();

                if (certificateConfiguration is {} dynamicCertificateAddOns)
                {
                    foreach (var folder in dynamicCertificateAddOns.DynamicCertificateAddOn)
                    {
                        returnAddOns.AddNewAddonData(folder);
                    }
                }
            }

            methodData.ReturnValue = returnAddOns;
        }

        private void GetDoesDynamicCertificateFolderExist(IMethodData methodData)
        {
            // Returns false at once unless Id parses as a uint and FolderGuid is non-empty. For
            // example, Id "5" with FolderGuid "" gives false without reading any handler.
            if (uint.TryParse(methodData.Arguments["Id"]?.ToString(), out uint id) is false ||
                !string.IsNullOrEmpty(methodData.Arguments["FolderGuid"]?.ToString()) is false)
            {
                methodData.ReturnValue = false;
                return;
            }
            IConfigBase configObject = methodData.ConfigObject;
            var factory =
                    new DynamicCertificateHandlerFactory(
                        new DynamicClientsSerializer(),
                        configObject);

            foreach (var type in DynamicCertificateServiceTypes)
            {
                var foldersExist = factory.Create(type).Read();

                if (foldersExist != null)
                {
                    var folderGuid = methodData.Arguments["FolderGuid"]?.ToString();

                    // The match compares text. Guid.ToString gives the lowercase, hyphenated form,
                    // so a FolderGuid argument in upper case or with braces never matches, even
                    // for the same value.
                    var matchingFolders = foldersExist.DynamicCertificateAddOn.Where(folder => folder.Id.Equals(id) && folder.FolderGuid.ToString() == folderGuid);

                    // The search stops at the first service type that holds a folder with both the
                    // same Id and the same Guid.
                    if (matchingFolders.Any())
                    {
                        methodData.ReturnValue = true;
                        return;
                    }
                }
            }

            methodData.ReturnValue = false;
        }

        private void GetOpcUaServerDynamicCertificateFolderName(IMethodData methodData)
        {
            // Unlike most handlers here, a null methodData throws ArgumentNullException instead of
            // a NullReferenceException.
            if (methodData is null)
            {
                throw new ArgumentNullException(nameof(methodData));
            }

            IConfigBase configObject = methodData.ConfigObject;

            var factory =
                new DynamicCertificateHandlerFactory(
                    new DynamicClientsSerializer(),
                    configObject);

            // The null-conditional call lets a missing server handler fall through to the null
            // result below.
            var opcUaServerDynamicCertificates = factory.Create(DynamicCertificateServiceType.OPCUA_SERVER)?.Read();
            if (opcUaServerDynamicCertificates is null)
            {
                methodData.ReturnValue = null;
                return;
            }

            // The first add-on whose ServiceType is OPCUA_SERVER supplies the name. No handler, no
            // data or no such add-on all give null.
            foreach (var addon in opcUaServerDynamicCertificates.DynamicCertificateAddOn)
            {
                if (addon.ServiceType is DynamicCertificateServiceType.OPCUA_SERVER)
                {
                    methodData.ReturnValue = addon.CertificateFolderName;
                    return;
                }
            }

            methodData.ReturnValue = null;
            return;
        }

        /// <summary>
        /// Only the OPC UA server and CM server handlers are updated. Each handler returned must
        /// implement IDynamicCertificateConfigFlagUpdate, or the cast throws.
        /// </summary>
        private bool UpdateDynamicCertificateConfigFlag(
            IConfigBase configBase, uint flagValue)
        {
            var factory = new DynamicCertificateHandlerFactory(
                new DynamicClientsSerializer(),
                configBase);
            List<DynamicCertificateServiceType> servicetypes = new List<DynamicCertificateServiceType>();
            servicetypes.Add(DynamicCertificateServiceType.OPCUA_SERVER);
            servicetypes.Add(DynamicCertificateServiceType.CM_SERVER);
            bool isUpdated = false;

            foreach (DynamicCertificateServiceType dynamicCertificateServiceType in servicetypes)
            {
                IDynamicCertificateClientHandler dynamicCertificateClientHandler =
                    factory.Create(dynamicCertificateServiceType);

                if (dynamicCertificateClientHandler != null)
                {
                    // isUpdated is overwritten on each pass, so the result is that of the last
                    // handler found. For example, server true and CM server false returns false.
                    isUpdated = ((IDynamicCertificateConfigFlagUpdate)dynamicCertificateClientHandler)
                        .UpdateConfigFlag(flagValue);
                }
            }

            return isUpdated;
        }

        /// <summary>
        /// Same update as the exchange path, but with value 3 instead of 7, so bit 2 is not set.
        /// </summary>
        private void GenericMethodUpdateConfigFlag(IMethodData methodData)
        {
            IConfigBase configObject = methodData.ConfigObject;

            // 0b00000011
            bool isUpdated = this.UpdateDynamicCertificateConfigFlag(
                configObject, 3u);

            methodData.ReturnValue = isUpdated;
        }

        /// <summary>
        /// A new list is built on each access, so callers cannot change the shared order. That
        /// order (client, server, CM server) decides the order of merged results and of the folder
        /// search.
        /// </summary>
        private static List<DynamicCertificateServiceType> DynamicCertificateServiceTypes
        {
            get
            {
                return new List<DynamicCertificateServiceType>()
                {
                    DynamicCertificateServiceType.OPCUA_CLIENT,
                    DynamicCertificateServiceType.OPCUA_SERVER,
                    DynamicCertificateServiceType.CM_SERVER
                };
            }
        }

        /// <summary>
        /// The whole check is handed to DynamicCertificateConsistencyCheck, which gets a property
        /// factory for the same config object and the original method data for its findings.
        /// </summary>
        private void OnCheckConsistency(IMethodData methodData)
        {
            if (methodData is null)
            {
                throw new ArgumentNullException(nameof(methodData));
            }

            var dynamicCertificateConsistencyCheck = new DynamicCertificateConsistencyCheck(new CertificateConfigurationFactory(methodData.ConfigObject));
            dynamicCertificateConsistencyCheck.ConsistencyCheckDynamicCertificate(methodData);
        }
    }
}
