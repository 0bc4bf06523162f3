/*
 * Declares the update operations of a network: operand updates through UpdateMake, updating all
 * calls or one call by uid, collecting instruction instances to update, instance updates,
 * cross-reference location updates, and refreshing a call part's code block and interface
 * reference.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// Interface für alle Update Funktionalitäten eines Netzwerkes
    /// </summary>
    internal interface IFLDNetUpdate
    {
        UpdateMakeResult UpdateMake(OperandUpdateInfo[] updateInfos, bool updateCalls, bool updateInstanceDBIfCallUpdate);
        bool UpdateAllCalls(bool updateInstanceDB, out bool modified);
        /// <summary>
        /// The returned part comes with replacedCall as an out flag, so a caller learns both the
        /// resulting part and whether the call was replaced.
        /// </summary>
        IFLDPart UpdateCall(int uId, bool forceUpdate, bool updateInstanceDB, out bool replacedCall);
        void CollectInstructionInstancesToUpdate(IUpdateAllCallsStructure updateAllCallsStructure);
        bool InstanceUpdate(int uid);
        CallUpdateType GetCallUpdateType(IFLDPart part);
        bool UpdateAllXRefLocactions();
        bool UpdateCodeBlockAndBlockInterfaceReference(IFLDCallPart callPart, ICallPartIdentInfo callPartIdentInfoToUpdate);
    }
}
