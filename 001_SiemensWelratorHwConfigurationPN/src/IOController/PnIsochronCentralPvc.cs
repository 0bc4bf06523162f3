/*
 * Backs a property page that edits isochronous settings for a central controller, binding page
 * controls to BL properties read and written through BLService. The page is built in a fixed
 * order: PrepareXmlTemplate trims or clears the XML template, GetClientCallbacks registers this
 * instance for four control targets, and CreatePropertyAdaptersForPage creates thin adapters whose
 * get, set and validation handlers read and write the BL properties. Control callbacks store the
 * send-clock picture container and the Ti and To numeric up-downs, which the change handlers later
 * reuse. Changes to the "PnIsochron" property or the sync mode re-enable, refill and revalidate
 * dependent controls. Dispose and OnDialogDestroy release the subscriptions and child controls.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.IsochronBase;
using static Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers.PnIsochronBaseBLC;
using GraphicsContainer = Siemens.Automation.UI.Controls.GraphicsContainer;
using HWObjectData = Siemens.Automation.DomainModel.HWObjectData;
using NumericUpDown = Siemens.Automation.UI.Controls.NumericUpDown;
using PNFunctionsResources = Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions;

#endregion

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController
{
    public class PnIsochronCentralPvc : PnIsochronPvcBase, IDisposable
    {
        /// <summary>
        /// Number of decimal places passed to every DecimalTypeConverter that formats Ti and To
        /// values, including their up and down step strings.
        /// </summary>
        public const int m_DecimalValues = 6;
        /// <summary>
        /// Service provider kept only so SetGoToSection can pass it to
        /// GeneralUtilities.GotoSection; Dispose sets it to null.
        /// </summary>
        IServiceProvider m_ViewContext;
        /// <summary>
        /// Set by Dispose(bool) on its first call so later calls return at once.
        /// </summary>
        private bool m_IsDisposed;

        /// <summary>
        /// Passes "PnIsochronCentralBL" to the base constructor, then builds the modules grid data
        /// and its columns; isReadOnly is used only for that grid data.
        /// </summary>
        public PnIsochronCentralPvc(IConfigBase cpu,
            string dialogId,
            IList<string> treeAnchors,
            IServiceProvider viewContext,
            bool isReadOnly = false)
            : base(cpu, dialogId, treeAnchors, "PnIsochronCentralBL")
        {
            #region Parameter check

            // The base constructor has already run with cpu by the time this check throws.
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }

            #endregion

            m_ViewContext = viewContext;

            // The columns are created right away, so the grid data is complete before
            // IsoModulesContainerCallback builds the grid that shows it.
            IsoModulesGridViewData = new IsoModulesViewData(cpu, isReadOnly);
            IsoModulesGridViewData.CreateColumns();
        }

        #region IsoModulesGridViewData

        /// <summary>
        /// Grid data for the isochronous modules list, bound to "PnIsochronCentralItemBL"; all
        /// behaviour comes from IsoModulesViewDataBase.
        /// </summary>
        internal sealed class IsoModulesViewData : IsoModulesViewDataBase
        {
            public IsoModulesViewData(IConfigBase controller, bool isReadOnly)
                : base(controller, "PnIsochronCentralItemBL", isReadOnly)
            {
            }
        }

        #endregion // IsoModulesGridViewData

        /// <summary>
        /// Stored by NavigateSendclockSettingsPictureContainerCallBack and used by
        /// RefreshSendClockPictureBox without a null check, so that callback must run before the
        /// page reacts to sync-mode or isochron changes.
        /// </summary>
        private GraphicsContainer m_NavigateSendclockSettingsPictureContainer;
        /// <summary>
        /// Picks up the hosted send-clock navigation picture and sets its first state from the
        /// "IsoSyncMode" BL property, then wires its Click to the navigation handler.
        /// </summary>
        public void NavigateSendclockSettingsPictureContainerCallBack(Control control)
        {
            if (control == null)
            {
                // A null control leaves the field unchanged and subscribes nothing.
                return;
            }

            // Set reference for control that should be refreshed on property changed
            m_NavigateSendclockSettingsPictureContainer = control as GraphicsContainer;

            var image = new System.Drawing.Bitmap(PNFunctionsResources.ICO_PE_Goto);
            IBLProperty<int> syncMode = BLService.GetBLProperty<int>("IsoSyncMode");

            // The image is set only when the container has none yet and a nonzero sync mode is
            // selected; in every other case, including an image that is already set, the container
            // is disabled instead.
            if (m_NavigateSendclockSettingsPictureContainer.Image == null &&
                syncMode.PropertyValue != 0)
            {
                m_NavigateSendclockSettingsPictureContainer.Image = image;
            }
            else
            {
                m_NavigateSendclockSettingsPictureContainer.Enabled = false;
            }

            // Each call adds another Click subscription to the stored container.
            m_NavigateSendclockSettingsPictureContainer.Click += OnNavigateSendclockSettingsButtonPressed;
        }

        /// <summary>
        /// Builds the isochronous modules grid, gives it an accessible name, places it inside the
        /// host control and loads its rows; a null host makes it return without creating the grid.
        /// </summary>
        public void IsoModulesContainerCallback(Control control)
        {
            if (control == null)
            {
                return;
            }

            Control gridControl = null;
            CreateIsoModulesGrid();
            // The grid is added to the host's Controls before ReloadIsoModules, so the rows are
            // loaded into a control that is already parented.
            gridControl = IsoModulesGrid as Control;
            gridControl.AccessibleName = "IsoModules_Grid";
            control.Controls.Add(gridControl);
            ReloadIsoModules();
        }

        /// <summary>
        /// Ti up-down stored so its step callbacks stay attached; the Ti value itself is read and
        /// written through the "IsoTimeTiNumericUpDown" adapter.
        /// </summary>
        private NumericUpDown m_TiNumericUpDownControl;
        /// <summary>
        /// Sets up the Ti up-down with a lower bound of zero, no practical upper bound, at most ten
        /// typed characters and a unit label; limits beyond these come from the Ti validation
        /// handler.
        /// </summary>
        public void IsoTimeTiNumericUpDownCallBack(Control control)
        {
            #region Parameter check

            if (control == null)
            {
                // Unlike the picture and grid callbacks, which ignore a null control, the numeric
                // up-down callbacks throw.
                throw new ArgumentNullException("control");
            }

            #endregion

            var numericUpDown = control as NumericUpDown;
            // A control of another type is accepted silently and left as it is.
            if (numericUpDown != null)
            {
                numericUpDown.Minimum = Convert.ToDecimal(value: 0);
                numericUpDown.Maximum = Decimal.MaxValue;
                numericUpDown.MaxLength = 10;

                numericUpDown.UnitText = Utility.GetResourceString("Heading_Ms");
                numericUpDown.ShowUnitText = true;

                m_TiNumericUpDownControl = numericUpDown;
                // The up and down buttons take their step strings from the "TiIncrement" and
                // "TiDecrement" BL properties through the two Ti callbacks below.
                m_TiNumericUpDownControl.AddUpDownCallbacks(GetTiNumericUpDownIncrementCallback,
                                                             GetTiNumericUpDownDecrementCallback);
            }
        }

        private NumericUpDown m_ToNumericUpDownControl;
        /// <summary>
        /// Same setup as the Ti up-down, but its step strings come from "ToIncrement" and
        /// "ToDecrement".
        /// </summary>
        public void IsoTimeToNumericUpDownCallBack(Control control)
        {
            #region Parameter check

            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            #endregion

            var numericUpDown = control as NumericUpDown;
            if (numericUpDown != null)
            {
                numericUpDown.Minimum = Convert.ToDecimal(value: 0);
                numericUpDown.Maximum = Decimal.MaxValue;
                numericUpDown.MaxLength = 10;

                numericUpDown.UnitText = Utility.GetResourceString("Heading_Ms");
                numericUpDown.ShowUnitText = true;

                m_ToNumericUpDownControl = numericUpDown;
                m_ToNumericUpDownControl.AddUpDownCallbacks(GetToNumericUpDownIncrementCallback,
                                                             GetToNumericUpDownDecrementCallback);
            }
        }

        #region IDisposable-Support

        /// <summary>
        /// Gets whether this instance has been disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return m_IsDisposed;
            }
        }


        /// <summary>
        /// Runs the managed cleanup once and suppresses finalization; a second call does nothing
        /// because of m_IsDisposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// After the base has prepared the template, a controller whose "SUPPORT_CENTRAL_ISOCHRON"
        /// attribute is false or missing gets an emptied template node, so no isochron controls are
        /// shown at all.
        /// </summary>
        protected override void PrepareXmlTemplate(XmlNode targetNode)
        {
            base.PrepareXmlTemplate(targetNode);

            if (!ConfigObject.AttributeAccess.GetAnyAttribute("SUPPORT_CENTRAL_ISOCHRON",
                                                              new AttributeAccessCode(),
                                                              defaultValue: false))
            {
                // A null target node is only skipped here; the method still returns without
                // removing anything.
                if (targetNode != null)
                {
                    targetNode.RemoveAll();
                }

                return;
            }

            // With central isochron supported, these five base-template controls are removed; the
            // sync-mode combo, send-clock combo, picture container and the central Ti/To mode
            // combo are what this page uses instead.
            this.RemoveControl(targetNode, "IsoAppcycleLabel");
            this.RemoveControl(targetNode, "IsoAppcycleTextBox");
            this.RemoveControl(targetNode, "NavigateAppcycleSettingsPictureContainer");
            this.RemoveControl(targetNode, "IsoSendclockTextBox");
            this.RemoveControl(targetNode, "IsoTiToValuesModeComboBox");
        }

        protected override XmlNode ConstructXmlDialogContainingNode(string sectionName)
        {
            XmlNode result = base.ConstructXmlDialogContainingNode(sectionName);
            return result.SelectSingleNode(string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                         format: "//Page[@name='{0}']", arg0: sectionName));
        }

        /// <summary>
        /// For the "ParameterIsochronMenu" anchor it looks up the "sec_ClockSyncHeader" tree node
        /// in the dialog's XML hierarchy and sets its text to the localized isochronous-mode
        /// heading; every other anchor falls through to the base implementation.
        /// </summary>
        protected override IRequestedNodeInfo FillNodeInfo(string anchorId,
                                                            string parentNodeId,
                                                            string parentNodeText,
                                                            string parentNodeAccName)
        {
            XmlNode resultNode = null;

            if (anchorId == "ParameterIsochronMenu")
            {
                XmlNode node = GetXmlTreeHierarchyNode(GetXmlDialogContainingNode());
                resultNode = node.SelectSingleNode("TreeNode[@nodeID='sec_ClockSyncHeader']");
                resultNode.Attributes["text"].Value = Utility.GetResourceString("Heading_IsochronousMode");
            }

            // A node found for the isochron menu anchor is wrapped and returned, skipping the base
            // lookup.
            if (resultNode != null)
            {
                return new RequestedNodeInfo(resultNode);
            }

            return base.FillNodeInfo(anchorId, parentNodeId, parentNodeText, parentNodeAccName);
        }

        /// <summary>
        /// Adds this instance as the callback target for the grid host, picture container and both
        /// numeric up-downs on top of what the base registers; the four key strings must match the
        /// target IDs in the dialog template.
        /// </summary>
        protected override IDictionary<string, object> GetClientCallbacks()
        {
            IDictionary<string, object> baseCallbacks = base.GetClientCallbacks();
            if (baseCallbacks == null)
            {
                // The base may return null, so an empty dictionary is started; Dictionary.Add
                // throws if any of the four keys is already present in the base result.
                baseCallbacks = new Dictionary<string, object>();
            }

            baseCallbacks.Add(key: "IsoModulesContainerTargetId", this);
            baseCallbacks.Add(key: "NavigateSendclockSettingsPictureContainerTargetId", this);
            baseCallbacks.Add(key: "IsoTimeTiNumericUpDownTargetID", this);
            baseCallbacks.Add(key: "IsoTimeToNumericUpDownTargetID", this);
            return baseCallbacks;
        }

        /// <summary>
        /// Creates adapters only for the "sec_ClockSyncHeader" page after the base has added its
        /// own; each adapter links a control name to get, set and second-level validation handlers,
        /// and the enable and read-only states are set at the end from the current BL values.
        /// </summary>
        protected override void CreatePropertyAdaptersForPage(IConfigPropertyContainer propertyContainer,
                                                              string nodeId,
                                                              string pageId)
        {
            base.CreatePropertyAdaptersForPage(propertyContainer, nodeId, pageId);

            // Any other page, or a null container, gets only the base adapters.
            if (pageId != "sec_ClockSyncHeader" || propertyContainer == null)
            {
                return;
            }

            PropertyAdapterBase propertyAdapter = CreateThinPropertyAdapter(propertyName: "IsoSyncModeComboBox",
                                                                             typeof(int),
                getCallback: GetHandlerSyncModeComboBox,
                setCallback: SetHandlerSyncModeComboBox,
                typeConvertDescriptionProvider: null);
            ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = SecondLevelValidationSyncModeComboBox;
            propertyContainer.AddPropertyAdapter(propertyName: "IsoSyncModeComboBox", value: propertyAdapter);

            // InitializeSyncModeComboBox looks up this["IsoSyncModeComboBox"] and does nothing
            // when it is null, so it is called only after that adapter has been added.
            InitializeSyncModeComboBox();

            propertyAdapter = CreateThinPropertyAdapter(propertyName: "IsoSendclockComboBox",
                                                         typeof(decimal),
                getCallback: GetHandlerSendclockComboBox,
                setCallback: SetHandlerSendclockComboBox,
                typeConvertDescriptionProvider: null);
            ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = SecondLevelValidationSendclockComboBox;
            propertyContainer.AddPropertyAdapter(propertyName: "IsoSendclockComboBox", value: propertyAdapter);

            // The send-clock choices depend on the current sync mode, so they are filled after the
            // sync-mode adapter exists.
            InitializeSendClockComboBox();

            propertyAdapter = CreateThinPropertyAdapter(propertyName: "IsoIsochronActiveCheckBox",
                                                         typeof(bool),
                getCallback: GetHandlerIsochronActiveCheckBox,
                setCallback: SetHandlerIsochronActiveCheckBox,
                typeConvertDescriptionProvider: null);
            ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = SecondLevelValidationIsochronActiveCheckBox;
            propertyAdapter.DescriptionProvider = IsochronDescriptionProvider;
            propertyContainer.AddPropertyAdapter(propertyName: "IsoIsochronActiveCheckBox", value: propertyAdapter);

            propertyAdapter = CreateThinPropertyAdapter(propertyName: "IsoTimeTiNumericUpDown",
                                                         typeof(decimal),
                getCallback: GetHandlerTimeTiNumericUpDown,
                setCallback: SetHandlerTimeTiNumericUpDown,
                typeConvertDescriptionProvider: null);
            // Ti input is enabled only when the BL calculates a nonzero minimum Ti; a zero minimum
            // keeps the field disabled.
            IBLProperty<decimal> tiMinCalculated = BLService.GetBLProperty<decimal>("PnIsoTiMinCalculated");
            ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = SecondLevelValidationTimeTiNumericUpDown;
            propertyAdapter.DescriptionProvider = IsochronDescriptionProvider;
            // Ti values are shown and parsed with six decimal places through m_DecimalValues.
            propertyAdapter.TypeConverter =
                new DecimalTypeConverter(inputType: InputType.Decimal, decimalValues: PnIsochronCentralPvc.m_DecimalValues);
            propertyAdapter.Enable = tiMinCalculated.PropertyValue != Decimal.Zero;
            propertyContainer.AddPropertyAdapter(propertyName: "IsoTimeTiNumericUpDown", value: propertyAdapter);

            propertyAdapter = CreateThinPropertyAdapter(propertyName: "IsoTimeToNumericUpDown",
                                                         typeof(decimal),
                getCallback: GetHandlerTimeToNumericUpDown,
                setCallback: SetHandlerTimeToNumericUpDown,
                typeConvertDescriptionProvider: null);
            // The To field follows the same rule, enabled only while "PnIsoToMinCalculated" is
            // nonzero.
            IBLProperty<decimal> toMinCalculated = BLService.GetBLProperty<decimal>("PnIsoToMinCalculated");
            ((ThinPropertyAdapter)propertyAdapter).PropertyValidationValidateValue = SecondLevelValidationTimeToNumericUpDown;
            propertyAdapter.DescriptionProvider = IsochronDescriptionProvider;
            propertyAdapter.TypeConverter =
                new DecimalTypeConverter(inputType: InputType.Decimal, decimalValues: PnIsochronCentralPvc.m_DecimalValues);
            propertyAdapter.Enable = toMinCalculated.PropertyValue != Decimal.Zero;
            propertyContainer.AddPropertyAdapter(propertyName: "IsoTimeToNumericUpDown", value: propertyAdapter);

            // The Ti range text box has no set handler, so it only shows the BL value returned by
            // GetHandlerTiInterval.
            propertyAdapter = CreateThinPropertyAdapter(propertyName: "IsoTiRangesTextBox",
                                                         typeof(string),
                getCallback: GetHandlerTiInterval,
                setCallback: null,
                typeConvertDescriptionProvider: null);
            propertyAdapter.TypeConverter = new DecimalTypeConverter(inputType: InputType.Decimal, doShowExtension: true);
            propertyContainer.AddPropertyAdapter(propertyName: "IsoTiRangesTextBox", value: propertyAdapter);

            propertyAdapter = CreateThinPropertyAdapter(propertyName: "IsoToRangesTextBox",
                                                         typeof(string),
                getCallback: GetHandlerToInterval,
                setCallback: null,
                typeConvertDescriptionProvider: null);
            propertyAdapter.TypeConverter = new DecimalTypeConverter(inputType: InputType.Decimal, doShowExtension: true);
            propertyContainer.AddPropertyAdapter(propertyName: "IsoToRangesTextBox", value: propertyAdapter);

            // The central Ti/To mode combo works with uint values; the range text boxes and Ti/To
            // up-downs depend on its current mode.
            propertyAdapter = CreateThinPropertyAdapter(propertyName: "IsoTiToValuesModeComboBoxCentral",
                                                         typeof(uint),
                getCallback: GetHandlerTiToModeComboBox,
                setCallback: SetHandlerTiToModeComboBox,
                typeConvertDescriptionProvider: null);
            propertyAdapter.DescriptionProvider = IsochronDescriptionProvider;
            propertyContainer.AddPropertyAdapter(propertyName: "IsoTiToValuesModeComboBoxCentral", value: propertyAdapter);

            // Fills the mode choices and sets the Ti/To read-only state; it also runs after the Ti
            // and To adapters are added because it changes their ReadOnly flags.
            this.InitializeTiToModeComboBox();

            IBLProperty<bool> isoActiveBLP = BLService.GetBLProperty<bool>("PnIsochron");


            // Each call that builds this page adds another subscription; Dispose removes one.
            isoActiveBLP.PropertyChanged += OnIsochronActivatedBLP_PropertyChanged;

            // This startup state matches what OnIsochronActivatedBLP_PropertyChanged sets later:
            // isochron off disables the five editable controls.
            if(!isoActiveBLP.PropertyValue)
            {
                this["IsoTiToValuesModeComboBoxCentral"].Enable = false;
                this["IsoTimeTiNumericUpDown"].Enable = false;
                this["IsoTimeToNumericUpDown"].Enable = false;
                this["IsoSyncModeComboBox"].Enable = false;
                this["IsoSendclockComboBox"].Enable = false;
            }
            else
            {
                IBLProperty<int> syncMode = BLService.GetBLProperty<int>("IsoSyncMode");
                this["IsoSendclockComboBox"].Enable = true;
                // The send-clock combo is editable only with sync mode 0; any nonzero sync mode
                // makes it read-only, the same rule RefreshSendClockComboBox applies.
                this["IsoSendclockComboBox"].ReadOnly = syncMode.PropertyValue != 0;
            }
        }

        /// <summary>
        /// Runs when "PnIsochron" changes and brings the enabled states, the picture container, the
        /// validation messages and the modules grid in line with the new value.
        /// </summary>
        private void OnIsochronActivatedBLP_PropertyChanged(IBLProperty<bool> isoActiveBLP,
                                                            BLPropertyChangedEventArgs<bool> args)
        {
            if (!isoActiveBLP.PropertyValue)
            {
                this["IsoTiToValuesModeComboBoxCentral"].Enable = false;
                this["IsoTimeTiNumericUpDown"].Enable = false;
                this["IsoTimeToNumericUpDown"].Enable = false;
                this["IsoSendclockComboBox"].Enable = false;
                this["IsoSyncModeComboBox"].Enable = false;

                // Called with the default argument 0, which disables the picture container and
                // removes its image.
                RefreshSendClockPictureBox();
            }
            else
            {
                IBLProperty<decimal> tiMinCalculated = BLService.GetBLProperty<decimal>("PnIsoTiMinCalculated");
                IBLProperty<decimal> toMinCalculated = BLService.GetBLProperty<decimal>("PnIsoToMinCalculated");
                IBLProperty<int> syncMode = BLService.GetBLProperty<int>("IsoSyncMode");

                this["IsoTiToValuesModeComboBoxCentral"].Enable = true;
                this["IsoSendclockComboBox"].Enable = true;
                this["IsoSendclockComboBox"].ReadOnly = syncMode.PropertyValue != 0;
                this["IsoSyncModeComboBox"].Enable = true;
                // Turning isochron on enables Ti and To only where the BL reports a nonzero
                // calculated minimum, as in CreatePropertyAdaptersForPage.
                this["IsoTimeTiNumericUpDown"].Enable = tiMinCalculated.PropertyValue != Decimal.Zero;
                this["IsoTimeToNumericUpDown"].Enable = toMinCalculated.PropertyValue != Decimal.Zero;
                // The sync-mode value decides whether the navigation picture is shown: zero hides
                // it, anything else shows it.
                RefreshSendClockPictureBox(syncMode.PropertyValue);
            }

            // Revalidation runs in both branches, so messages that depend on the isochron state
            // are refreshed whether it was turned on or off.
            this["IsoIsochronActiveCheckBox"].ReValidate();
            this["IsoTimeTiNumericUpDown"].ReValidate();
            this["IsoTimeToNumericUpDown"].ReValidate();
            this["IsoTiRangesTextBox"].ReValidate();
            this["IsoToRangesTextBox"].ReValidate();
            this["IsoSendclockComboBox"].ReValidate();
            RefreshGrid();

        }

        /// <summary>
        /// Disposes first and then unregisters the "RefreshPVC" listener; the null-conditional
        /// skips unregistering when there is no config object.
        /// </summary>
        protected override void OnDialogDestroy()
        {
            Dispose();
            ConfigObject?.Events.UnregisterAttributeChanged("RefreshPVC", UpdatePropertyView);
        }

        /// <summary>
        /// Registers UpdatePropertyView for "RefreshPVC" attribute changes; OnDialogDestroy removes
        /// the same handler.
        /// </summary>
        protected override void OnDialogInitialized()
        {
            base.OnDialogInitialized();

            ConfigObject?.Events.RegisterAttributeChanged("RefreshPVC", UpdatePropertyView);
        }

        /// <summary>
        /// The flag is set before the disposing check, so any call marks the instance disposed, but
        /// only a call with disposing true releases the managed members below.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_IsDisposed)
            {
                return;
            }

            m_IsDisposed = true;

            if (!disposing)
            {
                return;
            }

            // The "PnIsochron" handler is removed before BLService is disposed, because the
            // property is fetched through that service.
            if (BLService != null)
            {
                IBLProperty<bool> isoActiveBLP = BLService.GetBLProperty<bool>("PnIsochron");
                isoActiveBLP.PropertyChanged -= OnIsochronActivatedBLP_PropertyChanged;
                BLService.Dispose();
            }

            if (TipInfProvider != null)
            {
                TipInfProvider.Dispose();
            }

            if (IsoModulesGridViewData != null)
            {
                IsoModulesGridViewData.Dispose();
                IsoModulesGridViewData = null;
            }

            // The grid is skipped when its base control is already disposed, for example after the
            // host control has been torn down.
            if (IsoModulesGrid != null && !IsoModulesGrid.BaseControl.IsDisposed)
            {
                IsoModulesGrid.Dispose();
            }

            if (m_NavigateSendclockSettingsPictureContainer != null && !m_NavigateSendclockSettingsPictureContainer.IsDisposed)
            {
                m_NavigateSendclockSettingsPictureContainer.Dispose();
            }
            // The field is cleared even when the container had already been disposed elsewhere.
            m_NavigateSendclockSettingsPictureContainer = null;

            m_ViewContext = null;
        }

        /// <summary>
        /// Returns one tuple per choice of send-clock source, as (interface number, position
        /// number, node number); the first entry (0, 0, empty) is the local send clock, followed by
        /// linked interface submodules that IsPNInterface accepts and GetIsochronInterfaceData
        /// adds.
        /// </summary>
        private List<Tuple<int, int, string>> GetIfNumbers()
        {
            var ifNumbers = new List<Tuple<int, int, string>>();
            ifNumbers.Add(Tuple.Create(0, 0, string.Empty));
            // When the controller has no linked elements the list holds only the local entry.
            ICoreObjectCollection ioSystems = ConfigObject.CoreObject.GetLinkedObjects(HWObjectData.Elements);

            if (ioSystems != null)
            {
                foreach (ICoreObject ioSystem in ioSystems)
                {
                    if (DeviceItemType.IsInterfaceSubmodule(ioSystem) && IsPNInterface(ioSystem))
                    {
                        GetIsochronInterfaceData(ioSystem, ifNumbers);
                    }
                }
            }

            return ifNumbers;
        }

        /// <summary>
        /// Method to retrieve all isochronous capable interfaces of this subnetwork
        /// </summary>
        /// <param name="element"> corresponding element object
        /// <param name="ifNumbers"> isochronous capable interfaces of this subnetwork
        private void GetIsochronInterfaceData(ICoreObject element, ICollection<Tuple<int, int, string>> ifNumbers)
        {
            // An interface is listed only when "PnIoSuppSCF3" is true, the interface-number read
            // leaves the access code okay, and "PnIsoDisallowCentralAlignment" is not set; for
            // interface number 2 at position 5 with node name "X1" the added tuple is (2, 5, "1").
            IConfigObject ifObject = element.GetConfigObject();

            AttributeAccessCode attrCode = new AttributeAccessCode();
            if (ifObject.AttributeAccess.GetAnyAttribute("PnIoSuppSCF3", attrCode, defaultValue: false))
            {
                int ifNumber = ifObject.AttributeAccess.GetAnyAttribute("PnInterfaceNumber", attrCode.GetNew(), defaultValue: 0);
                Boolean isDisallowCentralAlignment = ifObject.AttributeAccess.GetAnyAttribute<Boolean>("PnIsoDisallowCentralAlignment",
                                                                                                         new AttributeAccessCode(),
                                                                                                         defaultValue: false);
                // A failed interface-number read turns the access code not okay and the interface
                // is skipped instead of being listed with the default 0, which would clash with
                // the local entry.
                if (attrCode.IsOkay && (!isDisallowCentralAlignment))
                {
                    int positionNumber = element.GetPositionNumber();
                    ifNumbers.Add(Tuple.Create(ifNumber, positionNumber, GetNodeNumber(ifObject)));
                }
            }
        }

        /// <summary>
        /// Get Node number from Node Name
        /// </summary>
        /// <param name="pnInterface"> interface object whose node name is read</param>
        /// <returns> Node name without its first character</returns>
        private String GetNodeNumber(IConfigBase pnInterface)
        {
            var devName = pnInterface.AttributeAccess.GetAnyAttribute<string>(name: "NodeNameUI",
                                                                               accessCode: new AttributeAccessCode(),
                                                                               defaultValue: string.Empty);
            // Drops only the first character: "X1" gives "1", while a one-character name such as
            // "P" and the empty default come back unchanged.
            return devName.Length > 1 ? devName.Substring(startIndex: 1) : devName;
        }

        /// <summary>
        /// An element counts as an interface here when NavigationUtilities.GetNode finds a node for
        /// it at level 3 in the basics facade.
        /// </summary>
        private bool IsPNInterface(ICoreObject element)
        {
            return NavigationUtilities.GetNode(element.LoadHwcnBasicsFacadeDlc(), element, 3) != null;
        }

        /// <summary>
        /// Takes the selected sync-mode value: zero disables the picture container and drops its
        /// image, any other value enables it with a fresh navigation icon; the old image is
        /// disposed first in both cases so bitmaps do not pile up.
        /// </summary>
        private void RefreshSendClockPictureBox(int interfaceNumber = 0)
        {
			if(interfaceNumber == 0)
			{
				m_NavigateSendclockSettingsPictureContainer.Enabled = false;
				m_NavigateSendclockSettingsPictureContainer.Image?.Dispose();
			    m_NavigateSendclockSettingsPictureContainer.Image = null;
			}
			else
			{
				m_NavigateSendclockSettingsPictureContainer.Enabled = true;
				m_NavigateSendclockSettingsPictureContainer.Image?.Dispose();
				m_NavigateSendclockSettingsPictureContainer.Image =
					new System.Drawing.Bitmap(PNFunctionsResources.ICO_PE_Goto);
			}
            // Refresh repaints at once, since only the image and enabled state changed.
            m_NavigateSendclockSettingsPictureContainer.Refresh();
        }

        /// <summary>
        /// Rebuilds the send-clock choices for the current sync mode and makes the combo read-only
        /// for any nonzero value; 0 keeps it editable.
        /// </summary>
        private void RefreshSendClockComboBox(int interfaceNumber)
        {
            InitializeSendClockComboBox();
            if(interfaceNumber == 0)
            {
                this["IsoSendclockComboBox"].ReadOnly = false;
            }
            else
            {
                this["IsoSendclockComboBox"].ReadOnly = true;
            }
            this.RefreshControl("IsoSendclockComboBox");
        }

        /// <summary>
        /// Fill ComboBox with TO Calculation mode options from BL
        /// </summary>
        private void InitializeTiToModeComboBox()
        {
            // The choices come from the enumeration of "PnIsoTiToCalcMode"; with one choice or
            // none the combo is disabled, since there is nothing to pick.
            List<NamedValue> tiToCalcModeNamedValues = BLService.GetBLProperty<List<NamedValue>>("Xdd:PnIsoTiToCalcMode/Enumerated").PropertyValue;
            IBLProperty<uint> tiToCalCModeBL = BLService.GetBLProperty<uint>("PnIsoTiToCalcMode");

            this["IsoTiToValuesModeComboBoxCentral"].NamedValues = tiToCalcModeNamedValues;
            this["IsoTiToValuesModeComboBoxCentral"].Refresh(PropertyChangedReason.NamedValues, true);

            if (tiToCalcModeNamedValues.Count <= 1)
            {
                this["IsoTiToValuesModeComboBoxCentral"].Enable = false;
            }

            // Mode 2 is the only value that makes the Ti and To up-downs editable;
            // SetHandlerTiToModeComboBox applies the same rule when the mode changes.
            if (tiToCalCModeBL.PropertyValue != 2)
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
        /// Lists the supported send-clock factors of the active source: with sync mode 0 the
        /// controller's own factors, otherwise those of the element whose position number equals
        /// the sync mode. Each factor becomes a display string and a decimal value, sorted by
        /// value.
        /// </summary>
        protected void InitializeSendClockComboBox()
        {
            if (this["IsoSendclockComboBox"] != null)
            {
                List<NamedValue> tempNamedvalues = new List<NamedValue>();

                var sendClockFactorsList = new List<long>();

                // The sync mode is read from the core object here, while the other handlers read
                // the "IsoSyncMode" BL property.
                int syncMode = ConfigObject.CoreObject.GetPnIsoSynchronizationMode();

                if (syncMode == 0)
                {
                    var cpu = new IsoCentralCpu(ConfigObject.CoreObject);
                    sendClockFactorsList.AddRange(cpu.SupportedSendClockFactors);
                }
                else
                {
                    ICoreObject ComparingElement = NavigationUtilities.GetElementByPositionNumber(ConfigObject.CoreObject, syncMode);
                    sendClockFactorsList.AddRange(Utility.GetSupportedSendClockFactors(ComparingElement.GetConfigObject()));
                }

                foreach (var sendClockFactor in sendClockFactorsList)
                {
                    // The factor is multiplied by 0.03125 as a float, so factor 32 gives 1.0 and
                    // factor 4 gives 0.125; that product is both the formatted label and the
                    // stored value.
                    var calculateUpdateTimeFormatted = sendClockFactor * (float)0.03125;
                    var updateTimeFormatted = calculateUpdateTimeFormatted.GetUpdateTimeFormatted();
                    tempNamedvalues.Add(new NamedValue(updateTimeFormatted, (Decimal)calculateUpdateTimeFormatted));
                }

                // Sorting by value orders the entries by time regardless of the order the source
                // lists its factors in.
                this["IsoSendclockComboBox"].NamedValues = tempNamedvalues.OrderBy(p => p.Value).ToList();
                this["IsoSendclockComboBox"].Refresh(PropertyChangedReason.All, true);
            }
        }

        /// <summary>
        /// Builds one entry per tuple from GetIfNumbers, labelled either as the local send clock or
        /// as the send clock of the interface with that node number, and uses the position number
        /// as the entry's value.
        /// </summary>
        protected void InitializeSyncModeComboBox()
        {
            if (this["IsoSyncModeComboBox"] != null)
            {
                List<NamedValue> tempNamedvalues = new List<NamedValue>();
                foreach (var ifNumber in GetIfNumbers())
                {
                    MultiLanguageString sendClockSource = null;
                    if (ifNumber.Item1 == 0)
                    {
                        sendClockSource = new MultiLanguageString("Heading_LocalSendClock", typeof(PNFunctionsResources));
                    }
                    else
                    {
                        sendClockSource = new MultiLanguageString("Heading_UseSendClockOfPNInterfaceX", typeof(PNFunctionsResources), ifNumber.Item3);
                    }
                    // The stored value is the position number (Item2), and the label also carries
                    // the interface number (Item1); SetGoToSection and InitializeSendClockComboBox
                    // later look elements up by this position number.
                    tempNamedvalues.Add(new NamedValue(new MultiLanguageString(sendClockSource.ToString(), ifNumber.Item1), ifNumber.Item2));
                }
                // Sorting by value puts the local entry (value 0) first when all position numbers
                // are positive.
                this["IsoSyncModeComboBox"].NamedValues = tempNamedvalues.OrderBy(p => p.Value).ToList();
                this["IsoSyncModeComboBox"].Refresh(PropertyChangedReason.NamedValues, true);
            }
        }


        #region EventHandler

        /// <summary>
        /// Navigation runs only when a nonzero sync mode is selected, and then jumps to the linked
        /// element whose position number equals it.
        /// </summary>
        private void OnNavigateSendclockSettingsButtonPressed(Object sender, EventArgs e)
        {
            int syncMode = BLService.GetBLProperty<int>("IsoSyncMode").PropertyValue;

            if (syncMode != 0)
            {
                ICoreObjectCollection ioSystems = ConfigObject.CoreObject.GetLinkedObjects(HWObjectData.Elements);
                if (ioSystems != null)
                {
                    SetGoToSection(ioSystems, syncMode);
                }
            }
        }

        /// <summary>
        /// Method to select the interface whose settings has to be modified
        /// </summary>
        /// <param name="elements"> linked elements of the hwconfig object (IO-system in this case)
        /// <param name="selectedIfNumber"> interface number used to sync with.
        private void SetGoToSection(ICoreObjectCollection elements, int selectedIfNumber)
        {
            foreach (ICoreObject element in elements)
            {
                int positionNumber = element.GetPositionNumber();
                if (selectedIfNumber == positionNumber)
                {
                    GeneralUtilities.GotoSection(element, pageId: "ParameterAdvancedOptionsMenu.sec_RealtimeSettingsHeader", nodeId: string.Empty, provider: m_ViewContext, propertyGridWorkAreaName: "LogicalNet", viewManagerTypeName: "Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.ViewManagement.FrameGroupManager");
                    return;
                }
            }

        }


        /// <summary>
        /// Writes only decimal input to "PnIsoTo" and then revalidates the adapter, so the message
        /// reflects the value the BL now holds; other types are ignored.
        /// </summary>
        private void SetHandlerTimeToNumericUpDown(PropertyAdapterBase adapter, object propertyValue)
        {
            if (propertyValue is decimal)
            {
                var paBLP = BLService.GetBLProperty<decimal>("PnIsoTo");
                paBLP.PropertyValue = Convert.ToDecimal(propertyValue);
                adapter.ReValidate();
            }
        }

        /// <summary>
        /// Stores the new Ti/To mode and toggles the Ti and To up-downs, editable only for mode 2,
        /// then refreshes them and both range text boxes, whose values can change with the mode.
        /// </summary>
        private void SetHandlerTiToModeComboBox(PropertyAdapterBase info, object value)
        {
            if (value is uint)
            {
                uint tiToModeValue = Convert.ToUInt32(value);

                IBLProperty<uint> tiToModeBL = BLService.GetBLProperty<uint>("PnIsoTiToCalcMode");
                tiToModeBL.PropertyValue = tiToModeValue;

                if (tiToModeValue != 2)
                {
                    this["IsoTimeTiNumericUpDown"].ReadOnly = true;
                    this["IsoTimeToNumericUpDown"].ReadOnly = true;
                }
                else
                {
                    this["IsoTimeTiNumericUpDown"].ReadOnly = false;
                    this["IsoTimeToNumericUpDown"].ReadOnly = false;
                }
                this.RefreshControl("IsoTimeTiNumericUpDown");
                this.RefreshControl("IsoTimeToNumericUpDown");
                this.RefreshControl("IsoTiRangesTextBox");
                this.RefreshControl("IsoToRangesTextBox");
            }
        }

        /// <summary>
        /// Same pattern as the To handler, writing to "PnIsoTi".
        /// </summary>
        private void SetHandlerTimeTiNumericUpDown(PropertyAdapterBase adapter, object propertyValue)
        {
            if (propertyValue is decimal)
            {
                var paBLP = BLService.GetBLProperty<decimal>("PnIsoTi");
                paBLP.PropertyValue = Convert.ToDecimal(propertyValue);
                adapter.ReValidate();
            }
        }

        /// <summary>
        /// Writes the checkbox to "PnIsochron", which in turn raises
        /// OnIsochronActivatedBLP_PropertyChanged through the subscription made when the page was
        /// built.
        /// </summary>
        private void SetHandlerIsochronActiveCheckBox(PropertyAdapterBase adapter, object propertyValue)
        {
            if (propertyValue is bool)
            {
                var paBLP = BLService.GetBLProperty<bool>("PnIsochron");
                paBLP.PropertyValue = (bool)propertyValue;
            }
        }

        /// <summary>
        /// After the send clock changes, the Ti and To ranges are refreshed, since the Ti/To limits
        /// are checked against them.
        /// </summary>
        private void SetHandlerSendclockComboBox(PropertyAdapterBase adapter, object propertyValue)
        {
            if (propertyValue is decimal)
            {
                var paBLP = BLService.GetBLProperty<decimal>("IsoSendclock");
                paBLP.PropertyValue = Convert.ToDecimal(propertyValue);

                this.RefreshTiToMaxCalculated();
            }
        }

        /// <summary>
        /// Order after writing "IsoSyncMode": the Ti/To ranges are refreshed, the send-clock
        /// choices and read-only state are rebuilt for the new source, the navigation picture is
        /// updated, and the IO system builder is invalidated.
        /// </summary>
        private void SetHandlerSyncModeComboBox(PropertyAdapterBase adapter, object propertyValue)
        {
            if (propertyValue is int)
            {
                int value = (int)propertyValue;
                var paBLP = BLService.GetBLProperty<int>("IsoSyncMode");
                paBLP.PropertyValue = value;

                this.RefreshTiToMaxCalculated();

                RefreshSendClockComboBox(value);
                RefreshSendClockPictureBox(value);
                InvalidateIoSystemBuilder();
            }
        }

        /// <summary>
        /// Asks the two range BL properties to recompute when they support state, then revalidates
        /// Ti and To so their messages use the new ranges.
        /// </summary>
        private void RefreshTiToMaxCalculated()
        {
            var paBLPTiRanges = BLService.GetBLProperty<decimal>("PnIsoTiRanges");
            var paBLPToRanges = BLService.GetBLProperty<decimal>("PnIsoToRanges");

            (paBLPTiRanges as IStatefulBLProperty)?.RefreshState(null);
            (paBLPToRanges as IStatefulBLProperty)?.RefreshState(null);

            this["IsoTimeTiNumericUpDown"].ReValidate();
            this["IsoTimeToNumericUpDown"].ReValidate();
        }


        /// <summary>
        /// Invokes the method named "InvalidateBuilder" on the config object through its base
        /// actions.
        /// </summary>
        private void InvalidateIoSystemBuilder()
        {
            IMethodData methodAttribute = ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodAttribute.Name = "InvalidateBuilder";

            this.ConfigObject.BaseActions.CallMethod(methodAttribute);
        }

        /// <summary>
        /// Returns the current Ti/To mode as a uint, the type the mode adapter was created with.
        /// </summary>
        private object GetHandlerTiToModeComboBox(PropertyAdapterBase info)
        {
            return BLService.GetBLProperty<uint>("PnIsoTiToCalcMode").PropertyValue;
        }

        /// <summary>
        /// Each step callback formats the matching BL step value with six decimals, the same
        /// precision as the up-down's type converter.
        /// </summary>
        private string GetTiNumericUpDownIncrementCallback()
        {
            DecimalTypeConverter dtc = new DecimalTypeConverter(inputType: InputType.Decimal,
                                                                 PnIsochronCentralPvc.m_DecimalValues);
            return dtc.ConvertToString(BLService.GetBLProperty<decimal>("TiIncrement").PropertyValue);
        }

        private string GetTiNumericUpDownDecrementCallback()
        {
            DecimalTypeConverter dtc = new DecimalTypeConverter(inputType: InputType.Decimal,
                                                                 PnIsochronCentralPvc.m_DecimalValues);
            return dtc.ConvertToString(BLService.GetBLProperty<decimal>("TiDecrement").PropertyValue);
        }

        private string GetToNumericUpDownIncrementCallback()
        {
            DecimalTypeConverter dtc = new DecimalTypeConverter(inputType: InputType.Decimal,
                                                                 PnIsochronCentralPvc.m_DecimalValues);
            return dtc.ConvertToString(BLService.GetBLProperty<decimal>("ToIncrement").PropertyValue);
        }

        private string GetToNumericUpDownDecrementCallback()
        {
            DecimalTypeConverter dtc = new DecimalTypeConverter(inputType: InputType.Decimal,
                                                                 PnIsochronCentralPvc.m_DecimalValues);
            return dtc.ConvertToString(BLService.GetBLProperty<decimal>("ToDecrement").PropertyValue);
        }

        private object GetHandlerIsochronActiveCheckBox(PropertyAdapterBase adapter)
        {
            return BLService.GetBLProperty<bool>("PnIsochron").PropertyValue;
        }

        private object GetHandlerTimeTiNumericUpDown(PropertyAdapterBase adapter)
        {
            return BLService.GetBLProperty<decimal>("PnIsoTi").PropertyValue;
        }

        private object GetHandlerTimeToNumericUpDown(PropertyAdapterBase adapter)
        {
            return BLService.GetBLProperty<decimal>("PnIsoTo").PropertyValue;
        }

        /// <summary>
        /// Shows the BL value in invariant form, so 0.125 is shown as "0.125" whatever the UI
        /// culture.
        /// </summary>
        private object GetHandlerTiInterval(PropertyAdapterBase adapter)
        {
            return BLService.GetBLProperty<decimal>("IsoTiRangesTextBox").PropertyValue.ToString(
                                                                                                  System.Globalization.CultureInfo.InvariantCulture);
        }

        private object GetHandlerToInterval(PropertyAdapterBase adapter)
        {
            return BLService.GetBLProperty<decimal>("IsoToRangesTextBox").PropertyValue.ToString(
                                                                                                  System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the stored decimal to text and back to float with the current culture on both
        /// sides, so they match; a failed parse is shown as the formatted value of 0. For example,
        /// 1.0 becomes 1f and is then formatted.
        /// </summary>
        private object GetHandlerSendclockComboBox(PropertyAdapterBase adapter)
        {
            float value;
            var success = float.TryParse(
                                                   BLService.GetBLProperty<decimal>("IsoSendclock").PropertyValue.ToString(CultureInfo.CurrentCulture),
                                                   out value);
            return AttributeUtilities.GetUpdateTimeFormatted(success ? value : 0f);
        }

        private object GetHandlerSyncModeComboBox(PropertyAdapterBase adapter)
        {
            return BLService.GetBLProperty<int>("IsoSyncMode").PropertyValue;
        }

        /// <summary>
        /// Expects a bool input. It always returns true; errorInfo is set to an error only for the
        /// two outcomes below, and for any other result it is left unchanged.
        /// </summary>
        private bool SecondLevelValidationIsochronActiveCheckBox(object inputValue,
                                                                 ITypeDescriptorContext typeContext,
                                                                 CultureInfo cultureInfo,
                                                                 IErrorInfo errorInfo)
        {
            IsochronActivatedBLPCheck result =
                BLService.GetBLProperty<bool, IsochronActivatedBLPCheck>("PnIsochron").Validate((bool)inputValue);

            switch (result)
            {
                case IsochronActivatedBLPCheck.InvalidInvalidAsCplSlv:
                {
                    var controllerName = BLService.GetBLProperty<string>("ControllerName");
                    var slaveName = BLService.GetBLProperty<string>("ControllerName");
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription =
                        string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                      Utility.GetResourceString("Msg_IsoCouplingNotSupported"),
                                      controllerName.PropertyValue, slaveName.PropertyValue);
                    break;
                }

                case IsochronActivatedBLPCheck.InvalidAsShdDev:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription =
                        string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                      Utility.GetResourceString("Msg_SharedDevice_IsoNotPossibleWithSharedIF"),
                                      ConfigObject.GetName(), ConfigObject.GetName());
                    break;
            }

            return true;
        }


        /// <summary>
        /// Checks a Ti value against the BL. Non-decimal input returns false with no message. Only
        /// "not possible" and "above maximum" return false, while the other error outcomes still
        /// return true. Results with no specific case get an information message with the allowed
        /// range.
        /// </summary>
        private bool SecondLevelValidationTimeTiNumericUpDown(object inputValue,
                                                              ITypeDescriptorContext typeContext,
                                                              CultureInfo cultureInfo,
                                                              IErrorInfo errorInfo)
        {
            if (!(inputValue is decimal))
            {
                return false;
            }

            IBLProperty<decimal, TiBLPCheck> tiValue =
                BLService.GetBLProperty<decimal, TiBLPCheck>("PnIsoTi");
            var sendClock = BLService.GetBLProperty<decimal>("IsoSendclock");
            var tiMinCalculated = BLService.GetBLProperty<decimal>("PnIsoTiMinCalculated");
            var tiRanges = BLService.GetBLProperty<decimal>("PnIsoTiRanges");
            var tiRangesTextBox = BLService.GetBLProperty<decimal>("IsoTiRangesTextBox");
            var controllerName = BLService.GetBLProperty<string>("ControllerName");
            DecimalTypeConverter typeConverter =
                new DecimalTypeConverter(inputType: InputType.Decimal, PnIsochronCentralPvc.m_DecimalValues);

            bool returnValue = true;
            switch (tiValue.Validate(Convert.ToDecimal(inputValue)))
            {
                case TiBLPCheck.InvalidTiToIsNotPossible:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                               Utility.GetResourceString("Msg_TiToCannotBeCalculated_Central"),
                                                               controllerName.PropertyValue,
                        sendClock.PropertyValue.ToString(format: "0.000",
                                                         System.Globalization.CultureInfo.InvariantCulture));
                    returnValue = false;
                    break;

                // This case reports an error but keeps returnValue true, unlike the above-maximum
                // case that follows.
                case TiBLPCheck.InvalidBelowMinAppCycles:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription =
                        string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                      Utility.GetResourceString("Msg_ValidationErrorInvalidTiValue"),
                                      tiMinCalculated.PropertyValue,
                                      tiRanges.PropertyValue);
                    returnValue = true;
                    break;

                case TiBLPCheck.InvalidAboveMaxValue:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                               Utility.GetResourceString("Msg_ValidationErrorInvalidTiValue"),
                                                               tiMinCalculated.PropertyValue,
                                                               tiRanges.PropertyValue);
                    returnValue = false;
                    break;

                // The raster message formats the stored Ti value and the range text box value with
                // six decimals.
                case TiBLPCheck.AdaptTiRaster:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                               Utility.GetResourceString("Msg_ValidationErrorTiNotMultiplesOfRaster"),
                                                               typeConverter.ConvertToInvariantString(tiValue.PropertyValue),
                                                               typeConverter.ConvertToInvariantString(tiRangesTextBox.PropertyValue));
                    break;

                case TiBLPCheck.CausingRedundancyLossOnAppCycle:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                               Utility.GetResourceString("Msg_TiToGreaterThanAppCycle"));
                    break;

                default:
                    errorInfo.ErrorState = ErrorState.Information;
                    errorInfo.ErrorDescription = string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                               Utility.GetResourceString("Msg_ValidationInfoValueRange"),
                                                               tiMinCalculated.PropertyValue,
                                                               tiRanges.PropertyValue);
                    break;
            }

            // The send-clock combo is revalidated after every Ti check, since their messages
            // depend on each other.
            this["IsoSendclockComboBox"].ReValidate();
            return returnValue;
        }

        /// <summary>
        /// Same structure as the Ti validation, using the To check results and the To minimum,
        /// range and raster values.
        /// </summary>
        private bool SecondLevelValidationTimeToNumericUpDown(object inputValue,
                                                              ITypeDescriptorContext typeContext,
                                                              CultureInfo cultureInfo,
                                                              IErrorInfo errorInfo)
        {
            if (!(inputValue is decimal))
            {
                return false;
            }

            IBLProperty<decimal, ToBLPCheck> toValue = BLService.GetBLProperty<decimal, ToBLPCheck>("PnIsoTo");
            var sendClock = BLService.GetBLProperty<decimal>("IsoSendclock");
            var toMinCalculated = BLService.GetBLProperty<decimal>("PnIsoToMinCalculated");
            var toRanges = BLService.GetBLProperty<decimal>("PnIsoToRanges");
            var toRangesTextBox = BLService.GetBLProperty<decimal>("IsoToRangesTextBox");
            var controllerName = BLService.GetBLProperty<string>("ControllerName");
            DecimalTypeConverter typeConverter = new DecimalTypeConverter(inputType: InputType.Decimal,
                                                                           PnIsochronCentralPvc.m_DecimalValues);

            bool returnValue = true;
            switch (toValue.Validate(Convert.ToDecimal(inputValue)))
            {
                case ToBLPCheck.InvalidToIsNotPossible:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                               Utility.GetResourceString("Msg_TiToCannotBeCalculated_Central"),
                                                               controllerName.PropertyValue,
                        sendClock.PropertyValue.ToString(format: "0.000",
                                                         System.Globalization.CultureInfo.InvariantCulture));
                    returnValue = false;
                    break;

                // Below the minimum is reported as an error but still returns true; only the cases
                // that are not possible or above the maximum return false.
                case ToBLPCheck.InvalidBelowMinSendClocks:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription =
                        string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                      Utility.GetResourceString("Msg_ValidationErrorInvalidToValue"),
                                      toMinCalculated.PropertyValue,
                                      toRanges.PropertyValue);
                    returnValue = true;
                    break;

                case ToBLPCheck.InvalidAboveMaxSendClocks:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                               Utility.GetResourceString("Msg_ValidationErrorInvalidToValue"),
                                                               toMinCalculated.PropertyValue,
                                                               toRanges.PropertyValue);
                    returnValue = false;
                    break;

                case ToBLPCheck.AdaptToRaster:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                               Utility.GetResourceString("Msg_ValidationErrorToNotMultiplesOfRaster"),
                                                               typeConverter.ConvertToInvariantString(toValue.PropertyValue),
                                                               typeConverter.ConvertToInvariantString(toRangesTextBox.PropertyValue));
                    break;

                case ToBLPCheck.CausingRedundancyLossOnAppCycle:
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                               Utility.GetResourceString("Msg_TiToGreaterThanAppCycle"));
                    break;

                default:
                    errorInfo.ErrorState = ErrorState.Information;
                    errorInfo.ErrorDescription = string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                               Utility.GetResourceString("Msg_ValidationInfoValueRange"),
                                                               toMinCalculated.PropertyValue,
                                                               toRanges.PropertyValue);
                    break;
            }
            this["IsoSendclockComboBox"].ReValidate();
            return returnValue;
        }

        /// <summary>
        /// Returns false only when the input's text does not parse as a decimal in the current
        /// culture; otherwise it returns true, and sets an error message only for the two listed
        /// outcomes.
        /// </summary>
        private bool SecondLevelValidationSendclockComboBox(object inputValue,
                                                            ITypeDescriptorContext typeContext,
                                                            CultureInfo cultureInfo,
                                                            IErrorInfo errorInfo)
        {
            Decimal value;
            if (!Decimal.TryParse(inputValue.ToString(), out value))
            {
                return false;
            }

            IBLProperty<decimal, SendclockBLPCheck> paBLP =
                BLService.GetBLProperty<decimal, SendclockBLPCheck>("IsoSendclock");

            var controllerName = BLService.GetBLProperty<string>("ControllerName");

            if (paBLP != null)
            {
                switch (paBLP.Validate(value))
                {
                    case SendclockBLPCheck.InvalidTiToIsNotPossible:
                        errorInfo.ErrorState = ErrorState.Error;
                        errorInfo.ErrorDescription = string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                                   Utility.GetResourceString("Msg_TiToCannotBeCalculated_Central"),
                                                                   controllerName.PropertyValue, value);
                        break;

                    case SendclockBLPCheck.InvalidAsCplSlv:
                        errorInfo.ErrorState = ErrorState.Error;
                        errorInfo.ErrorDescription = string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                                   Utility.GetResourceString("Msg_SendClock_Not_Supported_at_Isochronous_CPU"),
                                                                   controllerName.PropertyValue, value);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false only for non-int input. AdaptValue and DecentralIODeviceAvailable pass
        /// with no message, and any other outcome sets the missing decentral IO system error while
        /// still returning true.
        /// </summary>
        private bool SecondLevelValidationSyncModeComboBox(object inputValue,
                                                           ITypeDescriptorContext typeContext,
                                                           CultureInfo cultureInfo,
                                                           IErrorInfo errorInfo)
        {

            if (!(inputValue is int))
            {
                return false;
            }

            // The using block disposes the typed BL property after the check.
            using (IBLProperty<int, Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers.PnIsochronBaseBLC.SyncModeBLPCheck> invalidValue =
                BLService.GetBLProperty<int, Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers.PnIsochronBaseBLC.SyncModeBLPCheck>("IsoSyncMode"))
            {
                var result = invalidValue.Validate((int)inputValue);
                switch (result)
                {
                    case SyncModeBLPCheck.AdaptValue:
                        return true;
                    case SyncModeBLPCheck.DecentralIODeviceAvailable:
                        break;
                    default:
                        errorInfo.ErrorState = ErrorState.Error;
                        errorInfo.ErrorDescription = string.Format(provider: System.Globalization.CultureInfo.InvariantCulture,
                                                                   Utility.GetResourceString("Msg_Isochronous_No_Appropriate_Decentral_IOSystem"));
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the adapters without a dialog node, passing the clock-sync page ID so the page
        /// check in CreatePropertyAdaptersForPage lets the adapters be created.
        /// </summary>
        internal void CreatePropertyAdaptersForPrinting(IConfigPropertyContainer propertyContainer)
        {
            this.CreatePropertyAdaptersForPage(propertyContainer, string.Empty, pageId: "sec_ClockSyncHeader");
        }

        #endregion EventHandler

        /// <summary>
        /// Gives the four adapters that use it (isochron checkbox, Ti/To mode, Ti and To) an undo
        /// text built from "Undo_Modify", the control's heading, the interface heading and the
        /// controller name; without a command, or for any other property, all three outputs are
        /// "default".
        /// </summary>
        private void IsochronDescriptionProvider(IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            IBLProperty<string> controllerXDD = BLService.GetBLProperty<string>("ControllerName");
            var modify = "Undo_Modify";
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
            }
            else
            {
                switch (propertyAdapter.PropertyName)
                {
                    case "IsoIsochronActiveCheckBox":
                        simpleDescription = new MultiLanguageString(modify, typeof(PNFunctionsResources), Utility.GetResourceString("Heading_OperateInIsochronousMode"), new MultiLanguageString("Heading_ProfinetInterface", typeof(PNFunctionsResources)), controllerXDD.PropertyValue);
                        detailedDescription = "ReturnDetailedDescription";
                        tooltipText = "ReturnTooltipText";
                        break;
                    case "IsoTiToValuesModeComboBoxCentral":
                        simpleDescription = new MultiLanguageString(modify, typeof(PNFunctionsResources), Utility.GetResourceString("Heading_TiToValuesLabel"), new MultiLanguageString("Heading_ProfinetInterface", typeof(PNFunctionsResources)), controllerXDD.PropertyValue);
                        detailedDescription = "ReturnDetailedDescription";
                        tooltipText = "ReturnTooltipText";
                        break;
                    case "IsoTimeTiNumericUpDown":
                        simpleDescription = new MultiLanguageString(modify, typeof(PNFunctionsResources), Utility.GetResourceString("Heading_TimeTiLabel"), new MultiLanguageString("Heading_ProfinetInterface", typeof(PNFunctionsResources)), controllerXDD.PropertyValue);
                        detailedDescription = "ReturnDetailedDescription";
                        tooltipText = "ReturnTooltipText";
                        break;
                    case "IsoTimeToNumericUpDown":
                        simpleDescription = new MultiLanguageString(modify, typeof(PNFunctionsResources), Utility.GetResourceString("Heading_TimeToLabel"), new MultiLanguageString("Heading_ProfinetInterface", typeof(PNFunctionsResources)), controllerXDD.PropertyValue);
                        detailedDescription = "ReturnDetailedDescription";
                        tooltipText = "ReturnTooltipText";
                        break;
                    default:
                        simpleDescription = "default";
                        detailedDescription = "default";
                        tooltipText = "default";
                        break;
                }
            }
        }
    }
}
