namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection
{
    /// <summary>
    /// The base connection current, as its users call it.
    /// </summary>
    public interface IBaseConnectionCurrent
    {
    }
}
