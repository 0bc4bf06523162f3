/*
 * Supplies the safety subsystem with its classifier, which is loaded once through the working
 * context's DLC manager on first read and then cached.
 */
using System;
using Siemens.Automation.Basics;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Safety.SafetySubsystem;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider
{
    /// <summary>
    /// Provides not-by-default required dependencies.
    /// </summary>
    internal sealed class SafetyContainer : IRequiredServices
    {
        #region Ctor

        public SafetyContainer(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;

            if (workingContext == null)
                throw new ArgumentNullException("workingContext");
        }

        #endregion

        #region Implementation

        readonly IWorkingContext m_WorkingContext;
        IClassifier m_Classifier;

        public IClassifier Classifier
        {
            get
            {
                // The component is loaded and cast only while m_Classifier is null. A failed cast
                // throws InvalidCastException, and a null result leads to another load on the next
                // read.
                return m_Classifier
                            ?? (m_Classifier = (IClassifier)m_WorkingContext.DlcManager.Load("Siemens.Welrator.Safety.Tia.FClassifier.FailsafeClassifierService", false)
                       );
            }
        }


        #endregion
    }
}
