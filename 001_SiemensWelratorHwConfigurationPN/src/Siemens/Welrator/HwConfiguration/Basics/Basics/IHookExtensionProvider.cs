namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public interface IHookExtensionProvider
    {
    }
}
