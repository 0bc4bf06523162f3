namespace Siemens.Welrator.Lang.Openness.Protection
{
    /// <summary>
    /// The base connection, as its users call it.
    /// </summary>
    public interface IBaseConnection
    {
    }
}
