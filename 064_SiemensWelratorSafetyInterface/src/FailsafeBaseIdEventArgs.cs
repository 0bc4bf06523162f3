/*
 * Event data holding the ObjectId of the causing object, set once by the constructor; the debugger
 * display shows that id.
 */
using Siemens.Automation.ObjectFrame;
using System;
using System.Diagnostics;

namespace Siemens.Welrator.Safety.Interface
{
    [DebuggerDisplay("{CausingObjectId.ToString()}")]
    public class FailsafeBaseIdEventArgs : EventArgs, IFailsafeBaseIdEventArgs
    {
        public ObjectId CausingObjectId { get; }

        public FailsafeBaseIdEventArgs(ObjectId causingObjectId)
        {
            CausingObjectId = causingObjectId;
        }
    }
}
