using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Internal type operand for absolute and namespaced forms.
    /// </summary>
    public interface ITypeOperandInternal: ITypeOperand
    {
        /// <summary>
        /// Checks if the TypeOperand is an absolute operand (big "#").
        /// </summary>
        [ReaderMode_CallAllowed()]
        bool IsAbsolute();

        /// <summary>
        /// Determines if the type has a fully qualified name (starting with '#'). Used by the DA-Data Path Generation.
        /// </summary>
        bool HasNamespace { get; set; }
    }
}
