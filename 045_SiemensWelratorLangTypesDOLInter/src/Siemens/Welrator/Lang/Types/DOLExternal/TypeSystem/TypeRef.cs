namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// Type classes the PLC languages refer to by a fixed name: TCpReference is the type class of a reference
    /// (RidExtensions reports it for a runtime id that holds a reference).
    /// </summary>
    public static class TypeRef
    {
        public const TypeClass TCpReference = TypeClass.Reference;
    }
}
