/*
 * Adapts a direct data exchange (DX) link's target column to a domain grid cell. The PropertyValue
 * getter returns display text chosen by the property name. The setter and SetValueWithoutCommand
 * take a dropped, pasted or browsed value, resolve it to a CPU header module, and pick an
 * interface submodule that shares a subnet and a sync domain with the view context device. They
 * then create the link through a command run by a command processor that is loaded from the
 * working context and unloaded after use. ValidateValue records the browsed partner in
 * m_PartnerContextItem, which link creation uses as the view context when the new link is built on
 * the receiver side. The facade, type converter and editor factory are derived from m_Dx when it
 * is set, and from the view context item otherwise.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Welrator.HwConfiguration.IOData.DDE;
using Siemens.Welrator.HwConfiguration.Application.DDE;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.DomainGridControl;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Automation.DomainGridControl.BasicScenario;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Types;
using Siemens.Automation.Utilities.Diagnostics;
using Siemens.Automation.Basics;
using Siemens.Automation.Utilities.Triggering;
using Siemens.Automation.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.TypeEditors;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Dialogs;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.CommonServices.ClipboardService.Metafile;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Automation.Opns.ObjectModel.Domain;
using Siemens.Welrator.HwConfiguration.PNFunctions.PdInterface.Types;
using Siemens.Automation.Utilities.Text;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.IOComm
{
    /// <summary>
    /// Property adapter for DX target system inside the DDX dialog.
    /// </summary>
    internal class PnDxPropertyAdapterTarget : IPropertyAdapter, IServiceProvider, IPropertyValidateValue, IDisposable, IDDEPropertyAdapter
    {
        #region Member

        /// <summary>
        /// Selects which text the PropertyValue getter returns; it is cleared to null by Dispose.
        /// </summary>
        private string m_PropertyName;
        /// <summary>
        /// Owning grid adapter; it is refreshed with PropertyChangedReason.All after a target core
        /// object has been applied.
        /// </summary>
        private PropertyAdapterBase m_PropertyAdapter;
        /// <summary>
        /// DX link object. When it is null, the facade and owner come from m_ViewContextItem,
        /// ReadOnly is false and the partner column shows a select-device prompt.
        /// </summary>
        private IConfigBase m_Dx;
        /// <summary>
        /// Object the grid is shown for. It is cast to IConfigBase for the facade and owner, and
        /// supplies the ViewContext argument of sender-side links.
        /// </summary>
        private ILeanConfigObject m_ViewContextItem;
        /// <summary>
        /// Partner recorded by SetPossibleObjects during validation; it is used as the ViewContext
        /// argument when a link is created on the receiver side.
        /// </summary>
        private IConfigBase m_PartnerContextItem;
        /// <summary>
        /// Created lazily by the TypeConverter property, so it captures the facade that exists at
        /// first access.
        /// </summary>
        private PnDxTypeConverterTarget m_TypeConverter;
        private ITypeEditorFactory m_TypeEditorFactory;
        /// <summary>
        /// Shared by CreateCommandProcessor and the PropertyValue setter; the setter unloads it and
        /// resets it to null after each use.
        /// </summary>
        private ICommandProcessor m_CommandProcessor;
        private bool m_Disposed = false;

        #endregion

        #region Constructor - Destructor

        /// <summary>
        /// Handlers added here are not stored, so this adapter raises no change event; updates
        /// reach the grid through m_PropertyAdapter.Refresh.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="viewContextItem"></param>
        /// <param name="propertyAdapter"></param>
        public PnDxPropertyAdapterTarget(string propertyName, ILeanConfigObject viewContextItem,
                                         PropertyAdapterBase propertyAdapter)
        {
            // Each argument is required; a null throws ArgumentNullException before any state is
            // set. m_Dx is not assigned here, so it starts null.
            m_PropertyName = propertyName ?? throw new ArgumentNullException("propertyName");
            // This object is later cast to IConfigBase by HwcnBasicsFacade, PropertyOwner and
            // GetViewContextItem, so it must also implement that interface.
            m_ViewContextItem = viewContextItem ?? throw new ArgumentNullException("viewContextItem");
            m_PropertyAdapter = propertyAdapter ?? throw new ArgumentNullException("propertyAdapter");
        }

        /// <summary>
        /// Create command processor
        /// </summary>
        /// <returns>command processor</returns>
        private ICommandProcessor CreateCommandProcessor()
        {
            // The result is stored in m_CommandProcessor as well as returned. If no working
            // context is found, the field keeps whatever it held before.
            IWorkingContext workingContext = null;
            if (HwcnBasicsFacade != null)
                workingContext = ((IDlc)HwcnBasicsFacade).WorkingContext;

            if (workingContext != null)
                m_CommandProcessor = workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
            // Returns null when loading failed, or the processor held in the field, which can be
            // an earlier instance when no working context was available.
            if (m_CommandProcessor == null)
                return null;
            else
                return m_CommandProcessor;

        }


        #region Private Methods

        /// <summary>
        /// Get the HwcnBasicsFacade
        /// </summary>
        private IHwcnBasicsFacade HwcnBasicsFacade
        {
            get
            {
                // Resolved on every access rather than cached, so it follows m_Dx as soon as that
                // field is non-null.
                return m_Dx == null ? ((IConfigBase)m_ViewContextItem).HwcnBasicsFacade : m_Dx.HwcnBasicsFacade;
            }
        }

        /// <summary>
        /// Provides the <see cref="ITypeEditorFactory"/>.
        /// </summary>
        private ITypeEditorFactory TypeEditorFactory
        {
            get
            {
                // Loaded once by name through the DLC manager and then cached; if the load yields
                // null, the next access tries again.
                if (m_TypeEditorFactory == null)
                {
                    m_TypeEditorFactory = ((IDlc)HwcnBasicsFacade).WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Application.UserInterface.TypeEditors.TypeEditorFactory") as ITypeEditorFactory;
                }
                return m_TypeEditorFactory;
            }
        }


        /// <summary>
        /// Changes the target device of the DX link.
        /// </summary>
        /// <param name="newValue">Core object respesenting the device to be set as target of the DX link.</param>
        /// <param name="checkOnly">Specifies if the target should be only checked (don't set).</param>
        /// <returns>True in case changing the target is set successfully, False otherwise.</returns>
        private bool ChangeTarget(ICoreObject newValue, bool checkOnly)
        {
            // Both guards reject before the facade is used: a null object or one not of type
            // TargetData.FullName yields false.
            if (newValue == null)
                return false;
            if (!newValue.IsTypeOf(TargetData.FullName))
                return false;

            IConfigBase confObj = HwcnBasicsFacade.GetConfigObject(newValue);
            // Returns true only when a config object was found and checkOnly is false, after
            // writing it to m_Dx's core object; any call with checkOnly true yields false.
            if (confObj != null && !checkOnly)
            {
                ConfigUtilities.SetPropertyValue(m_Dx.CoreObject, this, confObj);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if the newValue fits to a DdeBrowsable
        /// </summary>
        /// <param name="newValue">new value</param>
        /// <returns>Always false</returns>
        private bool ChangeTarget(IBrowsable newValue)
        {
            if (newValue == null)
                return false;
            // The browsable must expose an IPropertyContainer through IServiceProvider; other
            // shapes return false at once. Every path here returns false, so the setter continues
            // to its command path for browsables.
            IServiceProvider sProv = newValue as IServiceProvider;
            if (sProv == null)
                return false;
            IPropertyContainer pc = sProv.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
            if (pc != null)
            {
                var o = pc["Name"];

                return false;
            }
            return false;
        }


        /// <summary>
        /// Converts the specified value using the TypeConverter.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private object ConvertValue(object value)
        {
            // A null input yields null, which makes SetValueWithoutCommand do nothing.
            if (value == null)
                return null;

            //Convert to same type
            var AttributeType = PropertyType;
            object convertedValue = null;
            // The value is passed through unchanged when its runtime type equals PropertyType or
            // IsSubclassOf reports it. Otherwise the converter and then string formatting are
            // tried.
            if ((AttributeType == value.GetType()) || value.GetType().IsSubclassOf(AttributeType))
                convertedValue = value;

            //Convert with TypeConverter if available
            else
            {
                TypeConverter converter = TypeConverter;
                if ((converter != null) && converter.CanConvertFrom(value.GetType()))
                {
                    convertedValue = converter.ConvertFrom(value);
                }
                // Reached when the converter is missing, cannot convert the type, or returns null.
                // The value then becomes text, which SetValueWithoutCommand uses only for its null
                // test and its equality test.
                if (convertedValue == null)
                {
                    convertedValue = TryFormatString(AttributeType, value);

                }
            }
            return convertedValue;
        }


        /// <summary>
        /// Formats a string with as InvariantCulture.
        /// If the value is not formattable, ToString is called.
        /// </summary>
        /// <param name="attributeType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private object TryFormatString(Type attributeType, object value)
        {
            object convertedValue;
            // For string targets, an IFormattable value is formatted with the invariant culture.
            // For example, the double 1.5 gives "1.5" even under a culture that writes "1,5".
            if ((attributeType == typeof(string) || attributeType.IsSubclassOf(typeof(string))))
            {
                IFormattable iFormattable = value as IFormattable;
                try
                {
                    if (iFormattable != null)
                    {
                        convertedValue = iFormattable.ToString(null, CultureInfo.InvariantCulture);
                    }
                    else convertedValue = value.ToString();
                }
                    catch (FormatException)
                {
                    throw;
                }
            }
            else
                convertedValue = value.ToString();

            return convertedValue;
        }



        #endregion

        #endregion

        #region IPropertyAdapter Members

        /// <summary>
        /// Type converter for DX target.
        /// </summary>
        public TypeConverter TypeConverter
        {
            get
            {
                // Created once per adapter and cleared by Dispose; a later access after Dispose
                // builds a new converter.
                if (m_TypeConverter == null)
                {
                    m_TypeConverter = new PnDxTypeConverterTarget(HwcnBasicsFacade);
                }
                return m_TypeConverter;
            }
        }


        /// <summary>
        /// Type editor for DX target.
        /// </summary>
        public object TypeEditor
        {
            get
            {
                // Use DDX-specific TypeEditor.
                if (TypeEditorFactory != null)
                {
                    // Builds a new editor instance on every read from a type name given as a
                    // string; returns null when the factory could not be loaded.
                    return TypeEditorFactory.CreateTypeEditor(new EditorAttribute("Siemens.Simatic.HwConfiguration.Application.UserInterface.TypeEditors.DDE.DDETypeEditorTarget", typeof(UITypeEditorBase)), 3);
                }
                return null;
            }
        }

        /// <summary>
        /// Determines the column text of second partner column.
        /// </summary>
        /// <returns>The name of second partner column.</returns>
        private string GetColumnPartner2Text()
        {
            // With no link object set, a localized select-device prompt is shown; otherwise the
            // fixed text "PLC" is shown.
            if (m_Dx == null)
            {
                return new MultiLanguageString("DX_SelectDevice", typeof(PnDxPropertyAdapterTarget)).ToString();
            }
            else
            {
                return "PLC";
            }
        }

        /// <summary>
        /// <see cref="IPropertyAdapter.PropertyValue"/>
        /// </summary>
        public object PropertyValue
        {
            get
            {
                // The text depends only on m_PropertyName. Names not listed, and a failed
                // diagnostic address lookup, fall through to string.Empty.
                switch (m_PropertyName)
                {
                    case "Name":
                        var code = new AttributeAccessCode();
                        // Reads the link's Name attribute and falls back to string.Empty when it
                        // is absent. This case requires m_Dx, which is cast to IConfigObject.
                        return ((IConfigObject)m_Dx).AcfManager.AttributeAccess.GetAnyAttribute<string>("Name", code, string.Empty);

                    case "DiagnosticAddress":
                        IPropertyContainer pcDiagnosticAddr, pcIsEndpoint;
                        bool isModule;
                        // Returns the first start address of the module's diagnostic address
                        // container. If the address objects cannot be found, the break leads to
                        // string.Empty.
                        if (AddressUtility.GetAddressObjectsOfModule(m_Dx.CoreObject, out pcDiagnosticAddr, out pcIsEndpoint, out isModule))
                        {
                            return pcDiagnosticAddr.GetStartAddress(0);
                        }
                        break;
                    case "Sender":
                        // Sender and Consumer return fixed text, not names read from the model.
                        return "ProviderName";

                    case "Consumer":
                        return "ConsumerName";

                    case "Device2Name":
                        return GetColumnPartner2Text();
                }
                return string.Empty;
            }
            set
            {
                // Each the JumpTo-Menu-Entry for the IO-Partner-Cell sets the DX-IO-Browsable as PropertyValue.
                // Ignore this.
                // PnDxIOBrowsable creates multiple partners and therefore can only be processed after NAV-OBJ is dropped.
                if (value == null || value is PnDxIOBrowsable)
                {
                    return;
                }

                IWorkingContext workingContext = null;
                ICoreObject coreObject = value as ICoreObject;
                IBrowsable browsable = value as IBrowsable;

                // Enter objects of ObjectType Target (e.g. device).
                if (ChangeTarget(coreObject, true))
                {
                    ChangeTarget(coreObject, false);
                    m_PropertyAdapter.Refresh(PropertyChangedReason.All, true);
                    return;
                }

                // Or enter IBrowsable.
                if (ChangeTarget(browsable))
                {
                    ChangeTarget(browsable);
                    m_PropertyAdapter.Refresh(PropertyChangedReason.All, true);
                    return;
                }

                //Create CommandProcessor to set Value
                if (m_CommandProcessor == null)
                {
                    m_CommandProcessor = CreateCommandProcessor();
                }

                if (HwcnBasicsFacade != null)
                    workingContext = ((IDlc)(HwcnBasicsFacade)).WorkingContext;

                if ((m_CommandProcessor != null) && (workingContext != null))
                {
                    ICommand command = m_CommandProcessor.CreateCommand("Hwcn.PN.DX.SetDXPropertyAdapterTargetValue");
                    // Clears arguments before use so that none remain from the command's creation.
                    // The command receives the processor, the raw value and this adapter.
                    command.Arguments.Clear();

                    //InArguments
                    command.Arguments["ICommandProcessor"] = m_CommandProcessor;
                    command.Arguments["NewValue"] = value;
                    command.Arguments["Adapter"] = this;

                    command.WorkingContext = workingContext; ;
                    m_CommandProcessor.Execute(command);
                }

                //unloading commandProcessor
                if ((m_CommandProcessor != null) && (workingContext != null))
                {
                    workingContext.DlcManager.Unload(m_CommandProcessor as IDlc);
                    m_CommandProcessor = null;
                }
            }
        }



        /// <summary>
        /// <see cref="IPropertyAdapter.ReadOnly"/>
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // The cell is editable only while no link object is set.
                if (m_Dx == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
                    
            }
        }

        /// <summary>
        /// Is property editable (or <see langword="true"/> for gridview)
        /// </summary>
        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the single core object contained in the dropped data object.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="workingContext"></param>
        /// <returns></returns>
        public ICoreObject GetDropObject(object value, IWorkingContext workingContext)
        {
            // Returns null when there is no working context, when the value is not an IDataObject,
            // or when the clipboard service or its formatter is unavailable.
            if (workingContext == null)
            {
                return null;
            }

            IDataObject dataObject = value as IDataObject;
            if (dataObject == null)
            {
                return null;
            }

            IClipboardService clipboardService = (IClipboardService)workingContext.DlcManager.Load(
                        "Siemens.Automation.CommonServices.ClipboardService.Clipboard");
            if (clipboardService != null)
            {
                IIndependentFormatter independantFormatter =
                    clipboardService.GetReadOnlyFormatter(
                        typeof(IIndependentFormatter), dataObject) as IIndependentFormatter;

                if (independantFormatter != null)
                {
                    ITargetClipboardObjectList clipboardObjectsTmp =
                        independantFormatter.GetClipboardObjects();

                    // An array is sized to the clipboard list. Entries whose RealObject is not an
                    // ICoreObject stay null.
                    ICoreObject[] clipboardObjects = Array.CreateInstance(typeof(ICoreObject), clipboardObjectsTmp.Count) as ICoreObject[];
                    for (int i = 0; i < clipboardObjectsTmp.Count;i++)
                    {
                        if (clipboardObjects != null)
                            clipboardObjects[i] = (clipboardObjectsTmp[i].RealObject) as ICoreObject;
                    }

                    // Exactly one object is accepted. Dropping two devices gives null, and a
                    // single entry can still be null if it was not a core object.
                    if (clipboardObjects != null && clipboardObjects.Length == 1)
                    {
                        return clipboardObjects[0];
                    }
                }
            }
                   
            return null;
        }


        #region Private methods

        /// <summary>
        /// Check if the coreObject is a DeviceItem. If yes, return
        /// the specific interface, else null.
        /// </summary>
        /// <param name="coreObject">The object to be checked.</param>
        /// <returns>Instance of the specific interface 
        ///  or null.</returns>
        public IDeviceItem GetDxDeviceItemObject(ICoreObject coreObject)
        {
            if (coreObject == null)
                return null;
            // Only core objects of the device item base data type are converted to the smart
            // IDeviceItem view; anything else yields null.
            if (coreObject.IsTypeOf("Siemens.Simatic.HwConfiguration.Model.DeviceItemBaseData"))
                return (IDeviceItem)HwcnBasicsFacade.GetSmartConfigObject(coreObject, typeof(IDeviceItem));
            return null;
        }

        /// <summary>
        /// Gets the header modul of drop object.
        /// </summary>
        /// <param name="dropObject">The drop object.</param>
        /// <returns>The header modul.</returns>
        public IDeviceItem GetHeaderModul(ICoreObject dropObject)
        {
            // Null-guarded wrapper; the header module is simply the drop object's own device item
            // view, with no walk up the hierarchy.
            if (dropObject == null)
                return null;
            return GetDxDeviceItemObject(dropObject);
        }

        /// <summary>
        /// Gets the header modul node.
        /// </summary>
        /// <param name="baseModul">The base moduel of device.</param>
        /// <param name="sender">The header modul of DDX sender.</param>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns>The header node.</returns>
        public IDeviceItem GetModuleNode(IDeviceItem baseModul, IDeviceItem sender, IDeviceItem interfaceSubmodule)
        {
            // A module whose first node is an interface node is returned as is, without the subnet
            // and sync checks applied to submodules below.
            if (baseModul == null)
                return null;
            if (baseModul.Nodes != null && baseModul.Nodes.Count > 0 && ((INode)baseModul.Nodes[0]).NodeType == Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess.NodeType.Interface)
                return baseModul;
            // Sub device items are scanned in order and the first match is returned; null means
            // none fits.
            foreach (IDeviceItem subModule in baseModul.SubDeviceItems)
            {
                if (subModule != null && subModule.Nodes != null && subModule.Nodes.Count != 0)
                {
                    // If <devicemodule> is <deviceitem> there might be a module with non-interface Node
                    // at index 0 (e.g. "Hardware.MPI" for E2 ET200-MP). Allow search to continue.
                    // Return, if we had that submodule not searching for Interface submodule or this is the
                    // searched submodul in checking consistency.
                    if (baseModul == interfaceSubmodule ||
                        !PnDxUtility.IsInterfaceSubmodule(subModule) ||
                        interfaceSubmodule == null ||
                        subModule == interfaceSubmodule)
                    {
                        INode node = (INode)subModule.Nodes[0];
                        // The first node must be an interface node attached to a subnet and must
                        // pass CheckSubnet against the sender. Here "sender" is whichever item the
                        // caller passes second.
                        if (node != null && node.Subnet != null && node.NodeType == Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess.NodeType.Interface && CheckSubnet(sender, subModule))
                        {
                            return subModule;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Check if receiver and sender have correct subnets
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="receiver">The receiver.</param>
        /// <returns>True, when receiver and sender have correct subnets</returns>
        private bool CheckSubnet(IDeviceItem sender, IDeviceItem receiver)
        {
            // Any null item, null node list or empty node list fails. Only each item's first node
            // is compared.
            if (receiver == null || sender == null)
                return false;
            if (receiver.Nodes == null || sender.Nodes == null)
                return false;
            if (receiver.Nodes.Count == 0 ||
               sender.Nodes.Count == 0)
                return false;
            // Both first nodes must report the same Subnet; a mismatch fails silently, while a
            // sync domain failure is logged.
            if (((INode)receiver.Nodes[0]).Subnet != ((INode)sender.Nodes[0]).Subnet)
                return false;
            if (!CheckSyncDomain(sender, receiver))
                return false;
            return true;
        }

        /// <summary>
        /// Checks whether the IO controllers of both interface modules have a sync role.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="receiver">The receiver.</param>
        /// <returns>Return whether both IO controllers have a sync role</returns>
        private bool CheckSyncDomain(IDeviceItem sender, IDeviceItem receiver)
        {
            if (receiver == null || sender == null)
                return false;
            // Both items need a DistributedIOConnector and a resolvable IO controller before sync
            // roles are read.
            if (receiver.DistributedIOConnector == null || sender.DistributedIOConnector == null)
                return false;

            IConfigBase ioControllerReceiver = PnDxUtility.GetIOController(receiver);
            IConfigBase ioControllerSender = PnDxUtility.GetIOController(sender);

            if (ioControllerReceiver == null || ioControllerSender == null)
                return false;

            PnIrtSyncRole roleReceiver =
                     PnAttributeUtility.GetAdjustedSyncRole((IConfigObject)ioControllerReceiver);
            PnIrtSyncRole roleSender =
                     PnAttributeUtility.GetAdjustedSyncRole((IConfigObject)ioControllerSender);
            // Fails when either controller's adjusted sync role is None, and reports this as a
            // status bar message.
            if (roleReceiver == PnIrtSyncRole.None || roleSender == PnIrtSyncRole.None)
            {
                LogMissingSyncDomain();
                return false;                
            }
           
            return true;
        }

        /// <summary>
        /// Logs the missing sync domain message under the IO table heading, with the same gating
        /// and title handling as ShowDDXConsistencyMessages.
        /// </summary>
        private void LogMissingSyncDomain()
        {
            // No message is shown while the EventLog flag is set in the engineering system state.
            if ((HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemStates.EventLog) == 0)
            {
                IFeedbackContext parentFeedback = HwcnBasicsFacade.FeedbackService.DefaultContext;
                if (parentFeedback != null)
                {
                    // The feedback title is swapped for the IO table heading only while logging,
                    // then restored so later messages keep the caller's title.
                    MultiLanguageString save_parentTitle = parentFeedback.TitleMultiLanguageString;

                    parentFeedback.TitleMultiLanguageString = new MultiLanguageString("Heading_MsgBoxInfoIOTable", typeof(PnDxPropertyAdapterTarget));

                    parentFeedback.Log("PnDxIoDataFeedback",
                        "CC_DDX_MSG_ERROR_MISSING_SYNCDOMAIN",
                        DisplayStrategy.SimpleStatusBar,
                        null);
                    parentFeedback.TitleMultiLanguageString = save_parentTitle;
                }
            }
        }

        /// <summary>
        /// Creates the DX link with DX related attributes.
        /// </summary>
        /// <param name="senderDeviceItem">The sender DeviceItem.</param>
        /// <param name="receiverDeviceItem">The receiver DeviceItem.</param>
        /// <param name="isSenderSide">Indicates whether the new DX instanse will be created
        /// on the sender side or on the receiver side</param>
        private bool CreateDirectDataExchange(IConfigBase senderDeviceItem, IDeviceItem receiverDeviceItem, bool isSenderSide)
        {
            // Returns false, and does nothing, when either item is null or no facade, working
            // context, processor or command can be obtained.
            if (senderDeviceItem == null || receiverDeviceItem == null)
                return false;

            // Get the command.
            if (HwcnBasicsFacade == null)
                return false;
            IWorkingContext workingContext = ((IDlc)HwcnBasicsFacade).WorkingContext;
            if (workingContext == null)
                return false;
            // Uses its own processor instance, separate from m_CommandProcessor. Every exit after
            // a successful load unloads it.
            ICommandProcessor commandProcessor = workingContext.DlcManager.Load(
                "Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
            if (commandProcessor == null)
                return false;
            ICommand command = commandProcessor.CreateCommand("Hwcn.CreateNewDirectDataExchange.NewObject");
            if (command == null)
            {
                workingContext.DlcManager.Unload(commandProcessor as IDlc);
                return false;
            }

            IDeviceItem senderModule = (IDeviceItem)HwcnBasicsFacade.GetSmartConfigObject(senderDeviceItem.CoreObject, typeof(IDeviceItem));
            // The consumer is resolved with no interface filter. Its first subnet-matching
            // interface submodule relative to the publisher module is taken, or the item itself
            // when its first node is an interface.
            IDeviceItem receiverModule = GetModuleNode(receiverDeviceItem, senderModule, null);
            // Check devices before create the command.
            if (!CheckDevices(senderModule, receiverModule))
            {
                workingContext.DlcManager.Unload(commandProcessor as IDlc);
                return false;
            }

            command.WorkingContext = workingContext;
            command.CommandTarget = new PnDxDomainManagementCommandTarget();

            command.Arguments.Clear();
            command.Arguments.Add("Publisher", senderModule);
            command.Arguments.Add("Consumer", receiverModule);
            // On the sender side the view context item is the context. Otherwise the partner
            // stored by ValidateValue is used, so validation of a PnDxIOBrowsable must come first.
            if (isSenderSide)
            {
                command.Arguments.Add("ViewContext", m_ViewContextItem.ConfigObject);
            }
            else
            {
                command.Arguments.Add("ViewContext", ((IConfigObject)m_PartnerContextItem).ConfigObject);
            }
            command.Arguments.Add("DeviceItemContext", receiverDeviceItem);

            // The created link is read from the "newObject" result argument; null counts as
            // failure.
            IDirectDataExchange newObject
                = (IDirectDataExchange)commandProcessor.Execute(command).Arguments["newObject"];
            if (newObject == null)
            {
                workingContext.DlcManager.Unload(commandProcessor as IDlc);
                return false;
            }
            // Since the command DX.NewObject already exist in HW Config,
            // we need to update some attributes of new created DX link.
            PnDxUtility.UpdateDirectDataExchange(newObject, m_ViewContextItem.ConfigObject, commandProcessor);
            workingContext.DlcManager.Unload(commandProcessor as IDlc);
            return true;
        }

        /// <summary>
        /// Check whether the source/target devices fulfill the requirements.
        /// </summary>
        /// <param name="sender">The sender module.</param>
        /// <param name="receiver">The receiver module.</param>
        /// <returns>True when all check passed; false otherwise.</returns>
        private bool CheckDevices(IConfigBase sender, IConfigBase receiver)
        {
            // Rejects missing modules, a module paired with itself, and pairs for which
            // PnDxUtility.IsSenderOfReceiver is true.
            if (sender == null || receiver == null)
                return false;
            if (sender.CoreObject == receiver.CoreObject)
                return false;
            if (PnDxUtility.IsSenderOfReceiver(sender, receiver))
                return false;

            return true;
        }

        /// <summary>
        /// Displays consitency messages.
        /// </summary>
        /// <param name="isAlreadyUsed">Indicates whether the dropobject already
        /// is used for the same link which was selected.</param>
        /// <param name="dropObjectDeviceItem">The drop object.</param>
        private void ShowDDXConsistencyMessages(bool isAlreadyUsed, IDeviceItem dropObjectDeviceItem)
        {
            // Shown only while the EventLog flag is clear; the title is swapped for the IO table
            // heading and restored afterwards.
            if ((HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemStates.EventLog) == 0)
            {
                IFeedbackContext parentFeedback =
                    HwcnBasicsFacade.FeedbackService.DefaultContext;
                if (parentFeedback != null)
                {
                    MultiLanguageString save_parentTitle = parentFeedback.TitleMultiLanguageString;

                    parentFeedback.TitleMultiLanguageString = new MultiLanguageString("Heading_MsgBoxInfoIOTable", typeof(PnDxPropertyAdapterTarget));
                    // Without an already-used link a generic not-supported message is logged; the
                    // already-used branch needs a non-null dropObjectDeviceItem.
                    if (!isAlreadyUsed)
                    {
                        parentFeedback.Log("PnDxIoDataFeedback",
                         "CC_DDX_MSG_ERROR_NOTSUPPORTED",
                         DisplayStrategy.SimpleStatusBar,
                         null);
                    }
                    else
                    {
                        // The device name is wrapped as the single message parameter; formatting
                        // with "{0}" turns a null name into an empty string.
                        var nameToDisplay = new object[]
                            {
                                string.Format("{0}", PnDxUtility.GetName(dropObjectDeviceItem.CoreObject))
                            };
                        parentFeedback.Log("PnDxIoDataFeedback",
                            "CC_DDX_MSG_ERROR_ALREADY_USED",
                            DisplayStrategy.SimpleStatusBar,
                            new MessageCellParameters(null, nameToDisplay));
                    }

                    parentFeedback.TitleMultiLanguageString = save_parentTitle;
                }
            }
        }


        #endregion

        /// <summary>
        /// <see cref="IPropertyAdapter.SetValueWithoutCommand"/>
        /// </summary>
        /// <param name="value"></param>
        public void SetValueWithoutCommand(object value)
        {
            // The dropped value is resolved in order: an IConfigBase's own core object, then the
            // clipboard content, then an IDDEBrowsable's PartnerInterface.
            IDDEBrowsable ddeBrowsable = value as IDDEBrowsable;
            object newValue = ConvertValue(value);
            IDeviceItem sender = null;
            IDeviceItem receiver = null;
            IConfigBase viewContext = null;
            if (newValue != null)
            {
                // Compares text with the getter. For example, when the property name is "Sender",
                // a value whose text is "ProviderName" is treated as no change.
                if (PropertyValue.ToString() == newValue.ToString())
                    return; // no change
                bool addResult = false;
                IWorkingContext workingContext = null;
                ICoreObject drop = null;

                if (HwcnBasicsFacade != null)
                    workingContext = ((IDlc)HwcnBasicsFacade).WorkingContext;

                IConfigBase cb = value as IConfigBase;
                if (cb != null)
                    drop = ((IConfigObject)cb).ConfigObject.CoreObject;

                if ((workingContext != null) && (drop == null))
                {
                    drop = GetDropObject(value, workingContext);
                }


                if ((drop == null) && (ddeBrowsable != null))
                    drop = ddeBrowsable.PartnerInterface;

                // The originally dropped object is kept so the receiver header can come from it,
                // while the sender header comes from the CPU found below.
                ICoreObject otherModuleCoreObject = drop;
                
                // If only an other station is selected drop on the CPU.
                if (!PnDxUtility.IsCpu(drop))
                {
                    drop = PnDxUtility.GetCpu(drop);
                }

                // Gets the header modul of dropped object.
                if (drop != null)
                {
                    sender      = GetHeaderModul(drop);
                    receiver    = GetHeaderModul(otherModuleCoreObject);
                }

                // Create command here.
                IDeviceItem viewContextDeviceItem = null;
                IDeviceItem senderInterfaceSubmodul = null;

                if (sender != null)
                {
                    viewContext = m_ViewContextItem.ConfigObject;
                    if (viewContext != null)
                    {
                        // The view context is lifted to its device item header when one exists.
                        // Dropping that same device onto itself (Id equal to the sender's
                        // UniqueId) returns without any message.
                        IConfigBase viewParentDeviceItem = GetHeaderModul(viewContext.CoreObject);
                        if (viewParentDeviceItem != null)
                            viewContext = viewParentDeviceItem;
                        if (viewContext.CoreObject.Id.ToString().Equals(sender.UniqueId))
                            return;
                    }

                    viewContextDeviceItem = (IDeviceItem)HwcnBasicsFacade.GetSmartConfigObject(viewContext.CoreObject, typeof(IDeviceItem));
                    // Searches the dropped CPU's header for an interface submodule that shares a
                    // subnet and a sync domain with the view context device. When the dropped
                    // object is itself an interface submodule, the search is limited to it.
                    senderInterfaceSubmodul = GetModuleNode(sender, viewContextDeviceItem, receiver);
                    if (ddeBrowsable != null)
                    {
                        // A Device partner type, or no browsable at all, makes the view context
                        // the publisher. Any other partner type swaps the roles and uses the
                        // stored partner as the view context.
                        if (PartnerTypes.Device == ddeBrowsable.PartnerType)
                        {
                            addResult = CreateDirectDataExchange(viewContextDeviceItem, senderInterfaceSubmodul, true);
                        }
                        else
                        {
                            addResult = CreateDirectDataExchange(senderInterfaceSubmodul, viewContextDeviceItem, false);
                        }
                    }
                    else
                    {
                        addResult = CreateDirectDataExchange(viewContextDeviceItem, senderInterfaceSubmodul, true);
                    }           
                }

                if (!addResult)
                {
                    if (HwcnBasicsFacade != null)
                    {
                        bool isLinkAlreadyUsed = false;
                        // The already-used message is chosen only when all four items are known
                        // and the pair already exists. Otherwise, including when sender is null,
                        // the not-supported message is shown.
                        if (viewContext != null &&
                            sender != null &&
                            viewContextDeviceItem != null &&
                            senderInterfaceSubmodul != null)
                        {
                            isLinkAlreadyUsed =
                                PnDxUtility.IsSenderOfReceiver(viewContextDeviceItem,
                                senderInterfaceSubmodul);
                        }
                        ShowDDXConsistencyMessages(isLinkAlreadyUsed, sender);
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// <see cref="IPropertyAdapter.Enable"/>
        /// </summary>
        public bool Enable
        {
            get
            {
                return true;
            }
        }


        /// <summary>
        /// Returns target property name
        /// </summary>
        public string PropertyName
        {
            get { return m_PropertyName; }
        }



        /// <summary>
        /// Property owner object
        /// </summary>
        public object PropertyOwner
        {
            get
            {
                // Returns the link object when set; otherwise the config object found for the view
                // context item's core object.
                return m_Dx == null ? HwcnBasicsFacade.GetConfigObject(((IConfigBase)m_ViewContextItem).CoreObject) : (IConfigBase)m_Dx;
            }
        }


        /// <summary>
        /// PropertyType
        /// </summary>
        public Type PropertyType
        {
            // ConvertValue compares incoming values against this type before trying the converter.
            get { return typeof(ICoreObject); }
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Standard dispose pattern: it runs the managed cleanup and suppresses finalization.
            Dispose(true);
            GC.SuppressFinalize(this);

        }


        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">disposing</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the managed path does work, and m_Disposed makes repeated calls harmless.
            // m_ViewContextItem, m_PartnerContextItem and m_CommandProcessor are not cleared.
            if (!disposing)
                return;
            
            if (m_Disposed == true) 
                return;
            m_PropertyAdapter = null;
            m_Dx = null;
            m_PropertyName = null;
            m_TypeConverter = null;
            m_TypeEditorFactory = null;
            m_Disposed = true;
        }


        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Returns this adapter for IPropertyContainer and IPropertyValidateValue requests and null
        /// for any other service type.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyContainer))
            {
                return this;

            }
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return null;
        }


        /// <summary>
        /// Validate the inputs in the cells before enter the cells.
        /// </summary>
        /// <param name="inputValue">The to be validate object.</param>
        /// <param name="typeContext">Unused parameter.</param>
        /// <param name="cultureInfo">Unused parameter.</param>
        /// <param name="errorInfo">Unused parameter.</param>
        /// <returns>True if inputValue validate successful, otherwise False.</returns>
        public bool ValidateValue(object inputValue,
                                  ITypeDescriptorContext typeContext,
                                  CultureInfo cultureInfo,
                                  IErrorInfo errorInfo)
        {
            // A core object is accepted or rejected by the check-only ChangeTarget call.
            ICoreObject drop = inputValue as ICoreObject;

            if (drop != null)
            {
                return ChangeTarget(drop, true);
            }

            PnDxIOBrowsable ioBrowsable = inputValue as PnDxIOBrowsable;
            if (ioBrowsable != null)
            {
                // An IO browsable is accepted and its browse object is kept for receiver-side link
                // creation; any other input is accepted unchanged.
                SetPossibleObjects(ioBrowsable);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Set possible ObjectFrame object for Drag&amp;Drop
        /// </summary>
        /// <param name="ioBrowsable"></param>
        private void SetPossibleObjects(PnDxIOBrowsable ioBrowsable)
        {
            // A null browsable or browse object leaves the previously stored partner in place.
            if ((ioBrowsable != null) && (ioBrowsable.BrowseObject != null))
            {
                m_PartnerContextItem = ioBrowsable.BrowseObject;
            }
        }

        /// <summary>
        /// Returns the current partner
        /// </summary>
        public IConfigBase GetSelectedPartner
        {
            get
            {
                // Null until ValidateValue has recorded a PnDxIOBrowsable with a browse object.
                return m_PartnerContextItem;
            }
        }

        /// <summary>
        /// Exposes the view context item cast to IConfigBase; the cast throws if the object does
        /// not implement that interface.
        /// </summary>
        public IConfigBase GetViewContextItem
        {
            get
            {
                return (IConfigBase)m_ViewContextItem;
            }
        }

        #endregion
    }
}
