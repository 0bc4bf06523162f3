using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Utilities;

using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
    /// <summary>
    /// Classifies a compile unit by the programming language of the block that owns it.
    /// </summary>
    internal class CompileUnitClassifier : InternalClassifierBase
    {
        #region Private members
        /// <summary>
        /// Instance used to check whether a block is failsafe or not.
        /// </summary>
        private readonly IFailsafeKnowHow m_FailsafeKnowledgebase;
        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates a new instance of the <see cref="CompileUnitClassifier"/> class.
        /// </summary>
        /// <param name="failsafeKnowledgebase">Failsafe knowledgebase used to check whether a block is failsafe or not.</param>
        public CompileUnitClassifier(IFailsafeKnowHow failsafeKnowledgebase)
        {
            if (null == failsafeKnowledgebase)
            {
                throw new ArgumentNullException(nameof(failsafeKnowledgebase));
            }

            m_FailsafeKnowledgebase = failsafeKnowledgebase;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Determines, if a <see cref="ICoreObject"/> is in the domain of this <see cref="InternalClassifierBase"/>.
        /// </summary>
        /// <param name="subject">The <see cref="ICoreObject"/> to classify.</param>
        /// <returns>Which classification does the subject have.</returns>
        public override ClassifierResult IsInDomain(ICoreObject subject)
        {
            if (null == subject)
            {
                return ClassifierResult.TriggersStackDump;
            }

            // The compile unit itself carries no language, so the business logic block of its
            // parent is looked up and cast.
            IBlock codeBlock = (IBlock)Safety.Interface.Utilities.IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(subject.GetParent());
            // A parent without a business logic block cannot be judged and is reported as a stack
            // dump.
            if (null == codeBlock)
            {
                return ClassifierResult.TriggersStackDump;
            }

            if (!m_FailsafeKnowledgebase.IsFailsafeProgLanguage(codeBlock.Language))
            {
                return ClassifierResult.DoesNotHaveProperty;
            }

            return ClassifierResult.HasPropertyOrEquivalence;
        }
        #endregion
    }
}
