/*
 * Connects a text box to one of two serial-number entries of the failsafe program settings.
 * EventingInit picks entry 0 or 1 according to the constructor flag, opens a PropertyOperator on
 * that entry and forwards its change events as this adapter's own. Reads go straight to the
 * operator, while writes execute a change-serial-number command through the view's command
 * processor. ValidateValue accepts blank text or a short serial-number pattern and then passes the
 * value to the model property's own validator.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.UI
{
    internal class SerialNumberIdentificationAdapter : AbstractAdapter
    {
        private PropertyOperator m_SerialNumberOperator;
        /// <summary>
        /// Chooses the model entry (SerialNumbers_1 instead of SerialNumbers_0), the PropertyName
        /// and the command's IsSecondSerialNumber argument.
        /// </summary>
        private bool m_IsAdapterForSecondSerialNumber;

        public SerialNumberIdentificationAdapter(Control control, ISafetyView safetyView, bool isAdapterForSecondSerialNumber = false) : base(safetyView)
        {
            Control = control;
            m_IsAdapterForSecondSerialNumber = isAdapterForSecondSerialNumber;

            // The operator has to exist before PropertyValue or ValidateValue is used, because
            // both use it without a null check.
            EventingInit();
            ControlStateUpdate();
        }

        private void EventingInit()
        {
            string propertyPath = typeof(IFailsafeProgramSettingsExpando).FullName + ".SerialNumbers_0";
            if (m_IsAdapterForSecondSerialNumber)
            {
                propertyPath = typeof(IFailsafeProgramSettingsExpando).FullName + ".SerialNumbers_1";
            }

            m_SerialNumberOperator = new PropertyOperator(FCpu.FProgramSettings.ExtractEncapsulatedCoreObject(), propertyPath);
            m_SerialNumberOperator.StartForwardingPropertyEvents();
            m_SerialNumberOperator.Changed += OnSerialNumberOperatorChanged;
        }

        protected override void DisposingEvents()
        {
            if (m_SerialNumberOperator != null)
            {
                // The operator is nulled after disposal, so the adapter cannot read or validate
                // afterwards.
                m_SerialNumberOperator.Dispose();
                m_SerialNumberOperator = null;
            }
        }

        private void OnSerialNumberOperatorChanged(object sender, Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs e)
        {
            // Passes the model's change on with the original sender and event args.
            OnPropertyChanged(sender, e);
        }

        public override string PropertyName
        {
            get
            {
                if (m_IsAdapterForSecondSerialNumber)
                {
                    return "SecondSerialNumber";
                }

                return "SerialNumber";
            }
        }

        public override object PropertyValue
        {
            get
            {
                return this.m_SerialNumberOperator.GetValue();
            }
            set
            {
                // The value is cast to string, so any non-string value throws; the command
                // returned by Execute is passed to UpdateUI.
                Automation.CommonServices.ICommand command = CommandChange((string)value);
                UpdateUI(command);
            }
        }

        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            else if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            else if (serviceType == typeof(IDisposable))
            {
                return this;
            }
            return null;
        }

        public override bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // A missing model adapter, or text outside the allowed pattern, fails with the
            // not-available message before the model validator is asked.
            if (m_SerialNumberOperator.Adapter == null ||
                !StringAllowedAsInputString(inputValue as string))
            {
                ErrorInfoChange(errorInfo, m_NotAvailableMls.ToString(), ErrorState.ErrorIndication, ErrorType.Unknown);
                return false;
            }
            return (m_SerialNumberOperator.Adapter as IPropertyValidateValue).ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
        }

        private bool StringAllowedAsInputString(string inputValue)
        {
            // Null, empty or whitespace-only text is allowed here and left for the model validator
            // to judge.
            return string.IsNullOrWhiteSpace(inputValue) || StringHasValidSerialNumberFormat(inputValue);
        }

        private bool StringHasValidSerialNumberFormat(string inputValue)
        {
            // Allows 1 to 16 letters, digits, slashes, spaces or hyphens; for example "AB-12/3"
            // passes, "AB_12" fails on the underscore, and a 17-character value fails on length.
            Regex regEx = new Regex("^[a-zA-Z0-9/ -]{1,16}$");
            return (regEx.IsMatch(inputValue));
        }

        private void PropertyTypeUpdate()
        {
            PropertyType = typeof(string);
        }

        /// <summary>
        /// The casts assume the control is the automation TextBox, and any other control type
        /// throws.
        /// </summary>
        private void InputModeUpdate()
        {
            ((Automation.UI.Controls.TextBox)Control).InputMode = Automation.UI.Controls.InputMode.AllCharacters;
            ((Automation.UI.Controls.TextBox)Control).NumericOnly = false;
        }

        /// <summary>
        /// Runs at construction and on every Revalidate, so the input mode and property type are
        /// set again each time.
        /// </summary>
        private void ControlStateUpdate()
        {
            InputModeUpdate();
            PropertyTypeUpdate();
        }

        public override void Revalidate()
        {
            ControlStateUpdate();
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

        /// <summary>
        /// RequiresInputValidation is passed as false, so any checking of the value depends on
        /// ValidateValue; the instance returned by Execute is what goes back to the caller.
        /// </summary>
        private ICommand CommandChange(string serialNumber)
        {
            Automation.CommonServices.ICommand f = this.SafetyView.CommandProcessor.CreateCommand("S7FP.ChangeSerialNumber");
            f.Arguments.Add("ControllerTarget", FCpu.ExtractEncapsulatedCoreObject());
            f.Arguments.Add("SerialNumber", serialNumber);
            f.Arguments.Add("IsSecondSerialNumber", m_IsAdapterForSecondSerialNumber);
            f.Arguments.Add("RequiresInputValidation", false);
            f = this.SafetyView.CommandProcessor.Execute(f);
            return f;
        }
    }
}
