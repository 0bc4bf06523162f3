using System;

using Siemens.Welrator.EngineeringDB;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

using Siemens.Welrator.Lang.DebugData;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Utilities;
using Siemens.Welrator.PlcLanguages.NetElements;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
    /// <summary>
    /// Classifies program blocks; the block overload can force a positive result for fault
    /// injection before the language check.
    /// </summary>
    internal class FBlockClassifier : InternalClassifierBase
    {
        /// <summary>
        /// Get factory of <see cref="IFailsafeObjectFactory"/>.
        /// </summary>
        public IFailsafeObjectFactory FailsafeObjectFactory { get; }

        #region Private members

        /// <summary>
        /// Instance deciding whether a block is failsafe based on programming language.
        /// </summary>
        private readonly IFailsafeKnowHow m_FailsafeKnowledgebase;

        /// <summary>
        /// Instance containing developer setting of safety domain internal classifier.
        /// </summary>
        private readonly IFailsafeDevSetting m_DeveloperSetting;

        #endregion

        #region Constructors

        public FBlockClassifier(IFailsafeKnowHow failsafeKnowledgebase, IFailsafeDevSetting developerSetting, IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (null == failsafeKnowledgebase)
            {
                throw new ArgumentNullException(nameof(failsafeKnowledgebase));
            }

            if (null == developerSetting)
            {
                throw new ArgumentNullException(nameof(developerSetting));
            }

            if (null == failsafeObjectFactory)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }

            m_FailsafeKnowledgebase = failsafeKnowledgebase;
            m_DeveloperSetting = developerSetting;
            this.FailsafeObjectFactory = failsafeObjectFactory;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Determines, if a <see cref="ICoreObject"/> is in the domain of this <see cref="InternalClassifierBase"/>.
        /// Exactly this functionality is implemented here.
        /// </summary>
        /// <param name="subject">Subject, that needs to be checked.</param>
        /// <returns>Classification result.</returns>
        public override ClassifierResult IsInDomain(ICoreObject subject)
        {
            if (null == subject)
            {
                // Unlike the base class, a null core object here is a plain no rather than a stack
                // dump.
                return ClassifierResult.DoesNotHaveProperty;
            }

            // Safety subtypes are in the domain regardless of language.
            if (CommonUtilities.IsSafetySubtype(subject))
            {
                return ClassifierResult.HasPropertyOrEquivalence;
            }

            // Only online code or data blocks are checked by language; every other object type
            // ends as not in the domain.
            if (IsOnlineBlock(subject) && this.FailsafeObjectFactory.TryCreate(subject, out ICommonBlockBase commonBlock))
            {
                if (!m_FailsafeKnowledgebase.IsFailsafeProgLanguage(commonBlock.Language))
                {
                    return ClassifierResult.DoesNotHaveProperty;
                }

                return ClassifierResult.HasPropertyOrEquivalence;
            }

            return ClassifierResult.DoesNotHaveProperty;
        }

        /// <inheritdoc cref="InternalClassifierBase"/>
        public override ClassifierResult IsInDomain(IBlock subject)
        {
            if (null == subject)
            {
                return ClassifierResult.TriggersStackDump;
            }

            // A block without a core object cannot be delegated and is reported as not
            // determinable.
            if (null == subject.CoreObject)
            {
                return ClassifierResult.NotDetermineable;
            }

            // With fault injection active, unprotected LAD blocks are treated as fail-safe so
            // faulty blocks can still be exported; other blocks take the normal path.
            if (m_DeveloperSetting.IsDeveloperSettingActive(DevelopmentSettings.UseFaultInjection))
            {
                if (IsValidFaultInjectionBlock(subject))
                {
                    return this.IsInDomainFaultInjection();
                }
            }

            // All remaining checks run on the core object overload.
            return this.IsInDomain(subject.CoreObject);
        }

        #endregion

        #region Private methods

        private bool IsOnlineBlock(ICoreObject subject)
        {
            return subject.IsTypeOf(typeof(OnlineCodeBlockData)) || subject.IsTypeOf(typeof(OnlineDataBlockData));
        }

        private bool IsValidFaultInjectionBlock(IBlock block)
        {
            return !block.IsKnowHowProtected && block.Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.LAD;
        }

        private ClassifierResult IsInDomainFaultInjection()
        {
            //Based on different devsetting valuse we inject faults into F-blocks when we do a diff test or export f blocks
            //To be able to export faulty blocks we have to return true here
            return ClassifierResult.HasPropertyOrEquivalence;
        }

        #endregion
    }
}
