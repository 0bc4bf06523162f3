/*
 * Base for driver supplement builders that accept only one kind of failsafe object. The general
 * BuildSupplementObject checks its input and passes it, already cast, to the typed overload that a
 * subclass implements.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM.Common;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common
{
    internal abstract class DriverSupplementBuilderBase<TRequiredFObject> : SupplementBuilderBase
        where TRequiredFObject : class, IFObject
    {
        protected DriverSupplementBuilderBase(ISupplementCachingFailsafeObjectFactory supplementCachingFactory)
        {
            SupplementCachingFailsafeObjectFactory = supplementCachingFactory;
        }

        protected abstract IFSupplementObject BuildSupplementObject(TRequiredFObject requiredFObject);

        protected ISupplementCachingFailsafeObjectFactory SupplementCachingFailsafeObjectFactory { get; }

        protected override IFSupplementObject BuildSupplementObject(IFObject fobject)
        {
            if (fobject == null)
            {
                throw new ArgumentNullException(nameof(fobject));
            }

            // The as cast turns an object of another type into null, which ends in
            // ArgumentOutOfRangeException rather than an InvalidCastException. A null input is
            // rejected earlier with ArgumentNullException.
            var requiredFObject = fobject as TRequiredFObject;
            if (requiredFObject == null)
            {
                throw new ArgumentOutOfRangeException("fobject must be of type: " + typeof(TRequiredFObject).FullName);
            }

            return BuildSupplementObject(requiredFObject);
        }
    }
}
