/*
 * Holds the common bases for driver supplements. SupplementBase keeps the wrapped failsafe object
 * and the caching factory that subclasses use to create further supplements. ModuleBase adds
 * access to the CPU, the module's failsafe info core object, and a cache validity check that
 * subclasses refine for each CPU type.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common
{
    internal abstract class ModuleBase : SupplementBase<IFModule>, IFObjectCachingState
    {
        public IFCpu FCpu
        {
            get { return FObject.FCpu; }
        }

        protected ModuleBase(IFModule fObject, ISupplementCachingFailsafeObjectFactory fomFactory)
            : base(fObject, fomFactory)
        {
        }

        protected ICoreObject ModuleInfoCore
        {
            get
            {
                return FObject.GetAdditionalCoreObject(AdditionalCoreObjects.FailsafeInfoCore);
            }
        }

        /// <summary>
        /// True only when the subclass accepts the CPU's type information and the CPU read for that
        /// check equals the module's CPU.
        /// </summary>
        public bool IsValidCached
        {
            get
            {
                var fcpuType = FCpu;
                return IsValidCachedFor(fcpuType.TypeInformation) && fcpuType.Equals(FObject.FCpu);
            }
        }

        protected abstract bool IsValidCachedFor(ITypeInformation cpuType);
    }

    internal abstract class SupplementBase<T> : FailsafeSupplementObjectBase<T> where T : class, IFObject
    {
        protected SupplementBase(T fObject, ISupplementCachingFailsafeObjectFactory fomFactory) : base(fObject)
        {
            FomFactory = fomFactory;
        }
        protected ISupplementCachingFailsafeObjectFactory FomFactory { get; }
    }
}
