using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Property adapter class which provides the value of a property by using
    /// the properties of a class directly instead of using reflection.
    /// </summary>
    public class InstructionProfileEditorDelegatePropertyAdapter<T> : InstructionProfileEditorPropertyAdapterBase<T>
    {
        #region Fields
        /// <summary>
        /// A null getter makes PropertyValue return null; a null setter makes writes do nothing,
        /// without any error.
        /// </summary>
        private Func<T> m_PropertyValueGetter;
        private Action<T> m_PropertyValueSetter;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <c>DelegatePropertyAdapter</c> class.
        /// </summary>
        /// <param name="propertyOwner">The owner of the encapsulated property.</param>
        /// <param name="propertyName">The name of the encapsulated property.</param>
        /// <param name="propertyValueGetter">The method which gets the property value.</param>
        /// <param name="propertyValueSetter">The method which sets the property value.</param>
        /// <param name="browsable">True, if the wrapped property is browsable.
        /// Otherwise false.</param>
        /// <param name="enabled">True, if the wrapped property is enabled.
        /// Otherwise false.</param>
        /// <param name="readOnly">True, if the wrapped property is readonly.
        /// Otherwise false.</param>
        public InstructionProfileEditorDelegatePropertyAdapter(object propertyOwner, string propertyName,
            Func<T> propertyValueGetter, Action<T> propertyValueSetter, bool browsable, bool enabled, bool readOnly, TypeConverter typeConverter, object typeEditor, IPropertyValidateValue propertyValidator)
            : base(propertyOwner, propertyName, browsable, enabled, readOnly, typeConverter, typeEditor, propertyValidator)
        {
            this.m_PropertyValueGetter = propertyValueGetter;
            this.m_PropertyValueSetter = propertyValueSetter;
        }

        #endregion

        #region InstructionProfileEditorProperty Members

        /// <summary>
        /// Gets or sets the Value of the Property.
        /// </summary>
        public override object PropertyValue
        {
            get
            {
                object value = null;
                if (this.m_PropertyValueGetter != null)
                {
                    value = this.m_PropertyValueGetter();
                }
                return value;
            }
            set
            {
                // This compares object references. For boxed value types it is almost always true,
                // so the real equality test is the one in SetValueWithoutCommand.
                if (value != this.PropertyValue)
                {
                    SetValueWithoutCommand(value);
                }
            }
        }

        /// <summary>
        /// Sets the value without executing any command.
        /// </summary>
        /// <param name="value">The value to be set.</param>
        public override void SetValueWithoutCommand(object value)
        {
            // Reads the value through the getter up to twice. If the getter returns null, the
            // write always goes ahead.
            if (PropertyValue == null || !PropertyValue.Equals(value))
            {
                if (this.m_PropertyValueSetter != null)
                {
                    // Null is accepted here only when T can hold it.
                    if ((value != null) ? !this.PropertyType.IsInstanceOfType(value) : (default(T) != null))
                    {
                        throw new ArgumentException("The value is not from the required type: " // $NON-NLS$
                        + ((System.Type)null != this.PropertyType ? this.PropertyType.ToString() : string.Empty) // $NON-NLS$
                        + " (wrong type: " + (value != null ? value.GetType().ToString() : "null") + ")"); // $NON-NLS$
                    }
                    else
                    {
                        this.m_PropertyValueSetter((T)value);
                        // Raised after the setter, so the value that listeners read is already the
                        // new one.
                        RaisePropertyChanged();
                    }
                }
            }
        }

        #endregion
    }
}
