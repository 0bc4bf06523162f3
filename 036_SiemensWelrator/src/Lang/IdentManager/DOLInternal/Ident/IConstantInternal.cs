using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Internal constant view that exposes the quoted text form.
    /// </summary>
    public interface IConstantInternal : IConstant
    {
        /// <summary>
        /// The string value for this constant, quoted depending on the type
        /// </summary>
        [ReaderMode_ReadAllowed()]
        string StringValue { get; }
    }
}
