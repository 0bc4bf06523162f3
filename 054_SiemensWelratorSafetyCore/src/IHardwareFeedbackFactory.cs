/*
 * Contract for creating module hardware feedback objects and single hardware feedback entries,
 * without taking any inputs.
 */
namespace Siemens.Welrator.Safety.Core
{
    using Siemens.Welrator.HwConfiguration.FHwcn.Safety;

    public interface IHardwareFeedbackFactory
    {
        IModuleHardwareFeedback CreateModuleHardwareFeedback();

        IHardwareFeedbackEntry CreateHardwareFeedbackEntry();
    }
}
