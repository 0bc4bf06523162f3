using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// Base of a single contributor: Filter hands the context to SetContext, asks IsResponsible and, when the
    /// contributor is responsible, lets the derived Filter(text) set Solutions. Success is its answer.
    /// </summary>
    public abstract class SolutionContributorBase : ISolutionContributor
    {
        private bool m_Success;

        public ISolutionCollection Solutions { get; protected set; } = SolutionCollection.Empty;

        public bool Success => m_Success;

        protected abstract void SetContext(NameObjectCollection context);

        protected abstract bool IsResponsible { get; }

        protected abstract bool Filter(string text);

        public void Filter(NameObjectCollection context, string text)
        {
            FreeResources();
            SetContext(context);
            m_Success = IsResponsible && Filter(text);
        }

        public virtual void FreeResources()
        {
            Solutions.FreeResources();
            Solutions = SolutionCollection.Empty;
            m_Success = false;
        }

        public IEnumerator<ISolution> GetEnumerator()
        {
            return Solutions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
