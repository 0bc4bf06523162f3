/*
 * Specialises the code-block builder for safety program-cycle organisation blocks. The selection
 * test delegates entirely to CommonUtilities.IsSafetyProgramCycle, so any change to what counts as
 * a safety program cycle belongs there. Creation mirrors the function and synchronous-interrupt
 * builders: the prepared BlockData, plus the converter, common-interface factory and lookup
 * storage inherited from FCodeBlockBuilder, go into a new FProgramCycleOrganisationBlock. The five
 * constructor dependencies are forwarded unchanged, so this class owns no fields.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FProgramCycleOrganisationBlockBuilder : FCodeBlockBuilder
    {
        public FProgramCycleOrganisationBlockBuilder(IFailsafeObjectFactory failsafeObjectFactory,
                                                        IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
                                                        Interface.Common.IInterfaceCommonFactory interfaceCommonFactory,
                                                        IBlocknameLookupStorage blocknameLookupStorage,
                                                        Siemens.Welrator.PlcLanguages.BlockLogic.IIecplInfoPublicFacade iecplFacade)
                                                    : base(failsafeObjectFactory, 
                                                           fomTechnicalCoreObjectsBlFactory, interfaceCommonFactory, blocknameLookupStorage, iecplFacade)
        {
        }

        protected override bool CanHandleSafetyCodeBlock(ICoreObject coreObject)
        {
            // Unlike FFunctionBuilder, no separate block-class or subtype check is made here, so
            // the utility alone decides.
            return Interface.Utilities.CommonUtilities.IsSafetyProgramCycle(coreObject);
        }


        protected override IFObject CreateCodeBlockObject(BlockData blockData,
                                                          ICoreObject coreObject)
        {
            return new FProgramCycleOrganisationBlock(coreObject,
                                          blockData,
                                          CompilerStorageConverter,
                                          InterfaceCommonFactory,
                                          BlocknameLookupStorage);
        }
    }
}
