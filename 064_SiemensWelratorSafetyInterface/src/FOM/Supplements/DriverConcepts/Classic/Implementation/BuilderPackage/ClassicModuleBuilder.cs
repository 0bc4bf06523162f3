/*
 * Builds the classic module supplement, wrapping a module in ClassicModule with the shared caching
 * factory, and offers it as IClassicModule with IDriverConceptModule as its base interface.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Core.Model;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common.Package;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic.Implementation.BuilderPackage
{
    internal class ClassicModuleBuilder : ModuleConcreteBuilderBase
    {
        public ClassicModuleBuilder(ISupplementCachingFailsafeObjectFactory supplementCachingFactory) : base(supplementCachingFactory)
        {
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new List<Type> { typeof(IClassicModule) }; }
        }

        protected override IFSupplementObject CreateInstance(IFModule module)
        {
            return new ClassicModule(module, SupplementCachingFailsafeObjectFactory);
        }

        /// <summary>
        /// Only the CPU build information is checked here: a classic CPU type allows the module,
        /// and no property of the module itself is consulted.
        /// </summary>
        protected override bool CanBuild(IFCpu buildInformation)
        {
            return buildInformation.TypeInformation.IsClassic;
        }

        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get
            {
                return new List<Type> { typeof(IDriverConceptModule) };
            }
        }
    }
}
