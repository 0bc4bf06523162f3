// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLIChangedEventArgs: told
// after the text editor's tree of nodes changed, with the changes made (none where they are not known).
using System;
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLIChangedEventArgs : EventArgs
    {
        public PLIChangedEventArgs()
        {
        }

        public PLIChangedEventArgs(IList<PLIChangeResult> result)
        {
            Result = result;
        }

        public IList<PLIChangeResult> Result { get; }
    }
}
