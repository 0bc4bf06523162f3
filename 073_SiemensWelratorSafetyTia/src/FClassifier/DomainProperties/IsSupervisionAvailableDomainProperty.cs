/*
 * Decides from a block extension's name whether the block offers supervision availability,
 * overriding the identity check of IdentityBasedFBlockDomainProperty. Names in a fixed set qualify
 * outright. Two driver block names qualify only when their driver concept is the cover kind. Any
 * other name does not qualify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class IsSupervisionAvailableDomainProperty : IdentityBasedFBlockDomainProperty
    {
        /// <summary>
        /// F_MOD, F_VMON and F_CYC_TIME qualify with no further check on the extension.
        /// </summary>
        private static readonly HashSet<BlockName> s_BlockNamesWhichSupportSupervisionAvailable =
           new HashSet<BlockName>()
           {
                BlockName.F_MOD,
                BlockName.F_VMON,
                BlockName.F_CYC_TIME
           };

        // Value: Function which checks if extension is supported
        private static readonly Dictionary<BlockName, Func<IFBlockExtension, bool>> s_DriverBlockNamesWhichSupportsupervisionAvailable =
            new Dictionary<BlockName, Func<IFBlockExtension, bool>>()
            {
                {
                    BlockName.F_COVER_DRV,
                    t => ((IDriverSchema)t).GetDriverConceptSchema<IDriverConceptSchema>() is IDriverCoverSchema 
                },
                {
                    BlockName.F_COVER_DRV_MK2,
                    t => ((IDriverInstance)t).GetDriverConceptInstance<IDriverConceptInstance>() is IDriverCoverInstance
                },
           };

        /// <summary>
        /// All three dependencies go to the base class unchanged.
        /// </summary>
        public IsSupervisionAvailableDomainProperty(IInternalClassifier blockClassifier,
                                                    IInternalClassifier cpuClassifier,
                                                    IFailsafeCoreObjectFactory failsafeObjectFactory)
            : base(blockClassifier, cpuClassifier, failsafeObjectFactory)
        {
        }

        protected override bool CheckIdentity(IFBlock fBlock, IFBlockExtension blockExtension)
        {
            // The set is checked first, so F_VMON yields true without a dictionary lookup.
            // Otherwise, a name found in the driver dictionary runs its predicate: F_COVER_DRV
            // casts the extension to IDriverSchema, and F_COVER_DRV_MK2 casts it to
            // IDriverInstance. For example, an F_COVER_DRV_MK2 extension whose concept instance is
            // not IDriverCoverInstance gives false. A name in neither collection also gives false.
            return s_BlockNamesWhichSupportSupervisionAvailable.Contains(blockExtension.BlockName) ||
                s_DriverBlockNamesWhichSupportsupervisionAvailable.TryGetValue(blockExtension.BlockName, out Func<IFBlockExtension, bool> function) && function(blockExtension);
        }
    }
}
