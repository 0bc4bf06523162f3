/*
 * Drives the isochronous-mode property page of an interface submodule. It trims and re-labels the
 * base dialog XML template, binds each page control to a named business-logic property through
 * thin property adapters, and runs second-level validation that turns the property's check results
 * into error or info messages. The UI calls back into this instance through the target ids from
 * GetClientCallbacks to hand over the modules grid placeholder, the navigation pictures and the
 * two numeric up-down controls. Adapters are built per page in CreatePropertyAdaptersForPage,
 * which also subscribes to the "PnIsochron" property. That subscription keeps the enable state of
 * the Ti/To inputs in step until Dispose removes it during dialog destruction.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Controls;
using NumericUpDown = Siemens.Automation.UI.Controls.NumericUpDown;
using Siemens.Automation.UI.Controls.Textbox;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.IsochronBase;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron.Logging;


using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron
{
    /// <summary>
    /// Property page controller for isochronous settings of a decentral interface; it is also
    /// IDisposable, and Dispose is called from OnDialogDestroy, so its lifetime ends with the
    /// dialog.
    /// </summary>
    public class PnIsochronIFDecentralPvc : PnIsochronPvcBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// Digit count handed to every DecimalTypeConverter used for the Ti and To up-down values,
        /// their raster messages and their step callbacks; the two ranges text boxes use a
        /// different converter setting.
        /// </summary>
        public const int m_DecimalValues = 6;
        /// <summary>
        /// Service provider of the hosting view; it resolves ViewWorkingContext and is passed to
        /// GotoSection when jumping to other sections. Dispose sets it to null.
        /// </summary>
        private IServiceProvider m_ViewContext;

        /// <summary>The working context of the view the page is shown in.</summary>
        private IWorkingContext ViewWorkingContext => m_ViewContext?.GetService(typeof(IWorkingContext)) as IWorkingContext;
        /// <summary>
        /// Picture control handed over by NavigateSendclockSettingsPictureContainerCallBack; it is
        /// kept so Dispose can release it.
        /// </summary>
        private GraphicsContainer m_NavigateSendclockSettingsPictureContainer;
        /// <summary>
        /// Picture control handed over by NavigateAppcycleSettingsPictureContainerCallBack; Dispose
        /// releases it and then sets the field to null.
        /// </summary>
        private GraphicsContainer m_NavigateAppcycleSettingsPictureContainer;
        /// <summary>
        /// Set at the start of Dispose(bool), so every later call to Dispose returns without doing
        /// any work.
        /// </summary>
        private bool m_IsDisposed;

        // Embedded Controller 
        IPvcNavigator m_PvcNavigator;
        /// <summary>
        /// Ti up-down control captured in IsoTimeTiNumericUpDownCallBack, where the step callbacks
        /// are attached to it.
        /// </summary>
        private NumericUpDown m_TiNumericUpDownControl;
        /// <summary>
        /// To up-down control captured in IsoTimeToNumericUpDownCallBack, where the step callbacks
        /// are attached to it.
        /// </summary>
        private NumericUpDown m_ToNumericUpDownControl;
        #endregion Fields

        #region Construction
        /// <summary>
        /// Reports whether Dispose(bool) has already run; a dialog that has been destroyed reads
        /// true here.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return m_IsDisposed;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PnIsochronIFDecentralPvc"/> class.
        /// </summary>
        /// <param name="interfaceSubmodule">Copy of the CoreObject, currently being used.<para/>
        /// Only the first element is evaluated. For further information about the format see <see cref="FrameApplicationEntry.StartPointOnCoreObject"/></param>
        /// <param name="treeAnchors">The Anchors with which the PVC is assigned to the navigation tree.<para/>
        /// For further information about the format see <see cref="FrameApplicationEntry.StartPointOnCoreObject"/></param>
        /// <param name="dialogId">The Dialog id .<para/>
        /// </param>
        /// <param name="pvcNavigator">The Navigation information to goto PVC</param>
        /// <param name="viewContext">The current Context</param>
        /// <param name="isReadOnly">View PVC in ReadOnly mode</param>
        public PnIsochronIFDecentralPvc(IConfigBase interfaceSubmodule, string dialogId, IList<string> treeAnchors, IServiceProvider viewContext, IPvcNavigator pvcNavigator, bool isReadOnly = false)
            : base(interfaceSubmodule, dialogId, treeAnchors, "PnIsochronIFDecentralBL")
        {
            // This check runs after the base constructor has already received the submodule.
            if (interfaceSubmodule == null)
                throw new ArgumentNullException("interfaceSubmodule");

            // Kept for the sendclock picture: when it is null, that picture is disabled and no
            // click handler is attached to it.
            m_PvcNavigator = pvcNavigator;
            m_ViewContext = viewContext;

            // The grid's view data is bound to the same submodule and read-only flag as the page.
            // Its columns are created here, before IsoModulesContainerCallback builds the grid
            // that shows them.
            this.IsoModulesGridViewData = new IsoModulesViewData(interfaceSubmodule, isReadOnly);
            this.IsoModulesGridViewData.CreateColumns();
        }
        #endregion Construction

        #region Public Methods

        /// <summary>
        /// Callback from navigate sendclock settings inline editor.
        /// </summary>
        /// <param name="control">The control</param>
        public void NavigateSendclockSettingsPictureContainerCallBack(Control control)
        {
            // A null control is ignored quietly here. The Ti/To up-down callbacks behave
            // differently and throw on null.
            if (control == null)
                return;

            // The handed-over control is expected to be a GraphicsContainer; it is stored so
            // Dispose can release it later.
            m_NavigateSendclockSettingsPictureContainer = control as GraphicsContainer;

            // Navigation is only offered when a navigator was given to the constructor. Without
            // one, the picture stays visible but disabled.
            if (m_PvcNavigator != null)
            {
                // The goto icon and the click handler are set only in the navigable case, so a
                // click always finds m_PvcNavigator non-null.
                m_NavigateSendclockSettingsPictureContainer.Image = new Bitmap(PNFunctions.ICO_PE_Goto);
                m_NavigateSendclockSettingsPictureContainer.Click += OnNavigateSendclockSettingsButtonPressed;
            }
            else
            {
                // we cannot navigate to any settings
                m_NavigateSendclockSettingsPictureContainer.Enabled = false;
            }
        }

        /// <summary>
        /// Callback from navigate appcycle settings inline editor.
        /// </summary>
        /// <param name="control">The control</param>
        public void NavigateAppcycleSettingsPictureContainerCallBack(Control control)
        {
            // A null control is ignored quietly, as for the sendclock picture.
            if (control == null)
                return;

            m_NavigateAppcycleSettingsPictureContainer = control as GraphicsContainer;

            // A new bitmap is created on every call but is only assigned when the container has no
            // image yet, so an image that is already set is kept.
            Bitmap bmp = new Bitmap(PNFunctions.ICO_PE_Goto);
            if (m_NavigateAppcycleSettingsPictureContainer.Image == null)
            {
                m_NavigateAppcycleSettingsPictureContainer.Image = bmp;
            }

            // Unlike the sendclock picture, the click handler is attached whether or not a
            // navigator exists. The target is chosen at click time in
            // OnNavigateAppcycleSettingsButtonPressed.
            m_NavigateAppcycleSettingsPictureContainer.Click += OnNavigateAppcycleSettingsButtonPressed;
        }

        /// <summary>
        /// Callback from isochronous modules placeholder UI
        /// </summary>
        /// <param name="control">The control</param>
        public void IsoModulesContainerCallback(Control control)
        {
            // A null placeholder is ignored, so no grid is created in that case.
            if (control == null)
                return;

            Control gridControl = null;

            // Create the grid 
            this.CreateIsoModulesGrid();
            // The grid is created by the base class and used here through its Control view; the
            // accessible name gives it a fixed identifier for accessibility tools.
            gridControl = this.IsoModulesGrid as Control;
            gridControl.AccessibleName = "IsoModules_Grid";

            // Display the grid 
            control.Controls.Add(gridControl);

            // Rows are loaded only after the grid has been added to the placeholder, so the reload
            // fills a grid that is already displayed.
            this.ReloadIsoModules();
        }



        /// <summary>
        /// Callback for the TI numeric control so that the inline editors for UP-DOWN
        /// will provide CTRL functionality similar to the one on rest of the Fields in DCP -
        /// Herewith documenting the need of these delegates that is passed to the 
        /// UI code as argument.
        /// </summary>
        /// <param name="control">The control</param>       
        public void IsoTimeTiNumericUpDownCallBack(Control control)
        {
            // Unlike the picture callbacks, a missing control is treated as an error here.
            if (control == null)
                throw new ArgumentNullException("control");

            NumericUpDown numericControl = control as NumericUpDown;

            if (numericControl != null)
            {
                // Lower bound 0 and upper bound decimal.MaxValue, so the BL validation below
                // decides the real range. Input is capped at 10 characters and the unit text comes
                // from resource "Heading_Ms".
                numericControl.Minimum = Convert.ToDecimal(0);
                numericControl.Maximum = decimal.MaxValue;
                numericControl.MaxLength = 10;
                numericControl.UnitText = Common.Utility.GetResourceString("Heading_Ms");
                numericControl.ShowUnitText = true;
            }
            // Stored even when the cast gave null, because the step callbacks are attached through
            // this field.
            this.m_TiNumericUpDownControl = numericControl;


            // Set up out-of-the-box up down control callbacks
            // these are new delegates that we want to add.
            m_TiNumericUpDownControl.AddUpDownCallbacks(
                new NumericUpDownIncrementDecrementCallback(this.GetTiNumericUpDownIncrementCallback),
                new NumericUpDownIncrementDecrementCallback(this.GetTiNumericUpDownDecrementCallback));
        }

        /// <summary>
        /// Callback for the TO numeric control so that the inline editors for UP-DOWN
        /// will provide CTRL functionality similar to the one on rest of the Fields in DCP -
        /// Herewith documenting the need of these delegates that is passed to the 
        /// UI code as argument.
        /// </summary>
        /// <param name="control">The control</param>       
        public void IsoTimeToNumericUpDownCallBack(Control control)
        {
            // As for Ti, a null control throws.
            if (control == null)
                throw new ArgumentNullException("control");

            NumericUpDown numericControl = control as NumericUpDown;

            if (numericControl != null)
            {
                // Same limits and unit text as the Ti control: minimum 0, no practical maximum, at
                // most 10 characters, unit from "Heading_Ms".
                numericControl.Minimum = Convert.ToDecimal(0);
                numericControl.Maximum = decimal.MaxValue;
                numericControl.MaxLength = 10;
                numericControl.UnitText = Common.Utility.GetResourceString("Heading_Ms");
                numericControl.ShowUnitText = true;
            }
            // Stored even when the cast gave null, because the step callbacks are attached through
            // this field.
            this.m_ToNumericUpDownControl = numericControl;


            // Set up out-of-the-box up down control callbacks
            // these are new delegates that we want to add.
            m_ToNumericUpDownControl.AddUpDownCallbacks(
            new NumericUpDownIncrementDecrementCallback(this.GetToNumericUpDownIncrementCallback),
            new NumericUpDownIncrementDecrementCallback(this.GetToNumericUpDownDecrementCallback));
        }
        #endregion Public Methods

        /// <summary>
        /// Releases the resources of this PVC.
        /// </summary>
        public void Dispose()
        {
            // The managed clean-up in Dispose(bool) runs only on this path; finalization is then
            // suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Virtual Functions
        /// <summary>
        /// Opportunity to overwrite template dynamically
        /// </summary>
        /// <param name="targetNode"></param>
        protected override void PrepareXmlTemplate(XmlNode targetNode)
        {
            // The base template is prepared first, so the removals below act on the controls the
            // base has put in place.
            base.PrepareXmlTemplate(targetNode);
            //Remove the below common parameters for IF Decentral from isochronous base
            RemoveControl(targetNode, "IsoSyncModeLabel");
            RemoveControl(targetNode, "IsoSyncModeComboBox");
            RemoveControl(targetNode, "IsoSendclockComboBox");
            RemoveControl(targetNode, "IsoTiToValuesModeComboBoxCentral");
            // The extra edits apply only when the named feature flag is on and the interface's
            // "PnIoOperatingMode" attribute equals 3 (see IsIDeviceInterface).
            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-IsochronIdevice-For-Tigerlake-Controllers") && IsIDeviceInterface())
            {
                if (null != targetNode)
                {
                    // Every "sec_IsoPerModules" section below the node is dropped. The
                    // "sec_ClockSync" heading then gets the given resource reference string as its
                    // text attribute.
                    RemoveSectionFromXml(targetNode, "sec_IsoPerModules");
                    ReplaceTextAttributeOfSection(targetNode, "sec_ClockSync", "Resource.Heading_IsochronousModeForTransferAreas");
                }
            }
        }

        /// <summary>
        /// This method constructs the Dialog Xml only for the UI pages that are needed for this PVC dialog.
        /// </summary>
        /// <param name="sectionName">UI section that needs to be constructed.</param>
        /// <returns>The XmlNode that corresponds to the UI Section, this will be added to the main XML</returns>
        protected override XmlNode ConstructXmlDialogContainingNode(string sectionName)
        {
            // The base builds the full dialog XML. Only the Page element named after the section
            // is returned, or null when there is none.
            var newSection = base.ConstructXmlDialogContainingNode(sectionName);
            // "//" makes the XPath search the whole owner document, not only the subtree of
            // newSection. The section name is placed into the expression as given.
            return newSection.SelectSingleNode(String.Format("//Page[@name='{0}']", sectionName));
        }

        /// <summary>
        /// Only the anchor "ParameterIsochronMenu" is answered here. Every other anchor goes to the
        /// base implementation.
        /// </summary>
        protected override IRequestedNodeInfo FillNodeInfo(string anchorId, string parentNodeId, string parentNodeText, string parentNodeAccName)
        {

            XmlNode requestedNode = null;
            if (anchorId == "ParameterIsochronMenu")
            {
                // The "sec_ClockSyncHeader" tree node is picked out of the dialog's tree
                // hierarchy, and its text attribute is replaced with the resource
                // "Heading_IsochronousMode".
                requestedNode = GetXmlTreeHierarchyNode(GetXmlDialogContainingNode()).SelectSingleNode("TreeNode[@nodeID=\'sec_ClockSyncHeader\']");
                requestedNode.Attributes["text"].Value = Utility.GetResourceString("Heading_IsochronousMode");
            }

            // requestedNode stays null for any other anchor, and that falls through to the base
            // class.
            if (requestedNode != null)
                return new RequestedNodeInfo(requestedNode);
            else //In any otherassigned case just return with what has been assigned while instantiating the PVC
                return base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
        }

        /// <summary>
        /// This function is an interface function that original EmbeddedControllerConfigTab uses to supply callbacks for its
        /// internal modules
        /// </summary>
        /// <returns>Returns a list of callbacks that need to be supplied to Embedded Controller Config TAB /returns>
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            // The base may return null; a new dictionary is then created so the ids below can
            // still be registered.
            IDictionary<string, object> returnValue = base.GetClientCallbacks();
            if (returnValue == null)
            {
                returnValue = new Dictionary<string, object>();
            }

            // Isochron Modules Settings
            returnValue.Add("IsoModulesContainerTargetId", this);

            // Navigation Hyperlink To Sendclock Settings
            returnValue.Add("NavigateSendclockSettingsPictureContainerTargetId", this);

            // Appcycle picture target: it is wired to
            // NavigateAppcycleSettingsPictureContainerCallBack.
            returnValue.Add("NavigateAppcycleSettingsPictureContainerTargetId", this);

            // Ti and To up-down targets: they are wired to the two NumericUpDown callbacks, which
            // attach the step delegates.
            returnValue.Add("IsoTimeTiNumericUpDownTargetID", this);

            returnValue.Add("IsoTimeToNumericUpDownTargetID", this);

            return returnValue;
        }

        /// <summary>
        /// The base adapters are always created first. This override adds adapters only for page
        /// "sec_ClockSyncHeader" and only when a container is present.
        /// CreatePropertyAdaptersForPrinting uses the same path.
        /// </summary>
        protected override void CreatePropertyAdaptersForPage(IConfigPropertyContainer propertyContainer, string nodeId, string pageId)
        {
            base.CreatePropertyAdaptersForPage(propertyContainer, nodeId, pageId);

            if (pageId != "sec_ClockSyncHeader" || propertyContainer == null)
                return;

            // One local variable is reused for each adapter; every adapter is registered under the
            // same name as the control it feeds.
            PropertyAdapterBase adapter;

            // Create the IsoSendclockTextBox Property.
            adapter = CreateThinPropertyAdapter("IsoSendclockTextBox", typeof(string),
                                                GetHandlerSendclockTextBox,
                                                null, null);
            ((ThinPropertyAdapter)adapter).PropertyValidationValidateValue = SecondLevelValidationSendclockTextBox;
            // The sendclock adapter is registered under the control name "IsoSendclockTextBox".
            propertyContainer.AddPropertyAdapter("IsoSendclockTextBox", adapter);

            // Create the IsoAppcycleTextBox Property.
            adapter = CreateThinPropertyAdapter("IsoAppcycleTextBox", typeof(string),
                                                GetHandlerAppcycleTextBox,
                                                null, null);
            ((ThinPropertyAdapter)adapter).PropertyValidationValidateValue = SecondLevelValidationAppcycleTextBox;
            // The appcycle adapter is registered under the control name "IsoAppcycleTextBox".
            propertyContainer.AddPropertyAdapter("IsoAppcycleTextBox", adapter);

            // The checkbox reads and writes the BL property "PnIsochron". Its setter also logs the
            // change (see SetHandlerIsochronActiveCheckBox).
            adapter = CreateThinPropertyAdapter("IsoIsochronActiveCheckBox",
                                                typeof(bool),
                                                GetHandlerIsochronActiveCheckBox,
                                                SetHandlerIsochronActiveCheckBox,
                                                null);

            ((ThinPropertyAdapter)adapter).PropertyValidationValidateValue = SecondLevelValidationIsochronActiveCheckBox;
            // The description provider supplies the undo text for changes to this checkbox.
            adapter.DescriptionProvider = this.IsochronDescriptionProvider;

            // Differentiate between readonly and non-readonly in the PN - not the case in PN remote PVC or the PN to Master PVC where
            // the user is allowed to configure and these APIs are triggered - The BL property initialization is triggered by the UI DLL.
            adapter.ReadOnly = BLService.GetBLProperty<bool>("IsochronIsReadonly").PropertyValue;
            propertyContainer.AddPropertyAdapter("IsoIsochronActiveCheckBox", adapter);

            // The Ti value is a decimal bound to the BL property "PnIsoTi"; it can be read and
            // written.
            adapter = CreateThinPropertyAdapter("IsoTimeTiNumericUpDown", typeof(decimal),
                                                GetHandlerTimeTiNumericUpDown,
                                                SetHandlerTimeTiNumericUpDown,
                                                null);

            // The calculated Ti minimum decides whether the input is enabled.
            var bpTimeTiMinCalculated = BLService.GetBLProperty<decimal>("PnIsoTiMinCalculated");
            ((ThinPropertyAdapter)adapter).PropertyValidationValidateValue = SecondLevelValidationTimeTiNumericUpDown;
            adapter.DescriptionProvider = this.IsochronDescriptionProvider;
            adapter.TypeConverter = new DecimalTypeConverter(InputType.Decimal, m_DecimalValues);
            // The Ti input is enabled only when the calculated minimum is non-zero. For example,
            // "PnIsoTiMinCalculated" = 0 disables the input and 0.25 enables it.
            adapter.Enable = bpTimeTiMinCalculated.PropertyValue != default(decimal) ? true : false;
            propertyContainer.AddPropertyAdapter("IsoTimeTiNumericUpDown", adapter);


            // The To value is a decimal bound to the BL property "PnIsoTo", the mirror of the Ti
            // adapter.
            adapter = CreateThinPropertyAdapter("IsoTimeToNumericUpDown", typeof(decimal),
                                                GetHandlerTimeToNumericUpDown,
                                                SetHandlerTimeToNumericUpDown,
                                                null);
            var bpTimeToMinCalculated = BLService.GetBLProperty<decimal>("PnIsoToMinCalculated");
            ((ThinPropertyAdapter)adapter).PropertyValidationValidateValue = SecondLevelValidationTimeToNumericUpDown;
            adapter.DescriptionProvider = this.IsochronDescriptionProvider;
            adapter.TypeConverter = new DecimalTypeConverter(InputType.Decimal, m_DecimalValues);
            // As for Ti, a calculated To minimum of 0 leaves the To input disabled.
            adapter.Enable = bpTimeToMinCalculated.PropertyValue != default(decimal) ? true : false;
            propertyContainer.AddPropertyAdapter("IsoTimeToNumericUpDown", adapter);


            // The ranges text boxes are get-only. Their decimal BL values are shown as
            // invariant-culture strings, and no validator is attached to them.
            adapter = CreateThinPropertyAdapter("IsoTiRangesTextBox", typeof(string),
                                                GetHandlerTiInterval, null, null);
            adapter.TypeConverter = new DecimalTypeConverter(InputType.Decimal, true);
            propertyContainer.AddPropertyAdapter("IsoTiRangesTextBox", adapter);

            // The To ranges text box mirrors the Ti one and reads the BL property
            // "IsoToRangesTextBox".
            adapter = CreateThinPropertyAdapter("IsoToRangesTextBox", typeof(string),
                                                GetHandlerToInterval, null, null);
            adapter.TypeConverter = new DecimalTypeConverter(InputType.Decimal, true);
            propertyContainer.AddPropertyAdapter("IsoToRangesTextBox", adapter);


            // The mode combo box is bound to the uint BL property "PnIsoTiToCalcMode".
            adapter = CreateThinPropertyAdapter("IsoTiToValuesModeComboBox", typeof(uint),
                                          GetHandlerTiToModeComboBox, SetHandlerTiToModeComboBox, null);
            adapter.DescriptionProvider = this.IsochronDescriptionProvider;
            propertyContainer.AddPropertyAdapter("IsoTiToValuesModeComboBox", adapter);
            // This must run after the combo box and both Ti/To adapters are registered, because it
            // indexes all three by name.
            InitializeTiToModeComboBox();

            // The subscription keeps the enable state of the Ti/To controls in step with
            // "PnIsochron" while the page is open; Dispose removes it.
            var activateIsoBLP = BLService.GetBLProperty<bool>("PnIsochron");
            activateIsoBLP.PropertyChanged += OnIsochronActivatedBLP_PropertyChanged;
            // Only the inactive case is handled here. When active, the enable states set above
            // (from the calculated minima and from InitializeTiToModeComboBox) stay as they are.
            if (!activateIsoBLP.PropertyValue)
            {
                this["IsoTiToValuesModeComboBox"].Enable = false;
                this["IsoTimeTiNumericUpDown"].Enable = false;
                this["IsoTimeToNumericUpDown"].Enable = false;
            }

        }

        /// <summary>
        /// Runs whenever "PnIsochron" changes. It sets the enable states, re-runs the validators of
        /// every dependent control and refreshes the modules grid.
        /// </summary>
        private void OnIsochronActivatedBLP_PropertyChanged(IBLProperty<bool> isoActiveBLP, BLPropertyChangedEventArgs<bool> args)
        {
            // When isochronous mode is off, the mode combo box and both time inputs are disabled.
            if (!isoActiveBLP.PropertyValue)
            {
                this["IsoTiToValuesModeComboBox"].Enable = false;
                this["IsoTimeTiNumericUpDown"].Enable = false;
                this["IsoTimeToNumericUpDown"].Enable = false;
            }
            else
            {
                // The calculated minima are read again at change time, because they may differ
                // from the values seen when the adapters were created.
                var bpTimeTiMinCalculated = BLService.GetBLProperty<decimal>("PnIsoTiMinCalculated");
                var bpTimeToMinCalculated = BLService.GetBLProperty<decimal>("PnIsoToMinCalculated");


                // When active, the combo box is enabled unconditionally. Ti and To follow the same
                // rule as at creation: enabled only when their calculated minimum is non-zero.
                this["IsoTiToValuesModeComboBox"].Enable = true;
                this["IsoTimeTiNumericUpDown"].Enable = bpTimeTiMinCalculated.PropertyValue != default(decimal);
                this["IsoTimeToNumericUpDown"].Enable = bpTimeToMinCalculated.PropertyValue != default(decimal);
            }
            // Every validator is re-run so the messages match the new mode, for example the
            // coupling or shared-interface errors of the checkbox.
            this["IsoIsochronActiveCheckBox"].ReValidate();

            this["IsoTimeTiNumericUpDown"].ReValidate();
            this["IsoTimeToNumericUpDown"].ReValidate();
            this["IsoTiRangesTextBox"].ReValidate();
            this["IsoToRangesTextBox"].ReValidate();
            this["IsoSendclockTextBox"].ReValidate();
            // The grid is refreshed last, after the enable states and validators have been
            // updated.
            RefreshGrid();
        }

        /// <summary>
        /// Disposal happens first, then the "RefreshPVC" handler that OnDialogInitialized
        /// registered is removed.
        /// </summary>
        protected override void OnDialogDestroy()
        {
            Dispose();

            // Send refresh PVC event on destroy
            ((IConfigObject)ConfigObject)?.Events.UnregisterAttributeChanged("RefreshPVC", UpdatePropertyView);
        }

        /// <summary>
        /// The base initialization runs before the attribute-change handler is registered.
        /// </summary>
        protected override void OnDialogInitialized()
        {
            base.OnDialogInitialized();

            // Refresh PVC if any online connection changes
            ((IConfigObject)ConfigObject)?.Events.RegisterAttributeChanged("RefreshPVC", UpdatePropertyView);
        }

        /// <summary>
        /// Refreshes TiTo inputs.
        /// </summary>
        protected override void RefreshTiToInputs()
        {
            (BLService.GetBLProperty<decimal>("PnIsoTiMinCalculated") as IStatefulBLProperty)?.RefreshState(null);
            (BLService.GetBLProperty<decimal>("PnIsoToMinCalculated") as IStatefulBLProperty)?.RefreshState(null);
            (BLService.GetBLProperty<decimal>("PnIsoTi") as IStatefulBLProperty)?.RefreshState(null);
            (BLService.GetBLProperty<decimal>("PnIsoTo") as IStatefulBLProperty)?.RefreshState(null);
            // After the four BL properties have refreshed their state, the controls re-read their
            // values. Only the two time inputs are re-validated, because the ranges text boxes
            // have no validators.
            RefreshControl("IsoTimeTiNumericUpDown");
            RefreshControl("IsoTimeToNumericUpDown");
            RefreshControl("IsoTiRangesTextBox");
            RefreshControl("IsoToRangesTextBox");

            this["IsoTimeTiNumericUpDown"].ReValidate();
            this["IsoTimeToNumericUpDown"].ReValidate();
        }

        /// <summary>
        /// cleaning up on close
        /// </summary>
        /// <param name="disposing">are we disposing</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag is set before any clean-up, so a repeated or re-entrant call returns at
            // once.
            if (m_IsDisposed)
                return;
            m_IsDisposed = true;

            // The finalizer path (disposing false) releases nothing here; all clean-up below is
            // managed.
            if (!disposing)
                return;

            // The "PnIsochron" handler is removed while the BL service is still alive, because
            // fetching the property needs the service, which is disposed right after.
            if (BLService != null)
            {
                var isoActiveBLP = BLService.GetBLProperty<bool>("PnIsochron");
                isoActiveBLP.PropertyChanged -= OnIsochronActivatedBLP_PropertyChanged;
                ((IDisposable)BLService).Dispose();
            }
            ((IDisposable)TipInfProvider)?.Dispose();

            // The grid's view data is disposed and then set to null.
            if (null != IsoModulesGridViewData)
            {
                IsoModulesGridViewData.Dispose();
                IsoModulesGridViewData = null;
            }
            // The grid is disposed only if its base control has not already been disposed.
            if ((null != IsoModulesGrid) && (false == IsoModulesGrid.BaseControl.IsDisposed))
            {
                ((IDisposable)IsoModulesGrid).Dispose();
            }

            // Each picture control is disposed only if it has not been disposed already, and its
            // reference is cleared either way.
            if (null != m_NavigateAppcycleSettingsPictureContainer && false == m_NavigateAppcycleSettingsPictureContainer.IsDisposed)
            {
                m_NavigateAppcycleSettingsPictureContainer.Dispose();
            }
            m_NavigateAppcycleSettingsPictureContainer = null;

            if (null != m_NavigateSendclockSettingsPictureContainer && false == m_NavigateSendclockSettingsPictureContainer.IsDisposed)
            {
                m_NavigateSendclockSettingsPictureContainer.Dispose();
            }
            m_NavigateSendclockSettingsPictureContainer = null;

            // The view context is dropped so no later navigation can use a service provider that
            // is gone.
            m_ViewContext = null;
        }
        #endregion Virtual Functions

        #region Private Internal Methods - Mvvm Functions

        // Property Implementation

        private void SetHandlerIsochronActiveCheckBox(PropertyAdapterBase adapter, object propertyValue)
        {
            // The four strings are overwritten by the out parameters of GetDeviceLoggingData.
            string module = string.Empty;
            string device = string.Empty;
            string controller = string.Empty;
            string location = string.Empty;

            // The BL value is written before the change is logged, so the log records a value that
            // has already been applied.
            BLService.GetBLProperty<bool>("PnIsochron").PropertyValue = (bool)propertyValue;
            PnIsochronEventSource.Logger.GetDeviceLoggingData(ConfigObject.CoreObject, out device, out module, out controller, out location);
            PnIsochronEventSource.Logger.IsochronousMode(device, module, controller, location, (bool)propertyValue);
        }

        /// <summary>
        /// Reads the current "PnIsochron" value straight from the BL service.
        /// </summary>
        private object GetHandlerIsochronActiveCheckBox(PropertyAdapterBase adapter)
        {
            return BLService.GetBLProperty<bool>("PnIsochron").PropertyValue;
        }

        /// <summary>
        /// Maps the BL check of the proposed checkbox value to a message. It returns true in every
        /// case, so the result is carried only through errorInfo.
        /// </summary>
        private bool SecondLevelValidationIsochronActiveCheckBox(object inputValue,
                                                     ITypeDescriptorContext typeContext,
                                                     CultureInfo cultureInfo,
                                                     IErrorInfo errorInfo)
        {
            // The typed property variant exposes Validate, which returns an
            // IsochronActivatedBLPCheck value for the proposed value.
            var isoActiveBLP = BLService.GetBLProperty<bool, PnIsochronBaseBLC.IsochronActivatedBLPCheck>("PnIsochron");

            var validationCheck = isoActiveBLP.Validate((bool)inputValue);
            switch (validationCheck)
            {
                // The error text names the device and the controller, taken from "DeviceName" and
                // "ControllerName".
                case PnIsochronBaseBLC.IsochronActivatedBLPCheck.CouplingNotSupported:
                    var devNameBLP = BLService.GetBLProperty<string>("DeviceName");
                    var ctrlNameBLP = BLService.GetBLProperty<string>("ControllerName");
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture,
                                                               Utility.GetResourceString(
                                                                   "Msg_IsoCouplingNotSupported"), devNameBLP.PropertyValue, ctrlNameBLP.PropertyValue);
                    break;

                // The error text names the head module and this config object.
                case PnIsochronBaseBLC.IsochronActivatedBLPCheck.DaisyChainEthernet:
                    var headmodule = ((IConfigObject)ConfigObject).GetHeadmodule();
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture,
                                                               Utility.GetResourceString(
                                                                   "Msg_SharedDevice_IsoNotPossibleWithSharedIF"),
                                                               headmodule.GetName(),
                                                               ((IConfigObject)ConfigObject).GetName());
                    break;
            }
            return true;

        }

        private bool SecondLevelValidationAppcycleTextBox(object inputValue,
                                                     ITypeDescriptorContext typeContext,
                                                     CultureInfo cultureInfo,
                                                     IErrorInfo errorInfo)
        {
            // startValidationFromStatus blocks the range check when parsing fails;
            // validationStatus is what the method returns.
            bool validationStatus = true;
            bool startValidationFromStatus = true;

            // Check if it is decimal
            double doubleValue;
            // The text is parsed with invariant culture, so "0.500" is read as one half whatever
            // the UI culture. Text that does not parse, such as "abc", sets Error without a
            // description and returns false.
            if (!double.TryParse(inputValue as string, NumberStyles.Number, CultureInfo.InvariantCulture, out doubleValue))
            {
                errorInfo.ErrorState = ErrorState.Error;
                validationStatus = false;
                startValidationFromStatus = false;
            }

            if (startValidationFromStatus == true)
            {
                // The controller is found through the IO system of this device interface
                // submodule, and the utility checks the parsed value against it.
                var objController = NavigationUtilities.GetControllerOfIOSystem(NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule((IConfigObject)ConfigObject));

                var result = PnIsochronUtilities.Appcycle2ndLevelValidationValueCheck(objController, ConfigObject, doubleValue);
                if (result.isValid == false)
                {
                    errorInfo.ErrorState = ErrorState.Error;
                    // When the value is not valid, the message text is built from the check result
                    // by the utility.
                    errorInfo.ErrorDescription = PnIsochronUtilities.AppcycleTextBoxErrorFormat(result);
                    validationStatus = false;
                }
            }

            return validationStatus;
        }

        /// <summary>
        /// Reads the current Ti/To calculation mode from the BL property.
        /// </summary>
        private object GetHandlerTiToModeComboBox(PropertyAdapterBase info)
        {
            var bp = BLService.GetBLProperty<uint>("PnIsoTiToCalcMode");
            return bp.PropertyValue;
        }

        /// <summary>
        /// Writes the mode and then switches the Ti/To inputs between editable and read-only.
        /// </summary>
        private void SetHandlerTiToModeComboBox(PropertyAdapterBase info, object value)
        {
            // The selected value is converted to uint before it is written to "PnIsoTiToCalcMode".
            var mode = System.Convert.ToUInt32(value);
            var bp = BLService.GetBLProperty<uint>("PnIsoTiToCalcMode");
            bp.PropertyValue = mode;

            // Only mode 2 (NotCalculated) lets the user type Ti and To. Any other mode, for
            // example 0, makes both inputs read-only.
            if (mode != 2 /*NotCalculated */)
            {
                this["IsoTimeTiNumericUpDown"].ReadOnly = true;
                this["IsoTimeToNumericUpDown"].ReadOnly = true;
            }
            else
            {
                this["IsoTimeTiNumericUpDown"].ReadOnly = false;
                this["IsoTimeToNumericUpDown"].ReadOnly = false;
            }
            // All four controls are refreshed so they show the values the BL holds for the new
            // mode.
            RefreshControl("IsoTimeTiNumericUpDown");
            RefreshControl("IsoTimeToNumericUpDown");
            RefreshControl("IsoTiRangesTextBox");
            RefreshControl("IsoToRangesTextBox");
        }

        /// <summary>
        /// Writes "PnIsoTi" and then re-validates the adapter against the value that was stored.
        /// </summary>
        private void SetHandlerTimeTiNumericUpDown(PropertyAdapterBase adapter, object propertyValue)
        {
            var timeBP = BLService.GetBLProperty<decimal>("PnIsoTi");
            timeBP.PropertyValue = System.Convert.ToDecimal(propertyValue);
            adapter.ReValidate();
        }

        /// <summary>
        /// Reads the current Ti value from "PnIsoTi".
        /// </summary>
        private object GetHandlerTimeTiNumericUpDown(PropertyAdapterBase adapter)
        {
            var timeBP = BLService.GetBLProperty<decimal>("PnIsoTi");
            return timeBP.PropertyValue;
        }

        /// <summary>
        /// Turns the TiBLPCheck result for the proposed Ti into a message. It returns false only
        /// for TiToCannotBeCalculated and GreaterThanTimeRangeMax.
        /// </summary>
        private bool SecondLevelValidationTimeTiNumericUpDown(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {

            var timeBP = BLService.GetBLProperty<decimal, PnIsochronBaseBLC.TiBLPCheck>("PnIsoTi");
            var sendClockBP = BLService.GetBLProperty<decimal>("IsoSendclock");
            var timeMinCalculatedBP = BLService.GetBLProperty<decimal>("PnIsoTiMinCalculated");
            var timeRangesBP = BLService.GetBLProperty<decimal>("PnIsoTiRanges");
            var timeRangesTextBoxBLP = BLService.GetBLProperty<decimal>("IsoTiRangesTextBox");
            var devNameBLP = BLService.GetBLProperty<string>("DeviceName");
            var validationStatus = true;
            // This converter formats the raster message values with m_DecimalValues digits.
            var namedValuesConverter = new DecimalTypeConverter(InputType.Decimal, m_DecimalValues);

            var validationCheck = timeBP.Validate(System.Convert.ToDecimal(inputValue));
            switch (validationCheck)
            {
                // The sendclock in this message is formatted with three decimals, for example 1
                // becomes "1.000".
                case PnIsochronBaseBLC.TiBLPCheck.TiToCannotBeCalculated:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_TiToCannotBeCalculated"), devNameBLP.PropertyValue, sendClockBP.PropertyValue.ToString("0.000", CultureInfo.InvariantCulture));
                    validationStatus = false;
                    break;
                // An error message is shown, but the method still returns true for this case.
                case PnIsochronBaseBLC.TiBLPCheck.InvalidTimeTi:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_ValidationErrorInvalidTiValue"), timeMinCalculatedBP.PropertyValue, timeRangesBP.PropertyValue);
                    validationStatus = true;
                    break;
                case PnIsochronBaseBLC.TiBLPCheck.GreaterThanTimeRangeMax:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_ValidationErrorInvalidTiValue"), timeMinCalculatedBP.PropertyValue, timeRangesBP.PropertyValue);
                    validationStatus = false;
                    break;
                // The message formats the stored "PnIsoTi" value, not inputValue, together with
                // the raster value of "IsoTiRangesTextBox".
                case PnIsochronBaseBLC.TiBLPCheck.NotMultipleOfRaster:
                    errorInfo.ErrorState = ErrorState.Error;
                    var timeBPRasterValue = namedValuesConverter.ConvertToInvariantString(timeBP.PropertyValue);
                    var timeRangesTextBoxRasterValue = namedValuesConverter.ConvertToInvariantString(timeRangesTextBoxBLP.PropertyValue);
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_ValidationErrorTiNotMultiplesOfRaster"), timeBPRasterValue, timeRangesTextBoxRasterValue);
                    break;
                case PnIsochronBaseBLC.TiBLPCheck.TiGreaterThanAppCycle:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_TiToGreaterThanAppCycle"));
                    break;
                // A valid value shows an info message with the calculated minimum and the range
                // value.
                default:
                    errorInfo.ErrorState = ErrorState.Info;
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_ValidationInfoValueRange"), timeMinCalculatedBP.PropertyValue, timeRangesBP.PropertyValue);
                    break;
            }

            // The sendclock validator also reports the TiToCannotBeCalculated state, so it is
            // re-run after every Ti validation to keep both messages consistent.
            this["IsoSendclockTextBox"].ReValidate();
            return validationStatus;

        }

        /// <summary>
        /// Writes "PnIsoTo" and then re-validates the adapter, the mirror of the Ti setter.
        /// </summary>
        private void SetHandlerTimeToNumericUpDown(PropertyAdapterBase adapter, object propertyValue)
        {
            var toBP = BLService.GetBLProperty<decimal>("PnIsoTo");
            toBP.PropertyValue = System.Convert.ToDecimal(propertyValue);
            adapter.ReValidate();
        }

        /// <summary>
        /// Reads the current To value from "PnIsoTo".
        /// </summary>
        private object GetHandlerTimeToNumericUpDown(PropertyAdapterBase adapter)
        {
            var toBP = BLService.GetBLProperty<decimal>("PnIsoTo");
            return toBP.PropertyValue;
        }

        /// <summary>
        /// The same mapping as for Ti, using ToBLPCheck and the To properties. It returns false
        /// only for TiToCannotBeCalculated and GreaterThanTimeRangeMax.
        /// </summary>
        private bool SecondLevelValidationTimeToNumericUpDown(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {

            var toBP = BLService.GetBLProperty<decimal, PnIsochronBaseBLC.ToBLPCheck>("PnIsoTo");
            var sendClockBP = BLService.GetBLProperty<decimal>("IsoSendclock");
            var toMinCalculatedBP = BLService.GetBLProperty<decimal>("PnIsoToMinCalculated");
            var toRangesBP = BLService.GetBLProperty<decimal>("PnIsoToRanges");
            var toRangesTextBoxBLP = BLService.GetBLProperty<decimal>("IsoToRangesTextBox");
            var devNameBLP = BLService.GetBLProperty<string>("DeviceName");
            var validationStatus = true;
            var namedValuesConverter = new DecimalTypeConverter(InputType.Decimal, m_DecimalValues);

            var validationCheck = toBP.Validate(System.Convert.ToDecimal(inputValue));
            switch (validationCheck)
            {
                case PnIsochronBaseBLC.ToBLPCheck.TiToCannotBeCalculated:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_TiToCannotBeCalculated"), devNameBLP.PropertyValue, sendClockBP.PropertyValue.ToString("0.000", CultureInfo.InvariantCulture));
                    validationStatus = false;
                    break;
                case PnIsochronBaseBLC.ToBLPCheck.InvalidTimeTo:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_ValidationErrorInvalidToValue"), toMinCalculatedBP.PropertyValue, toRangesBP.PropertyValue);
                    // As for Ti, this case shows an error but returns true.
                    validationStatus = true;
                    break;
                case PnIsochronBaseBLC.ToBLPCheck.GreaterThanTimeRangeMax:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_ValidationErrorInvalidToValue"), toMinCalculatedBP.PropertyValue, toRangesBP.PropertyValue);
                    validationStatus = false;
                    break;
                case PnIsochronBaseBLC.ToBLPCheck.NotMultipleOfRaster:
                    errorInfo.ErrorState = ErrorState.Error;
                    // The stored "PnIsoTo" value and the To raster are formatted with
                    // m_DecimalValues digits.
                    var toBPRasterValue = namedValuesConverter.ConvertToInvariantString(toBP.PropertyValue);
                    var toRangesTextBoxRasterValue = namedValuesConverter.ConvertToInvariantString(toRangesTextBoxBLP.PropertyValue);
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_ValidationErrorToNotMultiplesOfRaster"), toBPRasterValue, toRangesTextBoxRasterValue);
                    break;
                case PnIsochronBaseBLC.ToBLPCheck.TiGreaterThanAppCycle:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_TiToGreaterThanAppCycle"));
                    break;
                default:
                    errorInfo.ErrorState = ErrorState.Info;
                    errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_ValidationInfoValueRange"), toMinCalculatedBP.PropertyValue, toRangesBP.PropertyValue);
                    break;
            }
            // The sendclock validation is re-run after every To validation as well.
            this["IsoSendclockTextBox"].ReValidate();
            return validationStatus;

        }
        /// <summary>
        /// Reads "IsoTiRangesTextBox" for the Ti ranges text box.
        /// </summary>
        private object GetHandlerTiInterval(PropertyAdapterBase adapter)
        {
            var bp = BLService.GetBLProperty<decimal>("IsoTiRangesTextBox");

            // Underlying value is string: Hence fields will be UsedToString() and InvariantValue().
            return bp.PropertyValue.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads "IsoToRangesTextBox" for the To ranges text box.
        /// </summary>
        private object GetHandlerToInterval(PropertyAdapterBase adapter)
        {
            var bp = BLService.GetBLProperty<decimal>("IsoToRangesTextBox");

            // Underlying value is string: Hence fields will be UsedToString() and InvariantValue().
            return bp.PropertyValue.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the decimal sendclock to float through an invariant string, so culture cannot
        /// change the separator, and returns the text formatted by GetUpdateTimeFormatted.
        /// </summary>
        private object GetHandlerSendclockTextBox(PropertyAdapterBase adapter)
        {
            // "Isochronous Cycle Time (ms) : X.XXX " - This property is a display only but a second level validation is associated with it
            var bp = BLService.GetBLProperty<decimal>("IsoSendclock");

            // Associated with this button is a 'Assign Values' link that opens up a dialog that shows what all can be changed to determine
            // the Sendclock, when those options are selected the UI DLL on clicking assign values presses OK on the dialog - this causes the BL property to be Validated.
            return AttributeUtilities.GetUpdateTimeFormatted(float.Parse(bp.PropertyValue.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Validates the displayed sendclock. It fails only when the BL check reports
        /// TiToCannotBeCalculated.
        /// </summary>
        private bool SecondLevelValidationSendclockTextBox(object inputValue,
                                                     ITypeDescriptorContext typeContext,
                                                     CultureInfo cultureInfo,
                                                     IErrorInfo errorInfo)
        {
            var sendClockBP = BLService.GetBLProperty<decimal, PnIsochronBaseBLC.SendclockBLPCheck>("IsoSendclock");
            var devNameBLP = BLService.GetBLProperty<string>("DeviceName");
            // When the typed property is missing, the validation passes. The input is converted
            // with invariant culture before the check.
            if (sendClockBP != null && sendClockBP.Validate(System.Convert.ToDecimal(inputValue, CultureInfo.InvariantCulture)) == PnIsochronBaseBLC.SendclockBLPCheck.TiToCannotBeCalculated)
            {
                errorInfo.ErrorState = ErrorState.Error;
                // The message shows inputValue exactly as it was passed in, together with the
                // device name.
                errorInfo.ErrorDescription = string.Format(CultureInfo.InvariantCulture, Utility.GetResourceString("Msg_TiToCannotBeCalculated"), devNameBLP.PropertyValue, inputValue);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The appcycle value is a float BL property. It goes through the same invariant round-trip
        /// and formatting as the sendclock.
        /// </summary>
        private object GetHandlerAppcycleTextBox(PropertyAdapterBase adapter)
        {
            // "Configured Application cycle time (ms) : X.XXX " - This property is a display along with an active link to a PVC, 
            // that field is where assignment to OB/dynamic mode takes place - hence the property adapter really only provides a get
            // handler.
            var bp = BLService.GetBLProperty<float>("IsoAppcycleTextBox");

            return AttributeUtilities.GetUpdateTimeFormatted(float.Parse(bp.PropertyValue.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
        }
        #endregion Private Internal Methods - Mvvm Functions

        /// <summary>
        /// Builds the clock-sync adapters without a tree node, for printing. It uses the same page
        /// id, so the same page filter applies.
        /// </summary>
        internal void CreatePropertyAdaptersForPrinting(IConfigPropertyContainer propertyContainer)
        {
            CreatePropertyAdaptersForPage(propertyContainer, String.Empty, "sec_ClockSyncHeader");
        }

        /// <summary>
        /// Loads the combo box choices and sets the initial read-only state of Ti/To from the
        /// stored mode.
        /// </summary>
        private void InitializeTiToModeComboBox()
        {
            var namedValuesBP = BLService.GetBLProperty<List<NamedValue>>("Xdd:PnIsoTiToCalcMode/Enumerated");
            var tiToModeBP = BLService.GetBLProperty<uint>("PnIsoTiToCalcMode");

            // The choices come from the enumerated BL property "Xdd:PnIsoTiToCalcMode/Enumerated";
            // Refresh makes the combo box show them.
            this["IsoTiToValuesModeComboBox"].NamedValues = namedValuesBP.PropertyValue;
            this["IsoTiToValuesModeComboBox"].Refresh();
            // With one choice or none there is nothing to pick, so the combo box is disabled.
            if (namedValuesBP.PropertyValue.Count <= 1)
                this["IsoTiToValuesModeComboBox"].Enable = false;
            
            // Same rule as in SetHandlerTiToModeComboBox: only mode 2 (NotCalculated) leaves Ti
            // and To editable.
            if (tiToModeBP.PropertyValue != 2/*NotCalculated*/)
            {
                this["IsoTimeTiNumericUpDown"].ReadOnly = true;
                this["IsoTimeToNumericUpDown"].ReadOnly = true;
            }
            else
            {
                this["IsoTimeTiNumericUpDown"].ReadOnly = false;
                this["IsoTimeToNumericUpDown"].ReadOnly = false;
            }
        }

        /// <summary>
        /// This handler is attached only when m_PvcNavigator is non-null.
        /// </summary>
        private void OnNavigateSendclockSettingsButtonPressed(object sender, EventArgs e)
        {
            // navigate to settings
            m_PvcNavigator.Navigate();
        }

        /// <summary>
        /// Chooses the target in a fixed order: first the CPU section when "IsOBSettingsAtCPU" is
        /// true, then the controller-interface path when IsPNDriver is true, else the assigned OB.
        /// </summary>
        private void OnNavigateAppcycleSettingsButtonPressed(object sender, EventArgs e)
        {
            var isoSettingsCPUBP = BLService.GetBLProperty<bool>("IsOBSettingsAtCPU");
            if (isoSettingsCPUBP.PropertyValue)
            {
                GotoOBSettingsAtCPU();
                return;
            }
            else if (IsPNDriver())
            {
                GoToIsochronSectionAtPnDriverIe();
                return;
            }
            else
            {
                // The locator is built from the working context and the OB found by GetAssignedOB.
                // When no navigator is returned, the click does nothing.
                var navigator = PnIsochronUtilities.GetLocationNavigatorToObjectBlock(Siemens.Welrator.HwConfiguration.Basics.Utilities.GeneralUtilities.GetWorkingContext(ConfigObject), GetAssignedOB(), SelectedOBAttribute.Ob);
                if (navigator != null)
                {
                    navigator.Goto(ViewWorkingContext, null);
                }
            }
        }
        /// <summary>
        /// Opens the isochron section in the property view of the controller interface.
        /// </summary>
        private void GoToIsochronSectionAtPnDriverIe()
        {
            // IsochronousSection in PN Driver IE module will be opened from properties (right menu) -> Advanced Settings (folder icon) -> Isochronous Mode (document icon)

            var pnDriverIERoot = ConfigObject.CoreObject.GetControllerInterfaceOfDeviceInterface();
            // When no controller interface is found for this device interface, nothing happens.
            if (pnDriverIERoot == null)
                return;

            var pnDriverIERootContainer = pnDriverIERoot.GetContainer();
            // Path of the Isochron Advanced setting in the PN Driver's PVC is defined here
            var pathToIsochronParameters = string.Format("{0}.{1}.{2}", "offline_property_menu", "ParameterAdvancedOptionsMenu", "sec_Isochron");
            GeneralUtilities.GotoSection(
                pnDriverIERootContainer,
                pathToIsochronParameters,
                string.Empty,
                m_ViewContext,
                "LogicalNet",
                "Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.ViewManagement.FrameGroupManager");
        }

        /// <summary>
        /// True only when a controller object exists and its config-object type name contains the
        /// fixed marker text.
        /// </summary>
        private bool IsPNDriver()
        {
            var controllerObj = BLService.GetBLProperty<IConfigBase>("ControllerObject").PropertyValue;
            if (controllerObj == null || !controllerObj.ConfigObjectType.Name.Contains("PNDriver"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the OB assigned to this interface's IO system. It returns null at each step that
        /// finds nothing.
        /// </summary>
        private IOBInfo GetAssignedOB()
        {
            IConfigObject blockedConfigObject = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule((IConfigObject)ConfigObject);
            if (blockedConfigObject == null)
                return null;

            // -1 marks a missing "PositionNumber" attribute, and the method then returns null.
            int positionNumber = blockedConfigObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);
            if (positionNumber == -1)
                return null;

            IConfigBase objController = BLService.GetBLProperty<IConfigBase>("ControllerObject").PropertyValue;
            if (objController == null)
                return null;

            // A missing "PnIoSystemNumber" defaults to int.MaxValue, so only the position number
            // can normally match.
            var pnIoSystemNumber = blockedConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIoSystemNumber", new AttributeAccessCode(), int.MaxValue);

            // Get all OBs filtering based on the controller
            var availableOBs = (ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport.OBManager") as IOBAccess)?.GetAllOBsFiltered(objController.CoreObject.GetName(), new List<OBType> { OBType.DP_NORM, OBType.DP_ISOCHRONOUS });
            if (availableOBs == null)
                return null;

            // The first OB whose selected bus number equals either number wins. For example, with
            // position 100 and IO system 1, an OB with bus number 1 or 100 matches.
            return availableOBs.FirstOrDefault(x => ((long)x.HwcnIsoInfo.ApplicationSelectedBusNumber == positionNumber) || ((long)x.HwcnIsoInfo.ApplicationSelectedBusNumber == pnIoSystemNumber));
        }

        /// <summary>
        /// Formats "TiIncrement" with m_DecimalValues digits; the up-down control uses the text as
        /// its step.
        /// </summary>
        private string GetTiNumericUpDownIncrementCallback()
        {
            string incrementValue;
            var incrementBP = BLService.GetBLProperty<decimal>("TiIncrement");
            var dectohex = new DecimalTypeConverter(InputType.Decimal, m_DecimalValues);
            incrementValue = dectohex.ConvertToString(incrementBP.PropertyValue);
            return incrementValue;
        }

        /// <summary>
        /// Formats "TiDecrement" the same way, as the downward step for the Ti control.
        /// </summary>
        private string GetTiNumericUpDownDecrementCallback()
        {
            string decrementValue;
            var decrementBP = BLService.GetBLProperty<decimal>("TiDecrement");
            var dectohex = new DecimalTypeConverter(InputType.Decimal, m_DecimalValues);
            decrementValue = dectohex.ConvertToString(decrementBP.PropertyValue);
            return decrementValue;
        }

        /// <summary>
        /// Formats "ToIncrement" as the upward step text for the To control.
        /// </summary>
        private string GetToNumericUpDownIncrementCallback()
        {
            string incrementValue;
            var incrementBP = BLService.GetBLProperty<decimal>("ToIncrement");
            var dectohex = new DecimalTypeConverter(InputType.Decimal, m_DecimalValues);
            incrementValue = dectohex.ConvertToString(incrementBP.PropertyValue);
            return incrementValue;
        }

        /// <summary>
        /// Formats "ToDecrement" as the downward step text for the To control.
        /// </summary>
        private string GetToNumericUpDownDecrementCallback()
        {
            string decrementValue;
            var decrementBP = BLService.GetBLProperty<decimal>("ToDecrement");
            var dectohex = new DecimalTypeConverter(InputType.Decimal, m_DecimalValues);
            decrementValue = dectohex.ConvertToString(decrementBP.PropertyValue);
            return decrementValue;
        }

        /// <summary>
        /// Provides the undo description for the checkbox, the mode combo box and the two time
        /// inputs. Every other case gets "default" texts.
        /// </summary>
        private void IsochronDescriptionProvider(IPropertyAdapter propertyAdapter,
            ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            var lnInfBLP = BLService.GetBLProperty<string>("InterfaceName");

            // Lod Value
            var modifyUndoText = "Undo_Modify";

            // Without a command there is nothing to describe, so all three outputs are "default".
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }
            // The format arguments for "Undo_Modify" are the control label (slot 0), the interface
            // heading (slot 1) and the interface name from "InterfaceName" (slot 2); only slot 0
            // depends on the adapter.
            object[] objects = new object[3];
            objects[1] = new MultiLanguageString("Heading_ProfinetInterface", typeof(PNFunctions));
            objects[2] = lnInfBLP.PropertyValue;

            switch (propertyAdapter.PropertyName)
            {
                // The checkbox label comes from "Heading_OperateInIsochronousMode".
                case "IsoIsochronActiveCheckBox":
                    objects[0] = Utility.GetResourceString("Heading_OperateInIsochronousMode");
                    simpleDescription = new MultiLanguageString(modifyUndoText, typeof(PNFunctions), objects);
                    detailedDescription = "ReturnDetailedDescription";
                    tooltipText = "ReturnTooltipText";
                    break;
                case "IsoTiToValuesModeComboBox":
                    objects[0] = Utility.GetResourceString("Heading_TiToValuesLabel");
                    simpleDescription = new MultiLanguageString(modifyUndoText, typeof(PNFunctions), objects);
                    detailedDescription = "ReturnDetailedDescription";
                    tooltipText = "ReturnTooltipText";
                    break;
                case "IsoTimeTiNumericUpDown":
                    objects[0] = Utility.GetResourceString("Heading_TimeTiLabel");
                    simpleDescription = new MultiLanguageString(modifyUndoText, typeof(PNFunctions), objects);
                    detailedDescription = "ReturnDetailedDescription";
                    tooltipText = "ReturnTooltipText";
                    break;
                case "IsoTimeToNumericUpDown":
                    objects[0] = Utility.GetResourceString("Heading_TimeToLabel");
                    simpleDescription = new MultiLanguageString(modifyUndoText, typeof(PNFunctions), objects);
                    detailedDescription = "ReturnDetailedDescription";
                    tooltipText = "ReturnTooltipText";
                    break;
                // For any other adapter the arguments array is unused and "default" texts are
                // returned.
                default:
                    simpleDescription = "default";
                    detailedDescription = "default";
                    tooltipText = "default";
                    break;
            }
        }

        /// <summary>
        /// Jumps to the interrupt settings of the controller. Nothing happens without a controller
        /// object.
        /// </summary>
        private void GotoOBSettingsAtCPU()
        {
            var controllerBP = BLService.GetBLProperty<IConfigBase>("ControllerObject");
            if (controllerBP.PropertyValue == null)
                return;

            // The BL can supply the section path. A null or empty value falls back to
            // "ParameterInterruptsMenu.ParameterSynchronousCycleInterruptsMenu".
            string parameterPath = BLService.GetBLProperty<string>("IsochronInterruptsSectionOfCPU").PropertyValue;
            if (string.IsNullOrEmpty(parameterPath))
                parameterPath = String.Format("{0}.{1}", "ParameterInterruptsMenu", "ParameterSynchronousCycleInterruptsMenu");

            GeneralUtilities.GotoSection(controllerBP.PropertyValue.CoreObject, parameterPath, string.Empty, m_ViewContext,
                "LogicalNet",
                "Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.ViewManagement.FrameGroupManager");
        }

        #region Private Static Methods
        /// <summary>
        /// Compares "PnIoOperatingMode" with 3. A missing attribute defaults to 0, which gives
        /// false.
        /// </summary>
        private bool IsIDeviceInterface()
        {
            return ((IConfigObject)this.ConfigObject).AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", new AttributeAccessCode(), 0).Equals(Convert.ToUInt32(3));
        }
        /// <summary>
        /// Removes every Section with the given name anywhere below rootNode, but not rootNode
        /// itself. The name is placed into the XPath as given.
        /// </summary>
        private static void RemoveSectionFromXml(XmlNode rootNode, String sectionName)
        {
            String xpath = "descendant::Section[@name = '" + sectionName + "']";
            XmlNodeList sectionNodeList = rootNode.SelectNodes(xpath);
            if (sectionNodeList != null)
            {
                foreach (XmlNode xmlNode in sectionNodeList)
                {
                    xmlNode.ParentNode.RemoveChild(xmlNode);
                }
            }
        }

        /// <summary>
        /// Changes only the first matching Section, and only when it already has a text attribute.
        /// A null root or an empty new text leaves the XML unchanged.
        /// </summary>
        private static void ReplaceTextAttributeOfSection(XmlNode rootNode, String sectionName, string newTextValue)
        {
            if (rootNode == null || string.IsNullOrEmpty(newTextValue))
                return;
            String xpath = "descendant::Section[@name = '" + sectionName + "']";
            XmlNode xmlNode = rootNode.SelectSingleNode(xpath);
            if (xmlNode != null && xmlNode.Attributes["text"] != null)
            {
                xmlNode.Attributes["text"].Value = newTextValue;
            }
        }
        #endregion Private Static Methods
        #region Internal Class


        /// <summary>
        /// Grid view data for the isochronous modules. It binds each row through the BL named
        /// "PnIsochronItemBL" and keeps the page's read-only flag.
        /// </summary>
        internal sealed class IsoModulesViewData : IsoModulesViewDataBase
        {

            public IsoModulesViewData(IConfigBase interfaceSubmodule,
bool isReadOnly)
                : base(interfaceSubmodule, "PnIsochronItemBL", isReadOnly)
            {
            }

        }

        #endregion
    }
}
