/*
 * Builds DriverCoverSchema objects for function blocks whose cover schema type is DriverCover;
 * unlike the other cover schema builders, it passes the cover entity factory itself rather than a
 * schema aggregation.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation.BuilderPackage
{
    /// <summary>
    /// Builds the driver cover schema view of a function block whose stored cover schema type is a driver cover (Plus CPUs).
    /// </summary>
    internal class DriverCoverSchemaBuilder : CoverSchemaConcreteBuilderBase
    {
        public DriverCoverSchemaBuilder(ISupplementCachingFailsafeObjectFactory supplementCachingFactory,
            ICoverEntityFactory coverEntityFactory)
            : base(supplementCachingFactory, coverEntityFactory)
        {
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(IDriverCoverSchema) }; }
        }

        protected override IFSupplementObject CreateInstance(IFFunctionBlock fb)
        {
            return new DriverCoverSchema(fb, SupplementCachingFailsafeObjectFactory, m_CoverEntityFactory);
        }

        /// <summary>
        /// A block of any other schema type, such as ChannelDriver or ModuleDriver, is left to the
        /// matching builder.
        /// </summary>
        protected override bool CanBuild(CoverSchemaType schemaType)
        {
            return schemaType == CoverSchemaType.DriverCover;
        }

        /// <summary>
        /// The same three base interfaces as the other cover schema builders, from the cover-module
        /// generic one to the non-generic one.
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
