namespace Siemens.Welrator.Lang.IPI.BL
{
    /// <summary>
    /// The core object adapter, as its users call it.
    /// </summary>
    public interface ICoreObjectAdapter
    {
    }
}
