using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Lets a value of the "SelectedDeviceFamily" property through only when it is one of the editor's device families.
    /// </summary>
    internal class SelectedDeviceFamilyValidator : IPropertyValidateValue
    {
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            bool valid = inputValue is string value && InstructionProfileEditorView.s_DeviceFamilies.Contains(value);
            if (!valid && errorInfo != null)
            {
                errorInfo.ErrorState = ErrorState.Error;
            }
            return valid;
        }
    }
}
