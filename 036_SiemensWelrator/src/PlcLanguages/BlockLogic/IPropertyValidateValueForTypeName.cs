/*
 * Checks an object value against an IErrorInfo argument and returns a bool result.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IPropertyValidateValueForTypeName
    {
        bool ValidateValueForTypeName(object inputValue, IErrorInfo errorInfo);
    }
}
