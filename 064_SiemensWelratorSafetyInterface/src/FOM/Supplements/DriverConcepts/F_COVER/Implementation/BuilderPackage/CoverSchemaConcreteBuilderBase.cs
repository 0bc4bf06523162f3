/*
 * Base for cover schema builders. To decide whether a function block can be built, it first
 * requires a CPU whose type information is marked Plus. It then loads the block's stored cover
 * schema type through a new persistence object and passes that type to the subclass's CanBuild. It
 * also gives subclasses the cover entity factory and a way to create a new schema aggregation.
 */
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common.Package;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation.BuilderPackage
{
    internal abstract class CoverSchemaConcreteBuilderBase : DriverConceptSchemaConcreteBuilderBase
    {
        protected readonly ICoverEntityFactory m_CoverEntityFactory;

        protected CoverSchemaConcreteBuilderBase(ISupplementCachingFailsafeObjectFactory supplementCachingFactory,
            ICoverEntityFactory coverEntityFactory) : base(supplementCachingFactory)
        {
            m_CoverEntityFactory = coverEntityFactory;
        }

        protected override bool CanBuild(IFFunctionBlock fb, IFCpu buildInformation)
        {
            // This check comes before loading, so blocks on non-Plus CPUs never reach the schema
            // type persistence.
            if (!buildInformation.TypeInformation.IsPlus)
            {
                return false;
            }

            var schemaType = CreateCoverSchemaType(fb);
            return CanBuild(schemaType);
        }

        private CoverSchemaType CreateCoverSchemaType(IFFunctionBlock fb)
        {
            return GetSchemaTypeOf(fb);
        }

        private CoverSchemaType GetSchemaTypeOf(IFFunctionBlock functionBlock)
        {
            return m_CoverEntityFactory.CreateCoverSchemaTypePersistance().Load(functionBlock);
        }

        protected abstract bool CanBuild(CoverSchemaType schemaType);

        protected ISchemaAggregation CreateSchemaAggregation()
        {
            return new SchemaAggregation(SupplementCachingFailsafeObjectFactory);
        }
    } 
}
