using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// A property adapter that holds no value: it reads through <see cref="GetHandler"/> and writes through
    /// <see cref="SetHandler"/>, after the value passed <see cref="PropertyValidationValidateValue"/>.
    /// </summary>
    public class ThinPropertyAdapter : PropertyAdapterBase, IPropertyValidateValue
    {
        public ThinPropertyAdapter(object propertyOwner, ICoreObject coreObject)
            : base(propertyOwner, coreObject)
        {
        }

        /// <summary>An adapter of no object (e.g. an empty one).</summary>
        public ThinPropertyAdapter(object propertyOwner)
            : this(propertyOwner, null)
        {
        }

        public GetPropertyCallback GetHandler { get; set; }

        public SetPropertyCallback SetHandler { get; set; }

        /// <summary>Checks a value before it is written; none lets every value through.</summary>
        public ValidateValueCallback PropertyValidationValidateValue { get; set; }

        public IsValidCallback PropertyValidationIsValid { get; set; }

        /// <summary>Checks the text the user typed, before it is converted.</summary>
        public IPropertyValidateInput FirstLevelValidationService { get; set; }

        /// <summary>The unit shown beside the value (e.g. ms).</summary>
        public Func<MultiLanguageString> UnitTextValueProvider { get; set; }

        /// <summary>The attributes of the object whose change refreshes the adapter.</summary>
        public IEnumerable<string> AttributesToObserve { get; set; }

        public override object PropertyValue
        {
            get { return GetHandler?.Invoke(this); }
            set
            {
                if (SetHandler == null)
                {
                    throw new InvalidOperationException("The property " + PropertyName + " can't be written.");
                }
                SetHandler(this, value);
            }
        }

        public override bool ReadOnly
        {
            get { return base.ReadOnly || SetHandler == null; }
            set { base.ReadOnly = value; }
        }

        public virtual bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return PropertyValidationValidateValue == null || PropertyValidationValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
        }
    }
}
