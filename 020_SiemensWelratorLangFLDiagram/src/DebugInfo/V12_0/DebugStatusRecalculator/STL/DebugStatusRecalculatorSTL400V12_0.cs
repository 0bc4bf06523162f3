/*
 * Declares another member-less subclass of DebugStatusRecalculatorSTLClassicV12_0, which carries
 * all of its behavior.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.STL {
    internal class DebugStatusRecalculatorSTL400V12_0 : DebugStatusRecalculatorSTLClassicV12_0 {
        /// <summary>
        /// Hands the ident cache facade and debug information factory straight to the base
        /// constructor.
        /// </summary>
        public DebugStatusRecalculatorSTL400V12_0(Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier.IIdentCacheFacade identCacheFacade, IDebugInformationFactory debugInformationFactory) : base(identCacheFacade, debugInformationFactory) {
        }
    }
}
