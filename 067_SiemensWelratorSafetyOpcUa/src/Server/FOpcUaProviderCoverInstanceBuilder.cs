/*
 * Builds the supplement object for a provider cover block that is an instance data block. The
 * object is exposed as IFOpcUaProviderInstance on top of IFFrameBlock. CanBuildConcrete decides
 * whether a block qualifies, and CreateInstance wraps the base builder's functional block data in
 * an FOpcUaProviderInstance.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    class FOpcUaProviderCoverInstanceBuilder : FFrameLogicBlockBuilder
    {
        public FOpcUaProviderCoverInstanceBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        /// <inheritdoc/>
        public override IEnumerable<Type> BaseInterfaceTypes => new[] { typeof(IFFrameBlock) };
        /// <summary>
        /// The owning package rejects a second builder that advertises this same interface type.
        /// </summary>
        public override IEnumerable<Type> InterfaceTypes => new[] { typeof(IFOpcUaProviderInstance) };

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException(nameof(buildInfo));
            }

            // All four conditions must hold. A block with the right name that is not a data block,
            // or a data block that is not an instance DB, is rejected.
            return base.CanBuildConcrete(fObject, buildInfo) 
                && buildInfo.FBlockIdentity.BlockName == BlockIdentityConstants.FOpcUaProviderCoverInstance
                && buildInfo.IsDataBlock && buildInfo.IsInstanceDb;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException(nameof(buildInfo));
            }

            // The block data comes from the base builder's CreateFunctionalBlockData, built from
            // buildInfo. fObject is not used.
            return new FOpcUaProviderInstance(CreateFunctionalBlockData(buildInfo));
        }
    }
}
