/*
 * Names which connection an EN/ENO display update handles: EN, ENO, or a line-in or line-out
 * parameter; undef at zero is the default.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate
{
	internal enum EnEnoDisplayUpdateConnectionToProcess
	{
		undef,
		EnConnection,
		EnoConnection,
		LineInParameterConnection,
		LineOutParameterConnection
	}
}
