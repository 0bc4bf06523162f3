/*
 * Holds the error-feedback object behind the IDependencyFromV14 that each V14 wrapper receives;
 * the constructor rejects null with ArgumentNullException, so ErrorFeedback is never null.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Dependency
{
    internal class DependencyFromV14 : IDependencyFromV14
    {
        private readonly IErrorFeedback m_ErrorFeedback;

        public DependencyFromV14(IErrorFeedback errorFeedback)
        {
            if (errorFeedback == null) throw new ArgumentNullException("errorFeedback");
            m_ErrorFeedback = errorFeedback;
        }

        public IErrorFeedback ErrorFeedback { get { return m_ErrorFeedback; } }
    }
}
