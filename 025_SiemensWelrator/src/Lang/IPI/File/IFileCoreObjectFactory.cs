namespace Siemens.Welrator.Lang.IPI.File
{
    /// <summary>
    /// The file core object factory, as its users call it.
    /// </summary>
    public interface IFileCoreObjectFactory
    {
    }
}
