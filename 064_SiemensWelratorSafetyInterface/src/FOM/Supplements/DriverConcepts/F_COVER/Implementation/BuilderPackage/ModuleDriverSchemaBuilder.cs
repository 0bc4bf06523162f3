/*
 * Builds ModuleDriverSchema objects for function blocks whose cover schema type is ModuleDriver;
 * each gets the caching factory, a to-module schema from the cover entity factory and a schema
 * aggregation, both requested on every build call.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation.BuilderPackage
{
    /// <summary>
    /// Builds the module driver schema view of a function block whose stored cover schema type is a module driver (Plus CPUs).
    /// </summary>
    internal class ModuleDriverSchemaBuilder : CoverSchemaConcreteBuilderBase
    {
        public ModuleDriverSchemaBuilder(ISupplementCachingFailsafeObjectFactory supplementCachingFactory,
            ICoverEntityFactory coverEntityFactory)
            : base(supplementCachingFactory, coverEntityFactory)
        {
        }

        /// <summary>
        /// The one specific interface of the built view; BaseInterfaceTypes lists the shared
        /// generic ones.
        /// </summary>
        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(IModuleDriverSchema) }; }
        }

        protected override IFSupplementObject CreateInstance(IFFunctionBlock fb)
        {
            return new ModuleDriverSchema(fb, SupplementCachingFailsafeObjectFactory, m_CoverEntityFactory.CreateToModuleSchema(), CreateSchemaAggregation());
        }

        /// <summary>
        /// Only ModuleDriver matches; DriverCover, ChannelDriver and QAnalogConvert blocks go to
        /// the other cover schema builders.
        /// </summary>
        protected override bool CanBuild(CoverSchemaType schemaType)
        {
            return schemaType == CoverSchemaType.ModuleDriver;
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
