namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Hands out the hook (delete, copy ...) of the given type that this object serves, or null.</summary>
    public interface IHookExtensionProvider
    {
        object GetHookExtension(System.Type hookType);
    }
}
