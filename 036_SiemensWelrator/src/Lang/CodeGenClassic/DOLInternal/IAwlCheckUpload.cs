using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.CodeGenClassic.DOLInternal
{
    /************************************************************************/
    /*																		*/
    /* Runtime object for AWLA unit    										*/
    /* ==============================                                       */
    /*																		*/
    /************************************************************************/
    public interface IAwlCheckUpload
    {
        /// <summary>
        /// CheckParameterType
        /// </summary>
        /// <param name="identManager">identManager</param>
        /// <param name="blockInterfaceRefId">blockInterfaceRefId</param>
        /// <param name="paraPos">paraPos</param>
        /// <param name="actParaRefId">actParaRefId</param>
        /// <param name="instruction">instruction</param>
        /// <param name="errorInfoList">errorInfoList</param>
        int CheckParameterType(IIdentManagerExternal identManager, int blockInterfaceRefId, int paraPos, int actParaRefId, IInstruction instruction, out List<ErrorInfo> errorInfoList);
        /// <summary>
        /// Because of MOD decouple for Sharing  
        /// </summary>
        /// <param name="identManager">identManager</param>
        /// <param name="blockInterfaceRefId">blockInterfaceRefId</param>
        /// <param name="paraPos">paraPos</param>
        /// <param name="actParaRefId">actParaRefId</param>
        /// <param name="instruction">instruction</param>
        int CheckParameterType(IIdentManagerExternal identManager, int blockInterfaceRefId, int paraPos, int actParaRefId, IInstruction instruction);

    }
}
