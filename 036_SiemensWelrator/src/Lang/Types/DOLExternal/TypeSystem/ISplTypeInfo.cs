using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The spl type info, as its users call it.
    /// </summary>
    public interface ISplTypeInfo
    {
        ISymbolicTypeInfo SymbolicTypeInfo { get; }
    }
}
