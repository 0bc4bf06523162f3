using Siemens.Welrator.Lang.FLDiagram.DOL.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Dependency
{
    /// <summary>
    /// The dependency base class for serialization subsystem. Can receive and check the following dependencies:
    /// ErrorFeedback from IErrorFeedbackProvider interface.
    /// </summary>
    internal class BaseDependency : IBaseDependency
    {
        /// <summary>
        /// The error feedback instance the components of the serialization subsystem will log their errors to.
        /// </summary>
        private Feedback.Interface.IErrorFeedback m_ErrorFeedback;
        /// <summary>
        /// Holds a reference to a method returning IErrorFeedback. Gets called, if m_ErrorFeedback is null.
        /// </summary>
        private Func<IErrorFeedback> m_ErrorFeedbackProvider;

        /// <summary>
        /// Initializes a new instance of the base dependency class. All parameters are necessary and must be not null.
        /// </summary>
        /// <param name="errorFeedbackProvider">The error feedback provider method reference, which provides an IErrorFeedback instance.</param>
        public BaseDependency(Func<IErrorFeedback> errorFeedbackProvider)
        {
            // The provider is required here, but it is called only when the feedback is first
            // read, not in the constructor.
            if (errorFeedbackProvider == null)
            {
                throw new ArgumentNullException("errorFeedbackProvider");
            }
            m_ErrorFeedbackProvider = errorFeedbackProvider;
        }

        /// <summary>
        /// Returns the error feedback.
        /// </summary>
        public Feedback.Interface.IErrorFeedback ErrorFeedback
        {
            get
            {
                if (m_ErrorFeedback == null)
                {
                    // The first non-null result is cached, and the provider is never called again.
                    // If the provider returns null, nothing is cached, so each later access calls
                    // it again and throws again.
                    m_ErrorFeedback = m_ErrorFeedbackProvider.Invoke();

                    if (m_ErrorFeedback == null)
                    {
                        throw MissingDependencyException.Create("errorFeedbackProvideer");
                    }
                }
                return m_ErrorFeedback;
            }
        }
    }
}
