namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection
{
    /// <summary>
    /// The base connection v11, as its users call it.
    /// </summary>
    public interface IBaseConnectionV11
    {
    }
}
