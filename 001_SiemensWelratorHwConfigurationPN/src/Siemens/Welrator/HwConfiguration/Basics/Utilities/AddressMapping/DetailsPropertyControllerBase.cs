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
            Key = addressKey;
        }

        protected DetailsPropertyControllerBase(string name, Type type, IDetailsControllerBase detailsController)
        {
            Name = name;
            Key = name;
            Type = type;
            DetailsController = detailsController;
        }

        /// <summary>The name of the control, and of its property adapter.</summary>
        public string Name { get; }

        protected string Prefix { get; }

        protected string Suffix { get; }

        /// <summary>The key of the control without side and direction (e.g. <c>Address</c>), by which the details leave it out.</summary>
        public string Key { get; }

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

        /// <summary>The value the control shows; none by default (a placeholder holds no value).</summary>
        protected virtual object GetHandler(PropertyAdapterBase adapter)
        {
            return null;
        }

        /// <summary>Takes the value the user entered; ignored by default.</summary>
        protected virtual void SetHandler(PropertyAdapterBase adapter, object propertyValue)
        {
        }

        /// <summary>The adapter of the control's name and type on the owner, reading and writing through <see cref="GetHandler"/> and <see cref="SetHandler"/>.</summary>
        protected ThinPropertyAdapter CreateHandledPropertyAdapter(object propertyOwner)
        {
            ThinPropertyAdapter adapter = CreateThinPropertyAdapter(propertyOwner);
            adapter.GetHandler = GetHandler;
            adapter.SetHandler = SetHandler;
            return adapter;
        }

        /// <summary>Lets the control read its value again after the configuration changed.</summary>
        public virtual void Refresh()
        {
            (PropertyAdapterInternal as PropertyAdapterBase)?.Refresh();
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
