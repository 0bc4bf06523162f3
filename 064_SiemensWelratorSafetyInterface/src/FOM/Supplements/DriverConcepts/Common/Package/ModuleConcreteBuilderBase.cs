/*
 * Narrows the generic supplement builder to F-modules: the sealed overrides test and cast the
 * object, use the module's F-CPU as build information, and let subclasses decide from the CPU
 * alone.
 */
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common.Package
{
    /// <summary>
    /// Builds the driver concept supplement of an F-module; the build information is the F-CPU of the module.
    /// </summary>
    internal abstract class ModuleConcreteBuilderBase : ConcreteSupplementBuilderBase<IFCpu>
    {
        protected ModuleConcreteBuilderBase(ISupplementCachingFailsafeObjectFactory supplementCachingFactory)
        {
            SupplementCachingFailsafeObjectFactory = supplementCachingFactory;
        }

        protected ISupplementCachingFailsafeObjectFactory SupplementCachingFailsafeObjectFactory { get; }

        protected abstract IFSupplementObject CreateInstance(IFModule module);

        /// <summary>
        /// Sees only the CPU, not the module; the sealed override does the module type test before
        /// calling it.
        /// </summary>
        protected abstract bool CanBuild(IFCpu buildInformation);

        protected sealed override IFSupplementObject CreateInstance(IFObject fObject, IFCpu buildInfo)
            => CreateInstance((IFModule)fObject);

        /// <summary>
        /// Any object that is not an F-module gives no build information.
        /// </summary>
        protected sealed override Option<IFCpu> TryCreateBuildInformation(IFObject fobject)
            => fobject is IFModule module ? Option.AsOption(module.FCpu) : Option.None<IFCpu>();

        protected sealed override bool CanBuildConcrete(IFObject fObject, IFCpu buildInfo)
            => fObject is IFModule && CanBuild(buildInfo);
    }
}
