/*
 * Decides whether an instruction needs its instance type updated, from a part or from the idents,
 * net id and UId directly, and applies an update described by an instance update info.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
	internal interface IFLDNetUpdateDataTypesForIECStarInstructions
	{
		bool IsInstructionToUpdateTheInstanceType(IFLDNetUpdatePart part);
		bool IsInstructionToUpdateTheInstanceType(IOperand instanceIdent, IInstruction instructionIdent, int netId, int uId);

		bool UpdateInstanceFromInstanceUpdateInfo(IInstanceToUpdateInfo instanceToUpdateInfo);
	}
}
