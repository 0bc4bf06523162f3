/*
 * Declares a factory that makes an IPropertyAdapter for a property name, with a tooltip text that
 * callers may leave out.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VAT.UI.PropertyAdapter
{
    internal interface IGridColumnPropertyAdapterFactory
    {
        IPropertyAdapter Create(string propertyName, MultiLanguageString tooltipText = null);
    }
}
