namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14.Connection
{
    /// <summary>
    /// The base connection v14, as its users call it.
    /// </summary>
    public interface IBaseConnectionV14
    {
    }
}
