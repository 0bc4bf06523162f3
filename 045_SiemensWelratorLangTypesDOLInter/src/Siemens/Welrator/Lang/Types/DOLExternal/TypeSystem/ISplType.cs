namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// A type of the PLC languages' type system: its name, its type class, the type it is derived
    /// from and the root of that chain.
    /// </summary>
    public interface ISplType
    {
        string Name { get; }

        TypeClass TypeClass { get; }

        ISplType BaseType { get; }

        ISplType RootType { get; }

        bool IsOfCategory(TypeCategory category);
    }
}
