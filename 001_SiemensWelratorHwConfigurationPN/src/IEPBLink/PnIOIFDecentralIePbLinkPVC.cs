using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.MultiValue;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.UI.Abstraction;
using Siemens.Automation.UI.Controls;

using Siemens.Welrator.HwConfiguration.Basics.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.EditorSupport.HwcnPropertyView;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.Utils;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{
    /// <summary>
    /// View controller for the property view of IO cycle section 
    ///  in network view property view (Decentral IE/PB-Link).
    /// </summary>
    internal class PnIOIFDecentralIePbLinkPvc : PnIOIFDecentralPvc
    {

        private IObjectLink m_MasterSystemLink;

        /// <summary>
        /// Maximum allowed WatchdogTime in ms for which the watchdog calculations are consistent
        /// </summary>
        private const int m_MaxAllowedWatchdogTime = 1920;
        private string IdAutomaticUpdateTimeIePbLinkRadioButton
        {
            get
            {
                return this.ControlPrefix + "AutomaticUpdateTimeIePbLinkRadioButton";
            }
        }
        private string IdAdjustableUpdateTimeIePbLinkRadioButton
        {
            get
            {
                return this.ControlPrefix + "AdjustableUpdateTimeIePbLinkRadioButton";
            }
        }
        private string IdAdjustableUpdateTimeIePbLinkComboBox
        {
            get
            {
                return this.ControlPrefix + "AdjustableUpdateTimeIePbLinkComboBox";
            }
        }
        private string IdFactorDepUpdateTimeIePbLinkCheckBox
        {
            get
            {
                return this.ControlPrefix + "FactorDepUpdateTimeIePbLinkCheckBox";
            }
        }
        private string IdWatchdogFactorIePbLinkComboBox
        {
            get
            {
                return this.ControlPrefix + "WatchdogFactorIePbLinkComboBox";
            }
        }
        private string IdWatchdogIePbLinkTextBox
        {
            get
            {
                return this.ControlPrefix + "WatchdogIePbLinkTextBox";
            }
        }

        PnUpdateTimeMode m_UpdateTimeModeIePbLink;
        float m_UpdateTimeIePbLink;
        float m_WatchdogTimeIePbLink;
        long m_WatchdogFactorIePbLink;

        readonly IConfigBase m_IODevice;
        readonly IConfigBase m_ControllerSubmodule;

        /// <summary>
        /// Decentral specific part of the BL wrapper
        /// </summary>
        IPnIOIFDecentralIePbLinkBLWrapper m_PnIoifDecentralIeIePbLinkBlWrapper;

        /// <summary>
        /// Multiplying a send clock factor by this constant (10/320, or 1/32) gives milliseconds. A
        /// factor of 32 gives an update time base of 1.0 ms, and a stored value of 128 reads back
        /// as 4 ms.
        /// </summary>
        const float c_SendClockGetFactor = 10.0f / 320;

        /// <summary>
        /// Gets or sets the update parameters.
        /// </summary>
        /// <value>The update time mode.</value>
        public PnUpdateTimeMode UpdateTimeModeIePbLink
        {
            get
            {
                return m_UpdateTimeModeIePbLink;
            }
            set
            {
                // The attribute is written before the field and before the automatic-mode values,
                // so anything that reads the mode attribute already sees the new value.
                m_IODevice.AttributeAccess.SetAnyAttribute<Byte>("PnUpdateTimeModeIePbLink", Convert.ToByte(value));
                m_UpdateTimeModeIePbLink = value;

                if (value == PnUpdateTimeMode.Automatic)
                {
                    long sendClock = AttributeUtilities.GetTransientPnSendClockFactor(NavigationUtilities.GetControllerOfDevice(BLWrapper.InterfaceSubmodule), 32);
                    float updateTimeBase = sendClock * c_SendClockGetFactor;
                    // Convert.ToInt64 on a float rounds to the nearest whole number, with halves
                    // going to the even neighbour. With sendClock 32 the base is 1.0 ms, so 3.5 ms
                    // gives 4 and 2.5 ms gives 2. A zero base gives 0 instead of dividing by zero.
                    long redRatio = updateTimeBase == 0 ? 0 : Convert.ToInt64(m_UpdateTimeIePbLink // in bus cycles
                        / updateTimeBase);
                    // The stored user value is in send clock units, not milliseconds. For example,
                    // sendClock 32 and ratio 4 store 128, which GetUpdateTimeIePbLink turns back
                    // into 128 / 32 = 4 ms.
                    long adjustedUpdateTimeUserValue = sendClock * redRatio;

                    // In automatic mode the persistent reduction ratio is always written as 1,
                    // while the user-adjusted value is still derived from the current update time.
                    m_IODevice.AttributeAccess.SetAnyAttribute<long>("PnDeviceLocalReductionRatioIePbLink", 1);
                    m_IODevice.AttributeAccess.SetAnyAttribute<long>("PnIoUserAdjustedUpdTimeIePbLink", adjustedUpdateTimeUserValue);
                }
            }
        }

        /// <summary>
        /// Initializes the PnIOInterfaceSectionIoCycle object.
        /// </summary>
        public PnIOIFDecentralIePbLinkPvc(IServiceProvider viewContext, IConfigBase interfaceSubmodule, String dialogId, IList<string> treeAnchors)
            : base(viewContext, interfaceSubmodule, dialogId, treeAnchors)
        {
            m_IODevice = NavigationUtilities.GetIODevice(interfaceSubmodule);
            m_ControllerSubmodule = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);
        }

        internal override IPnIOIFDecentralBLWrapper BLWrapper
        {
            get
            {
                // The wrapper is created lazily on first access and reused afterwards. Other
                // members use the field only after this getter has run.
                if (m_PnIoifDecentralIeIePbLinkBlWrapper == null)
                {
                    m_PnIoifDecentralIeIePbLinkBlWrapper = PnIOIFDecentralIePbLinkBLWrapperFactory.Create(ConfigObject);
                }

                return m_PnIoifDecentralIeIePbLinkBlWrapper;
            }
        }

        protected override bool IsIePbLink()
        {
            return true;
        }

        /// <summary>
        /// Initializes the Dialog
        /// </summary>
        protected override void OnDialogInitialized()
        {
            base.OnDialogInitialized();

            // add notification of DP master if present
            IConfigObject dpMasterSubmodule = NavigationUtilities.GetDpMasterSubmodule(NavigationUtilities.GetOwnerOfInterface(BLWrapper.InterfaceSubmodule));
            if (dpMasterSubmodule != null)
            {
                // The link is kept only when a DP master submodule exists. The event hookup below
                // depends on it.
                m_MasterSystemLink = dpMasterSubmodule.LinkAccess.GetObjectLink((int)DeviceItemData.MasterToMastersystem);
            }

            // only IO-Controllers offer the possibility to set the properties "updateTimeMode", "updateTime" and "watchdogFactor"
            if (m_MasterSystemLink != null)
            {
                // objectlink needs to be auto disposed, otherwise it never releases it's reference on current config object
                // and prevents the config object to be disposed.
                m_MasterSystemLink.RegisterForAutoDispose();
                // Any slave added to or removed from the master system refreshes the whole
                // property view.
                m_MasterSystemLink.ObjectAdded += new ConfigObjectEventHandler(OnSlaveAddedRemoved);
                m_MasterSystemLink.ObjectRemoved += new ConfigObjectEventHandler(OnSlaveAddedRemoved);
            }
        }

        private void OnSlaveAddedRemoved(object sender, ConfigObjectEventArgs e)
        {
            ((IPropertyViewUpdate)PvcWrapper).UpdatePropertyView();
        }
        /// <summary>
        /// Destroys the Dialog
        /// </summary>
        protected override void OnDialogDestroy()
        {
            base.OnDialogDestroy();

            if (m_MasterSystemLink != null)
            {
                // Removing with a new delegate instance works because delegates compare equal by
                // target and method.
                m_MasterSystemLink.ObjectAdded -= new ConfigObjectEventHandler(OnSlaveAddedRemoved);
                m_MasterSystemLink.ObjectRemoved -= new ConfigObjectEventHandler(OnSlaveAddedRemoved);

                // The link is disposed and cleared so that a second destroy call does nothing.
                m_MasterSystemLink.Dispose();
                m_MasterSystemLink = null;
            }
        }

        #region property page handling in general
        /// <summary>
        /// Called when the property view requests the content of a property page.
        /// </summary>
        /// <param name="requestingTreeEntry">The requesting tree entry.</param>
        /// <param name="propertyContainer">The property container to be filled with IPropertyAdapter items.</param>
        protected override void OnRequestPropertyPageContent(IAcfTreeEntry requestingTreeEntry, IConfigPropertyContainer propertyContainer)
        {
            if (requestingTreeEntry == null)
            {
                throw new ArgumentNullException("requestingTreeEntry");
            }

            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }


            base.OnRequestPropertyPageContent(requestingTreeEntry, propertyContainer);

            if (requestingTreeEntry.Id.Contains(m_SectionIdIoCycleIePbLink))
            {
                CreatePropertyAdaptersIoCycleIePbLink(propertyContainer as ConfigPropertyContainer);
            }
        }
        #endregion

        /// <summary>
        /// Called whenever the DeviceLocalReductionRatioIePbLink of the Io-Controller changes:
        /// update transient DeviceLocalReductionRatios of the slaves and cytatoPlc.
        /// </summary>
        private void OnReductionRatioChangedIePbLink(object sender, ConfigObjectEventArgs e)
        {
            // The recalculation runs only for events raised during undo.
            if (e.CreatedDuringUndo)
            {
                this.UpdateTransientPnDeviceLocalReductionRatioIePbLink();

                // update local SLC variables of controller, refresh and invalidate other SLCs
                BLWrapper.ExecuteCytatoAndSlcSequence(true);
            }
        }

        /// <summary>
        /// Read all IO cycle variables
        /// </summary>
        protected override void UpdateIoCycleVariables()
        {
            // The previous mode is captured before the attribute is re-read, because the restore
            // step below depends on the old mode, not the new one.
            PnUpdateTimeMode oldUpdateTimeMode = m_UpdateTimeModeIePbLink;

            m_UpdateTimeModeIePbLink = (PnUpdateTimeMode)m_IODevice.AttributeAccess.GetAnyAttribute<byte>("PnUpdateTimeModeIePbLink");

            // backup old update time because it might be overwritten with the default value 
            // if the io-dev has no updatetime attribute i.e. is not connected to io-cnt
            float oldUpdateTime = m_UpdateTimeIePbLink;

            m_UpdateTimeIePbLink = GetUpdateTimeIePbLink(m_IODevice.LinkAccess.ParentObject);

            // in automatic mode the media redundancy plugin could have been removed
            // and we might get the default updatetime;
            // to avoid that effect ignore that "wrong" update time value 
            if (oldUpdateTime != 0 && oldUpdateTimeMode == PnUpdateTimeMode.Automatic)
            {
                // A value of exactly 1 is treated as unreliable while the old mode was automatic,
                // and the previous update time is kept.
                if (m_UpdateTimeIePbLink == 1)
                {
                    m_UpdateTimeIePbLink = oldUpdateTime;
                }
            }

            // to avoid that change dialog property update time in automatic mode emits endless loop 
            // i.e. the UT dialog message in automatic mode (it might differ after io-dev connection 
            // current value and property dialog value) because of  refresh of property view after update time variable changed 
            // then trigger for another update time change and next refresh of dialog...
            // (note: all others dialogs have no endless loop because they run in adjustable UT mode)
            if (oldUpdateTime != 0
                && m_UpdateTimeModeIePbLink == PnUpdateTimeMode.Automatic
                && oldUpdateTime != m_UpdateTimeIePbLink)
            {
                CreateMessage("CC_INFO_UPDATE_TIME_MODIFIED", oldUpdateTime, m_UpdateTimeIePbLink);
                // note: endless loop stop should not be performed here for IE/PB-Link (differs from e.g. IE-SubIE) 
                // because connection is not established to property dialog, i.e. there is no refresh of the dialog afterwards
            }

            m_WatchdogFactorIePbLink = m_IODevice.AttributeAccess.GetAnyAttribute<long>("PnWatchdogFactorIePbLink");
            // The watchdog time shown is factor times update time in ms. For example, factor 3 at
            // 4 ms shows 12.000.
            m_WatchdogTimeIePbLink = Convert.ToSingle(m_WatchdogFactorIePbLink) * m_UpdateTimeIePbLink;

            // NOTE: the update interval attribute is now useless because the attribute is directly
            // coupled with the MRP diags. No need to read the attribute and forward it to the dialog.

            // enabling / disabling of the following controls depend on the update time mode
            SetEnableControl(IdAdjustableUpdateTimeIePbLinkComboBox, m_UpdateTimeModeIePbLink != PnUpdateTimeMode.Automatic);
            SetEnableControl(IdFactorDepUpdateTimeIePbLinkCheckBox, m_UpdateTimeModeIePbLink != PnUpdateTimeMode.Automatic);

            RefreshControl(IdAutomaticUpdateTimeIePbLinkRadioButton);
            RefreshControl(IdAdjustableUpdateTimeIePbLinkRadioButton);
            RefreshControl(IdAdjustableUpdateTimeIePbLinkComboBox);
            RefreshControl(IdFactorDepUpdateTimeIePbLinkCheckBox);
            RefreshControl(IdWatchdogFactorIePbLinkComboBox);
            RefreshControl(IdWatchdogIePbLinkTextBox);

            // The base update runs last, after this section's fields and controls are refreshed.
            base.UpdateIoCycleVariables();
        }

        #region Init IoCycleSection and handle property page
        internal void CreatePropertyAdaptersIoCycleIePbLink(ConfigPropertyContainer propertyContainer)
        {
            // This guard stops the adapters from being added twice when the page content is
            // requested again.
            if (propertyContainer.Properties == null
                || !propertyContainer.Properties.Contains(IdAdjustableUpdateTimeIePbLinkComboBox))
            {
                // create radio button update time automatic
                PropertyAdapterBase singlePropertyAdapter = CreateThinPropertyAdapter(
                    this.IdAutomaticUpdateTimeIePbLinkRadioButton,
                    typeof(Byte),
                    GetHandlerUpdateTimeRadioButton,
                    SetHandlerUpdateTimeRadioButton);

                propertyContainer.Add(singlePropertyAdapter);

                // create radio button update time adjustable
                singlePropertyAdapter = CreateThinPropertyAdapter(
                    this.IdAdjustableUpdateTimeIePbLinkRadioButton,
                    typeof(Byte),
                    GetHandlerUpdateTimeRadioButton,
                    SetHandlerUpdateTimeRadioButton);

                propertyContainer.Add(singlePropertyAdapter);

                // create combo box update times
                singlePropertyAdapter = CreateThinPropertyAdapter(
                    this.IdAdjustableUpdateTimeIePbLinkComboBox,
                    typeof(String),
                    GetHandlerAdjustableUpdateTimeComboBox,
                    SetHandlerAdjustableUpdateTimeComboBox);

                propertyContainer.Add(singlePropertyAdapter);

                // Add second-level validation for AdjustableUpdateTimeIePbLinkComboBox
                ((ThinPropertyAdapter)singlePropertyAdapter).PropertyValidationValidateValue = this.SecondLevelValidationAdjustableUpdateTimeIePbLink;

                // create check box factor dependent update times in adjustable mode
                singlePropertyAdapter = CreateThinPropertyAdapter(
                    this.IdFactorDepUpdateTimeIePbLinkCheckBox,
                    typeof(bool),
                    GetHandlerFactorDepUpdateTimeCheckBox,
                    SetHandlerFactorDepUpdateTimeCheckBox);
                propertyContainer.Add(singlePropertyAdapter);

                // create combo box WatchdogFactor
                singlePropertyAdapter = CreateThinPropertyAdapter(
                    this.IdWatchdogFactorIePbLinkComboBox,
                    typeof(long),
                    GetHandlerWatchdogFactorComboBox,
                    SetHandlerWatchdogFactorComboBox);

                propertyContainer.Add(singlePropertyAdapter);

                // Add second-level validation for WatchdogFactorPvc
                ((ThinPropertyAdapter)singlePropertyAdapter).PropertyValidationValidateValue = this.SecondLevelValidationWatchdogFactor;

                // create Textbox for calculated WatchdogTime
                singlePropertyAdapter = CreateThinPropertyAdapter(
                    this.IdWatchdogIePbLinkTextBox,
                    typeof(string),
                    GetHandlerWatchdogTextBox,
                    null);

                propertyContainer.Add(singlePropertyAdapter);

                // disable update interval input elements if we are not connected to IO-Controller with attached PN interface
                IConfigObjectCollection slaveHeadmodules = PnIOIFDecentralIePbLinkBLWrapper.GetSlaveHeadmodules(m_IODevice);

                // The SLC sequence runs only when slave head modules exist and a controller is
                // found. Otherwise every input of the section is disabled.
                if (slaveHeadmodules != null && slaveHeadmodules.Count > 0 && m_ControllerSubmodule != null)
                {
                    BLWrapper.ExecuteCytatoAndSlcSequence(false);
                }
                else
                {
                    this[this.IdAutomaticUpdateTimeIePbLinkRadioButton].Enable = false;
                    this[this.IdAdjustableUpdateTimeIePbLinkComboBox].Enable = false;
                    this[this.IdFactorDepUpdateTimeIePbLinkCheckBox].Enable = false;
                    this[this.IdWatchdogFactorIePbLinkComboBox].Enable = false;
                    this[this.IdWatchdogIePbLinkTextBox].Enable = false;
                }
            }
        }

        #region IdAdjustableUpdateTimeComboBox
        /// <summary>
        /// Get handler function for the IdAdjustableUpdateTimeComboBox property in the section IO cycle.
        /// </summary>
        private object GetHandlerAdjustableUpdateTimeComboBox(PropertyAdapterBase info)
        {
            return AttributeUtilities.GetUpdateTimeFormatted(m_UpdateTimeIePbLink);
        }

        /// <summary>
        /// Set handler function for the IdAdjustableUpdateTimeComboBox property in the section IO cycle.
        /// </summary>
        private void SetHandlerAdjustableUpdateTimeComboBox(PropertyAdapterBase info, object value)
        {
            // An empty entry is ignored and leaves every attribute unchanged.
            if (string.IsNullOrEmpty(value.ToString()))
            {
                return;
            }

            // The parse uses the invariant culture, so the value must be in the dot-decimal form
            // produced by GetUpdateTimeFormatted.
            m_UpdateTimeIePbLink = Convert.ToSingle(value, CultureInfo.InvariantCulture);

            // get SendClock of Io-Controller
            long sendClock = AttributeUtilities.GetTransientPnSendClockFactor(NavigationUtilities.GetControllerOfDevice(BLWrapper.InterfaceSubmodule), 32);

            float updateTimeBase = sendClock * c_SendClockGetFactor;

            long redRatio = updateTimeBase == 0 ? 0 : Convert.ToInt64(m_UpdateTimeIePbLink // in bus cycles
                / updateTimeBase);

            long adjustedUpdateTimeUserValue = sendClock * redRatio;
            m_IODevice.AttributeAccess.SetAnyAttribute<long>("PnIoUserAdjustedUpdTimeIePbLink", adjustedUpdateTimeUserValue);
            m_IODevice.AttributeAccess.SetAnyAttribute<long>("PnDeviceLocalReductionRatioIePbLink", redRatio);
            // The persistent ratio is written before it is pushed to the slaves' frame data,
            // because the transient update reads it back from the attribute.
            this.UpdateTransientPnDeviceLocalReductionRatioIePbLink();

            // The SLC sequence runs after the slaves have the new ratio, so the sequence sees the
            // new values.
            BLWrapper.ExecuteCytatoAndSlcSequence(false);

            // the watchdogtime has been changed => update the watchog time text box
            m_WatchdogTimeIePbLink = Convert.ToSingle(m_WatchdogFactorIePbLink) * m_UpdateTimeIePbLink;
            RefreshControl(this.IdWatchdogIePbLinkTextBox);
        }
        #endregion

        #region UpdateTimeRadioButton
        private object GetHandlerUpdateTimeRadioButton(PropertyAdapterBase info)
        {
            // Every mode other than Automatic, including AdjustableFactorDependent, maps to the
            // Adjustable radio value. Both radio buttons share this getter and setter.
            return Convert.ToByte(m_UpdateTimeModeIePbLink == PnUpdateTimeMode.Automatic ? PnUpdateTimeMode.Automatic : PnUpdateTimeMode.Adjustable);
        }

        private void SetHandlerUpdateTimeRadioButton(PropertyAdapterBase info, object value)
        {
            // The value comes in as a numeric string such as "0" or "1". Enum.Parse accepts
            // numeric strings as well as names, and the match ignores case.
            PnUpdateTimeMode newUpdateTimeMode = (PnUpdateTimeMode)Enum.Parse(typeof(PnUpdateTimeMode), value.ToString(), true);
            m_IODevice.AttributeAccess.SetAnyAttribute<byte>("PnUpdateTimeModeIePbLink", Convert.ToByte(newUpdateTimeMode));

            if (value.ToString().Equals("0"))
            {
                // never called for IE/PB-Link because it is never in automatic update time mode
                BLWrapper.ExecuteCytatoAndSlcSequence(true);
            }
            else
            {
                BLWrapper.ExecuteCytatoAndSlcSequence(true);
            }

            if (newUpdateTimeMode != PnUpdateTimeMode.Automatic)
            {
                // The field is used directly here. It has already been created by the BLWrapper
                // getter in the ExecuteCytatoAndSlcSequence call above, so this must stay after
                // that call.
                m_PnIoifDecentralIeIePbLinkBlWrapper.UpdatePersistentSlcVariables();
            }

            // Assigning through the property writes the mode attribute again. In Automatic mode it
            // also recomputes the reduction ratio and the user-adjusted update time.
            UpdateTimeModeIePbLink = newUpdateTimeMode;

            // validate combobox UpdateTimeAdjustableIePbLink in every case
            // (normally it does not need to get validated especially in automatic mode, but via other triggers it could depend on other io links or sysred etc.)
            this[this.IdAdjustableUpdateTimeIePbLinkComboBox].ReValidate();
        }
        #endregion

        #region IdAdjustableUpdateTimeComboBox
        /// <summary>
        /// Second level validation function for the IdAdjustableUpdateTimePvc property in the section IO cycle.
        /// </summary>
        private bool SecondLevelValidationAdjustableUpdateTimeIePbLink(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            IConfigObjectCollection slaves = PnIOIFDecentralIePbLinkBLWrapper.GetSlaveHeadmodules(m_IODevice);
            // Without slave head modules, or with an empty entry, no check runs and the value
            // passes silently.
            if (slaves != null
                && slaves.Count > 0
                && !String.IsNullOrEmpty(inputValue.ToString()))
            {
                // The parse uses the invariant culture, so the entry must use a dot as the decimal
                // separator, matching the formatted list entries.
                float inputUpdateTime = Convert.ToSingle(inputValue, CultureInfo.InvariantCulture);
                // If the value entered in the combo box does not correspond to one of the possible update times,
                // then set ValidationError
                if (!Common.CheckConsistencyUtility.GetPossibleUpdateTimes(m_IODevice).Contains(inputUpdateTime))
                {
                    errorInfo.ErrorDescription = Common.Utility.GetResourceString("Msg_ValidationErrorUpdateTimeNotApplicable");
                    errorInfo.ErrorState = ErrorState.Exclamation;
                    // This validation always returns true. An invalid entry is reported only
                    // through ErrorState and ErrorDescription, so the value is still accepted with
                    // a warning.
                    return true;
                }
            }
            return true;
        }
        #endregion

        #region FactorDepUpdateTimeCheckBox
        /// <summary>
        /// Get handler function for the IdFactorDepUpdateTimeCheckBox property in the section IO cycle.
        /// </summary>
        private object GetHandlerFactorDepUpdateTimeCheckBox(PropertyAdapterBase info)
        {
            return (m_UpdateTimeModeIePbLink == PnUpdateTimeMode.AdjustableFactorDependent);
        }

        /// <summary>
        /// Set handler function for the IdFactorDepUpdateTimePvc property in the section IO cycle.
        /// </summary>
        private void SetHandlerFactorDepUpdateTimeCheckBox(PropertyAdapterBase info, object value)
        {
            // Checked selects AdjustableFactorDependent and unchecked selects plain Adjustable.
            // Automatic mode is never set from this check box.
            PnUpdateTimeMode newUpdateTimeMode = Convert.ToBoolean(value) ? PnUpdateTimeMode.AdjustableFactorDependent : PnUpdateTimeMode.Adjustable;
            m_IODevice.AttributeAccess.SetAnyAttribute<byte>("PnUpdateTimeModeIePbLink", Convert.ToByte(newUpdateTimeMode));
            BLWrapper.ExecuteCytatoAndSlcSequence(true);
            // This relies on the wrapper field already being created by the BLWrapper call on the
            // line above.
            m_PnIoifDecentralIeIePbLinkBlWrapper.UpdatePersistentSlcVariables();
        }
        #endregion

        #region IdWatchdogFactorComboBox
        /// <summary>
        /// Get handler function for the IdWatchdogFactorComboBox property in the section IO cycle.
        /// </summary>
        private object GetHandlerWatchdogFactorComboBox(PropertyAdapterBase info)
        {
            return m_WatchdogFactorIePbLink;
        }

        /// <summary>
        /// Set handler function for the IdWatchdogFactorPvc property in the section IO cycle.
        /// </summary>
        private void SetHandlerWatchdogFactorComboBox(PropertyAdapterBase info, object value)
        {
            // An empty entry is ignored.
            if (string.IsNullOrEmpty(value.ToString()))
            {
                return;
            }

            m_IODevice.AttributeAccess.SetAnyAttribute<long>("PnWatchdogFactorIePbLink", Convert.ToInt64(value));
            // A full re-read is done so that the watchdog time and the control states follow the
            // new factor.
            UpdateIoCycleVariables();
        }

        /// <summary>
        /// Second level validation function for the IdWatchdogFactorPvc property in the section IO cycle.
        /// </summary>
        private bool SecondLevelValidationWatchdogFactor(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            IConfigBase interfaceSubmodule = this.ConfigObject;
            IConfigBase ownerOfInterface = NavigationUtilities.GetOwnerOfInterface(interfaceSubmodule);
            // The value here is the update time in ms, rounded to a whole number; the limit is
            // checked against the exact update time. For example, 4 ms times factor 480 gives
            // 1920, which is still allowed, while factor 481 exceeds the limit.
            Single updateTime = GetUpdateTimeIePbLink(interfaceSubmodule);
            Int64 sendClock = Convert.ToInt64(updateTime);
            // Int64.Parse throws if the input is not an integer string.
            Int64 watchdogFactor = Int64.Parse(inputValue.ToString());

            // This limit and the redundancy check below can both write to errorInfo. When both
            // fail, the later message replaces the earlier one.
            if ((updateTime * watchdogFactor) > m_MaxAllowedWatchdogTime)
            {
                errorInfo.ErrorState = ErrorState.Exclamation;
                errorInfo.ErrorDescription = String.Format(PNFunctions.Msg_MAX_WATCHDOGTIME,
                    AttributeUtilities.GetName(ownerOfInterface),
                    m_MaxAllowedWatchdogTime);
            }

            IConfigBase plugedIoController = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);

            // The redundancy consistency check runs only when a controller is found for this
            // interface.
            if (plugedIoController != null)
            {
                PnMrpRole mrpRole = (PnMrpRole)plugedIoController.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole");
                SysRed.IWatchdogFactorConsistencyRoleExtended watchdogFactorConsistencyRole =
                    new SysRed.Roles.WatchdogFactorConsistencyRole(
                        interfaceSubmodule.CoreObject, interfaceSubmodule.HwcnBasicsFacade, mrpRole, sendClock, watchdogFactor, null);
                if (watchdogFactorConsistencyRole.HasRedundantPlusMaster)
                {
                    if (!((SysRed.IWatchdogFactorConsistencyServicePlus)new SysRed.WatchdogFactorConsistencyServiceRedundantPlusCase()).IsWatchdogFactorValid(watchdogFactorConsistencyRole))
                    {
                        // Set message, if validation fails
                        errorInfo.ErrorState = ErrorState.Exclamation;
                        errorInfo.ErrorDescription = string.Format(PNFunctions.Msg_InvalidWatchdogFactor_S2, watchdogFactorConsistencyRole.MinimumWatchdogFactor, watchdogFactorConsistencyRole.WatchdogFactor);
                    }
                }
            }

            // Like the update time check, this always returns true and reports problems only
            // through errorInfo.
            return true;
        }
        #endregion

        #region IdWatchdogTextBox
        /// <summary>
        /// Get handler function for the IdWatchdogTextBox property in the section IO cycle.
        /// </summary>
        private object GetHandlerWatchdogTextBox(PropertyAdapterBase info)
        {
            Single watchdogTime = m_WatchdogTimeIePbLink;
            // The watchdog time is shown with three decimals in the invariant culture, for example
            // "12.000".
            return watchdogTime.ToString("0.000", CultureInfo.InvariantCulture);
        }
        #endregion


        protected float GetUpdateTimeIePbLink(IConfigBase interfaceSubmodule)
        {
            IConfigObject ownerOfInterface = NavigationUtilities.GetOwnerOfInterface(interfaceSubmodule as IConfigBase);
            // The result is 0 when there is no owner, when the owner is in gateway-only mode, or
            // when there is no frame data. This call also overwrites the mode field as a side
            // effect.
            if (ownerOfInterface != null && !AttributeUtilities.IsInGatewayOnlyMode(ownerOfInterface))
            {
                m_UpdateTimeModeIePbLink = (PnUpdateTimeMode)m_IODevice.AttributeAccess.GetAnyAttribute<Byte>("PnUpdateTimeModeIePbLink");
                if (m_UpdateTimeModeIePbLink == PnUpdateTimeMode.Adjustable)
                {
                    // In Adjustable mode the stored send clock units are converted back to ms. For
                    // example, 128 * 1/32 = 4 ms.
                    float userUpdate = m_IODevice.AttributeAccess.GetAnyAttribute<long>("PnIoUserAdjustedUpdTimeIePbLink") * c_SendClockGetFactor;
                    return Convert.ToSingle(userUpdate, CultureInfo.InvariantCulture);
                }

                List<IPnFrameData> frameData = PnIOIFDecentralIePbLinkBLWrapper.GetFrameDataOfSlaves(m_IODevice);
                if (frameData != null && frameData.Count > 0)
                {
                    // Only the first slave's frame data is used. For example, send clock factor 32
                    // * 1/32 * reduction ratio 2 gives 2 ms.
                    Single updateTime = Convert.ToSingle(frameData[0].SendClockFactor * c_SendClockGetFactor * frameData[0].DeviceLocalReductionRatio, CultureInfo.InvariantCulture);

                    // case for Media Redundancy
                    if (frameData[0].DeviceLocalReductionRatio == 0 && m_UpdateTimeModeIePbLink == PnUpdateTimeMode.AdjustableFactorDependent)
                    {
                        // A reduction ratio of 0 in factor-dependent mode falls back to the stored
                        // IE/PB-Link reduction ratio, which defaults to 1 when the attribute is
                        // absent.
                        updateTime = m_IODevice.AttributeAccess.GetAnyAttribute<long>("PnDeviceLocalReductionRatioIePbLink", new AttributeAccessCode(), 1L);
                    }
                    return updateTime;
                }
            }
            return 0;
        }

        /// <summary>
        /// read the reduration ratio from the SS devices, write it to all IEPB Link 
        /// Headmodules.
        /// </summary>
        protected virtual void UpdateTransientPnDeviceLocalReductionRatioIePbLink()
        {
            // One ratio from the IO device is copied onto the frame data of every slave, so all
            // head modules end up with the same value.
            long redRatio = m_IODevice.AttributeAccess.GetAnyAttribute<long>("PnDeviceLocalReductionRatioIePbLink");

            List<IPnFrameData> frameData = PnIOIFDecentralIePbLinkBLWrapper.GetFrameDataOfSlaves(m_IODevice);
            if (frameData != null)
            {
                foreach (IPnFrameData frame in frameData)
                {
                    frame.DeviceLocalReductionRatio = redRatio;
                }
            }
        }
        #endregion

        /// <summary>
        /// Get the list of possible update times for the given interface submodule.
        /// </summary>
        public List<NamedValue> GetPossibleUpdateTimes(IConfigBase interfaceSubmodule)
        {
            List<NamedValue> possibleUpdateTimes = new List<NamedValue>();
            // Each supported time becomes an entry whose display text and value are the same
            // formatted string.
            List<float> supportedUpdateTimes = Common.CheckConsistencyUtility.GetSupportedUpdateTimes(NavigationUtilities.GetIODevice(interfaceSubmodule));
            foreach (float updateTime in supportedUpdateTimes)
            {
                string updateTimeString = AttributeUtilities.GetUpdateTimeFormatted(updateTime);
                possibleUpdateTimes.Add(new NamedValue(updateTimeString, updateTimeString));
            }

            return possibleUpdateTimes;
        }

        /// <summary>
        /// Initialize the update time combo box which appears in the second input column of the second raw in the section update interval
        /// </summary>
        protected override void InitializeUpdateTimeComboBox()
        {
            base.InitializeUpdateTimeComboBox();

            // The Propertyview updates the combo boxes adhering to the current page. So it doesn't give issues when the combobox is not present
            if (this[this.IdAdjustableUpdateTimeIePbLinkComboBox] != null)
            {
                List<NamedValue> possUpdateTimes = new List<NamedValue>();
                // only if we are connected  
                IConfigObjectCollection slaveHeadmodules = PnIOIFDecentralIePbLinkBLWrapper.GetSlaveHeadmodules(m_IODevice);
                // Without slave head modules the list stays empty, so the combo box offers no
                // update times.
                if (slaveHeadmodules != null && slaveHeadmodules.Count > 0)
                {
                    foreach (NamedValue v in this.GetPossibleUpdateTimes(ConfigObject))
                    {
                        possUpdateTimes.Add(v);
                    }
                }
                this[IdAdjustableUpdateTimeIePbLinkComboBox].NamedValues = possUpdateTimes;
                this[IdAdjustableUpdateTimeIePbLinkComboBox].Refresh();
            }
        }

        /// <summary>
        /// Initialize the watch dog factor combo box which appears in the second input column of the fourth raw in the section update interval
        /// </summary>
        protected override void InitializeWatchDogFactorComboBox()
        {
            base.InitializeWatchDogFactorComboBox();
            // The Propertyview updates the combo boxes adhering to the current page. So it doesn't give issues when the combobox is not present
            if (this[IdWatchdogFactorIePbLinkComboBox] != null)
            {
                float updateTime = GetUpdateTimeIePbLink(m_IODevice.LinkAccess.ParentObject);
                // The factors offered depend on the update time just read, which is 0 when the
                // device is not connected.
                List<NamedValue> watchdogFactors = ((IPnIOIFDecentralCycleTimesBLWrapper)BLWrapper).GetWatchDogFactors(updateTime);

                // Disable if no factors changed during init phase by now (not done) or there no factors available
                this[IdWatchdogFactorIePbLinkComboBox].Enable &= watchdogFactors != null && watchdogFactors.Count > 0;
                this[IdWatchdogFactorIePbLinkComboBox].NamedValues = watchdogFactors;
                this[IdWatchdogFactorIePbLinkComboBox].Refresh();
            }
        }
    }
}
