/*
 * Hands out the debug-information objects used for classic targets; every member builds a fresh
 * object and the factory keeps no state. The block information creator and both debug unit
 * suppliers receive this factory, so they can obtain further objects from it. The ident cache gets
 * its helper factory from the property below.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.Factory
{
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Frame;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugStatusRecalculator.FLD;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// The debug information factory of the classic targets (debug information version 12.0); every
    /// Get call builds a new instance of the V12_0 class of its kind.
    /// </summary>
    internal class DebugInformationFactoryClassicV12_0 : IDebugInformationFactory
    {
        public IDebugBlockIdentCache GetNewDebugBlockIdentCache(ICodeBlock codeBlock)
        {
            // The ident cache built here is the V13_0 class. Its helper factory comes from the
            // property below, which yields a new one on each read.
            return new DebugBlockIdentCacheV13_0(codeBlock, IdentHelperFactoryForDebugBlockIdentCache);
        }

        public IIdentHelperFactory IdentHelperFactoryForDebugBlockIdentCache
        {
            get { return new IdentHelperFactory(); }
        }

        public IDebugInformationConvert GetNewDebugInformationConverter()
        {
            return new DebugInformationConvertV12_0();
        }

        public IDebugBlockSupplier GetNewDebugBlockSupplier()
        {
            return new DebugBlockSupplierClassicV12_0();
        }

        public IDebugBlockInformationCreator GetNewDebugBlockInformationCreator(ICodeBlock codeBlock)
        {
            // Passing this lets the creator ask the same factory for the other objects it needs.
            return new DebugBlockInformationCreatorClassicV12_0(codeBlock, this);
        }

        public IDebugStatusRecalculatorFrameFLD GetNewDebugStatusRecalculatorFrameFLD(ICompileUnit compileUnit, DebugStatusRecalculatorFacade.IRecalculationNetwork recalculationNetwork)
        {
            // The dispatcher is created for the given compile unit and recalculation network, and
            // the new frame is built from that dispatcher alone.
            return new DebugStatusRecalculatorFLDFrameV12_0(DebugStatusRecalculatorDispatcherFLDV12_0.Create(compileUnit, recalculationNetwork));
        }

        public IDebugUnitSupplier GetNewDebugUnitSupplierForSTL()
        {
            // Both suppliers (here and below) are given this factory to draw their further objects
            // from.
            return new DebugUnitSupplierSTLClassicV12_0(this);
        }

        public IDebugUnitSupplier GetNewDebugUnitSupplierForFLD()
        {
            return new DebugUnitSupplierFldClassicV12_0(this);
        }
    }
}
