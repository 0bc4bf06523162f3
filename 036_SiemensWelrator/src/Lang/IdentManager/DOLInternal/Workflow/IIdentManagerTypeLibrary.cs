using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow
{
    /// <summary>
    /// IdentManager type library. Managing type conversions in the context of PUT/GET.
    /// </summary>
    public interface IIdentManagerTypeLibrary
    {
        /// <summary>
        /// Retarget an ident from a given SourceBlock to a target block.
        /// </summary>
        /// <param name="ident">Ident to be retargeted</param>
        /// <param name="sourceCoreObject">Core object to which the specified ident currently points.</param>
        /// <param name="targetCoreObject">Core object to which the specified ident might should be retargeted.</param>
        /// <returns>True if retargeting was successful, otherwise false.</returns>
        bool TryRelinkIdentFromSourceToTarget(IIdent ident, ICoreObject sourceCoreObject, ICoreObject targetCoreObject);


        /// <summary>
        /// Returns all idents which refer to an object with linkage
        /// </summary>
        /// <param name="linkTarget">The object to which the returned idents refer</param>
        /// <returns>List of idents</returns>
        IEnumerable<IIdent> GetTypeOperandIdentsLinkedToSpecificObject(ICoreObject linkTarget);
    }
}
