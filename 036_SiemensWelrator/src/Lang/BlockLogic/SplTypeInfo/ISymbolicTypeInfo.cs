namespace Siemens.Welrator.Lang.BlockLogic.SplTypeInfo
{
    /// <summary>
    /// The symbolic type info, as its users call it.
    /// </summary>
    public interface ISymbolicTypeInfo
    {
        /// <summary>The fully qualified name of the value of the given key.</summary>
        string ToFullQualifiedName(long key);

        /// <summary>The name of the value of the given key.</summary>
        string ToValueName(long key);
    }
}
