/*
 * Decides whether a failsafe block may become a library type. Domain membership comes entirely
 * from the injected internal classifier. The value is a boolean taken from the block's extension
 * data or, when there is no extension, from the main safety blocks of the block's CPU.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Attributes;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    internal class CanBecomeLibraryTypeDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IInternalClassifier m_InternalClassifier;
        private readonly IFailsafeCoreObjectFactory m_FailsafeObjectFactory;

        public CanBecomeLibraryTypeDomainProperty([ValidatedNotNull] IInternalClassifier internalClassifier, [ValidatedNotNull] IFailsafeCoreObjectFactory failsafeObjectFactory)
        {
            if (internalClassifier == null)
                throw new ArgumentNullException("internalClassifier");
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException("failsafeObjectFactory");
            m_InternalClassifier = internalClassifier;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            return m_InternalClassifier.IsInDomain(subject);
        }

        /// <summary>
        /// With a block extension, only blocks of origin User give true. Without one, the block
        /// gives true unless it is the main safety block of a runtime group in its CPU's failsafe
        /// program. For example, in a CPU with two groups where only one has a main safety block,
        /// just that block is excluded. A subject the factory cannot wrap gives false.
        /// </summary>
        protected override object GetValueCore(ICoreObject subject)
        {
            IFBlock subjectFBlock;
            if (m_FailsafeObjectFactory.TryCreate(subject, out subjectFBlock))
                return subjectFBlock.HasBlockExtension ? subjectFBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.User : !GetMainSafeties(subjectFBlock.FCpu).Contains(subjectFBlock);
            return false;
        }

        /// <summary>
        /// Lazily yields the main safety block of each runtime group that has one and skips the
        /// others. Contains stops this enumeration at the first match.
        /// </summary>
        private IEnumerable<IFBlock> GetMainSafeties(IFCpu fCpu)
        {
            foreach (var runtimegroup in fCpu.FailsafeProgram.Runtimegroups.Where(t => t.MainBlocks.HasMainSafetyBlock))
            {
                yield return runtimegroup.MainBlocks.MainSafetyBlock;
            }
        } 
    }
}
