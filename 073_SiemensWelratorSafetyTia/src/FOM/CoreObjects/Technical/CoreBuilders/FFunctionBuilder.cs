/*
 * Lets the code-block building pipeline recognise safety functions and wrap them.
 * CanHandleSafetyCodeBlock accepts a core object only when it is a safety subtype whose block
 * class is FC. CreateCodeBlockObject then builds an FFunction from the prepared BlockData, passing
 * the compiler storage converter, common-interface factory and block-name lookup storage that the
 * base class exposes. All five constructor dependencies go straight to FCodeBlockBuilder, so this
 * class holds no state of its own.
 */
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FFunctionBuilder : FCodeBlockBuilder
    {
        public FFunctionBuilder(Interface.FOM.IFailsafeObjectFactory failsafeObjectFactory,
                                    IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
                                    Interface.Common.IInterfaceCommonFactory interfaceCommonFactory,
                                    IBlocknameLookupStorage blocknameLookupStorage,
                                    Siemens.Welrator.PlcLanguages.BlockLogic.IIecplInfoPublicFacade iecplFacade)
                                    : base(failsafeObjectFactory,
                                          fomTechnicalCoreObjectsBlFactory,
                                          interfaceCommonFactory,
                                          blocknameLookupStorage,
                                          iecplFacade)
        { }

        protected override bool CanHandleSafetyCodeBlock(Automation.ObjectFrame.ICoreObject coreObject)
        {
            // The safety-subtype test runs first and short-circuits, so GetBlockType is consulted
            // only for safety objects, and a safety block of any other class is rejected.
            return Interface.Utilities.CommonUtilities.IsSafetySubtype(coreObject) &&
                   GetBlockType(coreObject) == global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC;
        }

        protected override Interface.FOM.IFObject CreateCodeBlockObject(BlockData blockData,
                                                                            Automation.ObjectFrame.ICoreObject coreObject)
        {
            return new FFunction(coreObject, 
                                  blockData, 
                                  CompilerStorageConverter, 
                                  InterfaceCommonFactory,
                                  BlocknameLookupStorage);
        }
    }
}
