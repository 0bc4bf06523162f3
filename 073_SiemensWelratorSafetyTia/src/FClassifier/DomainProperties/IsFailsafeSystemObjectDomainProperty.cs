/*
 * Places a subject in the domain only if the internal classifier puts it in its own domain and the
 * library know-how identifies it as an F-system block. Every other result from the classifier,
 * NotComputable included, becomes IsNotInDomain. GetValueCore is not overridden here.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties
{
    /// <summary>
    /// Determine whether a subject is a failsafe system object.
    /// </summary>
    internal class IsFailsafeSystemObjectDomainProperty : DomainPropertyBase<ICoreObject>
    {
        private readonly IInternalClassifier m_InternalClassifier;
        private readonly ILibraryKnowHow m_LibraryKnowledgebase;

        public IsFailsafeSystemObjectDomainProperty(IInternalClassifier internalClassifier, ILibraryKnowHow libraryKnowledgebase)
        {
            // Both dependencies are required, and a null one throws at construction.
            if(internalClassifier == null)
                throw new ArgumentNullException("internalClassifier");
            if(libraryKnowledgebase == null)
                throw new ArgumentNullException("libraryKnowledgebase");

            m_InternalClassifier = internalClassifier;
            m_LibraryKnowledgebase = libraryKnowledgebase;
        }

        #region Overrides of DomainPropertyBase<ICoreObject>

        /// <inherit cref="DomainPropertyBase{T}"/>
        public override ClassifierResult HasProperty(ICoreObject subject)
        {
            // The classifier is asked first, so IsFSystemBlk is only consulted for subjects
            // already in the classifier's domain; a subject the classifier does not place in its
            // domain never reaches IsFSystemBlk.
            if(m_InternalClassifier.IsInDomain(subject)==ClassifierResult.IsInDomain
                && m_LibraryKnowledgebase.IsFSystemBlk(subject))
            {
                return ClassifierResult.IsInDomain;
            }
            

            return ClassifierResult.IsNotInDomain;
        }
        #endregion
    }
}
