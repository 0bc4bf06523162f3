using System;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
    /// <summary>
    /// Classifier checking an <see cref="IFLGObject"/>
    /// </summary>
    internal class FlgObjectClassifier : InternalClassifierBase
    {
        #region Private Members
        /// <summary>
        /// Knowhow implementation provides access to the safety programming language
        /// </summary>
        private readonly IFailsafeKnowHow m_FailsafeKnowledgebase;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FlgObjectClassifier"/> class.
        /// </summary>
        /// <param name="failsafeKnowledgebase"><see cref="IFailsafeKnowHow"/> implementation, which is used to check the programming language of a given block.</param>
        public FlgObjectClassifier(IFailsafeKnowHow failsafeKnowledgebase)
        {
            if (null == failsafeKnowledgebase)
            {
                throw new ArgumentNullException(nameof(failsafeKnowledgebase));
            }

            m_FailsafeKnowledgebase = failsafeKnowledgebase;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Determines, if an <see cref="IFLGObject"/> is in the domain of this <see cref="InternalClassifierBase"/>.
        /// </summary>
        /// <param name="subject">Subject, that needs to be checked.</param>
        /// <returns>Classification result.</returns>
        public override ClassifierResult IsInDomain(IFLGObject subject)
        {
            // A null subject is reported as a stack dump; a null component is not checked.
            if (null == subject)
            {
                return ClassifierResult.TriggersStackDump;
            }

            // Only the programming language of the component decides the result.
            if (!m_FailsafeKnowledgebase.IsFailsafeProgLanguage(subject.Component.ProgrammingLanguage))
            {
                return ClassifierResult.DoesNotHaveProperty;
            }

            return ClassifierResult.HasPropertyOrEquivalence;
        }

        #endregion
    }
}
