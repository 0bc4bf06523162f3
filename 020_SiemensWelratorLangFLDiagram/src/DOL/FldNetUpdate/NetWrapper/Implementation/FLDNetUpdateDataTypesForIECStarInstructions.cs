/*
 * Lets net-update code ask whether IEC star instructions need their instance data types updated,
 * and apply those updates. It does this by forwarding every call to one
 * UpdateDataTypesForIECStarInstructions, which is built from the parent block of the net passed to
 * the constructor.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.IECStarUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Implementation
{
    internal sealed class FLDNetUpdateDataTypesForIECStarInstructions : IFLDNetUpdateDataTypesForIECStarInstructions
    {
        private readonly IIECStarInstanceUpdaterForFLD m_UpdateDataTypesForIECStarInstructions;

        public FLDNetUpdateDataTypesForIECStarInstructions(IFLDNet net)
        {
            // The net and its Dependency must be non-null, since both are dereferenced here. The
            // updater is created once and reused for all later calls.
            m_UpdateDataTypesForIECStarInstructions = new UpdateDataTypesForIECStarInstructions(net.Dependency.Parent);
        }

        #region IFLDNetUpdateDataTypesForIECStarInstructions Member

        public bool IsInstructionToUpdateTheInstanceType(IFLDNetUpdatePart part)
        {
            // The cast goes through object, so it is checked only at run time. It throws
            // InvalidCastException if the part's object does not also implement IFLDPart.
            return m_UpdateDataTypesForIECStarInstructions.IsInstructionToUpdateTheInstanceType(
                (IFLDPart)(object)part);
        }

        public bool IsInstructionToUpdateTheInstanceType(IOperand instanceIdent, IInstruction instructionIdent, int netId, int uId)
        {
            return m_UpdateDataTypesForIECStarInstructions.IsInstructionToUpdateTheInstanceType(instanceIdent, instructionIdent, netId, uId);
        }

        public bool UpdateInstanceFromInstanceUpdateInfo(IInstanceToUpdateInfo instanceToUpdateInfo)
        {
            return m_UpdateDataTypesForIECStarInstructions.UpdateInstanceFromInstanceUpdateInfo(instanceToUpdateInfo);
        }

        #endregion
    }
}
