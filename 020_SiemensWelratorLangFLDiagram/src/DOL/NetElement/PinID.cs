namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    /// <summary>
    /// The pin id, as its users build and read it.
    /// </summary>
    public class PinID
    {
    }
}
