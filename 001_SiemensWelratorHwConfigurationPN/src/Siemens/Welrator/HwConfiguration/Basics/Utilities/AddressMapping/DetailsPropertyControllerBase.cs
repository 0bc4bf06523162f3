using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// Controls one control of the details of an address mapping (a transfer area's address, length, comment ...):
    /// the derived controller creates the control's property adapter once and gives its texts.
    /// </summary>
    public abstract class DetailsPropertyControllerBase
    {
        protected DetailsPropertyControllerBase(string prefix, string addressKey, string suffix, Type type, IDetailsControllerBase detailsController)
            : this(prefix + addressKey + suffix, type, detailsController)
        {
            Prefix = prefix;
            Suffix = suffix;
        }

        protected DetailsPropertyControllerBase(string name, Type type, IDetailsControllerBase detailsController)
        {
            Name = name;
            Type = type;
            DetailsController = detailsController;
        }

        /// <summary>The name of the control, and of its property adapter.</summary>
        public string Name { get; }

        protected string Prefix { get; }

        protected string Suffix { get; }

        /// <summary>The type of the control's value.</summary>
        public Type Type { get; }

        protected IDetailsControllerBase DetailsController { get; }

        /// <summary>The adapter the control binds to.</summary>
        public IPropertyAdapter PropertyAdapter => PropertyAdapterInternal;

        protected abstract IPropertyAdapter PropertyAdapterInternal { get; }

        /// <summary>An adapter of the control's name and type on the owner whose texts come from <see cref="DescriptionProvider"/>.</summary>
        protected ThinPropertyAdapter CreateThinPropertyAdapter(object propertyOwner)
        {
            return new ThinPropertyAdapter(propertyOwner, propertyOwner as ICoreObject)
            {
                PropertyName = Name,
                PropertyType = Type,
                DescriptionProvider = (IPropertyAdapter adapter, ICommand command, out MultiLanguageString simpleDescription,
                    out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText) =>
                    DescriptionProvider(adapter as PropertyAdapterBase, command, out simpleDescription, out detailedDescription, out tooltipText)
            };
        }

        /// <summary>The texts of the control; none by default.</summary>
        protected virtual void DescriptionProvider(PropertyAdapterBase propertyAdapter, ICommand command, out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }
    }
}
