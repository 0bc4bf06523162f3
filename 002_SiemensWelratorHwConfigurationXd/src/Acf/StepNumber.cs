using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    /// <summary>
    /// The steps of an action the CPU ACFs register for: the hardware settings of an exchange (with the module
    /// specific handlers), and the clean-up after a copy, once all objects are created.
    /// </summary>
    internal static class StepNumber
    {
        internal const int ExchangeHardwareSetting = (int)ExchangeActionStepNo.ModuleSpecific;

        internal const int Cleanup = 9900;
    }
}
