using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>
    /// The adapter of one property of a common-command container for one hardware object (or of none, for a
    /// property the container shows only), with its label, tooltip, styles and checks: a new value is kept,
    /// handed to <see cref="PropertyValueChanged"/> with the one it replaced, and written to the hardware object by
    /// <see cref="PropertyAdapterBase.SetValueWithoutCommand"/> of the derived adapter when the view sets it; the
    /// container tells the adapter when its hardware object changed.
    /// </summary>
    public class HwcnCommonCommandPropertyAdapterBase : PropertyAdapterBase, IHwcnCommonCommandPropertyAdapter
    {
        private object m_Value;

        private readonly List<IPropertyValidateValue> m_Validations = new List<IPropertyValidateValue>();

        public HwcnCommonCommandPropertyAdapterBase(IHwcnCommonCommandPropertyContainer owner, string propertyName, ICoreObject hardwareObject)
            : base(owner, hardwareObject)
        {
            PropertyName = propertyName;
            HardwareObject = hardwareObject;
        }

        /// <summary>The hardware object whose property the adapter shows.</summary>
        public ICoreObject HardwareObject { get; }

        /// <summary>The text shown beside the property.</summary>
        public MultiLanguageString Label { get; private set; }

        public MultiLanguageString Tooltip { get; private set; }

        /// <summary>The help topic the tooltip leads to.</summary>
        public string HelpId { get; private set; }

        public HwcnCommonCommandStyles Styles { get; private set; }

        /// <summary>The checks a value the user enters must pass.</summary>
        public IEnumerable<IPropertyValidateValue> Validations => m_Validations;

        public void AddLabel(MultiLanguageString label)
        {
            Label = label;
        }

        public void AddTooltip(MultiLanguageString tooltip, string helpId)
        {
            Tooltip = tooltip;
            HelpId = helpId;
        }

        /// <summary>Takes over the label and the tooltip of the adapter of the device description (XDD) the property shows.</summary>
        protected void AddLabelAndTooltipByXddPropertyAdapter(IPropertyAdapter xddPropertyAdapter)
        {
            AddLabel(new HwcnCommonCommandLabelSupport(xddPropertyAdapter).Label);
            AddTooltip(new HwcnCommonCommandTooltipSupport(xddPropertyAdapter).MultiLanguageToolTipText, (xddPropertyAdapter as HwcnCommonCommandPropertyAdapterBase)?.HelpId);
        }

        /// <summary>The tooltip, leading to the help topic of the number.</summary>
        public void AddTooltip(MultiLanguageString tooltip, int helpId)
        {
            AddTooltip(tooltip, helpId.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private readonly List<System.Action<IHwcnCommonCommandPropertyAdapter, ICoreObject>> m_ActivateCallbacks = new List<System.Action<IHwcnCommonCommandPropertyAdapter, ICoreObject>>();

        private readonly List<System.Action<IHwcnCommonCommandPropertyAdapter, ICoreObject>> m_DeactivateCallbacks = new List<System.Action<IHwcnCommonCommandPropertyAdapter, ICoreObject>>();

        /// <summary>Called with the adapter and its hardware object when its dynamic behaviour is activated (the view shows it).</summary>
        public void AddActivateDynamicBehaviourCallback(System.Action<IHwcnCommonCommandPropertyAdapter, ICoreObject> callback)
        {
            if (callback != null)
            {
                m_ActivateCallbacks.Add(callback);
            }
        }

        public void AddDeactivateDynamicBehaviourCallback(System.Action<IHwcnCommonCommandPropertyAdapter, ICoreObject> callback)
        {
            if (callback != null)
            {
                m_DeactivateCallbacks.Add(callback);
            }
        }

        public void ActivateDynamicBehaviour()
        {
            foreach (var callback in m_ActivateCallbacks)
            {
                callback(this, HardwareObject);
            }
        }

        public void DeactivateDynamicBehaviour()
        {
            foreach (var callback in m_DeactivateCallbacks)
            {
                callback(this, HardwareObject);
            }
        }

        /// <summary>Adds the styles to those the property has.</summary>
        public void AddStyle(HwcnCommonCommandStyles styles)
        {
            Styles |= styles;
        }

        public void AddValidation(IPropertyValidateValue validation)
        {
            if (validation != null && !m_Validations.Contains(validation))
            {
                m_Validations.Add(validation);
            }
        }

        public override object PropertyValue
        {
            get { return m_Value; }
            set
            {
                object oldValue = m_Value;
                m_Value = value;
                if (!Equals(oldValue, value))
                {
                    PropertyValueChanged(oldValue, value);
                }
            }
        }

        /// <summary>The value the view set: kept, then written to the hardware object.</summary>
        protected virtual void SetValue(object value)
        {
            PropertyValue = value;
            SetValueWithoutCommand(value);
        }

        /// <summary>Tells the views the value changed.</summary>
        protected virtual void PropertyValueChanged(object oldValue, object newValue)
        {
            Refresh(PropertyChangedReason.ValueChanged, false);
        }

        /// <summary>What the common command updates when it adds the adapter: by default the value alone.</summary>
        public virtual PropertyAdapterUpdateEventArgs GetPropertyAdapterUpdateEventArgs()
        {
            return new PropertyAdapterUpdateEventArgs();
        }

        /// <summary>The container heard its hardware object changed: the views read the property again.</summary>
        public virtual void NotifyPropertyChange()
        {
            Refresh(PropertyChangedReason.DataChanged, true);
        }
    }
}
