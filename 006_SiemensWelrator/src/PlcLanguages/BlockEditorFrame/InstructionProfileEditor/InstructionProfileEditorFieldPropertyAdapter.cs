using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Property adapter class which provides the value of a property by using
    /// a internal class member directly instead of using reflection.
    /// </summary>
    public class InstructionProfileEditorFieldPropertyAdapter<T> : InstructionProfileEditorPropertyAdapterBase<T>
    {
        #region Fields

        /// <summary>
        /// Holds the value inside the adapter itself, with no owner property behind it.
        /// </summary>
        private T m_PropertyValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <c>FieldPropertyAdapter</c> class.
        /// </summary>
        /// <param name="propertyOwner">The owner of the encapsulated property.</param>
        /// <param name="propertyName">The name of the encapsulated property.</param>
        /// <param name="propertyDefaultValue">The default value of the wrapped
        /// property.</param>
        /// <param name="browsable">True, if the wrapped property is browsable.
        /// Otherwise false.</param>
        /// <param name="enabled">True, if the wrapped property is enabled.
        /// Otherwise false.</param>
        /// <param name="readOnly">True, if the wrapped property is readonly.
        /// Otherwise false.</param>
        public InstructionProfileEditorFieldPropertyAdapter(object propertyOwner, string propertyName, T propertyDefaultValue, bool browsable,
            bool enabled, bool readOnly, TypeConverter typeConverter, object typeEditor, IPropertyValidateValue propertyValidator)
            : base(propertyOwner, propertyName, browsable, enabled, readOnly, typeConverter, typeEditor, propertyValidator)
        {
            this.m_PropertyValue = propertyDefaultValue;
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
                return this.m_PropertyValue;
            }
            set
            {
                // A reference comparison, as in the delegate adapter; equality is decided in
                // SetValueWithoutCommand.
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
            if (PropertyValue == null || !PropertyValue.Equals(value))
            {
                // Null is accepted here only when T can hold it.
                if ((value != null) ? !this.PropertyType.IsInstanceOfType(value) : (default(T) != null))
                {
                    throw new ArgumentException("The value is not from the required type: "
                    + ((System.Type)null != this.PropertyType ? this.PropertyType.ToString() : string.Empty) + " (wrong type: "
                    + (value != null ? value.GetType().ToString() : "null") + ")");
                }
                else
                {
                    // Stored first, then change listeners are notified, so they read the new
                    // value.
                    this.m_PropertyValue = (T)value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion
    }
}
