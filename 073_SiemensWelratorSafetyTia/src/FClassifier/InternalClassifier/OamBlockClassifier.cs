using System;

using Siemens.Automation.OnlineAccess.OnlineInterface;

using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier
{
    /// <summary>
    /// Implementation of the <see cref="InternalClassifierBase"/> class.
    /// The aim of this class is to evaluate a given <see cref="IOamBlock"/> whether it has the F-Attribute or belongs to
    /// a programming language which should be handled as failsafe.
    /// </summary>
    internal class OamBlockClassifier : InternalClassifierBase
    {
        #region Private Members
        /// <summary>
        /// FailsafeKnowledgebase providing access to the safety programming language
        /// </summary>
        private readonly IFailsafeKnowHow m_FailsafeKnowledgebase;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OamBlockClassifier"/> class.
        /// </summary>
        /// <param name="failsafeKnowledgebase"><see cref="IFailsafeKnowHow"/> implementation, which is used to check the programming language of a given block.</param>
        public OamBlockClassifier(IFailsafeKnowHow failsafeKnowledgebase)
        {
            if (null == failsafeKnowledgebase)
            {
                throw new ArgumentNullException(nameof(failsafeKnowledgebase));
            }

            m_FailsafeKnowledgebase = failsafeKnowledgebase;
        }

        #endregion

        #region Public Methods

        /// <inheritdoc cref="IOamBlock"/>
        public override ClassifierResult IsInDomain(IOamBlock subject)
        {
            if (null == subject)
            {
                return ClassifierResult.TriggersStackDump;
            }

            // Both checks run before the decision, so a block with a null header throws even if
            // its language alone would qualify.
            bool hasFAttribute = HasFAttribute(subject);
            bool isOfFailsafeLanguage = m_FailsafeKnowledgebase.IsFailsafeProgLanguage(global::Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion.ToBlockHandlingLanguage(subject.Language));

            // Either the attribute bit or a fail-safe language is enough.
            if (!hasFAttribute && !isOfFailsafeLanguage)
            {
                return ClassifierResult.DoesNotHaveProperty;
            }
            return ClassifierResult.HasPropertyOrEquivalence;
        }

        #endregion

        #region private Methods

        /// <summary>
        /// Checks an <see cref="IOamBlock"/> if it has the F-Attribute
        /// </summary>
        /// <param name="block"><see cref="IOamBlock"/> from which its attribute property will be checked.</param>
        /// <returns>True if it has the F attribute,otherwise False</returns>
        private bool HasFAttribute(IOamBlock block)
        {
            if (block.Header == null)
            {
                // Thrown rather than returning a result, so callers must pass blocks with a
                // header.
                throw new ArgumentException("IOamBlock.Header is null. It is not allowed to call this method with an IOamBlock where the Header attribute is null.");
            }
            // Tests bit 6 of the header attribute; for example an attribute of 0x41 has the bit
            // set.
            return (block.Header.Attribute & 64) == 64;
        }

        #endregion
    }
}
