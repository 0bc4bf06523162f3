using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Represents a reference identifier
    /// </summary>
    public interface IReferenceOperand : IOperand
    {
        /// <summary>
        /// Returns the reference operand reference id
        /// </summary>
        [ReaderMode_ReadAllowedAttribute()]
        int ReferenceOperandRefId { get; }
    }
}
