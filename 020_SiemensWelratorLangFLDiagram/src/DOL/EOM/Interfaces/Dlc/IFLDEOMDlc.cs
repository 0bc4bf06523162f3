/*
 * Factory contract that hands out a new IFLDEOMNet for the compile unit passed in.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.Dlc
{
	internal interface IFLDEOMDlc
	{
		IFLDEOMNet GetNewFLDEOMNet(ICompileUnit compileUnit);
	}
}
