// Stands in for the host framework's Siemens.Automation.Basics.Constants.InputValidationConstants: the key of a
// command argument that says whether the command's input is to be validated.
namespace Siemens.Automation.Basics.Constants
{
    public static class InputValidationConstants
    {
        public const string RequiresInputValidationCommandArgsKey = "RequiresInputValidation";
    }
}
