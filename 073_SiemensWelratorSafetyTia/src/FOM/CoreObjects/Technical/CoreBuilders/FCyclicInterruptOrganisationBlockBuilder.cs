/*
 * Recognises safety cyclic interrupt organisation blocks and wraps each one as an
 * FCyclicInterruptOrganisationBlock. It plugs into the code block handling of FCodeBlockBuilder
 * and overrides only the recognition test and the construction step. The constructor passes its
 * dependencies straight to the base, and the base makes available the compiler storage converter,
 * interface factory and block name lookup storage that the new wrapper receives.
 */
using JetBrains.Annotations;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    internal class FCyclicInterruptOrganisationBlockBuilder : FCodeBlockBuilder
    {
        #region Construction

        public FCyclicInterruptOrganisationBlockBuilder([NotNull] IFailsafeObjectFactory failsafeObjectFactory,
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
            // Recognition is left entirely to CommonUtilities. The function block builder, by
            // contrast, tests the safety subtype and the block class itself.
            return CommonUtilities.IsSafetyCyclicInterrupt(coreObject);
        }

        [NotNull]
        protected override IFObject CreateCodeBlockObject([NotNull] BlockData blockData, [NotNull] ICoreObject coreObject)
        {
            return new FCyclicInterruptOrganisationBlock(coreObject, blockData, CompilerStorageConverter, InterfaceCommonFactory, BlocknameLookupStorage);
        }

        #endregion
    }
}
