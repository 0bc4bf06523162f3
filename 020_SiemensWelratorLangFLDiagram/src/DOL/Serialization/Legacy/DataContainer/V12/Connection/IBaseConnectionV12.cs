namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection
{
    /// <summary>
    /// The base connection v12, as its users call it.
    /// </summary>
    public interface IBaseConnectionV12
    {
    }
}
