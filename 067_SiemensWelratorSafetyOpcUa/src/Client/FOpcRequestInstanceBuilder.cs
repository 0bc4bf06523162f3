/*
 * Recognizes functional creation data that describes an instance data block of the OPC UA consumer
 * request cover block and wraps it in an FOpcConsumerRequestInstance. CanBuildConcrete decides
 * whether the data qualifies. CreateInstance does not repeat those checks, so it relies on being
 * called only for data that CanBuildConcrete accepted. Both methods reject a null buildInfo.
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
    /// The class <see cref="FOpcRequestInstanceBuilder"/> is a factory to create instances of <see cref="FOpcConsumerRequestInstance"/>.
    /// </summary>
    internal class FOpcRequestInstanceBuilder : FFrameLogicBlockBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FOpcRequestInstanceBuilder"/> class.
        /// </summary>
        /// <param name="builderData">The builder data.</param>
        public FOpcRequestInstanceBuilder(FBlockExtensionBuilderData builderData)
            : base(builderData)
        {
        }

       /// <inheritdoc />
        public override IEnumerable<Type> BaseInterfaceTypes => new[] { typeof(IFFrameBlock) };

        /// <inheritdoc />
        public override IEnumerable<Type> InterfaceTypes => new[] { typeof(IFOpcConsumerRequestInstance) };

        /// <inheritdoc />
        protected override bool CanBuildConcrete(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            // Checked first, so a null argument surfaces as ArgumentNullException before the base
            // check or the property reads below.
            if (buildInfo == null)
            {
                throw new ArgumentNullException(nameof(buildInfo));
            }

            // The base check runs first and short-circuits the rest. After it, the block name must
            // equal the request cover instance constant and the data must be an instance data
            // block; for example, a non-instance data block with that name fails on IsInstanceDb.
            return base.CanBuildConcrete(fObject, buildInfo)
                   && buildInfo.FBlockIdentity.BlockName == BlockIdentityConstants.FOpcUaConsumerRequestCoverInstance
                   && buildInfo.IsDataBlock && buildInfo.IsInstanceDb;
        }

        /// <inheritdoc />
        protected override IFSupplementObject CreateInstance(IFObject fObject, FunctionalCoreCreationData buildInfo)
        {
            if (buildInfo == null)
            {
                throw new ArgumentNullException(nameof(buildInfo));
            }

            // The base class turns buildInfo into functional block data, which the new supplement
            // wraps.
            return new FOpcConsumerRequestInstance(CreateFunctionalBlockData(buildInfo));
        }
    }
}
