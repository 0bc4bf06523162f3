/*
 * Presents an address container's "StartAddress" property adapter as the row's own adapter, under
 * the grid row's addressee. Type, editor, converter, visibility, enablement, current value, change
 * events and validation are all taken from that inner adapter. Writes through the PropertyValue
 * setter go to the base class, while SetValueWithoutCommand writes the inner adapter directly.
 * GetDescription supplies the undo text that names the diagnostic-address heading, the transfer
 * area and the parent of the owning object.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Def.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Properties;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.DiagnosticAddressController
{
    internal sealed class StartAddressAdapter : SimpleAdapterBase, IPropertyValidateValue, IDescriptionProvider
    {
        public StartAddressAdapter(IHwcnBasicsFacade facade,
            ICoreObject addressee,
            IPropertyContainer address)
            : base(facade, addressee)
        {
            //we delegate nearly everything to the internal start address adapter
            Adapter = address["StartAddress"];
            // The read-only state is copied once at construction, so later changes to the inner
            // adapter's ReadOnly are not reflected here; callers may only tighten it afterwards.
            InternalSetReadOnly(Adapter.ReadOnly);
        }

        IPropertyAdapter Adapter { get; set; }
        public override Type PropertyType { get { return Adapter.PropertyType; } }
        public override object TypeEditor { get { return Adapter.TypeEditor;} }

        public override bool Enable { get { return Adapter.Enable;} }

        public override TypeConverter TypeConverter { get {return Adapter.TypeConverter;} }

        public override bool Browsable { get { return Adapter.Browsable; } }
        /// <summary>
        /// Reads come from the inner adapter, but assignments take the base-class path, which ends
        /// in SetValueWithoutCommand and so again reaches the inner adapter.
        /// </summary>
        public override object PropertyValue { get { return Adapter.PropertyValue; } set { base.PropertyValue = value; } }

        /// <summary>
        /// Handlers are attached to the inner adapter itself, so subscribers receive events whose
        /// sender is that adapter, not this wrapper.
        /// </summary>
        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add { Adapter.PropertyChanged += value; }
            remove { Adapter.PropertyChanged -= value; }
        }

        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // If the inner adapter offers no IPropertyValidateValue service, every input is
            // rejected by returning false.
            var adapter = Adapter.GetService(typeof(IPropertyValidateValue)) as IPropertyValidateValue;
            if (adapter != null)
            {
                return adapter.ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
            }
            return false;
        }

        public override void SetValueWithoutCommand(object value)
        {
            Adapter.PropertyValue = value;
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Three format arguments: the localised diagnostic-address heading, the transfer-area
            // resource text and the name of the parent of PropertyOwner. PropertyOwner must be an
            // ICoreObject here or the cast throws.
            var parameters = new object[] { new MultiLanguageString("Heading_DiagnosticAddresses", typeof(PnVirtualDeviceDialogController)).ToString(), Utility.GetResourceString("Undo_IDeviceTransferArea"), ((ICoreObject)PropertyOwner).GetParent().GetName() };
            simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), parameters);
            detailedDescription = (MultiLanguageString)"ReturnDetailedDescription";
            tooltipText = (MultiLanguageString)"ReturnTooltipText";
        }
    }
}
