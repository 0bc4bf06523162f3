/*
 * Recognizes functional creation data for the OPC UA consumer request cover block and wraps it in
 * an FOpcConsumerRequestSchema. Unlike the instance builder, CanBuildConcrete tests only the block
 * name and does not test IsDataBlock or IsInstanceDb. CreateInstance does not repeat that test, so
 * it relies on being called only for data that CanBuildConcrete accepted. Both methods reject a
 * null buildInfo.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.CoreBuilders;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// The class <see cref="FOpcRequestSchemaBuilder"/> is a factory to create instances of <see cref="FOpcConsumerRequestSchema"/>.
    /// </summary>
    internal class FOpcRequestSchemaBuilder : FFrameLogicBlockBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FOpcRequestSchemaBuilder"/> class.
        /// </summary>
        /// <param name="builderData">The builder data.</param>
        public FOpcRequestSchemaBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<Type> BaseInterfaceTypes => new[] { typeof(IFFrameBlock) };

        /// <inheritdoc />
        public override IEnumerable<Type> InterfaceTypes => new[] { typeof(IFOpcConsumerRequestSchema) };

        /// <inheritdoc />
        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            // Checked first, so a null argument surfaces as ArgumentNullException before the base
            // check or the name read below.
            if (buildInfo == null)
            {
                throw new ArgumentNullException(nameof(buildInfo));
            }

            // The name is compared against BlockName.OpcUaConsumerRequestCover only after the base
            // check passes, and no data block test follows.
            return base.CanBuildConcrete(fObject, buildInfo)
                   && buildInfo.FBlockIdentity.BlockName == BlockName.OpcUaConsumerRequestCover;
        }

        /// <inheritdoc />
        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException(nameof(buildInfo));
            }

            // The base class turns buildInfo into functional block data, which the new schema
            // supplement wraps.
            return new FOpcConsumerRequestSchema(CreateFunctionalBlockData(buildInfo));
        }
    }
}
