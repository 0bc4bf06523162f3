/*
 * Contracts for updating parts of a net. IFLDPartUpdater updates calls, instances and symbol path
 * access with settings taken from a configuration container, and UpdateCall reports through out
 * parameters whether the call was replaced and how the instance DB update ended.
 * IFldCallPartUpdater updates the code block and block interface reference of a call or
 * instruction part from the ident info handed in.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate
{
	internal enum UpdateMakeResult
	{
		Updated,
		UpdateNotPossible,
		NotNecessary,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Changes = 3,
		NoChange = 4,
	}

	internal interface IFLDPartUpdater
	{
		IFLDNetUpdatePart UpdateCall(
			IFLDNetUpdatePart part,
			ICallUpdateConfigurationContainer configurationContainer,
			out bool replacedCall,
			out UpdateDatablockResult instanceDBUpdateResult);


		CallUpdateType GetCallUpdateType(
			IFLDNetUpdatePart part,
			ICallUpdateConfigurationContainer configurationContainer);

		void CollectInstructionInstancesToUpdate(IFLDNetUpdatePart part, IUpdateAllCallsStructure updateAllCallsStructure);
		 
		bool InstanceUpdate(IFLDNetUpdatePart part);

		bool UpdateGetSymbolPathAccesKind(IFLDNetUpdatePart part);
	}
	internal enum UpdateDatablockResult
	{
		UpdateNotNecessary,
		UpdateDone,
		UpdateNotPossible
	}


	internal interface IFldCallPartUpdater
	{
		// Hint: Only called from call / instruction part
		bool UpdateCodeBlockAndBlockInterfaceReference(IFLDNetUpdatePart part, ICallPartIdentInfo callPartIdentInfoToUpdate);
	}
}
