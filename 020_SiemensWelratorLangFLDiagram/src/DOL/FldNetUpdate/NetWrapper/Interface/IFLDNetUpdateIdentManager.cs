/*
 * Ident services for net updates: look up an ident by ref id, create an alarm ident for a data
 * block parameter, and get the current block interface info or instruction ident at a
 * cross-reference location from the existing one.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
	internal interface IFLDNetUpdateIdentManager
	{
		IIdent              GetIdent(int identRefId);
		IAlarm              CreateAlarmIdent(CrossRefLocation xrefLocation, IDBBlock dbIdent, System.String paramterName);
		IBlockInterfaceInfo GetCurrentBlockInterfaceInfoIdent(CrossRefLocation xrefLocation, IBlockInterfaceInfo existingBlockInterfaceInfo);
		IInstruction        GetCurrentInstructionIdent(CrossRefLocation xrefLocation, IInstruction existingInstruction);
	}
}
