/*
 * Narrows the generic supplement builder to instance data blocks: the sealed overrides test and
 * cast the object, take the block's F-CPU as build information, and leave subclasses to decide
 * from that CPU alone and to create the supplement.
 */
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common.Package
{
    /// <summary>
    /// Builds the driver concept supplement of an instance data block; the build information is the F-CPU
    /// of the block.
    /// </summary>
    internal abstract class DriverConceptInstanceConcreteBuilderBase : ConcreteSupplementBuilderBase<IFCpu>
    {
        protected DriverConceptInstanceConcreteBuilderBase(ISupplementCachingFailsafeObjectFactory supplementCachingFactory)
        {
            SupplementCachingFailsafeObjectFactory = supplementCachingFactory;
        }

        protected ISupplementCachingFailsafeObjectFactory SupplementCachingFailsafeObjectFactory { get; }

        /// <summary>
        /// Reached only through the sealed override, which first casts the object to an instance
        /// data block.
        /// </summary>
        protected abstract IFSupplementObject CreateInstance(IFInstanceDataBlock idb);

        protected abstract bool CanBuildConcrete(IFCpu buildInformation);

        protected sealed override IFSupplementObject CreateInstance(IFObject fObject, IFCpu buildInfo)
            => CreateInstance((IFInstanceDataBlock)fObject);

        /// <summary>
        /// Any other kind of object yields no build information.
        /// </summary>
        protected sealed override Option<IFCpu> TryCreateBuildInformation(IFObject fobject)
            => fobject is IFInstanceDataBlock idb ? Option.AsOption(idb.FCpu) : Option.None<IFCpu>();

        /// <summary>
        /// The CPU test runs only for instance data blocks.
        /// </summary>
        protected sealed override bool CanBuildConcrete(IFObject fObject, IFCpu buildInfo)
            => fObject is IFInstanceDataBlock && CanBuildConcrete(buildInfo);
    }
}
