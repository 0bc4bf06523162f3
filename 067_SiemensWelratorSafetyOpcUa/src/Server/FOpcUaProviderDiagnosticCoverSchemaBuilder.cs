/*
 * Builds the supplement object for the diagnostic provider cover schema block and exposes it as
 * IFOpcUaDiagnosticProviderSchema on top of IFFrameBlock. The block name must match the diagnostic
 * cover schema constant, on top of the base check. The new object wraps block data made by the
 * base builder from buildInfo.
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
    class FOpcUaProviderDiagnosticCoverSchemaBuilder : FFrameLogicBlockBuilder
    {
        public FOpcUaProviderDiagnosticCoverSchemaBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        /// <inheritdoc/>
        public override IEnumerable<Type> BaseInterfaceTypes => new[] { typeof(IFFrameBlock) };

        /// <inheritdoc/>
        public override IEnumerable<Type> InterfaceTypes => new[] { typeof(IFOpcUaDiagnosticProviderSchema) };

        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException(nameof(buildInfo));
            }

            // This uses a separate name constant from the non-diagnostic schema builder, so one
            // block cannot match both of them.
            return base.CanBuildConcrete(fObject, buildInfo)
                && buildInfo.FBlockIdentity.BlockName == BlockIdentityConstants.FOpcUaDiagnosticProviderCoverSchema;
        }

        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException(nameof(buildInfo));
            }

            // fObject plays no part in the result. A null buildInfo has already thrown
            // ArgumentNullException.
            return new FOpcUaDiagnosticProviderSchema(CreateFunctionalBlockData(buildInfo));
        }
    }
}
