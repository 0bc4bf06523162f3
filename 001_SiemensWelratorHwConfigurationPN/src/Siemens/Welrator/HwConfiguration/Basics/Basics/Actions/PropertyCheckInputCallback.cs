/*
 * Declares a bool-returning callback for checking an input value, given a descriptor context, a
 * culture and error info.
 */
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public delegate bool PropertyCheckInputCallback(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo);
}
