/*
 * Drives a property-view page for a configuration object. It picks a dialog layout from the
 * object's links and attributes, builds property adapters for a grid, two labels and three
 * checkboxes, and binds two checkboxes to the boolean attributes "PullPlugAlarm" and
 * "RunOnConfigFault". The constructor takes the configuration object from the acf wrapper and
 * subscribes to the manager's undo-end and link-deleted events, and Dispose removes those
 * subscriptions. The label and checkbox adapters are created on the first page request for the
 * controller's anchor and kept in fields, so later requests, undo refreshes and the checkbox
 * callbacks share the same instances. Turning the replace checkbox on forces the startup checkbox
 * to true and disables it.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules
{
    #region Using-Directives

    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules.GridSupport.Grid.GridSupports;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
    using Siemens.Automation.Basics;

    #endregion Using-Directives

    /// <summary>
    /// Controls ET200M Replace Modules Dialog view
    /// </summary>
    class ET200MReplaceModulesDialogController : PropertyViewControllerBase, IDisposable
    {
        private const string c_AnchorId = "ET200MReplaceModulesMenu";
        /// <summary>
        /// Its links choose the dialog layout and its attributes back the checkboxes. It is set in
        /// the constructor and cleared in Dispose.
        /// </summary>
        private IConfigBase m_ConfigObject;

        /// <summary>
        /// Checkbox replace dialog is checked.
        /// </summary>
        private bool m_FlagReplace = false;

        /// <summary>
        /// Checkbox startup dialog is checked.
        /// </summary>
        private bool m_FlagStartup = false;

        /// <summary>
        /// Key under which GetClientCallbacks registers this controller as the grid's callback
        /// object.
        /// </summary>
        private const string ET200MReplaceModuleGrid = "ET200MReplaceModuleGrid";
        private const string OrderNumberLabel = "LabelOrderNumber";
        private const string RequiredBusModulesLabel = "LabelRequiredBusModules";

        /// <summary>
        /// These adapters stay null until the first CreatePropertyAdapters call, which creates them
        /// once for reuse. That is why Events_UndoEnd goes through the null-tolerant
        /// RefreshAdapter.
        /// </summary>
        private ThinPropertyAdapter m_PropertyAdapterOrderNumberLabel;
        private ThinPropertyAdapter m_PropertyAdapterRequiredBusModulesLabel;
        private ThinPropertyAdapter m_PropertyAdapterStartUpCheckbox;
        private ThinPropertyAdapter m_PropertyAdapterReplaceCheckbox;
        private ThinPropertyAdapter m_PropertyAdapterReplaceCheckboxDisabled;

        /// <summary>
        /// Update the value of CheckBox_ReplaceModules dialog
        /// </summary>
        private bool ReplaceModulesCheckBox
        {
            get
            {
                return m_FlagReplace;
            }
            set
            {
                m_FlagReplace = value;
                // Every assignment through this property is written straight to the configuration
                // object, so after a UI change the field and the attribute agree.
                m_ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PullPlugAlarm", m_FlagReplace);
            }
        }

        /// <summary>
        /// Update the value of CheckBox_Startup dialog
        /// </summary>
        private bool StartUpCheckBox
        {
            get
            {
                return m_FlagStartup;
            }
            set
            {
                m_FlagStartup = value;
                // Same pattern as ReplaceModulesCheckBox: each assignment also persists the value
                // to the attribute.
                m_ConfigObject.AttributeAccess.SetAnyAttribute<bool>("RunOnConfigFault", m_FlagStartup);
            }
        }

        private static string PvcSectionName
        {
            get
            {
                // Resolves to the static field at the end of the class. Static initializers run
                // before first use, so its place in the file does not matter.
                return s_TreeMenuResourceSectionId;
            }
        }

        private string AnchorId
        {
            get
            {
                return c_AnchorId;
            }
        }

        #region C'tor and D'tor

        /// <summary>
        /// Controller constructor. Common for acf and module.
        /// </summary>
        /// <param name="acf"></param>
        /// <param name="dialogId"></param>
        public ET200MReplaceModulesDialogController(AcfET200MReplaceModules acf, string dialogId)
            : base(acf.ConfigObject, string.Empty, dialogId)
        {
            m_ConfigObject = acf.ConfigObject;

            // The dialog id passed to the base is only a starting value. SetDialogId may replace
            // it here, and it is recomputed on every page request.
            SetDialogId();

            // Add anchor id who has this view
            TreeAnchors = new List<string> { AnchorId };
            // register event handling for undo update and disconnect of dp and head module
            m_ConfigObject.AcfManager.Events.UndoEnd += Events_UndoEnd;
            // Both handlers stay attached until Dispose. Without removing them, the manager's
            // events would keep this controller reachable and keep calling it.
            m_ConfigObject.AcfManager.Events.LinkDeleted += Events_LinkDeleted;
        }

        private void Events_LinkDeleted (object sender, ConfigObjectEventArgs e)
        {
            // Deletions raised during undo are ignored, and the null-conditional makes an object
            // without a subtype count as not bus-related. Only the attribute is cleared here;
            // m_FlagReplace catches up the next time ReplaceValueGet reads the attribute.
            if (e.CreatedDuringUndo == false && Subtype.Get(((LinkDeletedEventArgs)e).RemovedObject)?.BusSystem == true)
            {
                // reset the replace modules flag
                m_ConfigObject.AttributeAccess.SetAnyAttribute<bool>("PullPlugAlarm", false);
            }
        }
        private void RefreshAdapter(ThinPropertyAdapter propAdapter)
        {
            // Adapters do not exist before the first page request, so missing ones are skipped.
            if (propAdapter == null)
            {
                return;
            }
            // Issues the same re-examine-domain refresh once with each value of the boolean
            // argument.
            propAdapter.Refresh(PropertyChangedReason.NeedToReExamineDomain, true);
            propAdapter.Refresh(PropertyChangedReason.NeedToReExamineDomain, false);
        }
        private void Events_UndoEnd(object sender, ConfigObjectEventArgs e)
        {
            // Refresh order number on undo.
            RefreshAdapter(m_PropertyAdapterOrderNumberLabel);
            RefreshAdapter(m_PropertyAdapterRequiredBusModulesLabel);
            RefreshAdapter(m_PropertyAdapterStartUpCheckbox);
            // The disabled replace checkbox is not refreshed here; it has no get handler reading
            // an attribute.
            RefreshAdapter(m_PropertyAdapterReplaceCheckbox);
        }

        protected override IDictionary<string, object> GetClientCallbacks()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // Maps the grid name to this controller and a type-name string to a grid view
            // description, which is newly created on each call.
            dictionary.Add(ET200MReplaceModuleGrid, this);
            dictionary.Add ("Siemens.Simatic.HwConfiguration.XddBusinessLogic.Acf.ET200MReplaceModules.GridSupport.Grid.GridSupports.ET200MReplaceModuleGridViewDescription",
                                new ET200MReplaceModuleGridViewDescription ());
            return dictionary;
        }

        protected override void OnRequestPropertyPageContent(IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
        {
            // Recomputed before each request so the layout follows the object's current links and
            // attributes.
            SetDialogId();
            if (requestingTreeEntry != null)
            {
                base.OnRequestPropertyPageContentViaAbstraction(requestingTreeEntry, propertyContainer);
                // Set property adapter(grid, lable, checkbox) according to anchor id.
                if (requestingTreeEntry.Id == c_AnchorId)
                {
                    // The as-cast yields null for other container types. The helpers then still
                    // create their adapter fields but add nothing.
                    CreatePropertyAdapters(propertyContainer as ConfigPropertyContainer);
                }
            }
        }

        private void SetDialogId()
        {
            // Three cases are checked in order: a link to a master system, then a Parent with
            // assigned master or subsystems, then whether DPVersionRunning can be read. If neither
            // the master-system link nor an IConfigBase parent exists, DialogId keeps its previous
            // value.
            if (m_ConfigObject.LinkAccess.GetLinkedObject("HeadModuleToMastersystem") != null)
            {
                // Only ET200M with IM155 master.
                if (ET200MReplaceModulesConsistencyChecker.IsDisableSlaveParamBitSet(m_ConfigObject))
                {
                    DialogId = "Module parameters";
                }
                else
                {
                    DialogId = "Module parameters disabled";
                }
            }
            else if (m_ConfigObject.LinkAccess.GetLinkedObject("Parent") is IConfigBase parent)
            {
                // A count above zero means the parent's link navigator returned at least one
                // assigned master or subsystem.
                if (parent.HwcnBasicsFacade.LinkNavigator.GetObjects(parent.CoreObject, "LinkNavigator", "GetMasterAndSubsystemsAssignedExt").Count > 0)
                {
                    // Only ET200M with IM155_6 master (CSM or other master system or PN-IO controller)
                    DialogId = "Module parameters profinet";
                }
                else
                {
                    AttributeAccessCode codeValue = new AttributeAccessCode();
                    // The value read, defaulting to -99, is discarded; only whether the read
                    // succeeded matters. A readable attribute gives "Module parameters disabled",
                    // and an unreadable one gives the profinet disabled layout.
                    m_ConfigObject.AttributeAccess.GetAnyAttribute<int>("DPVersionRunning", codeValue, -99);
                    if (codeValue.IsOkay)
                    {
                        DialogId = "Module parameters disabled";
                    }
                    else
                    {
                        DialogId = "Module parameters profinet disabled";
                    }
                }
                parent = null;
            }
        }
        protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
        {
            // Base adapters are added first, and this class adds its own on top.
            base.CreatePropertyAdapters(propertyContainer);
            if (propertyContainer != null)
            {
                // Create grid adapter.
                IPropertyAdapter adapter_Grid = new Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.BasicsBrowsables.HwcnCommonGridPropertyAdapter<BrowsableCollection>("ET200MReplaceModulePropertyAdapter",
                                                    null, ConfigObject);
                // Unlike the adapters below, the grid adapter is built fresh on every call, not
                // cached.
                propertyContainer.TryAddPropertyAdapter("ET200MReplaceModulePropertyAdapter", adapter_Grid);
            }
            AddLableOrderNumberPropertAdapter(propertyContainer);
            CreateRequiredBusModulesPropertyAdapter(propertyContainer);
            // Order matters here. The startup adapter must exist before the replace adapter,
            // because the replace callbacks dereference m_PropertyAdapterStartUpCheckbox.
            CreateStartupCheckBoxPropertyAdapter(propertyContainer);
            CreateReplaceCheckBoxPropertyAdapter(propertyContainer);
            CreateDisabledReplaceCheckBoxPropertyAdapter(propertyContainer);
        }
        private void CreateDisabledReplaceCheckBoxPropertyAdapter(ConfigPropertyContainer propertyContainer)
        {
            if (m_PropertyAdapterReplaceCheckboxDisabled == null)
            {
                m_PropertyAdapterReplaceCheckboxDisabled = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = "CheckBoxReplaceDisabled",
                    PropertyType = typeof(bool),
                };
            }

            IPropertyAdapter adapter_SecondReplace = m_PropertyAdapterReplaceCheckboxDisabled;
            // Set to false on every call, so this second replace checkbox stays read-only
            // whichever container it is added to.
            m_PropertyAdapterReplaceCheckboxDisabled.Enable = false;
            if (m_PropertyAdapterReplaceCheckboxDisabled != null && propertyContainer != null)
            {
                propertyContainer.TryAddPropertyAdapter("CheckBoxReplaceDisabled", adapter_SecondReplace);
            }
        }

        private void CreateReplaceCheckBoxPropertyAdapter(ConfigPropertyContainer propertyContainer)
        {
            if (m_PropertyAdapterReplaceCheckbox == null)
            {
                // Together with the startup checkbox, this is one of the two adapters whose get
                // and set handlers read and write the configuration object.
                m_PropertyAdapterReplaceCheckbox = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = "CheckBoxReplace",
                    PropertyType = typeof(bool),
                    DescriptionProvider = DescriptionProviderReplaceboxCallback,
                    GetHandler = ReplaceValueGet,
                    SetHandler = ReplaceValueSet,
                };
            }
            IPropertyAdapter adapter_Replace = m_PropertyAdapterReplaceCheckbox;
            if (m_PropertyAdapterReplaceCheckbox != null && propertyContainer != null)
            {
                // TryAddPropertyAdapter is called on every page request with the cached instance,
                // so the same adapter object is offered to each new container.
                propertyContainer.TryAddPropertyAdapter("CheckBoxReplace", adapter_Replace);
            }
        }

        private void CreateStartupCheckBoxPropertyAdapter(ConfigPropertyContainer propertyContainer)
        {
            if (m_PropertyAdapterStartUpCheckbox == null)
            {
                m_PropertyAdapterStartUpCheckbox = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = "CheckBoxStartUp",
                    PropertyType = typeof(bool),
                    DescriptionProvider = DescriptionProviderStartUpCheckboxCallback,
                    GetHandler = StartupValueGet,
                    SetHandler = StartupValueSet
                };
            }
            IPropertyAdapter adapter_Startup = m_PropertyAdapterStartUpCheckbox;
            if (m_PropertyAdapterStartUpCheckbox != null && propertyContainer != null)
            {
                propertyContainer.TryAddPropertyAdapter("CheckBoxStartUp", adapter_Startup);
            }
        }

        private void CreateRequiredBusModulesPropertyAdapter(ConfigPropertyContainer propertyContainer)
        {
            if (m_PropertyAdapterRequiredBusModulesLabel == null)
            {
                m_PropertyAdapterRequiredBusModulesLabel = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = RequiredBusModulesLabel,
                    PropertyType = typeof(bool)
                };
            }
            IPropertyAdapter adapter_Busmodule = m_PropertyAdapterRequiredBusModulesLabel; 
            if (m_PropertyAdapterOrderNumberLabel != null && propertyContainer != null)
            {
                propertyContainer.TryAddPropertyAdapter(RequiredBusModulesLabel, adapter_Busmodule);
            }
        }

        private void AddLableOrderNumberPropertAdapter(ConfigPropertyContainer propertyContainer)
        {
            if(m_PropertyAdapterOrderNumberLabel == null)
            {
                // Has no get or set handler here, unlike the checkbox adapters.
                m_PropertyAdapterOrderNumberLabel = new ThinPropertyAdapter(this, m_ConfigObject.CoreObject)
                {
                    PropertyName = OrderNumberLabel,
                    PropertyType = typeof(string)
                };
            }
            IPropertyAdapter adapter_Label = m_PropertyAdapterOrderNumberLabel; 
            if(m_PropertyAdapterOrderNumberLabel != null && propertyContainer != null)
            {
                propertyContainer.TryAddPropertyAdapter(OrderNumberLabel, adapter_Label);
            }
        }

        /// <summary>
        /// Callback for CheckBox_Startup dialog.
        /// </summary>
        /// <param name="adapter"></param>
        /// <param name="command"></param>
        /// <param name="simpleDescription"></param>
        /// <param name="detailedDescription"></param>
        /// <param name="tooltipText"></param>
        private void DescriptionProviderStartUpCheckboxCallback (IPropertyAdapter adapter, ICommand command,
                        out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Only the simple description comes from DialogResource; the detailed text and the
            // tooltip are left null.
            simpleDescription = new MultiLanguageString("ReplaceModules_CheckBox_Startup", typeof(DialogResource));
            detailedDescription = null;
            tooltipText = null;
        }

        /// <summary>
        /// Callback for CheckBox_ReplaceModules dialog
        /// </summary>
        /// <param name="adapter"></param>
        /// <param name="command"></param>
        /// <param name="simpleDescription"></param>
        /// <param name="detailedDescription"></param>
        /// <param name="tooltipText"></param>
        private void DescriptionProviderReplaceboxCallback(IPropertyAdapter adapter, ICommand command,
                        out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Same pattern as the startup callback, using the replace-modules resource key.
            simpleDescription = new MultiLanguageString("ReplaceModules_CheckBox_ReplaceModules", typeof(DialogResource));
            detailedDescription = null;
            tooltipText = null;
        }

        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {
            IRequestedNodeInfo requestedNodeInfo = null;

            // Set node name and background property dialog.
            MultiLanguageString text = new MultiLanguageString("ReplaceModules_Label_ModuleParameters", typeof(DialogResource));

            // Any anchor other than this controller's own gets null, so only that tree node is
            // described.
            if (anchorId == AnchorId)
            {
                // Node id "ET200MReplaceModules" is placed in the section named by PvcSectionName,
                // that is "Module parameters".
                requestedNodeInfo = new RequestedNodeInfo(text, "ET200MReplaceModules", PvcSectionName);
            }

            return requestedNodeInfo;
        }
        #endregion C'tor and D'tor

        #region UI event handler hook methods
        /// <summary>
        /// Callback for CheckBox_ReplaceModules dialog
        /// </summary>
        /// <param name="adapter"></param>
        /// <returns></returns>
        public object ReplaceValueGet(PropertyAdapterBase adapter)
        {
            //"PullPlugAlarm" = Replace Modules
            //"RunOnConfigFault" = start on fault
            m_PropertyAdapterReplaceCheckbox.PropertyName = "Replace Modules";
            AttributeAccessCode codeVal = new AttributeAccessCode();
            // Assigns the field rather than ReplaceModulesCheckBox, so reading does not write the
            // attribute back. An unreadable attribute reads as false.
            m_FlagReplace = m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PullPlugAlarm", codeVal, false);

            // The lock rule is re-applied on every read, so after undo or a bus link deletion the
            // startup checkbox's enable state matches the stored attribute.
            if (m_FlagReplace)
            {
                ReplaceModulesEnable();
            }
            else
            {
                ReplaceModulesDisable();
            }
            // Returns the value just read, through the property getter.
            return ReplaceModulesCheckBox;
        }

        /// <summary>
        /// Callback for CheckBox_ReplaceModules dialog
        /// </summary>
        /// <param name="adapter"></param>
        /// <param name="value"></param>
        protected void ReplaceValueSet(PropertyAdapterBase adapter, object value)
        {
            // The property setter writes PullPlugAlarm. The unboxing cast throws unless value is a
            // boxed bool.
            ReplaceModulesCheckBox = (bool)value;

            // Example: ticking the box stores true, then the startup checkbox is set to true and
            // disabled. Unticking stores false and only re-enables the startup checkbox, leaving
            // its value as it was.
            if (m_FlagReplace)
            {
                ReplaceModulesEnable();
            }
            else
            {
                ReplaceModulesDisable();
            }
        }

        /// <summary>
        /// Callback for CheckBox_Startup dialog.
        /// </summary>
        /// <param name="adapter"></param>
        /// <returns></returns>
        public object StartupValueGet(PropertyAdapterBase adapter)
        {
            AttributeAccessCode codeVal = new AttributeAccessCode();
            // Defaults to false when the attribute cannot be read, and the field is assigned
            // directly so nothing is written back.
            bool Val = m_ConfigObject.AttributeAccess.GetAnyAttribute<bool>("RunOnConfigFault", codeVal, false);
            m_FlagStartup = Val;
            return StartUpCheckBox;
        }
        protected void StartupValueSet(PropertyAdapterBase adapter, object value)
        {
            // Writes RunOnConfigFault through the property setter.
            StartUpCheckBox = (bool)value;
        }

        /// <summary>
        /// Replacement Possible is checked, startup option will be checked and disabled.
        /// </summary>
        private void ReplaceModulesEnable()
        {
            // Requires the startup adapter to exist. CreatePropertyAdapters builds it before the
            // replace adapter, whose callbacks are the callers of this method.
            m_PropertyAdapterStartUpCheckbox.PropertyValue = true;
            m_PropertyAdapterStartUpCheckbox.Enable = false;
            // After the value and enable state change, a collection-changed refresh is raised on
            // the startup adapter.
            m_PropertyAdapterStartUpCheckbox.Refresh(PropertyChangedReason.CollectionChanged, false);
        }

        /// <summary>
        /// Replacement Possible is not checked, startup option will be enabled.
        /// </summary>
        private void ReplaceModulesDisable()
        {
            // Only re-enables the checkbox; the value set while it was locked is kept.
            m_PropertyAdapterStartUpCheckbox.Enable = true;
        }
        #endregion UI event handler hook methods

        #region IDisposable implementation

        public void Dispose()
        {
            // do not modify this
            Dispose(true);
            // Standard dispose pattern: the cleanup work is in Dispose(bool).
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // unregister event handling for undo update
                m_ConfigObject.AcfManager.Events.UndoEnd -= Events_UndoEnd;
                // Handlers are removed before m_ConfigObject is cleared, because the event source
                // is reached through it.
                m_ConfigObject.AcfManager.Events.LinkDeleted -= Events_LinkDeleted;

                // Clearing the fields drops this controller's references to the configuration
                // object and to every cached adapter.
                m_ConfigObject = null;
                m_PropertyAdapterOrderNumberLabel = null;
                m_PropertyAdapterRequiredBusModulesLabel = null;
                m_PropertyAdapterStartUpCheckbox = null;
                m_PropertyAdapterReplaceCheckbox = null;
                m_PropertyAdapterReplaceCheckboxDisabled = null;
            }
        }
        #endregion IDisposable implementation
        /// <summary>
        /// Section name returned by PvcSectionName. The same text is also one of the DialogId
        /// values chosen in SetDialogId.
        /// </summary>
        private static string s_TreeMenuResourceSectionId = "Module parameters";
    }
}
