/*
 * Validation rule contract: Validate returns the result and ErrorMessageId names its message.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces
{
    internal interface IRule
    {
        string ErrorMessageId { get; }

        bool Validate();
    }
}
