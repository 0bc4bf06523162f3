using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using ActionMode = Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ActionModes;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;
using Siemens.Welrator.HwConfiguration.Model;
using IPAddress = System.Net.IPAddress;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.RedundantOPC
{
    /// <summary>
    /// The class AcfRedundantOpc represents the property extension for
    /// configuration items.
    /// </summary>
    [AcfAttribute("AcfRedundantOpc", 12, 0, 0, 0)]
    public class AcfRedundantOpc : AcfBase
    {
        #region Private members

        /// <summary>
        /// To get the work context provider
        /// </summary>
        private IServiceProvider m_ContextProvider;

        /// <summary>
        /// Interface to get the configuration object 
        /// on which ACF is referred.
        /// </summary>
        private IConfigBase m_ConfigObject;

        /// <summary>
        /// Event handler to finalize the init (PVCB) of the action.
        /// </summary>
        private ActionInitEventHandler m_FinalizeInit;

        /// <summary>
        /// The member variable which stores the "CpModuleSlotPosition"
        /// value for new creation containers.
        /// </summary>
        private int m_CpModuleSlotPosition = 0;

        #endregion

        #region Attribute names, Keys for CustomArgs

        /// <summary>
        /// Key name for getting Working context provider
        /// </summary>
        private const string c_WorkingContextProvider = "WorkingContextProvider";

        /// <summary>
        /// TextBox name for IPAddress
        /// </summary>
        private const string t_IPAddress_TextBox = "PcOpcUaRedundancyGroupIp";

        /// <summary>
        /// TextBox name for Redundancy port
        /// </summary>
        private const string t_RedundancyPort_TextBox = "PcOpcUaRedundancyPort";

        /// <summary>
        /// TextBox name for ServertoServerPort 
        /// </summary>
        private const string t_ServertoServerPort_TextBox = "PcOpcUaServertoServerPort";

        /// <summary>
        /// CheckBox name for Enalble redundancy 
        /// </summary>
        private const string t_EnableRedundancy_CheckBox = "PcOpcS7UaRedundancy";

        /// <summary>
        /// FeedbackService ID for Consistency Check
        /// </summary>
        private const string m_FeedbackServiceID = "AcfConsistencyCheckRedundantOpcFeedback";

        /// <summary>
        /// Name of the attribute "PcOpcUaCertificate".
        /// </summary>
        private const string t_Certificate = "PcOpcUaCertificate";

        /// <summary>
        /// Name of the attribute "PcOpcUaPemCertificate".
        /// </summary>
        private const string t_PemCertificate = "PcOpcUaPemCertificate";

        /// <summary>
        ///  Name of the attribute "PcOpcS7UaGuid"
        /// </summary>
        private const string t_PcOpcUaGuid = "PcOpcS7UaGuid";

        /// <summary>
        ///  Name of the attribute "PcOpcUaRedundancyServerToServerInterfaceIp"
        /// </summary>
        private const string t_ServertoServerInterfaceIp = "PcOpcUaRedundancyServerToServerInterfaceIp";

        /// <summary>
        ///  Name of the attribute "PcOpcUaRedundancyServerToServerInterfaceSlotPosition"
        /// </summary>
        private const string t_ServertoServerInterfaceSlotPosition = "PcOpcUaRedundancyServerToServerInterfaceSlotPosition";

        /// <summary>
        ///  Name of the attribute "PcOpcUaRedundancyServerToServerInterface"
        /// </summary>
        private const string t_ServertoServerInterface = "PcOpcUaRedundancyServerToServerInterface";

        /// <summary>
        /// SDevices
        /// </summary>
        private const string c_SDevices = "Devices";             // i.e. "Devices"

        /// <summary>
        /// Pc
        /// </summary>
        private const string c_SPcStationDevice = "PC";          // i.e. "PC" for checking for address duplication

        /// <summary>
        /// Hmi
        /// </summary>
        private const string c_SHmiStationDevice = "HMI";          // i.e. "HMI" for checking for address duplication

        /// <summary>
        /// Device Item
        /// </summary>
        private const string c_SDeviceItem = "DeviceItems";         // i.e. "DeviceItems"

        /// <summary>
        /// Redundant opc Dialog id.
        /// </summary>
        private const string c_DialogId = "RedundantOpc_Configuration";

        /// <summary>
        /// Cast error message
        /// </summary>
        private const string c_CastError_IMethodDataToICheckConsistencyMethodData = "Cannot cast IMethodData to ICheckConsistencyMethodData";

        /// <summary>
        /// Error message while trying to exchange a non-redundant OPC server for a module with a redundant one
        /// </summary>
        private const string EX_OPCSERVER_EXCHANGE_REDUNDANCY_NOTSUPPORTED = "EX_OPCSERVER_EXCHANGE_REDUNDANCY_NOTSUPPORTED";

        /// <summary>
        /// Process Print Anchor
        /// </summary>
        private const string c_ProcessPrintAnchor = "ProcessPrintAnchor";

        /// <summary>
        /// PrintAction Item
        /// </summary>
        private const string c_PrintActionItem = "PrintActionItem";

        /// <summary>
        /// Print Section
        /// </summary>
        private const string c_PrintSection = "PrintSection";

        /// <summary>
        /// Anchor Id
        /// </summary>
        private const string c_AnchorId = "AnchorId";

        /// <summary>
        /// Print Redundancy
        /// </summary>
        private const string c_RedundantOpc_Print = "RedundantOpc_Print";

        /// <summary>
        /// True
        /// </summary>
        private const string c_True = "true";

        /// <summary>
        /// False
        /// </summary>
        private const string c_False = "false";

        #endregion

        #region Properties

        /// <summary>
        /// Get the dialog controller for this business logic extension.
        /// </summary>
        public RedundantOpcDialogController DialogController
        {
            // Every read builds a new controller from the current configuration object and
            // WorkingContextProvider, so no controller state carries over between reads.
            get
            {
                // Return with new controller instance
                return new RedundantOpcDialogController(AcfManager.ConfigObject, WorkingContextProvider);
            }
        }

        /// <summary>
        /// To get/set the work context provider
        /// </summary>
        public IServiceProvider WorkingContextProvider
        {
            get
            {
                return m_ContextProvider;
            }
            set
            {
                m_ContextProvider = value;
            }
        }

        /// <summary>
        /// Get the redundant partner of the OPC Server
        /// </summary>
        public ICoreObject RedundantPartner
        {
            get
            {
                // Null when no partner link exists, which the print and group code test for.
                return m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner);
            }
        }

        /// <summary>
        /// Get the leading redundant partner of the OPC Server
        /// </summary>
        public ICoreObject LeadingRedundantPartner
        {
            get
            {
                return m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info">ACF meta information</param>
        public AcfRedundantOpc(IAcfInfo info) : base(info)
        {
        }

        #endregion

        #region Feature overrides

        /// <summary>
        /// Initialize, called by IPI Framework. The PropertyPages, display their data
        /// after this method call.
        /// </summary>
        /// <param name="mgr">ACF manager from Config Object Manager</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // A null manager leaves this ACF uninitialised, and m_ConfigObject stays null.
            if (mgr != null)
            {
                // base.InitAcf runs before the temporary context test, so base initialisation also
                // happens for temporary objects, but none of the handlers below are registered for
                // them. PrepareRemove applies the same test to skip unregistering.
                base.InitAcf(mgr);

                // Get the configuration Object from the ACF Manager
                m_ConfigObject = mgr.ConfigObject;

                //At first check if in the new created object PVCB exists
                if (mgr.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
                {
                    // Do nothing
                    return;
                }

                // Register CreateInit action
                RegisterForCreateInit();

                // Check if BaseActions enviroment exists
                if (!(mgr.ConfigObject.BaseActions is null))
                {
                    // Kept in a field so PrepareRemove can remove this delegate and can tell
                    // whether it was ever added.
                    m_FinalizeInit = FinalizeInit;

                    // Register the init function to edit actions
                    var editActionNames = new[]
                    {
                        "PropertyPage",
                        "EmbeddedPropertyPage"
                    };
                    // Each registration in this block has a matching unregistration in
                    // PrepareRemove with the same names and priorities (5000 and 200). Change the
                    // two together.
                    m_ConfigObject.BaseActions.RegisterForEditAction(editActionNames, EditInit);

                    // Register the attributes for subscribing the changesw
                    // Subscribing to ip adrress
                    AcfManager.ConfigObject.Events.RegisterAttributeChanged(t_IPAddress_TextBox, OnRedundancyGroupIPChanged);

                    // Subscribing to RedundancyPort
                    AcfManager.ConfigObject.Events.RegisterAttributeChanged(t_RedundancyPort_TextBox, OnRedundancyPortChanged);

                    // Subscribing to ServertoServerPort
                    AcfManager.ConfigObject.Events.RegisterAttributeChanged(t_ServertoServerPort_TextBox, OnServerToServerPortChanged);

                    // Subscribing to Certificate
                    AcfManager.ConfigObject.Events.RegisterAttributeChanged(t_Certificate, OnDerCertificateChanged);

                    // Subscribing to Pem Certificate
                    AcfManager.ConfigObject.Events.RegisterAttributeChanged(t_PemCertificate, OnPemCertificateChanged);

                    // Subscribing to PcOpcUaGuid, opc server redundancy project taglist opcs share the same guid 
                    // with their partner opcs
                    AcfManager.ConfigObject.Events.RegisterAttributeChanged(t_PcOpcUaGuid, OnPcOpcS7UaGuidChanged);

                    // Register processing print hook
                    m_ConfigObject.BaseActions.RegisterMulticastMethod(c_ProcessPrintAnchor, 5000, ProcessPrintAnchor);

                    // Register for finalize init
                    AcfManager.BaseActions.FinalizeInit += m_FinalizeInit;

                    // Register for consistency check method
                    m_ConfigObject.BaseActions.RegisterMulticastMethod("CheckConsistency", 5000, MethodCallbackConsistencyCheck);

                    // Register for property view control id method
                    m_ConfigObject.BaseActions.RegisterMulticastMethod("GetPropertyViewControlId", 200, MethodGetPropertyViewControlId);

                    // Register method for adapting the exchange action for hardnet applications
                    AcfManager.BaseActions.ExchangeInit += ExchangeInit;
                }
            }
        }

        /// <summary>
        /// Prepare the remove of the ACF from its configuration object.
        /// Allows clean up internal data if needed.
        /// </summary>
        public override void PrepareRemove()
        {
            // Even in TemporaryContext, the m_ConfigObject, m_FinalizeInit and RegisterForCreateInit might be defined
            // but at first check if in the new created object PVCB exists
            if (AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                // No unregistration is needed
                return;
            }

            //De-registering the event handlers
            string[] editActionNames = new string[]
            {
             "PropertyPage",
             "EmbeddedPropertyPage"
            };
            // Mirrors the registrations in InitAcf. The temporary context test above must stay
            // equal to the one in InitAcf, so that nothing is unregistered that was never
            // registered.
            AcfManager.ConfigObject.BaseActions.UnregisterForEditAction(editActionNames, EditInit);

            AcfManager.ConfigObject.Events.UnregisterAttributeChanged(t_IPAddress_TextBox, OnRedundancyGroupIPChanged);
            AcfManager.ConfigObject.Events.UnregisterAttributeChanged(t_RedundancyPort_TextBox, OnRedundancyPortChanged);
            AcfManager.ConfigObject.Events.UnregisterAttributeChanged(t_ServertoServerPort_TextBox, OnServerToServerPortChanged);
            AcfManager.ConfigObject.Events.UnregisterAttributeChanged(t_Certificate, OnDerCertificateChanged);
            AcfManager.ConfigObject.Events.UnregisterAttributeChanged(t_PemCertificate, OnPemCertificateChanged);
            AcfManager.ConfigObject.Events.UnregisterAttributeChanged(t_PcOpcUaGuid, OnPcOpcS7UaGuidChanged);
            AcfManager.ConfigObject.BaseActions.ExchangeInit -= ExchangeInit;

            // Unregister for consistency check method
            m_ConfigObject.BaseActions.UnregisterMulticastMethod("CheckConsistency", 5000, MethodCallbackConsistencyCheck);

            // Unregister for property view control id method
            m_ConfigObject.BaseActions.UnregisterMulticastMethod("GetPropertyViewControlId", 200, MethodGetPropertyViewControlId);

            m_ConfigObject.BaseActions.UnregisterMulticastMethod(c_ProcessPrintAnchor, 5000, ProcessPrintAnchor);

            // Unregister finalize init action
            if (!(m_FinalizeInit is null))
            {
                AcfManager.BaseActions.FinalizeInit -= m_FinalizeInit;
                m_FinalizeInit = null;
            }
            // Unregister for create init method
            UnregisterForCreateInit();

            base.PrepareRemove();
        }

        #endregion

        #region Registration of Actions

        /// <summary>
        /// Init that is called by the base action in Edit.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="eventArgs">Action Event arguments</param>
        private void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            // We have to call the preparation method at a point in the action cycle where the object is already finished.
            // So, we register for a specific step number.
            eventArgs.ActionManager.RegisterForStep(1000, EditPrepare);
        }

        /// <summary>
        /// Preparation method that is called in the validate phase.
        /// It is called for each call of of executeHandler.
        /// </summary>
        /// <param name="sequenceNumber">Sequence number of the ExecutionStep</param>
        /// <param name="data">Action data</param>
        /// <remarks><see cref="IActionManager.RegisterForStep(int, ActionStepCallback)"/></remarks>
        private void EditPrepare(int sequenceNumber, IActionData data)
        {
            if (data is IEditActionData editActionData)
            {
                // The provider must be set before DialogController is read, because that read
                // builds the controller from it. The provider is null if the custom argument is
                // missing or is not an IServiceProvider.
                WorkingContextProvider = editActionData.CustomArguments[c_WorkingContextProvider] as IServiceProvider;
                DialogController.Initialize(editActionData);
            }
        }

        /// <summary>
        /// This method is called by the IActionManager in the last step of exchange preparing.
        /// It provides access to the AcfRedundantOpc via eventArgs.ActionManager.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">ActionInitEventArgs</param>
        private void ExchangeInit(object sender, ActionInitEventArgs args)
        {
            IExchangeActionData exchangeActionData = args.ActionData as IExchangeActionData;

            // In a real exchange, the S2S interface link is kept on the new object. In a
            // check-only run, a handler is hooked on the first item instead, to warn once the
            // temporary object exists.
            if (!args.ActionManager.IsCheckOnly && exchangeActionData != null)
            {
                // The current object shall be the container that needs to adapt different redundancy modes
                if ((exchangeActionData.GetRoles(exchangeActionData.CurrentObject) & ActionObjectRoles.Acf) != 0)
                {
                    if (exchangeActionData.GetFirstItem(exchangeActionData.CurrentObject, ActionObjectRoles.Acf) is IActionDataExchangeItem firstItem)
                    {
                        firstItem.KeepAttribute(t_ServertoServerInterface);
                    }
                }
            }
            else if (exchangeActionData != null && (exchangeActionData.GetRoles(exchangeActionData.CurrentObject) & ActionObjectRoles.Acf) == ActionObjectRoles.Acf)
            {
                ((IActionDataExchangeItem)exchangeActionData.FirstItem).TemporaryObjectCreated += OnTemporaryObjectCreatedCheck;
            }
        }

        /// <summary>
        /// Called when a temporary device will be created. Posts a warning, if the new partner does not support
        /// hard/softnet redundancy.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">The configuration obtect</param>
        private void OnTemporaryObjectCreatedCheck(object sender, TemporaryObjectCreatedEventArgs e)
        {
            IConfigBase temporaryObject = e.Item.TemporaryObject;
            IExchangeActionData actionData = e.Item.ActionData as IExchangeActionData;
            IAcf thisAcf = this;
            bool newObjectHasThisAcf = false;

            // ACFs are matched by name only.
            foreach (IAcf acf in temporaryObject.AcfManager.Acfs)
            {
                if (acf.Name == thisAcf.Name)
                {
                    newObjectHasThisAcf = true;
                    break;
                }
            }

            // Check if the new object does NOT contain this ACF and redundancy is set
            if (!newObjectHasThisAcf && actionData != null)
            {
                AttributeAccessCode attributeAccessCode = new();
                // The redundancy flag is read from this, the object being replaced, and not from
                // the temporary object. An absent attribute counts as off.
                bool redundancyEnabled = m_ConfigObject.AttributeAccess.GetAnyAttribute(t_EnableRedundancy_CheckBox, attributeAccessCode, false);

                if (attributeAccessCode.IsOkay && redundancyEnabled) // Redundancy is not explicitly turned off
                {
                    // The message names the FwVersion type attribute of the replacement object.
                    object[] parameters = { temporaryObject.ConfigObjectType.GetTypeAttribute("FwVersion").Value };
                    actionData.FeedbackContext.Log(m_FeedbackServiceID, EX_OPCSERVER_EXCHANGE_REDUNDANCY_NOTSUPPORTED, DisplayStrategy.All, new MessageCellParameters(parameters: parameters));
                }
            }

            // Unhooks itself, so each subscription made in ExchangeInit fires at most once.
            e.Item.TemporaryObjectCreated -= OnTemporaryObjectCreatedCheck;
        }

        #endregion Registration of Actions

        #region Creation Actions

        /// <summary>
        /// Register for step init create phase.
        /// </summary>
        private void RegisterForCreateInit()
        {
            AcfManager.ConfigObject.BaseActions.CreateInit += CreateInit;
        }

        /// <summary>
        /// Unregister for step init create phase.
        /// </summary>
        private void UnregisterForCreateInit()
        {
            AcfManager.ConfigObject.BaseActions.CreateInit -= CreateInit;
        }

        /// <summary>
        /// Init that is called by the base action in Create.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">Action Event arguments</param>
        private void CreateInit(object sender, ActionInitEventArgs args)
        {
            if (args is null)
            {
                // A null argument throws before any step is registered.
                throw new ArgumentNullException("args", "AcfRedundantOpc::RegisterForStepCreateMain");
            }

            // Register for 'Execute' step
            args.ActionManager.RegisterForStep(5000, CreateMain);
        }

        /// <summary>
        /// Execution method that is called in the execute phase.
        /// It is called for each call of of executeHandler.
        /// </summary>
        /// <param name="step">Sequence number of the ExecutionStep</param>
        /// <param name="data">Action data</param>
        /// <remarks><see cref="IActionManager.RegisterForStep(int, ActionStepCallback)"/></remarks>
        private void CreateMain(int step, IActionData data)
        {
            // Only records the slot position from the initializer. The link is set later in
            // FinalizeInit.
            if (data is not ICreateActionData createActionData)
            {
                return;
            }

            // If it is neither create, nor create under dropped config object, then return.
            if ((createActionData.ActionMode & (ActionMode.Create | ActionMode.FromDrop)) == 0)
            {
                return;
            }

            IActionDataItem firstItem = createActionData.GetFirstItem(createActionData.CurrentObject, ActionObjectRoles.ConfigObject);

            // If no custom arguments in the script, then return.
            if (firstItem is null || firstItem.CustomArguments is null)
            {
                return;
            }

            // Getting the script items refernce and reading the expected values, if value is set in xdd.
            if (firstItem.CustomArguments["Initializer"] is not IInitializerAttributes rulesOutput)
            {
                return;
            }

            // Store the attribute values which are in xdd
            if (rulesOutput.TryGetAttributeData(t_ServertoServerInterfaceSlotPosition, out InitializerAttributeData dataOut) && !dataOut.IsHandled)
            {
                // Only a value the initializer has not already handled is taken. Convert.ToInt32
                // turns null into 0, which keeps FinalizeInit inactive, and throws on text that is
                // not a number. The value stays in the field after FinalizeInit, which does not
                // reset it.
                m_CpModuleSlotPosition = Convert.ToInt32(dataOut.Value);
            }
        }

        /// <summary>
        /// Finalize Initialization
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="eventArgs">Arguments of Action Event</param>
        private void FinalizeInit(object sender, ActionInitEventArgs eventArgs)
        {
            // Acts only for create or drop actions, and only with a slot position above 0 recorded
            // by CreateMain. 0, the default, means no position was given.
            if (eventArgs.ActionData is IFinalizeActionData finalizeActionData && (finalizeActionData.ActionMode & (ActionMode.Create | ActionMode.FromDrop)) > 0
                                                                                                     && m_CpModuleSlotPosition > 0)
            {
                // The slot is looked up by position number in this object's rack. If there is no
                // element at that position, nothing is linked.
                IConfigObject slotToAssign = NavigationUtilities.GetElementByPositionNumber(NavigationUtilities.GetRack(m_ConfigObject), m_CpModuleSlotPosition);

                // Check if slot exists
                if (!(slotToAssign is null))
                {
                    AttributeAccessCode attrecode = new();
                    AcfManager.AttributeAccess.GetAnyAttribute<ICoreObject>(t_ServertoServerInterface, attrecode, null);

                    // The attribute is added first when it is not present, so the set below has an
                    // attribute to write.
                    if (!attrecode.IsOkay)
                    {
                        AcfManager.AttributeAccess.AddAnyAttribute<ICoreObject>(t_ServertoServerInterface, null, null, false, true);
                    }

                    m_ConfigObject.AttributeAccess.SetAnyAttribute(t_ServertoServerInterface, slotToAssign.ConfigObject.CoreObject);
                }
            }
        }

        #endregion

        #region Property View Control Id

        /// <summary>
        /// Called for a scroll method.
        /// Invoked by the GOTO search algorithm.
        /// Returns false, if the attribute name of the goto string cannot be found in the port tree.
        /// </summary>
        /// <param name="methodData">data necessary for the scroll. headerGuid and firstIfcGuid must be set.</param>
        private void MethodGetPropertyViewControlId(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            // Multicast handler: if an earlier handler already returned true, this one does
            // nothing. An empty attribute name leaves the return value unchanged, and an unknown
            // name sets it to false.
            if (methodData.ReturnValue is null || (bool)methodData.ReturnValue == false)
            {
                string attributeName = ((object)methodData.Arguments["AttributeName"]).ToString();

                if (attributeName.Length > 0)
                {
                    if (RedundantOpcDialogController.FindGotoInformation(attributeName, out string treeNodeId, out string controlId))
                    {
                        methodData.Arguments["ControlId"] = controlId;
                        methodData.Arguments["TreeNodeId"] = treeNodeId;
                        methodData.ReturnValue = true;
                    }
                    else
                    {
                        methodData.ReturnValue = false;
                    }
                }
            }
        }
        #endregion

        #region Process Print Anchor

        /// <summary>
        /// Called to process anchors at defined spots during print
        /// </summary>
        /// <param name="methodData">data</param>
        private void ProcessPrintAnchor(IMethodData methodData)
        {
            IActionDataPrintItem actionDataPrintItem = methodData.Arguments[c_PrintActionItem] as IActionDataPrintItem;
            IPrintingSection printingSection = methodData.Arguments[c_PrintSection] as IPrintingSection;
            string anchorId = methodData.Arguments[c_AnchorId] as string;

            // "Parameters are consistent"
            if (printingSection is null || string.IsNullOrEmpty(anchorId) || !anchorId.Equals(c_RedundantOpc_Print))
            {
                return;
            }

            // Only the anchor RedundantOpc_Print is handled, compared case-sensitively. The print
            // item may be null and is passed on unchanged.
            PrintS7Redundancy(printingSection, actionDataPrintItem);
        }

        /// <summary>
        /// Print Redundancy parameters
        /// </summary>
        /// <param name="sec">actual section</param>
        /// <param name="item">print item</param>
        private void PrintS7Redundancy(IPrintingSection sec, IActionDataPrintItem item)
        {
            // Redundancy group Section            

            AttributeAccessCode attributeAccessCode = new();
            // Each printed property goes one level deeper. The enable flag is at 0; partner, IP,
            // redundancy port, server-to-server port and interface are at 1 to 5; the grid header
            // is at 6.
            int indentationlevel = 0;
            string value;

            // Enable redundancy
            bool redundancyEnabled = m_ConfigObject.AttributeAccess.GetAnyAttribute(t_EnableRedundancy_CheckBox, attributeAccessCode, false);
            value = redundancyEnabled ? c_True : c_False;
            // Printed even when redundancy is off. An absent attribute prints "false".
            sec.AddProperty(Guid.NewGuid().ToString(), RedundantOpcResource.RedOpc_EnableRedundancy, value, string.Empty, indentationlevel, false, int.MaxValue, item);

            // Further parameters are printed only with enabled redundancy
            if (!redundancyEnabled)
            {
                return;
            }

            // Redundancy group Info
            value = "Own Redundancy Group";
            // Redundant partner 
            if (m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner) is not null ||
                m_ConfigObject.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner) is not null)
            {
                // Get redundancy group IP Address            
                value = m_ConfigObject.AttributeAccess.GetAnyAttribute<string>(t_IPAddress_TextBox, attributeAccessCode.GetNew(), null);
            }
            // Without any partner link the row shows the fixed text "Own Redundancy Group". With a
            // link in either direction it shows the group IP, which is null if the attribute
            // cannot be read.
            sec.AddProperty(Guid.NewGuid().ToString(), RedundantOpcResource.RedOpc_RedundantPartner, value, string.Empty, ++indentationlevel, false, int.MaxValue, item);

            // IP Address            
            value = m_ConfigObject.AttributeAccess.GetAnyAttribute(t_IPAddress_TextBox, attributeAccessCode.GetNew(), "192.168.0.1");
            sec.AddProperty(Guid.NewGuid().ToString(), RedundantOpcResource.RedOpc_IPAddress, value, string.Empty, ++indentationlevel, false, int.MaxValue, item);

            // Redundancy port            
            int rendundancyport = m_ConfigObject.AttributeAccess.GetAnyAttribute(t_RedundancyPort_TextBox, attributeAccessCode.GetNew(), 4845);
            value = rendundancyport.ToString();
            sec.AddProperty(Guid.NewGuid().ToString(), RedundantOpcResource.RedOpc_Redundancyport, value, string.Empty, ++indentationlevel, false, int.MaxValue, item);

            // Server to Server port            
            int servertoserverport = m_ConfigObject.AttributeAccess.GetAnyAttribute(t_ServertoServerPort_TextBox, attributeAccessCode.GetNew(), 4846);
            value = servertoserverport.ToString();
            sec.AddProperty(Guid.NewGuid().ToString(), RedundantOpcResource.RedOpc_ServerToServerPort, value, string.Empty, ++indentationlevel, false, int.MaxValue, item);

            // Server to Server interface
            IConfigObject s2sInterface = m_ConfigObject.AttributeAccess.GetLinkAttributeAsConfigObject(t_ServertoServerInterface, attributeAccessCode.GetNew(), null);
            if (s2sInterface != null)
            {
                // Get name of the interface module from the S2S link attribute
                value = GetSelectedInterfaceFromModule(s2sInterface);
            }
            else
            {
                // If no link exist, a value must be set
                value = m_ConfigObject.AttributeAccess.GetAnyAttribute(t_ServertoServerInterfaceIp, attributeAccessCode.GetNew(), string.Empty);
            }
            // A linked interface is printed as its module name plus IP. Otherwise the free-text
            // S2S IP is printed, which may be empty.
            sec.AddProperty(Guid.NewGuid().ToString(), RedundantOpcResource.RedOpc_ServerToServerInterface, value, string.Empty, ++indentationlevel, false, int.MaxValue, item);

            // These instances are replaced by the out parameters below.
            IList<string> redundantPartnerList = new List<string>();
            IList<string> interfaceList = new List<string>();
            IList<string> ipAddressList = new List<string>();

            // Collect redundancy group partners for the printout
            DialogController.GetGridDataForPrinting(out redundantPartnerList, out interfaceList, out ipAddressList);

            // Check if there are grid items to print
            if (redundantPartnerList is null || redundantPartnerList.Count == 0)
            {
                // With no partners returned, the grid header and grid are left out entirely.
                return;
            }

            // Redundancy group Grid Section            
            sec = sec.AddSubSection(Guid.NewGuid().ToString(), RedundantOpcResource.RedOpc_RedundancyGroupGridHeader, ++indentationlevel, default(PrintingSectionStyle), int.MaxValue, item);
            IPrintingSection rdSec;
            // Remote Ips
            int rdSecIndLevel = 0;
            sec = sec.AddSubSection(Guid.NewGuid().ToString(), string.Empty, rdSecIndLevel, PrintingSectionStyle.GridItem, int.MaxValue, item);

            // The first row is written into the grid section itself. Each later row gets a new
            // subsection at level 1, 2 and so on. Within a row the three cells sit at levels 0, 1
            // and 2. interfaceList and ipAddressList are indexed by the partner row, so they must
            // be at least as long as redundantPartnerList.
            for (int row = 0; row < redundantPartnerList.Count; row++)
            {
                if (rdSecIndLevel > 0)
                {
                    rdSec = sec.AddSubSection(Guid.NewGuid().ToString(), string.Empty, rdSecIndLevel, PrintingSectionStyle.GridItem, int.MaxValue, item);
                }
                else
                {
                    rdSec = sec;
                }

                indentationlevel = 0;

                // Remote service provider
                rdSec.AddProperty(Guid.NewGuid().ToString(), RedundantOpcResource.Text_Remote, redundantPartnerList[row], string.Empty, indentationlevel, false, int.MaxValue, item);
                // Interface item
                rdSec.AddProperty(Guid.NewGuid().ToString(), RedundantOpcResource.Text_Interface, interfaceList[row], string.Empty, ++indentationlevel, false, int.MaxValue, item);
                // IP address
                rdSec.AddProperty(Guid.NewGuid().ToString(), RedundantOpcResource.Text_IPAddress, ipAddressList[row], string.Empty, ++indentationlevel, false, int.MaxValue, item);

                rdSecIndLevel++;
            }
        }

        /// <summary>
        /// Extracting the Name attribute from the connected interface module 
        /// for printing
        /// </summary>
        /// <param name="interfaceModule">The connected interface module to the ServertoServerInterface attribute</param>
        /// <returns>Selected Interface</returns>
        private string GetSelectedInterfaceFromModule(IConfigObject interfaceModule)
        {
            string name = interfaceModule.AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty);

            IConfigObjectCollection nodes = NavigationUtilities.GetNodes(interfaceModule, ConfigSubTypeEnum.SubnetItf);

            if (nodes.Count > 0)
            {
                long ipAddress = ((IConfigObject)nodes[nodes.Count - 1])
                    .AttributeAccess.GetAnyAttribute("NodeIPAddress", new AttributeAccessCode(), 0L);

                if (((IConfigObject)nodes[nodes.Count - 1])
                    .AttributeAccess.GetAnyAttribute("NodeIPProtocolUsed", new AttributeAccessCode(), true) is false)
                {
                    name = name + "(" + "-" + "." + "-" + "." + "-" + "." + "-" + ")";
                }
                else
                {
                    IPAddress ipadd = ConvertInt32ToIPv4Address((int)ipAddress);
                    name = name + "(" + ReverseIP(ipadd) + ")";
                }
            }

            return name;
        }
        #endregion

        #region Attribute subscribed methods

        /// <summary>
        /// Called when the Redundancy Ip attribute changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Is event created during UNDO</param>
        private void OnRedundancyGroupIPChanged(object sender, ConfigObjectEventArgs e)
        {
            // Return if after undo
            if (e.CreatedDuringUndo)
            {
                return;
            }

            // The new group IP is copied to every other member of the redundancy group. An empty
            // value or a failed read is not copied. Events raised during undo are ignored, so undo
            // causes no partner writes from here.
            AttributeAccessCode attrecode = new AttributeAccessCode();
            // Get the new value for IP Address 
            string newip = m_ConfigObject.AttributeAccess.GetAnyAttribute(t_IPAddress_TextBox, attrecode, "192.168.0.1");

            // Check if it is valid
            if (!string.IsNullOrEmpty(newip) && attrecode.IsOkay)
            {
                // Get opc servers in that group
                List<ICoreObject> opcServersInGroup = GetOpcServersInRedundancyGroup(m_ConfigObject);

                // Set the ip to opc servres in that group
                if (opcServersInGroup != null)
                {
                    foreach (ICoreObject opc in opcServersInGroup)
                    {
                        GetConfigObject(opc).AcfManager
                            .AttributeAccess.SetAnyAttribute(t_IPAddress_TextBox, newip);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the Redundancy Port attribute changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Is event created during UNDO</param>
        private void OnRedundancyPortChanged(object sender, ConfigObjectEventArgs e)
        {
            // Return if after undo
            if (e.CreatedDuringUndo)
            {
                return;
            }

            // The port is copied to all group members whenever the read succeeds. No range check
            // is made here. An absent attribute fails the read and copies nothing.
            AttributeAccessCode attrecode = new AttributeAccessCode();
            // Get the new value for the redundancy port 
            int newrdport = m_ConfigObject.AttributeAccess.GetAnyAttribute(t_RedundancyPort_TextBox, attrecode, 4845);

            // Check if it is valid
            if (attrecode.IsOkay)
            {
                // Get opc servers in that group
                List<ICoreObject> opcServersInGroup = GetOpcServersInRedundancyGroup(m_ConfigObject);

                // Set the port to opc servres in that group
                if (opcServersInGroup != null)
                {
                    foreach (ICoreObject opc in opcServersInGroup)
                    {
                        GetConfigObject(opc).AcfManager
                            .AttributeAccess.SetAnyAttribute(t_RedundancyPort_TextBox, newrdport);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the Server to Server Port attribute changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Is event created during UNDO</param>
        private void OnServerToServerPortChanged(object sender, ConfigObjectEventArgs e)
        {
            // Return if after undo
            if (e.CreatedDuringUndo)
            {
                return;
            }

            // Same rule as the redundancy port: copied to all group members whenever the read
            // succeeds.
            AttributeAccessCode attrecode = new AttributeAccessCode();
            // Get the new value for the server to server port 
            int newServertoserverport = m_ConfigObject.AttributeAccess.GetAnyAttribute(t_ServertoServerPort_TextBox, attrecode, 4846);

            // Check if it is valid
            if (attrecode.IsOkay)
            {
                // Get opc servers in that group
                List<ICoreObject> opcServersInGroup = GetOpcServersInRedundancyGroup(m_ConfigObject);

                // Set the port to opc servres in that group
                if (opcServersInGroup != null)
                {
                    foreach (ICoreObject opc in opcServersInGroup)
                    {
                        GetConfigObject(opc).AcfManager
                            .AttributeAccess.SetAnyAttribute(t_ServertoServerPort_TextBox, newServertoserverport);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the certificate attribute changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Is event created during UNDO</param>
        private void OnDerCertificateChanged(object sender, ConfigObjectEventArgs e)
        {
            // Return if after undo
            if (e.CreatedDuringUndo)
            {
                return;
            }

            // An empty certificate is not copied, so clearing it on one server leaves the
            // partners' certificates unchanged.
            AttributeAccessCode attrecode = new AttributeAccessCode();
            // Get the new value for the certificate 
            string newcertificate = m_ConfigObject.AttributeAccess.GetAnyAttribute<string>(t_Certificate, attrecode, string.Empty);

            // Check if it is valid
            if (attrecode.IsOkay && !string.IsNullOrEmpty(newcertificate))
            {
                // Get opc servers in that group
                List<ICoreObject> opcServersInGroup = GetOpcServersInRedundancyGroup(m_ConfigObject);

                // Set the certificate to opc servres in that group
                if (opcServersInGroup != null)
                {
                    foreach (ICoreObject opc in opcServersInGroup)
                    {
                        GetConfigObject(opc).AcfManager
                            .AttributeAccess.SetAnyAttribute(t_Certificate, newcertificate);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the PemCertificate attribute changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Is event created during UNDO</param>
        private void OnPemCertificateChanged(object sender, ConfigObjectEventArgs e)
        {
            // Return if after undo
            if (e.CreatedDuringUndo)
            {
                return;
            }

            // Same rule as the DER certificate: only a non-empty value reaches the partners.
            AttributeAccessCode attrecode = new AttributeAccessCode();
            // Get the new value for the pem certificate 
            string newpemCertificate = m_ConfigObject.AttributeAccess.GetAnyAttribute(t_PemCertificate, attrecode, string.Empty);

            // Check if it is valid
            if (attrecode.IsOkay && !string.IsNullOrEmpty(newpemCertificate))
            {
                // Get opc servers in that group
                List<ICoreObject> opcServersInGroup = GetOpcServersInRedundancyGroup(m_ConfigObject);

                // Set the pem certificate to opc servres in that group
                if (opcServersInGroup != null)
                {
                    foreach (ICoreObject opc in opcServersInGroup)
                    {
                        GetConfigObject(opc).AcfManager
                            .AttributeAccess.SetAnyAttribute(t_PemCertificate, newpemCertificate);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the PcOpcUaGuid attribute changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Is event created during UNDO</param>
        private void OnPcOpcS7UaGuidChanged(object sender, ConfigObjectEventArgs e)
        {
            // Return if after undo
            if (e.CreatedDuringUndo)
            {
                return;
            }

            // Get opc servers in that group
            List<ICoreObject> opcServersInGroup = GetOpcServersInRedundancyGroup(m_ConfigObject);

            // Set the OpcS7 Guid to opc servres in that group
            if (opcServersInGroup != null)
            {
                // The GUID value is not passed in; AssignPartnerGuid reads this server's current
                // value again for each partner.
                foreach (ICoreObject opc in opcServersInGroup)
                {
                    AssignPartnerGuid(opc);
                }
            }
        }
        #endregion Attribute subscribed Methods

        /// <summary>
        /// Assigning the OPC Guid to the partner
        /// </summary>
        /// <param name="partner">The OpcServer to assign the Guid</param>
        private void AssignPartnerGuid(ICoreObject partner)
        {
            // An empty or unreadable GUID leaves the partner's GUID unchanged.
            AttributeAccessCode attrecode = new AttributeAccessCode();

            // Get the Current Guid
            string currentguid = m_ConfigObject.AttributeAccess.GetAnyAttribute(t_PcOpcUaGuid, attrecode, string.Empty);

            // Check if Current Guid is valid
            if (attrecode.IsOkay && !string.IsNullOrEmpty(currentguid))
            {
                GetConfigObject(partner).AcfManager.AttributeAccess.SetAnyAttribute(t_PcOpcUaGuid, currentguid);
            }
        }

        /// <summary>
        /// Get ConfigObject from CoreObject
        /// </summary>
        /// <param name="coreObject">The ICoreObject whose config object is required</param>
        /// <returns>The ConfigObject for the given coreObject</returns>
        private IConfigObject GetConfigObject(ICoreObject coreObject)
        {
            // Resolves through the project facade, so it works for a core object anywhere in the
            // project, not only under this device.
            return m_ConfigObject.GetProject().ConfigObject.HwcnBasicsFacade.GetConfigObject(coreObject);
        }

        #region Consistency check

        /// <summary>
        /// Deal with the multicast method for the consistency check.
        /// It will be called for all installed features that are
        /// implementing this multicast method. Each feature is differentiated
        /// by its unique implementation id (global for all names) and action (local
        /// to the defining method name).
        /// </summary>
        /// <param name="data">Interface for accessing the current data of the action</param>
        private void MethodCallbackConsistencyCheck(IMethodData data)
        {
            string deviceIdentifier = string.Empty;
            bool inconsistancyFlag = false;
            bool duplicacyWithCpFlag = false;

            // Cast to consistency check method data
            if (!(data is ICheckConsistencyMethodData checkConsistencyData))
            {
                // Registered only as the CheckConsistency handler; any other method data throws.
                throw new InvalidCastException(c_CastError_IMethodDataToICheckConsistencyMethodData);
            }

            // First check if the redundancy is disabled
            AttributeAccessCode attrecode = new AttributeAccessCode();

            // Only servers with redundancy switched on are checked. If it is off, or the attribute
            // is absent (default false), nothing is logged.
            if (checkConsistencyData.ConfigObject.AttributeAccess.GetAnyAttribute(t_EnableRedundancy_CheckBox, attrecode, false))
            {
                List<ICoreObject> opcServersInGroup = GetOpcServersInRedundancyGroup(m_ConfigObject);
                // Adds this server so the list holds the whole group. From here on a count above 1
                // means real partners exist, and the S2S interface, hardware, tag list and name
                // checks also cover this server. CheckForDuplicacyInIPAddressWithOtherOPCServers
                // builds its own list without this server.
                opcServersInGroup.Add(m_ConfigObject.CoreObject);

                // To check if IP address is valid
                if (!CheckForValidityOfIPAddressOfOPCServer(checkConsistencyData.ConfigObject))
                {
                    object[] parameters = { string.Empty };
                    checkConsistencyData.Log(checkConsistencyData.ConfigObject, m_FeedbackServiceID, "CC_OPCSERVER_IP_INVALID", new MessageCellParameters(parameters: parameters), c_DialogId);
                    checkConsistencyData.SetReturnCode(checkConsistencyData.ConfigObject, ActionReturnCode.Error);
                    inconsistancyFlag = true;
                }
                // To check if IP address is duplicated with any other opc server in the project
                if (!CheckForDuplicacyInIPAddressWithOtherOPCServers(checkConsistencyData.ConfigObject))
                {
                    object[] parameters = { string.Empty };
                    checkConsistencyData.Log(checkConsistencyData.ConfigObject, m_FeedbackServiceID, "CC_OPCSERVER_IP_NOT_UNIQUE", new MessageCellParameters(parameters: parameters), c_DialogId);
                    checkConsistencyData.SetReturnCode(checkConsistencyData.ConfigObject, ActionReturnCode.Error);
                    inconsistancyFlag = true;
                }
                // Duplication check with cp modules
                if (!CheckForDuplicacyInIPAddressWithCPModules(checkConsistencyData.ConfigObject, out deviceIdentifier, out duplicacyWithCpFlag))
                {
                    // The second parameter is the name of the OPC server's parent. Both values are
                    // wrapped in double quotes for the message. The warning below uses only the
                    // module name.
                    object[] parameters = { deviceIdentifier, NavigationUtilities.GetParent(checkConsistencyData.ConfigObject).AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty) };
                    parameters[0] = "\"" + parameters[0] + "\"";
                    parameters[1] = "\"" + parameters[1] + "\"";

                    // errorFlag is true only when the conflicting module sits in the device that
                    // holds this OPC server, and that case is an error. A conflict with a module
                    // in another PC or HMI station is only a warning and does not raise the
                    // general inconsistency flag.
                    if (duplicacyWithCpFlag)
                    {
                        checkConsistencyData.Log(checkConsistencyData.ConfigObject, m_FeedbackServiceID, "CC_IP_ADDRESS_DUPLICATE", new MessageCellParameters(parameters: parameters), c_DialogId);
                        checkConsistencyData.SetReturnCode(checkConsistencyData.ConfigObject, ActionReturnCode.Error);
                        inconsistancyFlag = true;
                    }
                    else
                    {
                        checkConsistencyData.Log(checkConsistencyData.ConfigObject, m_FeedbackServiceID, "CC_IP_ADDRESS_DUPLICATE_WARNING", new MessageCellParameters(parameters: new object[] { parameters[0] }), c_DialogId);
                        checkConsistencyData.SetReturnCode(checkConsistencyData.ConfigObject, ActionReturnCode.Warning);
                    }
                }

                // Set by the check below only when it fails, so it is non-null whenever it is read
                // in the failure branch.
                IConfigObject opc = null;
                // Duplication Check with other opc servers S2S interface modules
                if (!CheckForDuplicacyInIPAddressWithS2SInterface(checkConsistencyData.ConfigObject, out opc))
                {
                    object[] parameters = { NavigationUtilities.GetParent(opc).AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty) + "\\OPCServer\\S7"};
                    parameters[0] = "\"" + parameters[0] + "\"";

                    checkConsistencyData.Log(checkConsistencyData.ConfigObject, m_FeedbackServiceID, "CC_REDUNDANCY_IP_SAME_AS_S2SIP", new MessageCellParameters(parameters: parameters), c_DialogId);
                    checkConsistencyData.SetReturnCode(checkConsistencyData.ConfigObject, ActionReturnCode.Error);
                    inconsistancyFlag = true;
                }

                // Checking for consitency of S2S interface before proceeding to the redundany group check
                if (!CheckForValidServerToServerInterfaceIpAddress(checkConsistencyData, opcServersInGroup))
                {
                    inconsistancyFlag = true;
                }

                if (opcServersInGroup.Count > 1) // Group check only in case of redundancy
                {
                    ICoreObject mismatchOpc = null;

                    // Compare module and application configuration with redundancy partner
                    if (!CheckForIdenticalHardwareandApplicationConfiguration(checkConsistencyData.ConfigObject, opcServersInGroup, out mismatchOpc))
                    {
                        object[] parameters = {
                            NavigationUtilities.GetParent(m_ConfigObject).AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty),
                            NavigationUtilities.GetParent(GetConfigObject(mismatchOpc)).AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty)
                        };
                        // A parent named PC1 is shown as "PC1\OPCServer\S7", quotes included. The
                        // same pattern is used for every server named in these messages.
                        parameters[0] = "\"" + parameters[0] + "\\OPCServer\\S7" + "\"";
                        parameters[1] = "\"" + parameters[1] + "\\OPCServer\\S7" + "\"";

                        checkConsistencyData.Log(checkConsistencyData.ConfigObject, m_FeedbackServiceID, "CC_HARDWARE_APPLICATION_CONFIGURATION_MISMATCH", new MessageCellParameters(parameters: parameters), c_DialogId);

                        checkConsistencyData.SetReturnCode(checkConsistencyData.ConfigObject, ActionReturnCode.Error);
                        inconsistancyFlag = true;
                    }

                    // Compare server tagliste configuration with partner
                    List<uint> opcServerStoreSymbolAttributes = new List<uint>();
                    uint currentAttribute = 0;

                    // One PcOpcS7StoreSymbols value per group member, in group order. A member
                    // without the attribute counts as 1.
                    foreach (ICoreObject coreObject in opcServersInGroup)
                    {
                        AttributeAccessCode attributeAccessCode = new();
                        currentAttribute = GetConfigObject(coreObject).AttributeAccess.GetAnyAttribute("PcOpcS7StoreSymbols", attributeAccessCode, 1u);
                        opcServerStoreSymbolAttributes.Add(currentAttribute);
                    }

                    // Project with an external list enables Tag exchange only for taglist file.
                    // An empty server list requires the settings "server-based" or "symbolic file only".
                    if (opcServerStoreSymbolAttributes.TrueForAll(value => value == 2u))
                    {
                        // Every member uses value 2, so the tag lists themselves are compared. The
                        // first partner that differs comes back in mismatchOpc and is named in the
                        // message.
                        PcOpcTagCompare opcServerTagliste = new PcOpcTagCompare();

                        if (!opcServerTagliste.CompareWithRedundanyGroupOpcs(m_ConfigObject, opcServersInGroup, out mismatchOpc))
                        {
                            object[] parameters = {
                                NavigationUtilities.GetParent(m_ConfigObject).AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty),
                                NavigationUtilities.GetParent(GetConfigObject(mismatchOpc)).AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty)
                            };
                            parameters[0] = "\"" + parameters[0] + "\\OPCServer\\S7" + "\"";
                            parameters[1] = "\"" + parameters[1] + "\\OPCServer\\S7" + "\"";

                            checkConsistencyData.Log(checkConsistencyData.ConfigObject, m_FeedbackServiceID, "CC_GENERIC_MISMATCH", new MessageCellParameters(parameters: parameters), c_DialogId);
                            checkConsistencyData.SetReturnCode(checkConsistencyData.ConfigObject, ActionReturnCode.Error);
                            inconsistancyFlag = true;
                        }
                    }
                    // To check if STORE_SYMBOLS attribute has different value for any of the opc server in group
                    else if ((!opcServerStoreSymbolAttributes.TrueForAll(value => value == 0u) && opcServerStoreSymbolAttributes.Contains(0u))
                        || opcServerStoreSymbolAttributes.Contains(1u) 
                        && opcServerStoreSymbolAttributes.Contains(2u))
                    {
                        // Because && binds before ||, this branch is taken when some but not all
                        // values are 0, or when both 1 and 2 occur. Examples: {0,1}, {1,2} and
                        // {0,0,2} land here; {1,1} and {0,0} do not. {2,2} never reaches this test
                        // because all-2 takes the tag list compare above. No return code is set
                        // here, but the raised flag produces the general error at the end.
                        object[] parameters = { m_ConfigObject.AttributeAccess.GetAnyAttribute(t_IPAddress_TextBox, new AttributeAccessCode(), string.Empty) };
                        checkConsistencyData.Log(checkConsistencyData.ConfigObject, m_FeedbackServiceID, "CC_TAG_CONFIGURATION_INCONSISTENCY", new MessageCellParameters(parameters: parameters), null);
                        inconsistancyFlag = true;
                    }

                    // To check if there is any mismatch in name of opc server configured in the redundancy group
                    if (!CheckForOpcServerNamesInRedundancyGroup(checkConsistencyData.ConfigObject, opcServersInGroup))
                    {
                        object[] parameters = { string.Empty };
                        checkConsistencyData.Log(checkConsistencyData.ConfigObject, m_FeedbackServiceID, "CC_DIFFERENT_OPCSERVER_NAMES", new MessageCellParameters(parameters: parameters), null);
                        checkConsistencyData.SetReturnCode(checkConsistencyData.ConfigObject, ActionReturnCode.Error);
                        inconsistancyFlag = true;
                    }
                }

                // Any check above that raised the flag adds one summary error. The warning for an
                // address conflict with another station does not.
                if (inconsistancyFlag)
                {
                    object[] parameters = { string.Empty };
                    checkConsistencyData.Log(checkConsistencyData.ConfigObject, m_FeedbackServiceID, "CC_GENERAL_INCONSISTENCY", new MessageCellParameters(parameters: parameters), null);
                    checkConsistencyData.SetReturnCode(checkConsistencyData.ConfigObject, ActionReturnCode.Error);
                }
            }
        }

        /// <summary>
        /// Checking if the configured Ip address for the Server To Server interface
        /// is valid
        /// </summary>
        /// <param name="checkData">Data for consistency check</param>
        /// <param name="opcServersInGroup">The OPCs in the redundancy OPC group</param>
        /// <returns>true if the IP adress is valid else false</returns>
        private bool CheckForValidServerToServerInterfaceIpAddress(ICheckConsistencyMethodData checkData, List<ICoreObject> opcServersInGroup)
        {
            // Checks every group member, this server included, and does not stop at the first
            // failure, so each problem gets its own message. A linked interface fails once for
            // every interface submodule whose last subnet interface node has IP switched off.
            // Hardnet and softnet CPs get different message ids. Without a link, the free-text S2S
            // IP must be non-empty. All messages are logged against the checked object, and the
            // failing member's parent name appears inside the message.
            bool consistancyCheck = true;

            foreach (ICoreObject opc in opcServersInGroup)
            {
                IConfigObject opcConfigObject = GetConfigObject(opc);

                AttributeAccessCode attrecode = new AttributeAccessCode();

                // Get the Communication port chosen 
                IConfigObject s2sInterface = opcConfigObject.AttributeAccess.GetLinkAttributeAsConfigObject(t_ServertoServerInterface, attrecode, null);

                if (s2sInterface != null)
                {
                    IConfigObjectCollection nodes = NavigationUtilities.GetInterfaceSubmodules(s2sInterface);

                    if (nodes.Count > 0)
                    {
                        foreach (IConfigObject node in nodes)
                        {
                            IConfigObjectCollection IPnodes = NavigationUtilities.GetNodes(node, ConfigSubTypeEnum.SubnetItf);

                            // An absent NodeIPProtocolUsed counts as on, so only an explicit false
                            // fails here.
                            if (IPnodes.Count > 0 && ((IConfigObject)IPnodes[IPnodes.Count - 1]).AttributeAccess.GetAnyAttribute("NodeIPProtocolUsed", new AttributeAccessCode(), true) is false)
                            {
                                // A check for Hardnet communication processor S2S interface
                                if (s2sInterface.AttributeAccess.GetAnyAttribute("PcCpIsHardnet", new AttributeAccessCode(), false))
                                {
                                    object[] parameters = { s2sInterface.AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty),
                                    opcConfigObject.GetParent().AttributeAccess.GetAnyAttribute("Name",new AttributeAccessCode(),string.Empty)};
                                    parameters[1] = "\"" + parameters[1] + "\\OPCServer\\S7" + "\"";
                                    checkData.Log(checkData.ConfigObject, m_FeedbackServiceID, "CC_INVALID_HARDNETCP_SERVERTOSERVERIP", new MessageCellParameters(parameters: parameters), c_DialogId);
                                    checkData.SetReturnCode(checkData.ConfigObject, ActionReturnCode.Error);
                                    consistancyCheck = false;
                                }
                                else
                                {
                                    object[] parameters = { s2sInterface.AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty),
                                    opcConfigObject.GetParent().AttributeAccess.GetAnyAttribute("Name",new AttributeAccessCode(),string.Empty)};
                                    parameters[1] = "\"" + parameters[1] + "\\OPCServer\\S7" + "\"";
                                    checkData.Log(checkData.ConfigObject, m_FeedbackServiceID, "CC_INVALID_SOFTNETNETCP_SERVERTOSERVERIP", new MessageCellParameters(parameters: parameters), c_DialogId);
                                    checkData.SetReturnCode(checkData.ConfigObject, ActionReturnCode.Error);
                                    consistancyCheck = false;
                                }
                            }
                        }
                    }
                }
                else if (string.IsNullOrEmpty(opcConfigObject.AttributeAccess.GetAnyAttribute(t_ServertoServerInterfaceIp, new AttributeAccessCode(), string.Empty)))
                {
                    object[] parameters = { opcConfigObject.GetParent().AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(),string.Empty) };
                    parameters[0] = "\"" + parameters[0] + "\\OPCServer\\S7" + "\"";
                    checkData.Log(checkData.ConfigObject, m_FeedbackServiceID, "CC_MISSING_SERVERTOSERVER_INTERFACE", new MessageCellParameters(parameters: parameters), c_DialogId);
                    checkData.SetReturnCode(checkData.ConfigObject, ActionReturnCode.Error);
                    consistancyCheck = false;
                }
            }

            return consistancyCheck;
        }

        /// <summary>
        /// Checking if the modules and their revisions  are the same for both the
        /// Opcservers in redundancy banking
        /// </summary>
        /// <param name="opcConfigObject">Configuration object of OPC obj</param>
        /// <param name="opcServersInGroup">List of OPC server in redundancy banking</param>
        /// <param name="partnerObj">Mismatch module partner CoreObject</param>
        /// <returns>true if no mismatch, else false</returns>
        private bool CheckForIdenticalHardwareandApplicationConfiguration(
            IConfigObject opcConfigObject, 
            List<ICoreObject> opcServersInGroup,
            out ICoreObject partnerObj)
        {
            partnerObj = null;

            // Modules are paired by index, so partners must list their modules in the same order.
            // A partner is reported if any of these differ: the module count, ModelName,
            // FwVersion, PositionNumber, HwVersion, or the subnet of any paired interface node.
            // The scan stops at the first mismatch, so at most one partner is named.
            IConfigObjectCollection modules = opcConfigObject.GetParent().GetModulesOfDevice();

            // Comparing hardware configuration like Module name, module revision, slot position and Number of Communication Processor
            foreach (ICoreObject opc in opcServersInGroup)
            {
                // This server is in the list only because the caller added it, so it is skipped
                // here.
                if (opc != m_ConfigObject.CoreObject)
                {
                    IConfigObjectCollection modulesInpartner = GetConfigObject(opc).GetParent().GetModulesOfDevice();

                    if (modules.Count != modulesInpartner.Count)
                    {
                        partnerObj = opc;
                        return false;  //  number of Components are not identical
                    }

                    for (int i = 0; i < modules.Count; i++)
                    {
                        string model = ((IConfigObject)modules[i]).AttributeAccess.GetAnyAttribute("ModelName", new AttributeAccessCode(), string.Empty);
                        string modelPartner = ((IConfigObject)modulesInpartner[i]).AttributeAccess.GetAnyAttribute("ModelName", new AttributeAccessCode(), string.Empty);
                        string revision = ((IConfigObject)modules[i]).AttributeAccess.GetAnyAttribute("FwVersion", new AttributeAccessCode(), string.Empty);
                        string revisionPartner = ((IConfigObject)modulesInpartner[i]).AttributeAccess.GetAnyAttribute("FwVersion", new AttributeAccessCode(), string.Empty);
                        int slotnumber = ((IConfigObject)modules[i]).AttributeAccess.GetAnyAttribute("PositionNumber", new AttributeAccessCode(), 0);
                        int slotnumberPartner = ((IConfigObject)modulesInpartner[i]).AttributeAccess.GetAnyAttribute("PositionNumber", new AttributeAccessCode(), 0);
                        string hwVersion = ((IConfigObject)modules[i]).AttributeAccess.GetAnyAttribute("HwVersion", new AttributeAccessCode(), string.Empty);
                        string hwVersionPartner = ((IConfigObject)modulesInpartner[i]).AttributeAccess.GetAnyAttribute("HwVersion", new AttributeAccessCode(), string.Empty);

                        IConfigObjectCollection nodes = NavigationUtilities.GetNodes(((IConfigObject)modules[i]), ConfigSubTypeEnum.Itf);
                        IConfigObjectCollection nodesPartner = NavigationUtilities.GetNodes(((IConfigObject)modulesInpartner[i]), ConfigSubTypeEnum.Itf);

                        if (model != modelPartner || revision != revisionPartner || slotnumber != slotnumberPartner || hwVersion != hwVersionPartner)
                        {
                            partnerObj = opc;
                            return false;
                        }

                        // Comparing IO subnet connection
                        for (int j = 0; j < nodes.Count; j++)
                        {
                            if (NavigationUtilities.GetSubnet(((IConfigObject)nodes[j])) != NavigationUtilities.GetSubnet(((IConfigObject)nodesPartner[j])))
                            {
                                partnerObj = opc;
                                return false; // IO subnet connection not identical
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checking if the IP address configuration for the OPC server is valid
        /// </summary>
        /// <param name="opcConfigObject">Configuration object of OPC obj</param>
        /// <returns>true if the IP adress is valid else false</returns>
        private bool CheckForValidityOfIPAddressOfOPCServer(IConfigObject opcConfigObject)
        {
            string ipAddress = opcConfigObject.AttributeAccess.GetAnyAttribute(t_IPAddress_TextBox, new AttributeAccessCode(), string.Empty);

            // Check if Ip address is valid
            IPAddressErrorCodes errorCode = 0;
            // Only the error code is used; the parsed value is discarded.
            IPAddressBase.ParseString<Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.IPAddress>(out errorCode, ipAddress);

            // Usually EmptyString should not happen since by default opc server
            // has a valid IP address
            if (errorCode == IPAddressErrorCodes.HasBroadcastBits ||
                errorCode == IPAddressErrorCodes.HasIpMulticastBits ||
                errorCode == IPAddressErrorCodes.IsLoopback)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checking if the IP address is unique, for the OPC server
        /// </summary>
        /// <param name="opcConfigObject">Configuration object of OPC obj</param>
        /// <returns>true if the IP adress is unique else false</returns>
        private bool CheckForDuplicacyInIPAddressWithOtherOPCServers(IConfigObject opcConfigObject)
        {
            string ipAddress = opcConfigObject.AttributeAccess.GetAnyAttribute(t_IPAddress_TextBox, new AttributeAccessCode(), string.Empty);

            IConfigObjectCollection opcCollectionInProject = GetOPCCollectionInProject(opcConfigObject);

            // Check if IP address is unique
            List<ICoreObject> opcServersInGroup = GetOpcServersInRedundancyGroup(m_ConfigObject);

            foreach (IConfigObject opc in opcCollectionInProject)
            {
                // Skips this server and its own group members, because the change handlers copy
                // the group IP to every member, so they share it.
                if (opc.ConfigObject != m_ConfigObject && !opcServersInGroup.Contains(opc.ConfigObject.CoreObject))
                {
                    // Case-insensitive invariant comparison of the text form. The first match
                    // returns false.
                    if (string.Compare(opc.AttributeAccess.GetAnyAttribute(t_IPAddress_TextBox, new AttributeAccessCode(), "0.0.0.0"), ipAddress.ToString(), true, CultureInfo.InvariantCulture) is 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checking if the IP address is unique, for the OPC server
        /// </summary>
        /// <param name="opcConfigObject">Configuration object of OPC obj</param>
        /// <param name="identifier">Name of the CP module that is trying to
        /// connect with the same IP.</param>
        /// <param name="errorFlag">Set only when the Cp is in the container</param>
        /// <returns>true if the IP adress is unique else false</returns>
        private bool CheckForDuplicacyInIPAddressWithCPModules(IConfigObject opcConfigObject, out string identifier, out bool errorFlag)
        {
            // Scans only devices whose type name starts with "PC" or "HMI". Within them it uses
            // only interface submodules whose last subnet interface node has IP switched on. The
            // node address is stored as a number and turned into dotted text for a string
            // comparison. This server's own device is scanned too. The first match ends the scan,
            // so at most one module is reported.
            string ipAddress = opcConfigObject.AttributeAccess.GetAnyAttribute(t_IPAddress_TextBox, new AttributeAccessCode(), string.Empty);
            identifier = string.Empty;
            errorFlag = false;

            // Get the project to start search for IP address conflicts
            IConfigBase project = opcConfigObject.GetProject();

            // Loop through all the devices
            foreach (ICoreObject deviceObj in project.CoreObject.GetLinkedObjects(c_SDevices, GetLinkedObjectsFlags.None))
            {
                IConfigObject device = project.ConfigObject.HwcnBasicsFacade.GetConfigObject(deviceObj);

                IConfigObjectTypeInfo configInfo = device.ConfigObjectType;

                // Check to see if it is a PC Station or HMI Station
                if (configInfo.Name.StartsWith(c_SPcStationDevice) || configInfo.Name.StartsWith(c_SHmiStationDevice))
                {
                    // Loop thru all the modules
                    foreach (IConfigObject module in device.GetModulesOfDevice())
                    {
                        IConfigObjectCollection interfaceSubmodules = module.GetInterfaceSubmodules();

                        // check if the module has any interface submodule
                        if (interfaceSubmodules.Count > 0)
                        {
                            // Loop throgh all  interfce submodules 
                            foreach (IConfigObject ifc in interfaceSubmodules)
                            {
                                // To check if it has PN IO as ITF type
                                IConfigObjectCollection IPnodes = ifc.GetNodes(ConfigSubTypeEnum.SubnetItf);


                                if (IPnodes.Count > 0 && IPnodes[IPnodes.Count - 1].AttributeAccess.GetAnyAttribute("NodeIPProtocolUsed", new AttributeAccessCode(), true))
                                {
                                    string ifcIpAddess = ReverseIP(ConvertInt32ToIPv4Address((int)IPnodes[IPnodes.Count - 1].AttributeAccess
                                                     .GetAnyAttribute("NodeIPAddress", new AttributeAccessCode(), 0L)));

                                    if (string.Compare(ifcIpAddess, ipAddress.ToString(), true, CultureInfo.InvariantCulture) is 0)
                                    {
                                        // String for module name
                                        identifier = module.AttributeAccess.GetAnyAttribute("Name", new AttributeAccessCode(), string.Empty);

                                        // Flag to set the opc server also causes the duplicacy
                                        if (device.CoreObject == opcConfigObject.ConfigObject.CoreObject.GetParent())
                                        {
                                            errorFlag = true;
                                        }

                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checking if the IP address is unique, for the OPC server
        /// </summary>
        /// <param name="opcConfigObject">Configuration object of OPC obj</param>
        /// <param name="opcServerobj">The OPC server object with the same duplicate S2S interface IP</param>
        /// <returns>true if the IP adress is unique else false</returns>
        private bool CheckForDuplicacyInIPAddressWithS2SInterface(IConfigObject opcConfigObject, out IConfigObject opcServerobj)
        {
            opcServerobj = null;

            AttributeAccessCode attributeAccessCode = new();
            string ipAddress = opcConfigObject.AttributeAccess.GetAnyAttribute(t_IPAddress_TextBox, attributeAccessCode, "192.168.0.1");

            IConfigObjectCollection opcCollectionInProject = GetOPCCollectionInProject(opcConfigObject);

            // Check if s2s interface IP address is same as the redundancy interface ip
            foreach (IConfigObject opc in opcCollectionInProject)
            {
                // Only for redundant OPC
                if (opc.AttributeAccess.GetAnyAttribute(t_EnableRedundancy_CheckBox, new AttributeAccessCode(), false))
                {
                    string ipAddressOfs2sInterface = string.Empty;

                    // Get the Communication port chosen 
                    IConfigObject s2sInterface = opc.AttributeAccess.GetLinkAttributeAsConfigObject(t_ServertoServerInterface, new AttributeAccessCode(), null);

                    if (s2sInterface != null)
                    {
                        IConfigObjectCollection nodes = NavigationUtilities.GetInterfaceSubmodules(s2sInterface);

                        if (nodes.Count > 0)
                        {
                            foreach (IConfigObject node in nodes)
                            {
                                IConfigObjectCollection IPnodes = NavigationUtilities.GetNodes(node, ConfigSubTypeEnum.SubnetItf);

                                if (IPnodes.Count > 0 && IPnodes[IPnodes.Count - 1].AttributeAccess.GetAnyAttribute("NodeIPProtocolUsed", new AttributeAccessCode(), true))
                                {
                                    // With several interface submodules, the last one whose node
                                    // uses IP decides the value. If none uses IP, the value stays
                                    // empty and matches nothing here.
                                    ipAddressOfs2sInterface = ReverseIP(ConvertInt32ToIPv4Address((int)IPnodes[IPnodes.Count - 1]
                                                         .AttributeAccess.GetAnyAttribute("NodeIPAddress", new AttributeAccessCode(), 0L)));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without a linked interface, the free-text S2S IP attribute is compared
                        // instead.
                        ipAddressOfs2sInterface = opc.AttributeAccess.GetAnyAttribute(t_ServertoServerInterfaceIp, attributeAccessCode.GetNew(), string.Empty);
                    }

                    // Exact, case-sensitive string equality, unlike the invariant case-insensitive
                    // comparisons in the other duplicate checks.
                    if (ipAddress == ipAddressOfs2sInterface)
                    {
                        opcServerobj = opc;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checking if the opc server names are matching in the redundancy group
        /// </summary>
        /// <param name="currentOPC">The OPC server for which the check must be performed</param>
        /// <param name="opcServersInGroup">The redundant group of OPC servers</param>
        /// <returns>return false if the names are not identical</returns>
        private bool CheckForOpcServerNamesInRedundancyGroup(IConfigObject currentOPC, List<ICoreObject> opcServersInGroup)
        {
            AttributeAccessCode attrecode = new AttributeAccessCode();
            foreach (ICoreObject opc in opcServersInGroup)
            {
                if (opc != currentOPC.ConfigObject.CoreObject)
                {
                    IConfigObject opcobj = GetConfigObject(opc);

                    // Ordinal, case-sensitive comparison of the Name attribute. The first partner
                    // that differs returns false. GetNew gives each read a fresh access code.
                    if (currentOPC.AttributeAccess.GetAnyAttribute("Name", attrecode.GetNew(), string.Empty)
                        != opcobj.AttributeAccess.GetAnyAttribute("Name", attrecode.GetNew(), string.Empty))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Getting the current project opc server collection
        /// </summary>
        /// <param name="currentOpcServer">The OPC server of the project for 
        /// which the collection is required</param>
        /// <returns>IConfigObjectCollection of opc servers in the current project</returns>
        private IConfigObjectCollection GetOPCCollectionInProject(IConfigObject currentOpcServer)
        {
            // Get the project
            IConfigBase project = currentOpcServer.GetProject();

            // Create collection
            IConfigObjectCollection opcCollectionInProject = project.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);

            // Loop through all the devices
            foreach (ICoreObject deviceObj in NavigationUtilities.GetDevices(project.ConfigObject.CoreObject))
            {
                // Only direct device items of PC and HMI stations are collected, and only those
                // that report IsOpcServer. The calling server is included. A project without such
                // items gives an empty collection.
                IConfigObject device = project.ConfigObject.HwcnBasicsFacade.GetConfigObject(deviceObj);

                IConfigObjectTypeInfo configInfo = device.ConfigObjectType;

                // Check to see if it is a PC Station or HMI Station
                if (configInfo.Name.StartsWith(c_SPcStationDevice) || configInfo.Name.StartsWith(c_SHmiStationDevice))
                {
                    // Loop thru all the device items
                    foreach (ICoreObject itemObj in deviceObj.GetLinkedObjects(c_SDeviceItem, GetLinkedObjectsFlags.None))
                    {
                        IConfigObject item = project.ConfigObject.HwcnBasicsFacade.GetConfigObject(itemObj);

                        // Check to see if it is an OPC Server
                        if (item.IsOpcServer())
                        {
                            opcCollectionInProject.Add(item);
                        }
                    }
                }
            }

            return opcCollectionInProject;
        }

        /// <summary>
        /// Get Opc servers in that redundancy group
        /// </summary>
        /// <param name="currentOpcServer">OPC server to check</param>
        /// <returns>The list of opc servers in that redundancy group</returns>
        private List<ICoreObject> GetOpcServersInRedundancyGroup(IConfigBase currentOpcServer)
        {
            // Collects the partners by first following LeadingRedundantPartner links and then
            // RedundantPartner links, both starting from the given server. The given server itself
            // is never added; callers that need the whole group add it themselves. Each loop ends
            // only when a link is null, so both link chains must end. With no links at all the
            // result is an empty list, never null.
            List<ICoreObject> opcServersInGroup = new List<ICoreObject>();

            IConfigObject rdServer = (IConfigObject)currentOpcServer;

            // Get the leading redundancy server
            while (!(rdServer.ConfigObject.CoreObject
                .GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner) is null))
            {
                opcServersInGroup.Add(rdServer.ConfigObject.CoreObject
                                               .GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner));

                rdServer = GetConfigObject(rdServer.ConfigObject.CoreObject
                                               .GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner));
            }

            rdServer = (IConfigObject)currentOpcServer;

            // Get remaining redundancy partner
            while (!(rdServer.ConfigObject.CoreObject
                .GetLinkedObject(DeviceItemBaseData.RedundantPartner) is null))
            {
                opcServersInGroup.Add(rdServer.ConfigObject.CoreObject
                                               .GetLinkedObject(DeviceItemBaseData.RedundantPartner));

                rdServer = GetConfigObject(rdServer.ConfigObject.CoreObject
                                               .GetLinkedObject(DeviceItemBaseData.RedundantPartner));
            }

            return opcServersInGroup;
        }

        /// <summary>
        /// Short cut to convert an Int32 to an IPv4 address.
        /// </summary>
        /// <param name="ipInteger">the interpreted ipInteger</param>
        /// <returns>The IPAddress</returns>
        private static IPAddress ConvertInt32ToIPv4Address(int ipInteger)
        {
            // convert the int as byte array.
            byte[] ipBytes = new byte[4];
            ipBytes[3] = (byte)((ipInteger >> 24) & 0xFF);
            ipBytes[2] = (byte)((ipInteger >> 16) & 0xFF);
            ipBytes[1] = (byte)((ipInteger >> 8) & 0xFF);
            ipBytes[0] = (byte)(ipInteger & 0xFF);
            return new IPAddress(ipBytes);
        }

        /// <summary>
        /// Convert IP to the compatible format for the new method of IP comparison.
        /// </summary>
        /// <param name="ipadd">IPAddress instance for address</param>
        /// <returns>The IP address in string format</returns>
        private static string ReverseIP(IPAddress ipadd)
        {
            byte[] byte_format_ip = ipadd.GetAddressBytes();
            Array.Reverse(byte_format_ip);
            return new IPAddress(byte_format_ip).ToString();
        }
        #endregion

    }
}
