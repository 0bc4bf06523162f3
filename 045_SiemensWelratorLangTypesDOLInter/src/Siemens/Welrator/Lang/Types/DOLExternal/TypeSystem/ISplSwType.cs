namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The software type of an operand: its name, type class and runtime id.
    /// </summary>
    public interface ISplSwType
    {
        string Name { get; }

        TypeClass TypeClass { get; }

        uint Rid { get; }
    }
}
