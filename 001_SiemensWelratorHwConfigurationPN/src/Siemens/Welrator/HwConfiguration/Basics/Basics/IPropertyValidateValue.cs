using Siemens.Automation.Basics.DataBinding;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A property adapter that checks a value before it is taken.</summary>
    public interface IPropertyValidateValue
    {
        bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo);
    }
}
