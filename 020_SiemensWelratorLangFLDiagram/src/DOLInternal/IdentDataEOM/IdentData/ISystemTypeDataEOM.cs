namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
    /// <summary>
    /// The system type data eom, as its users call it.
    /// </summary>
    public interface ISystemTypeDataEOM
    {
    }
}
