namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public interface ILeanProviderContext
    {
    }
}
