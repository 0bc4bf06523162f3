namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
    /// <summary>
    /// The system type data eom, as its users call it.
    /// </summary>
    public interface ISystemTypeDataEOM
    {
        string Name { get; }

        int? BlockNumber { get; }

        Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass? BlockType { get; }
    }
}
