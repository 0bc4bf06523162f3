using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Constant backed by a tag, whose domain tag can be fetched.
    /// </summary>
    public interface IGlobalConstant : IConstantInternal
    {
        /// <summary>
        /// Marked NoAllowed, so it must not be called in reader mode.
        /// </summary>
        [ReaderMode_NoAllowed()]
        Siemens.Automation.DomainServices.IBLTag GetTagConstant();
    }
}
