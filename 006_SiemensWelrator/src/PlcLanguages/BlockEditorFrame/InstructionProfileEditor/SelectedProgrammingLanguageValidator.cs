using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    /// <summary>
    /// Lets a value of the "SelectedProgrammingLanguage" property through only when it is one of the editor's programming languages.
    /// </summary>
    internal class SelectedProgrammingLanguageValidator : IPropertyValidateValue
    {
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            bool valid = inputValue is string value && InstructionProfileEditorView.s_ProgrammingLanguages.Contains(value);
            if (!valid && errorInfo != null)
            {
                errorInfo.ErrorState = ErrorState.Error;
            }
            return valid;
        }
    }
}
