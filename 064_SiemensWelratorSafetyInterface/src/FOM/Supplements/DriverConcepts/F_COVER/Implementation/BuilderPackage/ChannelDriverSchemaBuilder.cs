/*
 * Builds ChannelDriverSchema objects for function blocks whose cover schema type is ChannelDriver,
 * each given the caching factory and a schema aggregation from its own CreateSchemaAggregation
 * call; it names IChannelDriverSchema as its interface and three driver concept schema interfaces
 * as base ones.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation.BuilderPackage
{
    /// <summary>
    /// Builds the channel driver schema view of a function block whose stored cover schema type is a channel driver (Plus CPUs).
    /// </summary>
    internal class ChannelDriverSchemaBuilder : CoverSchemaConcreteBuilderBase
    {
        public ChannelDriverSchemaBuilder(ISupplementCachingFailsafeObjectFactory supplementCachingFactory,
            ICoverEntityFactory coverEntityFactory)
            : base(supplementCachingFactory, coverEntityFactory)
        {
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(IChannelDriverSchema) }; }
        }

        protected override IFSupplementObject CreateInstance(IFFunctionBlock fb)
        {
            return new ChannelDriverSchema(fb, SupplementCachingFailsafeObjectFactory, CreateSchemaAggregation());
        }

        /// <summary>
        /// Each of the four cover schema builders matches exactly one type value, so a block gets
        /// at most one of these four views.
        /// </summary>
        protected override bool CanBuild(CoverSchemaType schemaType)
        {
            return schemaType == CoverSchemaType.ChannelDriver;
        }

        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get
            {
                return new[]
                {
                    typeof(IDriverConceptSchema<ICoverModule>), typeof(IDriverConceptSchema<IDriverConceptModule>), typeof(IDriverConceptSchema)
                };
            }
        }
    }
}
