using Siemens.Welrator.Lang.BlockLogic.SplTypeInfo;

namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The spl type info, as its users call it.
    /// </summary>
    public interface ISplTypeInfo
    {
        TypeClass TypeClass { get; }
        ISymbolicTypeInfo SymbolicTypeInfo { get; }
    }
}
