using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>
    /// The adapter of one property of a common-command container for one hardware object: a new value is kept,
    /// handed to <see cref="PropertyValueChanged"/> with the one it replaced, and written to the hardware object by
    /// <see cref="PropertyAdapterBase.SetValueWithoutCommand"/> of the derived adapter when the view sets it; the
    /// container tells the adapter when its hardware object changed.
    /// </summary>
    public abstract class HwcnCommonCommandPropertyAdapterBase : PropertyAdapterBase
    {
        private object m_Value;

        protected HwcnCommonCommandPropertyAdapterBase(IHwcnCommonCommandPropertyContainer owner, string propertyName, ICoreObject hardwareObject)
            : base(owner, hardwareObject)
        {
            PropertyName = propertyName;
            HardwareObject = hardwareObject;
        }

        /// <summary>The hardware object whose property the adapter shows.</summary>
        public ICoreObject HardwareObject { get; }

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

        /// <summary>The container heard its hardware object changed: the views read the property again.</summary>
        public virtual void NotifyPropertyChange()
        {
            Refresh(PropertyChangedReason.DataChanged, true);
        }
    }
}
