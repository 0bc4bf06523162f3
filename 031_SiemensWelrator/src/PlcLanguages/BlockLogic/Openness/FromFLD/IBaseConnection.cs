namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness.FromFLD
{
    /// <summary>
    /// The base connection, as its users call it.
    /// </summary>
    public interface IBaseConnection
    {
    }
}
