/*
 * Selects safety data blocks whose datablock type is SafetySharedDB and wraps them in
 * FSharedDataBlock. The test has two stages: IsSafetyDataBlock from FDataBlockBuilder screens
 * first, then IsSharedDb asks the block-logic facade through DbIsTypeOf. Creation needs only the
 * core object and the prepared BlockData.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FSharedDataBlockBuilder : FDataBlockBuilder
    {
        public FSharedDataBlockBuilder(IFailsafeObjectFactory failsafeObjectFactory,
                                        IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
                                        Siemens.Welrator.PlcLanguages.BlockLogic.IIecplInfoPublicFacade iecplFacade)
            : base(failsafeObjectFactory,
                    fomTechnicalCoreObjectsBlFactory, iecplFacade)
        { }

        protected override bool CanHandleSafetyDataBlock(ICoreObject coreObject)
        {
            // Returning early keeps the facade query from running for blocks that are not safety
            // data blocks.
            if (!IsSafetyDataBlock(coreObject))
            {
                return false;
            }
            return IsSharedDb(coreObject);
        }

        private bool IsSharedDb(ICoreObject coreObject)
        {
            // FUdtFDataBlockBuilder makes the same DbIsTypeOf call, and only the DatablockType
            // argument differs.
            return DbIsTypeOf(IecplFacade, coreObject, Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.SafetySharedDB);
        }

        protected override IFObject CreateDataBlockObject(BlockData blockData, 
                                                               ICoreObject coreObject)
        {
            return new FSharedDataBlock(coreObject,
                                          blockData);
        }
    }
}
