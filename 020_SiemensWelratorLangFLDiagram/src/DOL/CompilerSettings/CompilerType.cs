/*
 * Separates Classic from IEC compiling, with Undef as the zero default.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings
{
	public enum CompilerType
	{
		Undef = 0,
		Classic = 1,
		IEC = 2
	}
}
