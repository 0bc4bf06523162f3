/*
 * Selects safety data blocks typed as FailsafeUDT and wraps them in FUdtFDataBlock. Selection
 * follows the same two-stage pattern as the shared-DB builder. Unlike that builder, creation also
 * needs a UDT resolver, which it obtains from the factory carried inside BlockData rather than
 * from the builder's own FomTechnicalCoreObjectsBlFactory.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FUdtFDataBlockBuilder : FDataBlockBuilder
    {
        public FUdtFDataBlockBuilder(IFailsafeObjectFactory failsafeObjectFactory,
                                        IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
                                        Siemens.Welrator.PlcLanguages.BlockLogic.IIecplInfoPublicFacade iecplFacade)
            : base(failsafeObjectFactory,
                    fomTechnicalCoreObjectsBlFactory, iecplFacade)
        { }

        protected override bool CanHandleSafetyDataBlock(ICoreObject coreObject)
        {
            if (!IsSafetyDataBlock(coreObject))
            {
                return false;
            }
            return IsDBofFUdt(coreObject);
        }

        private bool IsDBofFUdt(ICoreObject coreObject)
        {
            return DbIsTypeOf(IecplFacade, coreObject, Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.FailsafeUDT);
        }

        protected override IFObject CreateDataBlockObject(BlockData blockData, 
                                                               ICoreObject coreObject)
        {
            // A new resolver is requested for every data block built, so wrappers do not share
            // resolvers.
            var resolver = blockData.FomTechnicalCoreObjectsBlFactory.CreateDataBlockUdtResolver();
            return new FUdtFDataBlock(coreObject, blockData, resolver);
        }
    }
}
