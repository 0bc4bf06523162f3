namespace Siemens.Welrator.Lang.IPI.Target.Model
{
    /// <summary>
    /// The core object adapter factory, as its users call it.
    /// </summary>
    public interface ICoreObjectAdapterFactory
    {
    }
}
