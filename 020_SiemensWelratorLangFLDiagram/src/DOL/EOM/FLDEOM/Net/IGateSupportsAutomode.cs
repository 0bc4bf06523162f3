/*
 * Answers, for one gate name at a time, whether that gate supports automode.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.Net
{
	internal interface IGateSupportsAutomode
	{
		bool GateSupportsAutomode(String gateName);
	}
}
