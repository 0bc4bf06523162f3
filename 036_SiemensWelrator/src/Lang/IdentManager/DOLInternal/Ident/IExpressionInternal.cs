using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Internal interface for expression operands.
    /// </summary>
    public interface IExpressionInternal : IExpression
    {
        /// <summary>
        /// Gets or sets the result type of the expression.
        /// </summary>
        [ReaderMode_ReadAllowed()]
        ISplSwType Type { get; set; }
    }
}
