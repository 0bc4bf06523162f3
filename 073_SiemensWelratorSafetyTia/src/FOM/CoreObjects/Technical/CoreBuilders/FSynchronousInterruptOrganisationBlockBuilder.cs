/*
 * Specialises the code-block builder for safety synchronous-cycle organisation blocks, selected
 * solely by CommonUtilities.IsSafetySynchronousCycle. Apart from the predicate and the wrapper
 * type, its structure matches FProgramCycleOrganisationBlockBuilder line for line. A change to how
 * code-block wrappers are constructed therefore has to be repeated across those builders and
 * FFunctionBuilder. Dependencies pass straight to FCodeBlockBuilder, and CreateCodeBlockObject
 * hands the inherited converter, common-interface factory and lookup storage to a new
 * FSynchronousInterruptOrganisationBlock.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FSynchronousInterruptOrganisationBlockBuilder : FCodeBlockBuilder
    {
        public FSynchronousInterruptOrganisationBlockBuilder(IFailsafeObjectFactory failsafeObjectFactory,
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
            // If a core object satisfied both this predicate and the program-cycle one, which
            // builder handles it would depend on how the builders are consulted, not on this
            // class.
            return Interface.Utilities.CommonUtilities.IsSafetySynchronousCycle(coreObject);
        }


        protected override IFObject CreateCodeBlockObject(BlockData blockData,
                                                          ICoreObject coreObject)
        {
            return new FSynchronousInterruptOrganisationBlock(coreObject,
                                          blockData,
                                          CompilerStorageConverter,
                                          InterfaceCommonFactory,
                                          BlocknameLookupStorage);
        }
    }
}
