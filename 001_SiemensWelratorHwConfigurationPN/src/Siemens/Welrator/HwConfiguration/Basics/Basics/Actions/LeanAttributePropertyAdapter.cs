using System;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>
    /// A property adapter of a lean object (one whose attributes are read without the full object, e.g. in a grid):
    /// it shows one attribute of the object and writes a value set through it back to the attribute.
    /// </summary>
    public abstract class LeanAttributePropertyAdapter : PropertyAdapterBase
    {
        protected LeanAttributePropertyAdapter(object propertyOwner, ILeanConfigObject context, Type propertyType, string propertyName, string attributeName)
            : base(propertyOwner, context?.CoreObject)
        {
            Context = context;
            PropertyType = propertyType;
            PropertyName = propertyName;
            AttributeName = attributeName;
        }

        /// <summary>The lean object whose attribute the adapter shows.</summary>
        protected ILeanConfigObject Context { get; }

        /// <summary>The attribute shown.</summary>
        protected string AttributeName { get; }

        public override object PropertyValue
        {
            get => Context?.GetAttributeLean<object>(AttributeName, new AttributeAccessCode());
            set
            {
                if (!ReadOnly && Context != null)
                {
                    Context.AttributeAccess.SetAnyAttribute(AttributeName, value);
                    OnPropertyChanged(new PropertyAdapterUpdateEventArgs(PropertyChangedReason.ValueChanged, true, false));
                }
            }
        }
    }
}
