/*
 * Builds QualifierConvertSchema objects for function blocks whose cover schema type is
 * QAnalogConvert, each given the caching factory and a schema aggregation; like
 * ChannelDriverSchemaBuilder, it does not pass the cover entity factory on.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation.BuilderPackage
{
    /// <summary>
    /// Builds the qualifier conversion (QAnalogConvert) schema view of a function block whose stored cover schema type says so (Plus CPUs).
    /// </summary>
    internal class QualifierConvertSchemaBuilder : CoverSchemaConcreteBuilderBase
    {
        public QualifierConvertSchemaBuilder(ISupplementCachingFailsafeObjectFactory supplementCachingFactory,
            ICoverEntityFactory coverEntityFactory)
            : base(supplementCachingFactory, coverEntityFactory)
        {
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(IQualifierConvertSchema) }; }
        }

        protected override IFSupplementObject CreateInstance(IFFunctionBlock fb)
        {
            return new QualifierConvertSchema(fb, SupplementCachingFailsafeObjectFactory, CreateSchemaAggregation());
        }

        /// <summary>
        /// Accepts only QAnalogConvert, the value none of the other three cover schema builders
        /// matches.
        /// </summary>
        protected override bool CanBuild(CoverSchemaType schemaType)
        {
            return schemaType == CoverSchemaType.QAnalogConvert;
        }

        /// <summary>
        /// Lists the same three driver concept schema interfaces as the channel, module and driver
        /// cover builders.
        /// </summary>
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
