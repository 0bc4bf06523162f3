using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// A direct typing definition, given as RId of a CoreObject
    /// (which defines the type better than the simple type itself)
    /// </summary>
    public interface IDirectType : IOperand
    {
        /// <summary>
        /// Returns the RId for the referenced core object
        /// </summary>
        [ReaderMode_ReadAllowedAttribute]
        uint TypeRId { get; }
    }
}
