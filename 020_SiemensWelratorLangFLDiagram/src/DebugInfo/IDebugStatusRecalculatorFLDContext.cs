/*
 * Gives a recalculator a settable network age and a debug-information factory.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    internal interface IDebugStatusRecalculatorFLDContext
    {
        int NetworkAge { get; set; }

        IDebugInformationFactory DebugInformationFactory { get; }
    }
}
