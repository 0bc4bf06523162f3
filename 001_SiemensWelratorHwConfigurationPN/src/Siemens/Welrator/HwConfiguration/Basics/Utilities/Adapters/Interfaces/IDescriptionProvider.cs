namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters.Interfaces
{
    public interface IDescriptionProvider
    {
    }
}
