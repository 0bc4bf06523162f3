/*
 * Builds the cover CPU supplement. It registers only for ICoverFCpu, and the base class ensures it
 * receives a failsafe CPU before it creates a CoverFCpu that shares the caching factory.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation.BuilderPackage
{
    internal class FCPuBuilder : DriverSupplementBuilderBase<IFCpu>
    {
        public FCPuBuilder(ISupplementCachingFailsafeObjectFactory supplementCachingFactory)
            : base(supplementCachingFactory)
        {
        }

        public override IEnumerable<Type> InterfaceTypes
        {
            get { yield return typeof(ICoverFCpu); }
        }

        protected override IFSupplementObject BuildSupplementObject(IFCpu requiredFObject)
        {
            return new CoverFCpu(requiredFObject, SupplementCachingFailsafeObjectFactory);
        }
    }
}
