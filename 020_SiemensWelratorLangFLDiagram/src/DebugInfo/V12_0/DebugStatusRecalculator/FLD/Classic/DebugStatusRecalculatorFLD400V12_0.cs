/*
 * Recalculator variant that adds no behaviour of its own; the constructor only passes the shared
 * recalculation context on to the classic base class.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.FLD.Classic
{
	internal class DebugStatusRecalculatorFLD400V12_0 : DebugStatusRecalculatorFLDClassicV12_0
	{
		public DebugStatusRecalculatorFLD400V12_0(IDebugStatusRecalculatorFLDContext debugStatusRecalculatorFLDContext) : base(debugStatusRecalculatorFLDContext)
		{
		}
	}
}
