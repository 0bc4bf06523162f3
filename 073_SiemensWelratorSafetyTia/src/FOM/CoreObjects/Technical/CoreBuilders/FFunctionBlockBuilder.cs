/*
 * Recognises safety function blocks and wraps each one as an FFunctionBlock, reusing the code
 * block flow of FCodeBlockBuilder. Only the recognition test and the construction step are
 * overridden. The wrapper receives the compiler storage converter, interface factory and block
 * name lookup storage that the base holds.
 */
using JetBrains.Annotations;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FFunctionBlockBuilder : FCodeBlockBuilder
    {
        #region Construction

        public FFunctionBlockBuilder([NotNull] IFailsafeObjectFactory failsafeObjectFactory,
            [NotNull] IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
            [NotNull] IInterfaceCommonFactory interfaceCommonFactory,
            [NotNull] IBlocknameLookupStorage blocknameLookupStorage,
            [NotNull] IIecplInfoPublicFacade iecplFacade)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, interfaceCommonFactory, blocknameLookupStorage, iecplFacade)
        {
        }

        #endregion

        #region FCodeBlockBuilderBase Member

        protected override bool CanHandleSafetyCodeBlock([NotNull] ICoreObject coreObject)
        {
            // Both tests must pass, so a safety-subtype block of another class is rejected, and so
            // is an FB without the safety subtype. The && short-circuits, so the block class is
            // only read for objects that have the safety subtype.
            return CommonUtilities.IsSafetySubtype(coreObject)
                   && GetBlockType(coreObject) == BlockClass.FB;
        }

        [NotNull]
        protected override IFObject CreateCodeBlockObject([NotNull] BlockData blockData, [NotNull] ICoreObject coreObject)
        {
            return new FFunctionBlock(coreObject, blockData, CompilerStorageConverter, InterfaceCommonFactory, BlocknameLookupStorage);
        }

        #endregion
    }
}
