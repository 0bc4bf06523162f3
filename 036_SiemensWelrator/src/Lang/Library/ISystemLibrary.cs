namespace Siemens.Welrator.Lang.Library
{
    /// <summary>
    /// The system library, as its users call it.
    /// </summary>
    public interface ISystemLibrary
    {
    }
}
