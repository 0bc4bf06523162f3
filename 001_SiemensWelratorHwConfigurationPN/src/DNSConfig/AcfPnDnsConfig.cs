/*
 * Adds DNS server settings to a hardware configuration object and keeps them in sync through
 * creation, device exchange, editing, printing, consistency checks and Openness attribute access.
 * On create it adds a blob attribute holding the DNS address list and, on devices that support
 * name-based addressing, an integer name-resolve attribute; Load or Replace creates can also copy
 * initial blob bytes. InitAcf subscribes the action and multicast handlers and PrepareRemove
 * detaches the same set; in a temporary context both handle only the create hook. The dialog,
 * printing, consistency and exchange-source paths share the lazily cached AddressContainer. The
 * Openness get and set handlers build a fresh container on each call.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Collections.Generic;
using System.Resources;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig.UI;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.PNFunctions;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.DNSConfig
{
    /// <summary>
    /// Class implementing the ACF
    /// </summary>
    [AcfAttribute("AcfPnDnsConfig", 14, 0, 0, 0)] //ReleaseVersion = 14.0.0.0
    public class AcfPnDnsConfig : AcfBase, IOpenness
    {
        #region constants

        /// <summary>
        /// Same text as the name given to AcfAttribute on the class.
        /// </summary>
        public const string s_ClassName = "AcfPnDnsConfig";

        /// <summary>
        /// Exchange message Ids
        /// </summary>
        public const string s_DnsNotSupportedExchangeID = "EX_DNSCONFIGURATION_NOT_SUPPORTED";

        /// <summary>
        /// Message Id for <see cref="Siemens.Simatic.HwConfiguration.Basics.Services.Openness.ConfigOpennessUserException"/>.
        /// Is thrown in case of duplicated dns address.
        /// </summary>
        public const string s_DnsConfigurationDuplicateAddressID = "DNS_CONFIGURATION_DUPLICATE_ADDRESS";

        /// <summary>
        /// Message Id for <see cref="Siemens.Simatic.HwConfiguration.Basics.Services.Openness.ConfigOpennessUserException"/>.
        /// Is thrown in case of invalid dns address.
        /// </summary>
        public const string s_DnsConfigurationInvalidAddressID = "DNS_CONFIGURATION_INVALID_ADDRESS";

        /// <summary>
        /// Message Id for <see cref="Siemens.Simatic.HwConfiguration.Basics.Services.Openness.ConfigOpennessUserException"/>.
        /// Is thrown in case of invalid dns NameResolve.
        /// </summary>
        public const string s_DnsConfigurationInvalidConfigNameID = "DNS_CONFIGURATION_INVALID_CONFIG_NAME";

        /// <summary>
        /// Message Id for <see cref="Siemens.Simatic.HwConfiguration.Basics.Services.Openness.ConfigOpennessUserException"/>.
        /// Is thrown in case of too much addresses in list on <see cref="PnDnsAddressContainer"/>.
        /// </summary>
        public const string s_DnsConfigurationAddressesMaxCountID = "DNS_CONFIGURATION_ADDRESSES_MAX_COUNT";

        /// <summary>
        /// Feedback service ID for exception
        /// </summary>
        public const string s_FeedbackServiceID = "PnFunctionsInterfaceSubmodulesFeedback";

        #endregion

        #region private fields
        /// <summary>
        /// Priority handed to the plain property adapter for the address list.
        /// CreatePropertyAdapter passes a priority only on its non-enum path.
        /// </summary>
        private const int PrioNumberPnDnsConfiguration = 999;
        private const int PrioNumberPnDnsConfigNameResolve = 999;

        /// <summary>
        /// Edit mode for the property page
        /// </summary>
        private const string m_PropertyPage = "PropertyPage";
        /// <summary>
        /// Available edit modes
        /// </summary>
        private static readonly string[] m_EditModes = new String[] {m_PropertyPage};

        /// <summary>
        /// The openness helper utility.
        /// </summary>
        private OpennessUtilities m_OpennessUtilities = new OpennessUtilities();

        /// <summary>
        /// DnsAddressContainer
        /// </summary>
        PnDnsAddressContainer m_AddressContainer;

        /// <summary>
        /// DNSConfigController
        /// </summary>
        PnDnsConfigDialogController m_Controller;

        #endregion

        #region properties

        /// <summary>
        /// The config object
        /// </summary>
        public IConfigBase ConfigObject { get; private set; }

        /// <summary>
        /// Inquiry the CPU specific DNS AddressContainer
        /// </summary>
        internal PnDnsAddressContainer AddressContainer
        {
            // Built from ConfigObject on first use and then reused, so the dialog controller,
            // printing, consistency checks and exchange source all see the same instance. It must
            // not be read before InitAcf has set ConfigObject.
            get { return m_AddressContainer ?? (m_AddressContainer = PnDnsAddressContainer.CreateInstance(ConfigObject)); }
        }

        /// <summary>
        ///  Get the value of PnDnsConfigNameResolve
        /// </summary>
        private int DnsConfigNameResolve
        {
            // Read through the utility on every access and not cached, so an exchange source
            // always publishes the current value.
            get { return PnDnsConfigUtility.GetDnsConfigNameResolve(ConfigObject); }
        }

        /// <summary>
        /// Gets the openness utilities.
        /// </summary>
        /// <value>
        /// The openness utilities.
        /// </value>
        public OpennessUtilities OpennessUtilities
        {
            // The field initializer normally makes this non-null; the coalescing only rebuilds it
            // if the field was cleared.
            get { return m_OpennessUtilities ?? (m_OpennessUtilities = new OpennessUtilities()); }
        }

        #endregion

        #region ctor + init

        /// <summary>
        /// Function used by the HwCn runtime to create an instance of the <c>AcfPnDnsConfig</c> class.
        /// </summary>
        /// <param name="acfInfo">Meta information about the ACF.</param>
        public AcfPnDnsConfig(IAcfInfo acfInfo) : base (acfInfo)
        { }

        /// <summary>
        /// Initializes the ACF and registers callbacks.
        /// </summary>
        /// <param name="acfManager">ACF manager.</param>
        public override void InitAcf(IAcfManager acfManager)
        {
            // With no manager nothing is registered and ConfigObject stays null, so later handlers
            // would have no object to work on.
            if (acfManager == null)
                return;

            base.InitAcf(acfManager);
            // Must be set before the temporary-context check below, which reads it through
            // ConfigObject.
            ConfigObject = acfManager.ConfigObject;

            IBaseActions baseActions = acfManager.ConfigObject.BaseActions;
            // Registered in every context so that temporary objects still receive the DNS
            // attributes when they are created.
            baseActions.CreateInit += CreateInit;
            // Temporary objects get only the create hook; exchange, editing, navigation,
            // consistency, printing and Openness setup are skipped, and PrepareRemove checks the
            // same flag.
            if (ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
                return;

            baseActions.ExchangeInit += ExchangeInit;
            baseActions.RegisterForEditAction(m_EditModes, EditInit);
            // The name, number and delegate used here are repeated exactly in PrepareRemove,
            // because unregistering needs the same triple.
            baseActions.RegisterMulticastMethod("GetPropertyViewControlId", 200, MethodGetPropertyViewControlId);
            baseActions.RegisterMulticastMethod("CheckConsistency", 5000, MethodCheckConsistency);
            baseActions.RegisterMulticastMethod("ProcessPrintAnchor", 5000, ProcessPrintAnchor);
            // Openness utilities get the manager only outside a temporary context.
            m_OpennessUtilities.Init(acfManager);
        }

        /// <summary>
        /// ACF notified that it will be shut down.
        /// </summary>
        public override void PrepareRemove()
        {
            // Skips cleanup when no manager is present, matching the early return in InitAcf.
            if (AcfManager == null)
                return;

            IBaseActions baseActions = ConfigObject.BaseActions;
            // Uses the same temporary-context test as InitAcf so that only handlers which were
            // registered are removed.
            if (!ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                baseActions.ExchangeInit -= ExchangeInit;
                baseActions.UnregisterForEditAction(m_EditModes, EditInit);
                baseActions.UnregisterMulticastMethod("GetPropertyViewControlId",
                    200, MethodGetPropertyViewControlId);
                baseActions.UnregisterMulticastMethod("CheckConsistency",
                    5000, MethodCheckConsistency);
                baseActions.UnregisterMulticastMethod("ProcessPrintAnchor",
                    5000, ProcessPrintAnchor);
            }
            // CreateInit was added unconditionally in InitAcf, so it is removed unconditionally
            // here.
            baseActions.CreateInit -= CreateInit;
            m_OpennessUtilities.Finalize(AcfManager);

            // Base removal runs last, after this ACF's own handlers are detached.
            base.PrepareRemove();
        }

        #endregion

        #region openness

        /// <summary>
        /// Adds the selected property adapter.
        /// </summary>
        /// <param name="prioItem">The priority item.</param>
        /// <param name="isSelectedProperty">indicates that this action is launched by a property like SetAttribute('PnDnsConfiguration') instead of SetAttributes().</param>
        [SuppressMessage("Microsoft.Code.Analysis.CodeMetrics", "CC0092: Method too complex, max cyclomatic complexity of 15 exceeded.")]
        public void AddSelectedPropertyAdapters(IActionDataPrioEditItem prioItem, Boolean isSelectedProperty)
        {
            // A null item adds no adapters.
            if (prioItem == null)
                return;

            IList<string> attributes = prioItem.AdapterNames;
            // A bulk request with no names means every attribute in the app scope is a candidate.
            // A request for a single named property with an empty list adds nothing.
            if (attributes.Count == 0 && !isSelectedProperty)
            {
                attributes = OpennessUtilities.GetAllAdapterNames(OpennessUtilities.AttributeScope.CollisionalApp);
            }

            foreach (string attributeName in attributes)
            {
                // Names other than the two DNS attributes get AccessLevel.None and are skipped
                // here.
                AccessLevel level = GetAttributeAccessLevel(attributeName);
                if (level != AccessLevel.None)
                {
                    IPropertyAdapter adapter;
                    switch (attributeName)
                    {
                        case "PnDnsConfiguration":
                            // The address list is exposed as a string array of dotted addresses. A
                            // null enum name selects the plain adapter, which takes the priority.
                            adapter = CreatePropertyAdapter(level, attributeName,  typeof(string[]), GetHandler("PnDnsConfiguration"), SetHandler("PnDnsConfiguration"), SecondLevelValidationDnsAddress, null, PrioNumberPnDnsConfiguration);
                            break;
                        case "PnDnsConfigNameResolve":
                            // The name-resolve adapter exists only on devices that support
                            // name-based DNS addressing; otherwise the attribute is not offered at
                            // all.
                            if (PnDnsConfigUtility.IsNameBasedAddressForDnsSupported(ConfigObject))
                                adapter = CreatePropertyAdapter(level, attributeName, typeof(int), GetHandler("PnDnsConfigNameResolve"), SetHandler("PnDnsConfigNameResolve"), SecondLevelValidationPnDnsConfigNameResolve, "Siemens.Engineering.HW.PnDnsConfigNameResolve", PrioNumberPnDnsConfigNameResolve);
                            else
                                adapter = null;
                            break;
                        default:
                            continue;
                    }
                    if (adapter != null)
                    {
                        OpennessUtilities.AddPropertyAdapterForPriority(prioItem, adapter);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the access level of a attribute specified by name.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <returns>
        /// The access level.
        /// </returns>
        public AccessLevel GetAttributeAccessLevel(string attributeName)
        {
            // Both known names map to ReadWrite, and every other name stays None.
            AccessLevel level = AccessLevel.None;
            switch (attributeName)
            {
                case "PnDnsConfiguration":
                    level = AccessLevel.ReadWrite;
                    break;
                case "PnDnsConfigNameResolve":
                    level = AccessLevel.ReadWrite;
                    break;
            }
            return level;
        }

        #endregion

        #region Action handlers

        /// <summary>
        /// Create action handler.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>        
        /// <param name="eventArgs">The event data sent along with this event.</param>
        private void CreateInit(object sender, ActionInitEventArgs eventArgs)
        {
            // Attribute creation is deferred to step 5000 of the create action, where CreateMain
            // runs.
            eventArgs.ActionManager.RegisterForStep(5000, CreateMain);
        }

        /// <summary>
        /// Print method for the main element (post).
        /// </summary>
        /// <param name="step">Current action step.</param>
        /// <param name="data">Action data.</param>
        protected virtual void PrintMain(int step, IActionData data)
        {
        }

        /// <summary>
        /// Multicast print handler: it fills only the DNS print section and leaves every other call
        /// to other handlers.
        /// </summary>
        protected virtual void ProcessPrintAnchor(IMethodData methodData)
        {
            if (methodData == null)
                return; // lets let the HwcnRuntime ignore this

            // Arguments are looked up by key and cast with as, so a wrong type yields null and is
            // caught by the check below.
            IActionDataPrintItem item = methodData.Arguments["PrintActionItem"] as IActionDataPrintItem;
            IPrintingSection printSection = methodData.Arguments["PrintSection"] as IPrintingSection;
            IConfigBase configObj = methodData.ConfigObject;

            // The pattern binds printData only when the item's action data implements
            // IPrintActionData; any missing piece returns without printing.
            if (!(item?.ActionData is IPrintActionData printData) || printSection == null || configObj == null)
                return; // lets let the HwcnRuntime ignore this

            // Matched by substring of the section name; every other section passes through
            // untouched.
            if (!printSection.Name.Contains("DnsParameterConfigurationMenu_Print"))
                return; // not my thing at all ..

            // The header is always set, even when no addresses follow.
            AddDnsPrintHeader(printData, printSection);

            // Uses the cached container. An empty list prints a single "no DNS configuration"
            // property instead of a table.
            if (AddressContainer.Count > 0)
            {
                AddDnsPrintPropertyPage(item, printSection);
            }
            else
            {
                // A new GUID serves as a unique property key, so repeated print runs never reuse a
                // key.
                printSection.AddProperty(Guid.NewGuid().ToString(), PNFunctions.Msg_NoDnsConfig, string.Empty, null, 1, false, int.MaxValue, item);
            }
        }

        private static void AddDnsPrintHeader(IPrintActionData printData, IPrintingSection printSection)
        {
            // Heading text is read from the resource set in the print data's culture.
            ResourceManager resourceManager = new ResourceManager("Siemens.Simatic.HwConfiguration.PNFunctions.PNFunctions", typeof(PNFunctions).Assembly);
            // Keeps the section's existing sort index and only changes its title and style.
            printSection.SetSectionValues(resourceManager.GetString("Heading_DnsConfig", printData.Culture),
                printSection.SortIndex, PrintingSectionStyle.Header1, 1000);
        }

        /// <summary>
        /// Emits one table subsection holding one row per stored address, in the container's
        /// enumeration order.
        /// </summary>
        protected void AddDnsPrintPropertyPage(IActionDataPrintItem printItem, IPrintingSection printSection)
        {
            if (printSection == null || printItem == null)
                return;

            IPrintingSection dnsConfigurationTableSection = printSection.AddSubSection("DnsConfigurationTableSection", null, 1, PrintingSectionStyle.Table, int.MaxValue, printItem);
            // Row numbering is 1-based: three addresses produce rows 1, 2 and 3.
            int count = 1;
            foreach (PnDnsAddress address in AddressContainer)
            {
                AddDnsPrintProperty(printItem, dnsConfigurationTableSection, count, address);
                count++;
            }
        }

        private static void AddDnsPrintProperty(IActionDataPrintItem printItem, IPrintingSection tableSection, int number, PnDnsAddress dnsAddress)
        {
            // Each row gets a name built from its number and a sort index one higher. For example,
            // address 2 becomes "DnsConfigurationContentSection_2" with sort index 3.
            IPrintingSection contentSection = tableSection.AddSubSection("DnsConfigurationContentSection_" + number, string.Empty,
                                                            number + 1, PrintingSectionStyle.Table, int.MaxValue,
                                                            printItem);

            contentSection.AddProperty(Guid.NewGuid().ToString(), PNFunctions.Heading_DnsConfig_Count, number.ToString(), null, 1, false, int.MaxValue, printItem);
            // The stored numeric value is converted back to dotted text for display.
            IPAddress address = new IPAddress(dnsAddress.Value);
            contentSection.AddProperty(Guid.NewGuid().ToString(), PNFunctions.Heading_DnsConfig_ServerAddresses, address.AsString, null, 2, false, int.MaxValue, printItem);
        }

        /// <summary>
        /// Create action main method.
        /// </summary>
        /// <param name="sequenceNumber">Current action step.</param>
        /// <param name="data">Action data.</param>
        private void CreateMain(int sequenceNumber, IActionData data)
        {
            // The address blob attribute is added empty on every create, so later readers and the
            // Openness getter always find it.
            ConfigObject.AttributeAccess.AddAnyAttribute<CoreBlob>("DnsAddressContainer", null, new CoreBlob(), false, true);
            // The name-resolve attribute, with default 0, exists only where name-based addressing
            // is supported, matching the adapter check in AddSelectedPropertyAdapters.
            if (PnDnsConfigUtility.IsNameBasedAddressForDnsSupported(ConfigObject))
            {
                ConfigObject.AttributeAccess.AddAnyAttribute<int>("PnDnsConfigNameResolve", null, 0, false, true);
            }

            //the action manager may not be initialized at this point.
            ICreateActionData createData = data as ICreateActionData;
            if (createData == null)
                return;

            // Only Load or Replace creates copy initial data. If neither flag is set, the masked
            // value is None and the blob stays empty.
            if ((createData.ActionMode & (ActionModes.Load | ActionModes.Replace)) <= ActionModes.None)
                return;

            // The null-conditional chain turns any missing source item, argument set or
            // initializer into null, which ends the method.
            IInitializerAttributes initData = (createData.GetFirstItem(createData.CurrentObject, ActionObjectRoles.Source)?.CustomArguments?["Initializer"]) as IInitializerAttributes;
            if (initData == null)
                return;

            InitializerAttributeData attributeData;
            // Stops when the initializer carries no DNS blob or another participant has already
            // applied it.
            if (!initData.TryGetAttributeData("DnsAddressContainer", out attributeData)
                || attributeData.IsHandled)
                return;

            // Wraps the raw initializer bytes in a blob and writes it to the create action's
            // current object.
            CoreBlob dnsAddressBlob = new CoreBlob(attributeData.Value as byte[]);
            data.CurrentObject.AttributeAccess.SetAnyAttribute<CoreBlob>("DnsAddressContainer", dnsAddressBlob);
            // Marks the data as consumed so no other participant applies it a second time.
            initData.SetHandled("DnsAddressContainer");
        }

        /// <summary>
        /// Register for edit action method.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="eventArgs">The event data sent along with this event.</param>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Reviewed. Suppression is OK here.")]
        private void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            // Property-page preparation runs at step 1000 of the edit action.
            eventArgs.ActionManager.RegisterForStep(1000, EditPrepare);
        }

        /// <summary>
        /// Editing preparation step method.
        /// </summary>
        /// <param name="sequenceNumber">Current action step.</param>
        /// <param name="data">Action data.</param>
        private void EditPrepare(int sequenceNumber, IActionData data)
        {
            IEditActionData editData = data as IEditActionData;
            // Only the property-page edit mode is handled; every other mode is left to other
            // handlers.
            if (editData == null || !editData.EditMode.Equals(m_PropertyPage))
                return;

            // Inform caller, that this ACF already handles the work
            editData.Handled = true;

            // Retrieve the WorkingContext service provider
            IWorkingContext workingContext = ((IServiceProvider)editData.CustomArguments["WorkingContextProvider"]).GetService(typeof(IWorkingContext)) as IWorkingContext;

            // A missing or non-boolean ReadOnly argument means editable. The controller is kept so
            // that MethodGetPropertyViewControlId can later resolve navigation targets; each edit
            // replaces it.
            m_Controller = CreateDialogController(workingContext, (data.CustomArguments["ReadOnly"] as bool?) ?? false);
            // Initialization needs the edit data, so it follows construction.
            m_Controller.Initialize(editData);
        }

        /// <summary>
        /// Exchange handler of type <see cref="IExchangeActionData"/>.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="args">The event data sent along with this event.</param>
        void ExchangeInit(object sender, ActionInitEventArgs args)
        {
            // Nothing is done for a non-exchange action or during a check-only pass.
            IExchangeActionData exchangeData = args.ActionData as IExchangeActionData;

            if (args.ActionManager.IsCheckOnly)
                return;

            if (exchangeData == null)
                return;

            // The destination role is tested first, so an object carrying both roles is treated
            // only as a destination.
            if ((exchangeData.GetRoles(exchangeData.CurrentObject) & ActionObjectRoles.ExchangeDestination) == ActionObjectRoles.ExchangeDestination)
            {
                // Readout the custom arguments to a destination object
                IConfigObject hwcnSrcObject = (IConfigObject)(exchangeData.FirstItem as IActionDataExchangeItem).Source;
                // Unwraps the source's underlying config object so that the support checks in
                // ReadExchangeCustomArguments run against the source device.
                IConfigObject srcExchangeObject = hwcnSrcObject.ConfigObject;
                
                // Reads the values that the source side published through
                // SetExchangeCustomArguments.
                ReadExchangeCustomArguments(exchangeData, srcExchangeObject);
            }
            else if ((exchangeData.GetRoles(exchangeData.CurrentObject) & ActionObjectRoles.ExchangeSource) == ActionObjectRoles.ExchangeSource)
            {
                // The source of exchange will be filled with the custom arguments
                SetExchangeCustomArguments(exchangeData);
                (exchangeData.FirstItem as IActionDataExchangeItem).TemporaryObjectCreated += OnTemporaryObjectCreated;
            }
        }

        /// <summary>
        /// The handler detaches itself at the end, so it runs at most once per exchange item.
        /// </summary>
        private void OnTemporaryObjectCreated(object sender, TemporaryObjectCreatedEventArgs e)
        {
            // The check below goes by type, so any loaded instance of this ACF on the temporary
            // object counts.
            IConfigBase temporaryObject = e.Item.TemporaryObject;
            // If no ACF with this name (the one AcfAttribute gives this class) is loaded on the
            // temporary object, both DNS attributes are removed from this object.
            if (!Enumerable.Any(temporaryObject.AcfManager.Acfs.Cast<IAcf>(),
                                loadedAcf => loadedAcf is AcfPnDnsConfig))
            {
                
                ConfigObject.AttributeAccess.RemoveAttribute("DnsAddressContainer");
                ConfigObject.AttributeAccess.RemoveAttribute("PnDnsConfigNameResolve");
            }
            e.Item.TemporaryObjectCreated -= OnTemporaryObjectCreated;
        }

        /// <summary>
        /// Consistency checking function.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        private void MethodCheckConsistency(IMethodData methodData)
        {
            // Cast IMethodData to ICheckConsistencyMethodData
            ICheckConsistencyMethodData data = (ICheckConsistencyMethodData)methodData;

            // Consistency is checked on the cached container. The cast above throws if the method
            // data has another type.
            AddressContainer.CheckConsistency(data);
        }

        /// <summary>
        /// Property site advice
        /// </summary>
        /// <param name="methodData">The method data.</param>
        [SuppressMessage("Microsoft.Code.Analysis.CodeMetrics", "CC0045: Complexity different from computed.")]
        private void MethodGetPropertyViewControlId(IMethodData methodData)
        {
            if (methodData == null)
                throw new ArgumentNullException("methodData");

            // A true result set by an earlier handler in the multicast chain is kept, and this
            // handler does nothing.
            if (methodData.ReturnValue != null && (bool)methodData.ReturnValue)
                return;
            
            // An empty attribute name returns without touching ReturnValue.
            string attributeName = methodData.Arguments["AttributeName"].ToString();
            if (attributeName.Length == 0)
                return;

            string controlId;
            string treeNodeId;

            // Navigation needs a dialog controller, which exists only after EditPrepare has run;
            // without one the result is false.
            if (m_Controller != null && m_Controller.FindGotoInformation(attributeName, out treeNodeId, out controlId))
            {
                methodData.Arguments["ControlId"] = controlId;
                methodData.Arguments["TreeNodeId"] = treeNodeId;
                // Returning true makes later handlers in the chain skip their own lookup through
                // the check above.
                methodData.ReturnValue = true;                
            }
            else
            {
                methodData.ReturnValue = false;
            }
        }

        #endregion

        #region private methods - exchange

        /// <summary>
        /// Sets the custom arguments
        /// </summary>
        /// <param name="exchangeData">The exchange data.</param>
        private void SetExchangeCustomArguments(IActionData exchangeData)
        {
            // Publishes the cached container and the current name-resolve value under the keys
            // that ReadExchangeCustomArguments reads on the destination.
            if (exchangeData != null)
                exchangeData.CustomArguments.Add("PnDnsAddressContainer", AddressContainer);

            if (exchangeData != null)
                exchangeData.CustomArguments.Add("PnDnsConfigNameResolve", DnsConfigNameResolve);
        }

        /// <summary>
        /// Reads the exchange custom arguments
        /// </summary>
        /// <param name="exchangeData">The exchange data.</param>
        /// <param name="srcExchangeObject">CPU HW-Object.</param>
        [SuppressMessage("Microsoft.Code.Analysis.CodeMetrics", "CC0045: Complexity different from computed.")]
        private void ReadExchangeCustomArguments(IActionData exchangeData, IConfigObject srcExchangeObject)
        {
            if (exchangeData == null)
                return;

            // A missing name-resolve argument stays null here, while Convert.ToInt32 on the next
            // lines turns null into 0. Of the two support flags below, the first tests the source
            // device and the second tests the exchange's current object.
            object addressContainerArgument = exchangeData.CustomArguments["PnDnsAddressContainer"];
            object oPnDnsConfigNameResolve = exchangeData.CustomArguments["PnDnsConfigNameResolve"];
            int cuPnDnsConfigNameResolve = Convert.ToInt32(exchangeData.CustomArguments["PnDnsConfigNameResolve"]);
            //CPU HW-Object supports dnsNameResolve
            bool isDnsNameResolveSupportedSrc = PnDnsConfigUtility.IsNameBasedAddressForDnsSupported(srcExchangeObject);
            //Cpu only supports dnsname resolve config
            bool isDnsOnlySupportedSrc = PnDnsConfigUtility.IsNameBasedAddressForDnsSupported(exchangeData.CurrentObject);

            // The as-cast yields null when the argument is not a container.
            PnDnsAddressContainer addressContainerObj = addressContainerArgument as PnDnsAddressContainer;

            //exchange old CPU to new CPU -> only dnsContainer exits -> no NameResolve in old CPU
            if (exchangeData.CustomArguments?["PnDnsAddressContainer"] == null)
            {
                // With no container argument, the destination only gets the empty blob attribute.
                AddContainerAsConfigObject(exchangeData);
            }
            // old CPU with dns configurations
            else
            {
                // A non-null argument that is not a container stops the whole method before any
                // attribute is added.
                if (addressContainerObj == null)
                    return;

                // need to add the dns attri to new CPU, in case the new CPU is not high available CPU
                AddContainerAsConfigObject(exchangeData);
                // The container writes itself out when the source lacks name-based support, when
                // the current object supports it, or when the source's name-resolve value is 1.
                if (!isDnsNameResolveSupportedSrc || isDnsOnlySupportedSrc || PnDnsConfigUtility.GetDnsConfigNameResolve(srcExchangeObject) == 1)
                    addressContainerObj.WriteToConfigObject();
            }

            // NameResolve only sets in high availability CPU 
            if (isDnsOnlySupportedSrc)
            {
                // exchange normal CPU to HA CPU -> no nameResolve in normal CPU
                if (exchangeData.CustomArguments?["PnDnsConfigNameResolve"] == null)
                {
                    // The current object supports name resolution but no value arrived, so only
                    // the default 0 attribute is added and the method stops.
                    AddNameResolveAsConfigObject(exchangeData);
                    return;
                }
            }
            else if (oPnDnsConfigNameResolve == null)
            {
                // Without support on the current object and without a source value there is
                // nothing more to set.
                return; // HA-cpu to normal CPU -> return nothing
            }
            
            //HA-cpu to HA CPU
            //NameResolve and DNSAdd set in exchange target
            if (isDnsOnlySupportedSrc)
                AddNameResolveAsConfigObject(exchangeData);
            // When both flags are true, the source value is copied, and a missing value arrives as
            // 0. For example, a supporting source with value 2 and a supporting target first get
            // the default 0 and then 2. When the source lacks support, the target supports it and
            // at least one address came over, the final step sets the value to 1.
            if (isDnsNameResolveSupportedSrc & isDnsOnlySupportedSrc)
                exchangeData.CurrentObject.AttributeAccess.SetAnyAttribute("PnDnsConfigNameResolve", cuPnDnsConfigNameResolve);
            
            //normal CPU to HA CPU -> nameResolve in target CPU is set to "ip address only/normal CPU"
            if (!isDnsNameResolveSupportedSrc  && isDnsOnlySupportedSrc && addressContainerObj?.Count >0)
                exchangeData.CurrentObject.AttributeAccess.SetAnyAttribute("PnDnsConfigNameResolve", 1);
        }

        private void AddContainerAsConfigObject(IActionData exchangeData)
        {
            // Same attribute shape and default as in CreateMain, but added on the exchange's
            // current object.
            exchangeData.CurrentObject.AttributeAccess.AddAnyAttribute<CoreBlob>("DnsAddressContainer", null, new CoreBlob(), false, true);
        }
        private void AddNameResolveAsConfigObject(IActionData exchangeData)
        {
            // Same default of 0 as in CreateMain, added on the exchange's current object.
            exchangeData.CurrentObject.AttributeAccess.AddAnyAttribute<int>("PnDnsConfigNameResolve", null, 0, false, true);
        }
        #endregion

        #region private methods - controller und validation

        /// <summary>
        /// Creates the DNSConfigController
        /// </summary>
        /// <param name="workingContext">WorkingContext of the HwConfig client.</param>
        /// <param name="readOnly">Indicates whether the editor is readOnly</param>
        /// <returns>PnDnsConfigController</returns>
        private PnDnsConfigDialogController CreateDialogController(IWorkingContext workingContext, bool readOnly)
        {
            // The dialog works on the cached AddressContainer, so its edits are shared with
            // printing, consistency checks and exchange publishing.
            return new PnDnsConfigDialogController(ConfigObject, string.Empty, "DnsConfigDialogCPU", workingContext, AddressContainer, readOnly);
        }

        #endregion

        #region create attributes

        private IPropertyAdapter CreatePropertyAdapter(AccessLevel access, string adapter, Type type, GetPropertyCallback getHandler, SetPropertyCallback setHandler, ValidateValueCallback secondLvlValidation, string enumName, int priority)
        {
            // Read-only access drops the setter, so the adapter cannot write.
            if (access == AccessLevel.Read)
                setHandler = null;

            // Without an enum name a plain adapter with the given priority is built; with one, an
            // enum adapter is built and the priority is not passed.
            if (string.IsNullOrEmpty(enumName))
                return OpennessUtilities.CreatePropertyAdapter(this, ConfigObject.CoreObject, adapter, type, getHandler, setHandler, secondLvlValidation, priority);
            return OpennessUtilities.CreateEnumPropertyAdapter(this, ConfigObject.CoreObject, adapter, type, getHandler, setHandler, secondLvlValidation, enumName);
        }

        /// <summary>
        /// Maps an attribute name to its getter; null or unknown names yield null.
        /// </summary>
        private GetPropertyCallback GetHandler(string attributeName)
        {
            if (attributeName == null)
                return null;

            switch (attributeName)
            {
                case "PnDnsConfiguration":
                    return GetHandlerDnsConfiguration;
                case "PnDnsConfigNameResolve":
                    return GetHandlerPnDnsConfigNameResolve;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps an attribute name to its setter; null or unknown names yield null.
        /// </summary>
        private SetPropertyCallback SetHandler(string attributeName)
        {
            if (attributeName == null)
                return null;

            switch (attributeName)
            {
                case "PnDnsConfiguration":
                    return SetHandlerDnsConfiguration;
                case "PnDnsConfigNameResolve":
                    return SetHandlerPnDnsConfigNameResolve;
                default:
                    return null;
            }
        }

        private object GetHandlerDnsConfiguration(PropertyAdapterBase info)
        {
            // A container is built anew from ConfigObject on every read, independently of the
            // cached AddressContainer.
            PnDnsAddressContainer  addresContainer = PnDnsAddressContainer.CreateInstance(ConfigObject);
            List<string> addressList = new List<string>();

            using (var addressEnum = addresContainer.GetEnumerator())
            {
                addressEnum.Reset();
                while (addressEnum.MoveNext())
                {
                    // Null entries are skipped, so the result can be shorter than the container.
                    if(addressEnum.Current != null)
                    {
                        // Each stored numeric value is turned back into dotted text.
                        IPAddress address = new IPAddress(addressEnum.Current.Value);
                        addressList.Add(address.AsString);
                    }
                }
            }
            // An empty container yields an empty array, not null.
            return addressList.ToArray();
        }

        private void SetHandlerDnsConfiguration(PropertyAdapterBase info, object value)
        {
            string[] oDnsAddress = value as string[];
            // A value that is not a string array is ignored and leaves the stored list unchanged.
            if (oDnsAddress == null)
                return;

            PnDnsAddressContainer addressContainer = PnDnsAddressContainer.CreateInstance(ConfigObject);
            // A snapshot of all current entries is removed, so the set replaces the list wholesale
            // instead of appending to it.
            List<PnDnsAddress> toDeleteAddresses = new List<PnDnsAddress>(addressContainer);
	        addressContainer.Remove(toDeleteAddresses);
	        
            foreach(string dnsEntry in oDnsAddress)
            {
                if (string.IsNullOrEmpty(dnsEntry))
                    continue;
                // New entries are created with isExisting false, unlike the entry seeded in
                // SetHandlerPnDnsConfigNameResolve.
                const bool isExisting = false;

                IPAddress address = new IPAddress(dnsEntry);
                PnDnsAddress pnDnsAddress = addressContainer.CreateNew(isExisting);
                // Stored as the address's numeric value, which the getter converts back to text.
                pnDnsAddress.Value = address.AsInt64;
                addressContainer.Add(pnDnsAddress);
            }
            // The container is written back once, after all entries have been added.
            addressContainer.WriteToConfigObject();
        }
        /// <summary>
        /// Runs before the setter: it rejects null input, too many entries, malformed addresses and
        /// duplicates by throwing, and returns false when the object has no PN interface.
        /// </summary>
        private bool SecondLevelValidationDnsAddress(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            string[] addresses = inputValue as string[];

            if (addresses == null)
            {
                // ThrowException always throws, so null input never reaches the capacity check.
                ThrowException(s_DnsConfigurationInvalidAddressID, GetMessageParams((MultilingualText)"null"));
            }
            
            // The count is checked before any address is parsed. With a capacity of 2, three
            // entries fail with the max-count error even if one of them is malformed.
            AddressCountMustFitIntoCapacity(addresses);
            // A missing PN interface rejects the value with false instead of an exception.
            if (!HasAnyPnInterface())
            {
                return false;
            }

            List<long> interfaceAddresses = new List<long>();
            foreach (string addressStr in addresses)
            {
                var address = new IPAddress(addressStr);

                // Any result other than Valid raises the invalid-address error, with the raw input
                // text as its parameter.
                if (address.Check() != IPAddressErrorCodes.Valid)
                {
                    ThrowException(s_DnsConfigurationInvalidAddressID, GetMessageParams((MultilingualText)addressStr));
                }

                // Duplicates are compared by numeric value, so the same address given twice fails
                // on its second occurrence.
                if (interfaceAddresses.Contains(address.AsInt64))
                {
                    ThrowException(s_DnsConfigurationDuplicateAddressID, (MultilingualText)address.AsString);
                }
                interfaceAddresses.Add(address.AsInt64);
            }

            return true;
        }

        private MultilingualText[] GetMessageParams(params MultilingualText[] extraParams)
        {
            // The layout is parent name, object name, then the extras. One extra parameter gives
            // an array of length 3.
            MultilingualText[] messageParams = new MultilingualText[2 + extraParams.Length];
            messageParams[0] = (MultilingualText)AttributeUtilities.GetName(ConfigObject.CoreObject.GetParent());
            messageParams[1] = (MultilingualText)AttributeUtilities.GetName(ConfigObject.CoreObject);
            extraParams.CopyTo(messageParams, 2);

            return messageParams;
        }

        private bool HasAnyPnInterface()
        {
            // Collects the object's local interfaces through the link navigator; the count after
            // GetPnInterfacesOfCollection decides the result.
            IHwcnCoreObjectCollection interfaces = ConfigObject.HwcnBasicsFacade.LinkNavigator.GetObjects(
                ConfigObject.CoreObject, "LinkNavigator", "GetInterfacesLocalExt");
            PnDnsAddressContainer.GetPnInterfacesOfCollection(interfaces, ConfigObject);

            return interfaces.Count > 0;
        }

        private void AddressCountMustFitIntoCapacity(string[] addressesToAdd)
        {
            // The capacity is read per device through the utility, so it can differ between
            // objects.
            int addressCapacity = PnDnsConfigUtility.GetMaxDnsAddressCount(ConfigObject);
            if (addressesToAdd.Length > addressCapacity)
            {
                ThrowException(s_DnsConfigurationAddressesMaxCountID, GetMessageParams((MultilingualText)addressCapacity.ToString()));
            }
        }

        private static void ThrowException(string messageId, params MultilingualText[] messageParameters)
        {
            // Every call throws, so code after a ThrowException call in a caller is not reached.
            throw new ConfigOpennessUserException(s_FeedbackServiceID, messageId, messageParameters);
        }

        //PnDnsConfigNameResolve
        private object GetHandlerPnDnsConfigNameResolve(PropertyAdapterBase info)
        {
            // Passes 0 as the default value for the attribute read.
            return ConfigObject.AttributeAccess.GetAnyAttribute("PnDnsConfigNameResolve", new AttributeAccessCode(), 0);
        }
        private void SetHandlerPnDnsConfigNameResolve(PropertyAdapterBase info, object value)
        {
            // A value whose text is empty is ignored.
            if (string.IsNullOrEmpty(value.ToString()))
                return;

            ConfigObject.AttributeAccess.SetAnyAttribute("PnDnsConfigNameResolve", Convert.ToInt32(value));
            PnDnsAddressContainer addressContainer = PnDnsAddressContainer.CreateInstance(ConfigObject);

            if (Convert.ToInt32(value) == 1 && addressContainer.Count == 0)
            {
                const bool isExisting = true;
                IPAddress address = new IPAddress("0.0.0.0");
                PnDnsAddress pnDnsAddress = addressContainer.CreateNew(isExisting);
                pnDnsAddress.Value = address.AsInt64;
                addressContainer.Add(pnDnsAddress);
                addressContainer.WriteToConfigObject();
            }

        }

        private bool SecondLevelValidationPnDnsConfigNameResolve(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            int attrValue = Convert.ToInt32(inputValue);
            // The high-availability flag is read with default 0. A null ConfigObject leaves it 0
            // and is treated as a normal device.
            int isHighAvailabilityCpu = 0;
            if(ConfigObject != null)
                isHighAvailabilityCpu = ConfigObject.AttributeAccess.GetAnyAttribute("IsHighAvailabilityCpu", new AttributeAccessCode(), 0);

            // normal CPU
            if (isHighAvailabilityCpu ==0)
            {
                // On a normal device 0, 1, 2 and 4 pass; negatives, 3 and anything above 4 throw.
                // For example, 3 fails.
                if (attrValue < 0 || attrValue > 4
                 || attrValue == 3)
                {
                    ThrowException(s_DnsConfigurationInvalidConfigNameID, (MultilingualText)AttributeUtilities.GetName(ConfigObject.CoreObject.GetParent()), (MultilingualText)AttributeUtilities.GetName(ConfigObject), (MultilingualText)attrValue.ToString());
                    return false;
                }
            }
            // A flag of 1 allows only 0 or 1. Any other flag value skips both checks, so every
            // input passes.
            if (isHighAvailabilityCpu == 1 && (attrValue < 0 || attrValue > 1))
            {
                ThrowException(s_DnsConfigurationInvalidConfigNameID, (MultilingualText)AttributeUtilities.GetName(ConfigObject.CoreObject.GetParent()),
                       (MultilingualText)AttributeUtilities.GetName(ConfigObject), (MultilingualText)attrValue.ToString());
                return false;
            }
            return true;
        }

        #endregion

    }
}
