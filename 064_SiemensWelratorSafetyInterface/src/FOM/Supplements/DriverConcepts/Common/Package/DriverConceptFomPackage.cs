/*
 * Collects the supplement builders for every driver concept into one package and registers them
 * once, in the constructor. Module builders come first, then instance builders, then schema
 * builders, and finally the CPU and channel builders. Each builder passes through AddBuilder,
 * which rejects any builder whose interface types overlap those of an earlier one, so a conflict
 * surfaces as an exception while the package is being built. The package supplies no plain object
 * builders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic.Implementation.BuilderPackage;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation.BuilderPackage;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common.Package
{
    public class DriverConceptFomPackage : IFomPackage
    {
        /// <summary>
        /// Filled only by AddBuilder during construction; SupplementBuilders returns this list
        /// directly.
        /// </summary>
        private readonly IList<IFSupplementBuilder> m_Builders;

        public DriverConceptFomPackage(ISupplementCachingFailsafeObjectFactory supplementCachingFactory,
            ICoverEntityFactory coverEntityFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            m_Builders = new List<IFSupplementBuilder>();

            // Registration order decides which builder is reported on a clash: of two builders
            // claiming the same interface type, the later one is named in the exception.
            AddModules(supplementCachingFactory, coverEntityFactory, failsafeDevSetting);
            AddInstances(supplementCachingFactory, coverEntityFactory);
            AddSchemas(supplementCachingFactory, coverEntityFactory);

            AddBuilder(new FCPuBuilder(supplementCachingFactory));
            AddBuilder(new ChannelBuilder(supplementCachingFactory));
        }

        private void AddSchemas(ISupplementCachingFailsafeObjectFactory supplementCachingFactory,
            ICoverEntityFactory coverEntityFactory)
        {
            AddBuilder(new ClassicDriverSchemaBuilder(supplementCachingFactory));
            AddBuilder(new DriverCoverSchemaBuilder(supplementCachingFactory, coverEntityFactory));
            AddBuilder(new ChannelDriverSchemaBuilder(supplementCachingFactory, coverEntityFactory));
            AddBuilder(new ModuleDriverSchemaBuilder(supplementCachingFactory, coverEntityFactory));
            AddBuilder(new QualifierConvertSchemaBuilder(supplementCachingFactory, coverEntityFactory));
        }

        private void AddInstances(ISupplementCachingFailsafeObjectFactory supplementCachingFactory, ICoverEntityFactory coverEntityFactory)
        {
            AddBuilder(new ClassicDriverInstanceBuilder(supplementCachingFactory));
            AddBuilder(new CoverInstanceBuilder(supplementCachingFactory, coverEntityFactory));
        }

        private void AddModules(ISupplementCachingFailsafeObjectFactory supplementCachingFactory, ICoverEntityFactory coverEntityFactory, IFailsafeDevSetting failsafeDevSetting)
        {
            AddBuilder(new ClassicModuleBuilder(supplementCachingFactory));
            AddBuilder(new CoverModuleBuilder(supplementCachingFactory, coverEntityFactory, failsafeDevSetting));
        }

        public IEnumerable<IFSupplementBuilder> SupplementBuilders
        {
            get { return m_Builders; }
        }

        public IEnumerable<IFObjectBuilder<object>> FObjectBuilders
        {
            // An empty iterator, because this package contributes only supplement builders.
            get { yield break; }
        }

        private void AddBuilder(IFSupplementBuilder builder)
        {

            // Scans the interface types of all builders registered so far for the first one the
            // new builder also declares. For example, a second builder that also lists ICoverFCpu
            // would make this return that type and trigger the exception below.
            var alreadyRegisteredBuilderInterfaceType = m_Builders.SelectMany(x => x.InterfaceTypes)
                .FirstOrDefault(type => builder.InterfaceTypes.Any(builderType => builderType == type));

            if (alreadyRegisteredBuilderInterfaceType != null)
            {
                throw new ArgumentException(
                    string.Format(
                        "Supplement Package: Builder with the given type {0} already registered. The offending builder is {1}.",
                        alreadyRegisteredBuilderInterfaceType, builder.GetType().Name));
            }
            m_Builders.Add(builder);
        }
    }
}
