using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.IntItf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.UI;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.MRPInterconnection.UI;
using Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.UI;
using Siemens.Automation.Features;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNIO
{
    /// <summary>Port ACF for PN IO basic ports.</summary>
    [HwcnInfo("This is the ACF that has to be loaded by all the profinet IO basic ports." +
        "It is responsible for creating the SDB blocks for the given port as well as for the " +
        "following consistencycheck: checks if partner ports are in the same subnet as the local port.",
        "Siemens AG", "I IA AS RD DH N")]
    [HwcnAction(HwcnActionType.EditPrepare, "PropertyPage EmbeddedPropertyPage", new int[] { 1000 }, "Registers the editprepare step for creating and displaying the port interconnection and port option dialogs for the profinet IO basic port")]
    [HwcnNavigation("Utility.GetSubnetFromNodeCarrier", HwcnNavigationType.Implicit, "Get subnet of node")]
    [Acf("AcfPnIOPort", 10, 5, 0, 0)]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Allow Pn")]
    public class AcfPnIOPort : AcfPnBasicPort
    {
        /// <summary>
        /// Constructor for the port acf for PN IO basic ports
        /// </summary>
        /// <param name="acfInfo">interfaces of the ACF.</param>
        public AcfPnIOPort(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// Returns the port options section that should be used for the PN-IO Port.
        /// </summary>
        protected override string PortOptionsSection
        {
            get
            {
                return "sec_PortOptionsHeader";
            }
        }

        /// <summary>
        /// Returns the port interconnection section that should be used for the PN-IO Port.
        /// </summary>
        /// <param name="port">A calling port.</param>
        /// <returns>Ports interconnection section for the PN IO port.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="port"/> is <see langword="null"/>.</exception>
        protected override string PortInterconnectionSection(IConfigBase port)
        {
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }

            // A missing PnIsMultipleConnectionEnabled attribute reads as false, so a port without
            // it always gets the plain interconnection section. The tool changer section is used
            // only when the flag is explicitly true.
            if (!port.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled", new AttributeAccessCode(),
                                                            false))
            {
                return "sec_PortInterconnectionHeader";
            }

            return "sec_ToolChangerHeader";
        }

        /// <summary>
        /// Handles the step action
        /// </summary>
        /// <param name="sequenceNumber">The sequence number.</param>
        /// <param name="data">The method data.</param>
        protected override void OnEditPrepare(int sequenceNumber, IActionData data)
        {
            if (data == null)
            {
                return;
            }

            IEditActionData editDataItem = data as IEditActionData;
            if (editDataItem == null)
            {
                return;
            }

            // handling for new topological table
            if (FillPropertiesForTopologicalTable(editDataItem))
            {
                return;
            }

            // handling for classical slidein property page
            if ((editDataItem.EditMode == "PropertyPage") ||
                (editDataItem.EditMode == "EmbeddedPropertyPage"))
            {
                IServiceProvider servProv =
                    (IServiceProvider)editDataItem.CustomArguments["WorkingContextProvider"];

                IList<string> commands = new List<string>();
                commands.Add("PNPortInterconnectionMenu");

                string partnerName = PortUtility.GetACCName(data.CurrentObject);
                // A missing or non-bool ReadOnly argument yields false, so the interconnection
                // page is editable by default.
                PnBasicPortInterconnectionPVC pnIoPortInterconnectionPVC = new PnIOPortInterconnectionPVC(servProv, data.CurrentObject, partnerName, commands)
                    {
                        IsReadOnly = (editDataItem.CustomArguments["ReadOnly"] as bool?).GetValueOrDefault()
                    };

                IList<string> portOptionsCommands = new List<string>();
                portOptionsCommands.Add("PNPortOptionsMenu");

                PnIOPortOptionsPVC pnIOPortOptionsPVC = new PnIOPortOptionsPVC(servProv, data.CurrentObject, partnerName, portOptionsCommands);

                pnIoPortInterconnectionPVC.Initialize(editDataItem);
                pnIOPortOptionsPVC.Initialize(editDataItem);

                // The media redundancy interconnection page is created only while this feature
                // flag is enabled. All other pages are created regardless of it.
                if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-EnableMrpInterconnection"))
                {
                    IList<string> mrpIntercommands = new List<string>();
                    mrpIntercommands.Add("ParameterMediaRedundancyInterconnectionMenu");

                    PnMrpInterconnectionPVC mrpInterconnectionPVC = new PnMrpInterconnectionPVC(servProv, data.CurrentObject, partnerName, mrpIntercommands);
                    mrpInterconnectionPVC.Initialize(editDataItem);
                }
            }
        }

        /// <summary>
        /// The port's cells of the topological table: for an edit of the properties of a table, the port's property
        /// adapters (as its Openness factory names them) are added to the port's own item; true where the edit was
        /// one, so no property pages are built for it.
        /// </summary>
        protected bool FillPropertiesForTopologicalTable(IEditActionData editData)
        {
            if (editData == null || editData.EditMode != "PropertiesForTable")
            {
                return false;
            }
            if (editData.GetItems(ConfigObject, ActionObjectRoles.Self).FirstOrDefault() is IActionDataEditItem itemEdit)
            {
                PortEomPropertyAdapterFactory factory = new PortEomPropertyAdapterFactory(ConfigObject);
                foreach (string adapterName in factory.GetAllPropertyAdapterNames())
                {
                    Siemens.Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter = factory.GetPropertyAdapter(adapterName);
                    if (propertyAdapter != null)
                    {
                        itemEdit.TryAddPropertyAdapter(propertyAdapter);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// This method contains functionality that guarantees that the data is consistent but must be done at classical matchcode/drag and drop
        /// Here is something done that is necessary but happens after the execution of all UploadImportLogicActionSteps
        /// </summary>
        /// <param name="configObject">The object that is currently in the validator.</param>
        public override void FurtherNecessaryFinalizations(IConfigBase configObject)
        {
            if (configObject == null)
            {
                throw new ArgumentNullException("configObject");
            }

            // The base finalizations run first, and the line length is derived afterwards.
            base.FurtherNecessaryFinalizations(configObject);

            SetPnIrtLineLengthAttribute(configObject);
        }

        /// <summary>
        /// Copies the signal delay time of the port to the line length attribute if the interface is not asom based.
        /// </summary>
        /// <param name="configObject">The port object.</param>
        private void SetPnIrtLineLengthAttribute(IConfigBase configObject)
        {
            // If no interface is found, the line length attribute is left unchanged.
            ICoreObject interfaceToEditObject = NavigationUtilities.GetInterfaceOfPort(configObject.CoreObject);

            // Only if not asom based: The PnIrtSignalDelayTime is stored in MDD only and copied to the PnIrtLineLength
            // if the LengthOfWire and PropagationDelay are not available
            if ((interfaceToEditObject != null) && !GeneralUtilities.IsContainerAsomBased(interfaceToEditObject))
            {
                uint delay = configObject.AttributeAccess.GetAnyAttribute<uint>("PnIrtSignalDelayTime",
                                                                                new AttributeAccessCode(), 0);

                // The delay counts as valid only if the MDD yields a composite string for it. For
                // example, a delay with no MDD entry writes PnIrtLineLength = 0 instead of the raw
                // value.
                if (String.IsNullOrEmpty(PnAttributeUtility.GetCompositeAttributeStringFromMDD(configObject,
                                                                                               "PnIrtLineLength", delay)))
                {
                    // delay, read from PD, is not valid
                    delay = 0;
                }

                // For a non-asom interface PnIrtLineLength is always overwritten, even with 0 when
                // the delay is absent or invalid.
                configObject.AttributeAccess.SetAnyAttribute<uint>("PnIrtLineLength", delay);
            }
        }

        /// <summary>
        /// Gets the object on which the desired attribute should be set or exported. If the attribute is not representable then return null.
        /// </summary>
        /// <param name="configObject">Config object</param>
        /// <param name="attributeName">The name of the attribute to get the object for</param>
        /// <returns>PnIrtSignalDelayTime and PnIrtLineDelaySelection are defined at port. Otherwise the attribute is not implemented.</returns>
        public override IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName)
        {
            // The base class decides first. This class answers only for attributes the base does
            // not place.
            IConfigBase result = base.GetObjectToSetUploadImportAttribute(configObject, attributeName) as IConfigBase;
            if (result != null)
            {
                return (IConfigObject)result;
            }

            // These two attributes live on the port itself. Any other unplaced name returns null,
            // which means it is not representable.
            if ((attributeName == "PnIrtSignalDelayTime") || (attributeName == "PnIrtLineDelaySelection"))
            {
                return (IConfigObject)configObject;
            }

            return null;
        }

        /// <summary>
        /// Will execute additional create steps.
        /// </summary>
        /// <param name="stepNo">Current no of steps.</param>
        /// <param name="data">Action data object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="data"/> is <see langword="null"/>.</exception>
        protected override void OnCreateFinalize(int stepNo, IActionData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            // The base create steps run before the programmable peer attribute is added to the new
            // port.
            base.OnCreateFinalize(stepNo, data);

            // This is added unconditionally on create. On the exchange path, the same attribute is
            // added only under interface and mode conditions.
            data.CurrentObject.AttributeAccess.AddAnyAttribute<bool>("PnIoProgrammablePeer", null, false, false, true);
        }

        /// <summary>
        /// Calls the consistency check methods on the given ports
        /// </summary>
        /// <param name="checkData">check data</param>
        /// <param name="port">The port object</param>
        /// <exception cref="ArgumentNullException"><paramref name="checkData"/> is <see langword="null"/> or
        ///                                         <paramref name="port"/> is <see langword="null"/></exception>
        protected override void CallConsMethods(ICheckConsistencyMethodData checkData, ITypedModelObjectPNPort port)
        {
            if (checkData == null)
            {
                throw new ArgumentNullException("checkData");
            }
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }

            // The base port checks run before the programmable peer check.
            base.CallConsMethods(checkData, port);

            // Consistency Check for interface submodules
            ConsistencyCheck_Port_ProgrammablePeer(checkData, checkData.ConfigObject);
        }

        /// <summary>
        /// Selector for exchange functions
        /// Use ActionExchange to evaluate items which were copied/imported
        /// </summary>
        /// <param name="mgr">Replaces own manager</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // A null manager skips both the base initialization and the exchange subscription.
            if (mgr == null)
            {
                return;
            }

            base.InitAcf(mgr);

            IBaseActions actions = mgr.ConfigObject.BaseActions;
            if (actions != null)
            {
                // Copied or imported ports are handled through this exchange handler.
                actions.ExchangeInit += OnPnIOExchangeInit;
            }
        }

        /// <summary>
        /// Subscriber for exchange process
        /// </summary>
        /// <param name="sender">Event sender: IConfigBase</param>
        /// <param name="eventArgs">Exchange EventArgs containing the ActionData isntance</param>
        /// <exception cref="ArgumentNullException"><paramref name="eventArgs"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="eventArgs"/> is not of type <see cref="IExchangeActionData"/>.</exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Event Handler")]
        private void OnPnIOExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException("eventArgs");
            }

            // Only exchange action data is accepted. Anything else throws instead of being
            // ignored.
            IExchangeActionData exchange = eventArgs.ActionData as IExchangeActionData;
            if (exchange == null)
            {
                throw new ArgumentException("Event arguments are not of type IExchangeActionData", "eventArgs");
            }

            // add the programmable peer attribute on the current port
            IConfigObject absPort = exchange.CurrentObject;
            ActionObjectRoles role = exchange.GetRoles(absPort.ConfigObject);
            // In check-only mode no attribute is added and no create step is registered. The copy
            // from the source port further down still runs in that mode.
            if (!eventArgs.ActionManager.IsCheckOnly)
            {
                // The role must be exactly Target, or it must include the TargetRoot flag. A
                // combined role holding Target without TargetRoot does not qualify here.
                if (role.Equals(ActionObjectRoles.Target) ||
                    ((role & ActionObjectRoles.TargetRoot) == ActionObjectRoles.TargetRoot))
                {
                    // Ports whose operational mode includes Slave never get the attribute on this
                    // path.
                    if ((absPort.ConfigObject.OperationalMode & OperationalModes.Slave) == 0)
                    {
                        // Only ports under a machine-tailoring IO controller start object or a
                        // PROFINET device interface submodule receive the programmable peer
                        // attribute.
                        if (MachineTailorUtility.IsMachineTailoringSupportedIoControllerInterfaceStartObject(absPort.LinkAccess.ParentObject)
                            || Utility.IsProfinetDeviceInterfaceSubmodule(absPort.LinkAccess.ParentObject.CoreObject))
                        {
                            this.AddPnIoProgrammablePeerAttribute(absPort);
                        }
                    }
                }
            }

            // copy the programmable peer attribute from the source port to the target port
            if ((exchange.GetRoles(exchange.CurrentObject) & ActionObjectRoles.Target) != 0 ||
                (exchange.GetRoles(exchange.CurrentObject) & ActionObjectRoles.TargetRoot) != 0)
            {
                IActionDataExchangeItem partnerItem = (IActionDataExchangeItem)exchange.GetFirstItem(exchange.CurrentObject, ActionObjectRoles.Target);
                if (partnerItem != null)
                {
                    AttributeAccessCode code = new AttributeAccessCode();
                    // The variable holds the source port's PnIoProgrammablePeer value. code.IsOkay
                    // is true only if the source actually has the attribute, so a source without
                    // it leaves the target untouched.
                    bool isContainer = partnerItem.Source.AttributeAccess.GetAnyAttribute<bool>("PnIoProgrammablePeer", code, false);
                    if (code.IsOkay)
                    {
                        // This makes sure the attribute exists on the target before the copied
                        // value is written to it.
                        this.AddPnIoProgrammablePeerAttribute(partnerItem.Target.ConfigObject);
                        partnerItem.Target.AttributeAccess.SetAnyAttribute<bool>("PnIoProgrammablePeer", isContainer);
                    }
                }
            }

            // register the exchange create step
            if ((role & ActionObjectRoles.TargetRoot) == ActionObjectRoles.TargetRoot &&
               !eventArgs.ActionManager.IsCheckOnly)                           // is not checkonly!
            {
                // Step 8005 is registered only for the target root and never in check-only mode.
                // PnIoExchangeCreate relies on this and casts its data to IExchangeActionData.
                eventArgs.ActionManager.RegisterForStep(8005, new ActionStepCallback(this.PnIoExchangeCreate));
            }
        }

        /// <summary>
        /// Adds the programmable peer attribute to the exchanged port if its interface submodule supports it.
        /// </summary>
        /// <param name="stepNo">Current no of steps.</param>
        /// <param name="data">Action data object.</param>
        private void PnIoExchangeCreate(int stepNo, IActionData data)
        {
            // The hard cast assumes the callback was registered from OnPnIOExchangeInit. Any other
            // action data would throw here.
            IActionDataCreateItem createItem = ((IExchangeActionData)data).GetFirstItem(data.CurrentObject, ActionObjectRoles.TargetRoot) as IActionDataCreateItem;

            if (createItem == null)
            {
                return;
            }

            // From this point the create item's own action data is used, not the data passed to
            // the step.
            IExchangeActionData exchange = (IExchangeActionData)createItem.ActionData;
            if (exchange.CurrentObject == null)
            {
                return;
            }

            if ((exchange.GetRoles(exchange.CurrentObject) & ActionObjectRoles.TargetRoot) != 0)
            {
                // The Container link gives the interface submodule. If there is none, the port
                // gets no attribute.
                IConfigBase ifSubModule = exchange.CurrentObject.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Container);
                if (ifSubModule == null)
                {
                    return;
                }

                if (MachineTailorUtility.IsMachineTailoringSupportedIoControllerInterfaceStartObject(ifSubModule) ||
                    Utility.IsProfinetDeviceInterfaceSubmodule(ifSubModule.CoreObject))
                {
                    this.AddPnIoProgrammablePeerAttribute(exchange.CurrentObject);
                }
            }
        }

        // This is idempotent. The attribute is added only when reading it fails, so a port that
        // already has it keeps its current value.
        private void AddPnIoProgrammablePeerAttribute(IConfigObject portObject)
        {
            AttributeAccessCode code = new AttributeAccessCode();
            // This read only checks whether the attribute exists. The returned value is discarded,
            // and only the access code matters.
            portObject.AttributeAccess.GetAnyAttribute<bool>("PnIoProgrammablePeer", code, false);
            if (!code.IsOkay)
            {
                portObject.AttributeAccess.AddAnyAttribute<bool>("PnIoProgrammablePeer", null, false, false, true);
            }
        }

        /// <summary>
        /// Checks the consistency of the port
        /// </summary>
        /// <param name="checkData">check data</param>
        /// <param name="port">current port</param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Subnet", Justification = "This is the same naming as used in the topological editor")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "cons", Justification = "consistency check")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Callback")]
        private static void ConsistencyCheck_Port_ProgrammablePeer(ICheckConsistencyMethodData checkData, IConfigBase port)
        {
            // Check ProgrammablePeer-Attribute
            ProgrammablePeerConsistencyChecker.CheckPDEVConsistency(port, checkData, "PnFunctionsInterfaceSubmodulesFeedback");
        }
    }
}
