namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// The owner of FBD/LAD networks (a block or a network's compile cache).
    /// </summary>
    public interface IFLDNetOwner
    {
    }
}
