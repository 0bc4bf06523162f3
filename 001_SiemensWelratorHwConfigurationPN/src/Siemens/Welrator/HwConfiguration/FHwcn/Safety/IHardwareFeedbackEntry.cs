namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    public interface IHardwareFeedbackEntry
    {
    }
}
