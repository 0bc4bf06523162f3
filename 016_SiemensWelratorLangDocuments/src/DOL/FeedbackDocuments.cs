/*
 * Stores the working context given to Attach and does nothing on its other lifecycle calls. Attach
 * always succeeds, PreDetach always reports Ready, and Clone and ClassName return null.
 */
using System;

using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal class FeedbackDocuments
    {
        public IWorkingContext WorkingContext { get; private set; }
        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return true;
        }
        public void PostAttach() { }        
        public PreDetachResults PreDetach(bool canCloseQuery)  
        {
            return PreDetachResults.Ready;
        }
        public void Detach() { }
        public IDlc Clone(IWorkingContext workingContext) { return null; }
        public String ClassName { get { return null; } }
    }
}
