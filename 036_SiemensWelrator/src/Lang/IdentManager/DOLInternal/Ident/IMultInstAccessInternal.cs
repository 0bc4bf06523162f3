using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Internal multi-instance access that can reach the exported declaration of its block.
    /// </summary>
    public interface IMultInstAccessInternal : IMultInstAccess
    {
        /// <summary>
        /// With this method you can access the CoreObject of the export declaration of the block
        /// this access refers to.
        /// </summary>
        /// <returns>The CoreObject of the exported declaration of the referred block or <c>null</c>
        /// if this declaration has not been exported.</returns>
        [ReaderMode_NoAllowed()]
        ICoreObject GetExternalBlock();
    }
}
