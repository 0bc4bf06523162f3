namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// Creates the types of the type system.
    /// </summary>
    public interface ISplTypeFactory
    {
        /// <summary>The type of a reference to the given type.</summary>
        ISplType CreateReferenceType(ISplType referencedType);
    }
}
