/*
 * Outcome of the TAB check; the default value is Passed.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.PowerlineToTabToOr
{
	internal enum CUCTabBetweenPowerlineAndOrResult
	{
		Passed,
		Failed,
		Repaired
	}
} // namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.PowerlineToTabToOr
