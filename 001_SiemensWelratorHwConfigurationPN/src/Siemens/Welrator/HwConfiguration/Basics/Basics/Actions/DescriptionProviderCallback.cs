/*
 * A callback that, for a property adapter and a command, returns a simple description, a detailed
 * description and a tooltip text.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public delegate void DescriptionProviderCallback(IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText);
}
