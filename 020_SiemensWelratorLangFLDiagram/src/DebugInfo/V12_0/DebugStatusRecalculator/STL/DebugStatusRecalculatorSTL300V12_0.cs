/*
 * Declares a recalculator that adds no members of its own, so all of its behavior comes from
 * DebugStatusRecalculatorSTLClassicV12_0.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.STL {
    internal class DebugStatusRecalculatorSTL300V12_0 : DebugStatusRecalculatorSTLClassicV12_0 {
        /// <summary>
        /// Passes both dependencies unchanged to the base constructor and does no other setup.
        /// </summary>
        public DebugStatusRecalculatorSTL300V12_0(Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier.IIdentCacheFacade identCacheFacade, IDebugInformationFactory debugInformationFactory) : base(identCacheFacade, debugInformationFactory) {
        }
    }
}
