/*
 * Builds cover driver instance supplements from instance data blocks, but only for CPUs whose type
 * information reports IsPlus. Each instance receives the base builder's caching factory and the
 * cover entity factory given at construction. It is exposed as IDriverCoverInstance and is also
 * listed under three more general driver concept instance interfaces.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common.Package;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation.BuilderPackage
{
    internal class CoverInstanceBuilder
        : DriverConceptInstanceConcreteBuilderBase
    {
        /// <summary>
        /// This factory is stored only to be passed into every DriverCoverInstance this builder
        /// creates. It is not checked for null here.
        /// </summary>
        readonly ICoverEntityFactory m_CoverEntityFactory;

        public CoverInstanceBuilder(ISupplementCachingFailsafeObjectFactory supplementCachingFactory, ICoverEntityFactory coverEntityFactory)
            : base(supplementCachingFactory)
        {
            m_CoverEntityFactory = coverEntityFactory;
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { return new[] { typeof(IDriverCoverInstance) }; }
        }

        protected override IFSupplementObject CreateInstance(IFInstanceDataBlock idb)
        {
            return new DriverCoverInstance(idb, SupplementCachingFailsafeObjectFactory, m_CoverEntityFactory);
        }

        /// <summary>
        /// Antwortet auf die Frage, ob der jeweilige <see cref="ISupplementObject"/> aus dem <see cref="IFObject"/>
        /// gebaut werden kann.
        /// </summary>
        protected override bool CanBuildConcrete(IFCpu buildInformation)
        {
            // Only the CPU's IsPlus flag decides the result; the instance data block plays no part
            // in this check.
            return buildInformation.TypeInformation.IsPlus;
        }

        public override IEnumerable<System.Type> BaseInterfaceTypes
        {
            get
            {
                // The interfaces run from the cover-specific generic one down to the non-generic
                // one.
                return new[]
                {
                    typeof (IDriverConceptInstance<ICoverModule>),
                    typeof (IDriverConceptInstance<IDriverConceptModule>),
                    typeof (IDriverConceptInstance),
                };
            }
        }
    }
}
