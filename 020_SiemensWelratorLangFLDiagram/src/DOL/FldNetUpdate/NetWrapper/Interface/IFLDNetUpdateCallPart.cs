/*
 * Update view of a call part: it holds the block interface info and the code block and data block
 * references, and offers checks for the block kind plus bool-reporting updates of the interface
 * and code block and removal of the data block.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface
{
	internal interface IFLDNetUpdateCallPart : IFLDNetUpdatePart
	{
		IBlockInterfaceInfo BlockIF    {get;set;}
		IFLDNetUpdateReference CodeBlock {get;set;}
		IFLDNetUpdateReference DataBlock {get;set;}

		void SetUIdOfCodeBlockAndDataBlockReference(int codeblockUId,int datablockUId);
		void UpdateOperandTypeOfConstants(IFLDUpdateOperandTypeOfConstants updateOperandTypeOfConstantsHelper, out bool elementChanged);

		bool        BlockIfIsFcOrSFc();
		bool        BlockIfIsFbOrSFb();
		bool        UpdateBlockInterface(IBlockInterfaceInfo blockInterfaceInfoToUpdate);
		bool        UpdateCodeBlock(ITypeOperand typeOperandToUpdate);
		bool		DeleteDataBlock();
	}
}
