/*
 * Base builder for frame-role F-blocks. It matches build information that marks an F-block whose
 * identity role is FblockFrame, and it wraps the created functional block data in a frame logic
 * block. The library and system info builders derive from it and narrow the match.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;
using IFFrameBlock = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFFrameBlock;
using IFBlockExtension = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFBlockExtension;
using IFSupplementObject = Siemens.Welrator.Safety.Interface.FOM.Supplements.IFSupplementObject;
using BlockMainRole = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockMainRole;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders
{
    internal class FFrameLogicBlockBuilder : BlockExtensionBuilderBase
    {
        public override IEnumerable<Type> InterfaceTypes => [typeof(IFFrameBlock)];
        public override IEnumerable<Type> BaseInterfaceTypes => [typeof(IFBlockExtension)];

        public FFrameLogicBlockBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (fObject == null)
            {
                throw new ArgumentNullException("fObject");
            }
            if (buildInfo == null)
            {
                // A null buildInfo throws InvalidOperationException, unlike the
                // ArgumentNullException used for fObject. Derived builders check buildInfo
                // themselves before calling this.
                throw new InvalidOperationException();
            }
            return buildInfo.IsFBlock && buildInfo.FBlockIdentity.Role == BlockMainRole.FblockFrame;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            // There is no null check here, and buildInfo goes straight to the data helper.
            FunctionalBlockData coreData = CreateFunctionalBlockData(buildInfo);
            return new FFrameLogicBlock(coreData);
        }
    }
}
