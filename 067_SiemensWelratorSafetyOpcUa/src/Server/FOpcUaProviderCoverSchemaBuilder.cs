/*
 * Builds the supplement object for the provider cover schema block and exposes it as
 * IFOpcUaProviderSchema on top of IFFrameBlock. A block qualifies when the base check passes and
 * its name equals the cover schema constant. The result wraps the base builder's functional block
 * data.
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
    class FOpcUaProviderCoverSchemaBuilder : FFrameLogicBlockBuilder
    {
        public FOpcUaProviderCoverSchemaBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        /// <inheritdoc/>
        public override IEnumerable<Type> BaseInterfaceTypes => new[] { typeof(IFFrameBlock) };

        /// <inheritdoc/>
        public override IEnumerable<Type> InterfaceTypes => new[] { typeof(IFOpcUaProviderSchema) };

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException(nameof(buildInfo));
            }

            // Only the block name is tested here, with no data-block or instance-DB test like the
            // instance builder's. The two builders are told apart by their different block name
            // constants.
            return base.CanBuildConcrete(fObject, buildInfo)
                && buildInfo.FBlockIdentity.BlockName == BlockIdentityConstants.FOpcUaProviderCoverSchema;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException(nameof(buildInfo));
            }

            // fObject is ignored. Only buildInfo, turned into block data by the base class,
            // reaches the schema object.
            return new FOpcUaProviderSchema(CreateFunctionalBlockData(buildInfo));
        }
    }
}
