/*
 * Narrows the generic supplement builder to function blocks: the sealed overrides test and cast
 * the object, use the block's F-CPU as build information, and give subclasses both the block and
 * that CPU to decide on, and the block to create from.
 */
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common.Package
{
    /// <summary>
    /// Builds the driver concept schema of a function block; the build information is the F-CPU of the block.
    /// </summary>
    internal abstract class DriverConceptSchemaConcreteBuilderBase : ConcreteSupplementBuilderBase<IFCpu>
    {
        protected DriverConceptSchemaConcreteBuilderBase(ISupplementCachingFailsafeObjectFactory supplementCachingFactory)
        {
            SupplementCachingFailsafeObjectFactory = supplementCachingFactory;
        }

        protected ISupplementCachingFailsafeObjectFactory SupplementCachingFailsafeObjectFactory { get; }

        protected abstract IFSupplementObject CreateInstance(IFFunctionBlock fb);

        protected abstract bool CanBuild(IFFunctionBlock fb, IFCpu buildInformation);

        /// <summary>
        /// The unchecked cast throws InvalidCastException for any object that is not a function
        /// block.
        /// </summary>
        protected sealed override IFSupplementObject CreateInstance(IFObject fObject, IFCpu buildInfo)
            => CreateInstance((IFFunctionBlock)fObject);

        /// <summary>
        /// Objects other than function blocks give Option.None, so no build information.
        /// </summary>
        protected sealed override Option<IFCpu> TryCreateBuildInformation(IFObject fobject)
            => fobject is IFFunctionBlock fb ? Option.AsOption(fb.FCpu) : Option.None<IFCpu>();

        protected sealed override bool CanBuildConcrete(IFObject fObject, IFCpu buildInfo)
            => fObject is IFFunctionBlock fb && CanBuild(fb, buildInfo);
    }
}
