using Siemens.Welrator.Lang.CompileContext.DOLInternal.CompileContextSMC;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL
{
    /// <summary>
    /// The interface exists because the internal statement type is only visible inside this
    /// assembly.
    /// </summary>
    public interface IPatchCallInfoForInstructionsInternal
    {
        /// <summary>
        /// Updates the call information for the given statement.
        /// This method can be used during regeneration.
        /// This interface is necessary because of internal dependencies, because the method takes a STLStatement which is only visible in this assembly.
        /// </summary>
        /// <param name="callStatement"></param>
        void PatchCallInfoForRegeneration(IAwlStatement callStatement);

        /// <summary>
        /// Updates the call information for the given statement
        /// </summary>
        /// <param name="awlStatement"></param>
        /// <param name="errorLogger"></param>
        void PatchCallInfo(IAwlStatement awlStatement, IErrorLogger errorLogger);

        /// <summary>
        /// updates the call information for the given callInfo
        /// </summary>
        /// <param name="callInfo"></param>
        /// <param name="libParamInfoArray"></param>
        /// <param name="blockParamInfoArray"></param>
        /// <returns></returns>
        bool IsCallInfoParamUpdateRequired(ICallInfo callInfo, out ILibraryParameterInfo[] libParamInfoArray,
            out IList<IBlockParameterInfo> blockParamInfoArray);

        /// <summary>
        /// Reverts the changes made by a previous PatchCallInfo call.
        /// </summary>
        void UndoCallInfoPatch();
    }
}
