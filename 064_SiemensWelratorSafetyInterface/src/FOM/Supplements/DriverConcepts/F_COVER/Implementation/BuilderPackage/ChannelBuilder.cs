/*
 * Builds cover channel supplements. The caching factory goes to the base builder, and each
 * required channel core is wrapped in a CoverChannel that shares the same factory and is exposed
 * as ICoverChannel.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation.BuilderPackage
{
    /// <summary>
    /// Defines the Cover Channel Builder.
    /// </summary>
    internal class ChannelBuilder : DriverSupplementBuilderBase<IFChannelCore>
    {
        public ChannelBuilder(ISupplementCachingFailsafeObjectFactory supplementCachingFactory)
            : base(supplementCachingFactory)
        {
        }

        /// <summary>
        /// A new array is returned on every read.
        /// </summary>
        public override IEnumerable<Type> InterfaceTypes => new[] { typeof(ICoverChannel) };

        protected override IFSupplementObject BuildSupplementObject(IFChannelCore requiredFObject)
        {
            return new CoverChannel(requiredFObject, SupplementCachingFailsafeObjectFactory);
        }
    }
}
