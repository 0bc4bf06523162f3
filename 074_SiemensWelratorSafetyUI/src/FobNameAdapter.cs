/*
 * Binds a text box to the name of the organisation block linked to a runtime group. A FobOperator
 * tracks the link, and its add and remove events dispose and rebuild both operators, then
 * recompute enable, read-only, input mode and property type. The name is watched through a
 * property operator whose change events are passed on unchanged. New names are written through a
 * change command, and validation is delegated to the name property's own adapter once a block and
 * that adapter exist.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Automation.Win32;
using TextBox = global::Siemens.Automation.UI.Controls.TextBox;

namespace Siemens.Welrator.Safety.UI
{
    internal class FobNameAdapter : AbstractAdapter
    {
        #region Attributes

        private readonly IFRuntimegroup m_RtgInfo;
        private PropertyOperator m_FobName;
        private FobOperator m_FobOperator;

        #endregion Attributes

        #region Consturctors

        /// <summary>
        /// The runtime group is used directly as the failsafe wrapper; EventingInit must run before
        /// ControlStateUpdate because availability is read through m_FobOperator.
        /// </summary>
        public FobNameAdapter(Control control, IFRuntimegroup rtgInfo, ISafetyView safetyView) : base(safetyView)
        {
            Control = control;
            m_RtgInfo = rtgInfo;
            EventingInit();
            ControlStateUpdate();
        }
        #endregion Consturctors

        #region Presentation Model Facade
        /// <summary>
        /// contains the PMF object of the runtime group. There will not be a check for
        /// this object's validity, because this adapter is only instantiated with a
        /// runtime group info element of a certain runtime group
        /// </summary>
        private IFRuntimegroup FRuntimegroup
        {
            get { return m_RtgInfo; }
        }

        /// <summary>
        /// Wraps the linked block's core object as an organisation block on each read, starting
        /// from null; the success flag of TryCreate is not checked.
        /// </summary>
        private IFOrganisationBlock Fob
        {
            get
            {
                IFOrganisationBlock RetVal = null;
                FailsafeCoreObjectFactory.TryCreate(FobCoreObject, out RetVal);
                return RetVal;
            }
        }
        #endregion Presentation Model Facade

        private void EventingInit()
        {
            // Created before the name operator, whose core object comes from FobCoreObject on this
            // operator.
            m_FobOperator = new FobOperator(m_RtgInfo, SafetyView);
            m_FobOperator.RemoveLinkOperator.CoreLinkChanged += OnRtgFobRemoved;
            m_FobOperator.AddLinkOperator.CoreLinkChanged += OnRtgFobAdded;

            // The name is addressed as the Name property of ICoreAttributes, by full interface
            // name plus a dot and the property name.
            string propertyNameCoreAttributes = typeof(ICoreAttributes).FullName + ".Name";
            m_FobName = new PropertyOperator(FobCoreObject, propertyNameCoreAttributes);
            // Forwarding starts before the handler is attached.
            m_FobName.StartForwardingPropertyEvents();
            m_FobName.Changed += OnFobNameChanged;
        }

        /// <summary>
        /// performs the necessary steps for disposal of the adapter.
        /// </summary>
        /// <remarks>
        /// releases presentation model facade and membership operators and
        /// unregisters from all necessary events.
        /// </remarks>
        protected override void DisposingEvents()
        {
            // Null checks and nulling let EventingUpdate call this and then re-create both
            // operators; the name operator goes first, before the FobOperator that supplied its
            // core object.
            if (m_FobName != null)
            {
                m_FobName.Changed -= OnFobNameChanged;
                m_FobName.Dispose();
                m_FobName = null;
            }

            if (m_FobOperator != null)
            {
                m_FobOperator.RemoveLinkOperator.CoreLinkChanged -= OnRtgFobRemoved;
                m_FobOperator.AddLinkOperator.CoreLinkChanged -= OnRtgFobAdded;
                m_FobOperator.Dispose();
                m_FobOperator = null;
            }
        }

        private void EventingUpdate()
        {
            DisposingEvents();
            EventingInit();
        }

        private void OnRtgFobAdded(object sender, EventArgs e)
        {
            // Subscriptions are rebuilt first, so the name operator and the control state follow
            // the newly linked block.
            EventingUpdate();
            ControlStateUpdate();
            OnPropertyChanged(this, VisualizationChangedUpdateState);
        }

        /// <summary>
        /// eventhandler for change of the fob link
        /// </summary>
        private void OnRtgFobRemoved(object sender, EventArgs e)
        {
            EventingUpdate();
            ControlStateUpdate();

            OnPropertyChanged(this, VisualizationChangedUpdateState);
        }

        private void OnFobNameChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Passes on the original sender and event arguments rather than a generic
            // visualization update.
            OnPropertyChanged(sender, e);
        }

        #region IPropertyAdapter

        public override string PropertyName
        {
            get { return "FobName"; }
        }

        public override object PropertyValue
        {
            get
            {
                // Checks the core object itself rather than FobIsAvailable; when it is null, the
                // not-available text is shown.
                if (FobCoreObject == null) return m_FobNotAvailableMls.ToString();

                return m_FobName.GetValue();
            }
            set
            {
                // The value is unboxed as string and sent to the change command on every set, with
                // no comparison against the current name.
                string coreObjectName = (string)value;
                ICommand command = CommandChange(coreObjectName);
                UpdateUI(command);
            }
        }
        #endregion IPropertyAdapter

        #region IServiceProvider
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }

            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }

            if (serviceType == typeof(IDisposable))
            {
                return this;
            }

            return null;
        }
        #endregion IServiceProvider

        #region IPropertyValidateValue
        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Any input is rejected as a fatal error if no block is linked, or if the name
            // operator has no underlying adapter; otherwise that adapter decides and fills
            // errorInfo itself.
            if (!FobIsAvailable())
            {
                ErrorInfoChange(errorInfo, m_FobNotAvailableMls.ToString(), ErrorState.FatalError, 0);
                return false;
            }

            if (m_FobName.Adapter == null)
            {
                ErrorInfoChange(errorInfo, m_FobNotAvailableMls.ToString(), ErrorState.FatalError, 0);
                return false;
            }

            // The adapter is reached through an as-cast, so it must implement
            // IPropertyValidateValue.
            return (m_FobName.Adapter as IPropertyValidateValue).ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
        }
        #endregion IPropertyValidateValue

        #region state

        private void PropertyTypeUpdate()
        {
            // The name is always text, whatever the link state.
            PropertyType = typeof(string);
        }

        /// <summary>
        /// A Fob Name is available if the Runtimegroup has a valid fob.
        /// </summary>
        private void EnableUpdate()
        {
            Enable = FobIsAvailable();
        }

        /// <summary>
        /// An org block is readonly if no fob exists (valid or Err)
        /// </summary>
        private void ReadOnlyUpdate()
        {
            // Read-only exactly when no block is linked, matching EnableUpdate.
            if (!FobIsAvailable())
            {
                ReadOnly = true;
                return;
            }
            ReadOnly = false;
        }

        /// <summary>
        /// Control must be the TextBox type aliased above; input mode stays normal and non-numeric
        /// even without a block, so the read-only state comes only from ReadOnlyUpdate.
        /// </summary>
        private void InputModeUpdate()
        {
            ((TextBox)Control).InputMode = InputMode.Normal;
            ((TextBox)Control).NumericOnly = false;
        }

        private void ControlStateUpdate()
        {
            EnableUpdate();
            ReadOnlyUpdate();
            InputModeUpdate();
            PropertyTypeUpdate();
        }

        /// <summary>
        /// The fob is configured with an existing fob object
        /// </summary>
        public bool FobIsAvailable()
        {
            // Public; FobIconAdapter.Browsable calls it on its related adapter.
            return m_FobOperator.FobIsAvailable();
        }
        #endregion state

        #region Update Helper

        /// <summary>
        /// retrieves the fob corecbject from the fob operator.
        /// precondition: FobOperator is successfully initialized.
        /// </summary>
        private ICoreObject FobCoreObject
        {
            get { return m_FobOperator.FobCore; }
        }
        #endregion Update Helper

        #region Compuation Helper

        public override void Revalidate()
        {
            // Recomputes control state, then raises an update with AllReasonUpdateAllEventArgs.
            ControlStateUpdate();
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }
        #endregion Compuation Helper

        #region Command Operations

        private ICommand CommandChange(string name)
        {
            // Builds the rename command with runtime group, CPU, block and new name, with
            // RequiresInputValidation false; the command returned by Execute is handed back to the
            // setter for UpdateUI.
            ICommand command = SafetyView.CommandProcessor.CreateCommand("S7FP.ChangeFobName");
            command.Arguments.Add("FRuntimegroup", FRuntimegroup);
            command.Arguments.Add("FCpu", FCpu);
            command.Arguments.Add("ArgumentFob", Fob);
            command.Arguments.Add("ArgumentFobName", name);
            command.Arguments.Add("RequiresInputValidation", false);
            command = SafetyView.CommandProcessor.Execute(command);
            return command;
        }

        #endregion Command Operations
    }
}
