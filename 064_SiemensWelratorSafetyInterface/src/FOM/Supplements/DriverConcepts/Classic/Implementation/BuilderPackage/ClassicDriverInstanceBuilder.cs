/*
 * Builds the classic driver-concept supplement for an instance data block, wrapping it in
 * ClassicDriverInstance with the shared caching factory. It reports IClassicDriverInstance as its
 * own interface and three generic driver-concept instance interfaces as its base interfaces.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Core.Model;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common.Package;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic.Implementation.BuilderPackage
{
    internal class ClassicDriverInstanceBuilder : DriverConceptInstanceConcreteBuilderBase
    {
        public ClassicDriverInstanceBuilder(ISupplementCachingFailsafeObjectFactory supplementCachingFactory) : base(supplementCachingFactory)
        {
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new List<Type> { typeof(IClassicDriverInstance) }; }
        }

        protected override IFSupplementObject CreateInstance(IFInstanceDataBlock idb)
        {
            return new ClassicDriverInstance(idb, SupplementCachingFailsafeObjectFactory);
        }

        /// <summary>
        /// Only the CPU build information decides, and a classic CPU type is required.
        /// </summary>
        protected override bool CanBuildConcrete(IFCpu buildInformation)
        {
            return buildInformation.TypeInformation.IsClassic;
        }

        public override IEnumerable<Type> BaseInterfaceTypes
        {
            get
            {
                // Lists the IClassicModule form, the IDriverConceptModule form and the non-generic
                // instance interface.
                return new List<Type> { typeof(IDriverConceptInstance<IClassicModule>), typeof(IDriverConceptInstance<IDriverConceptModule>), typeof(IDriverConceptInstance) };
            }
        }
    }
}
