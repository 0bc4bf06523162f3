/*
 * Event data carrying the ObjectId of the object that caused the event, fixed at construction and
 * shown as the debugger display text.
 */
using Siemens.Automation.ObjectFrame;
using System;
using System.Diagnostics;

namespace Siemens.Welrator.Safety.Interface
{
    [DebuggerDisplay("{CausingObjectId.ToString()}")]
    public class FailsafeSignatureEventArgs : EventArgs, IFailsafeSignatureEventArgs
    {
        public ObjectId CausingObjectId { get; }
        
        public FailsafeSignatureEventArgs(ObjectId causingObjectId)
        {
            CausingObjectId = causingObjectId;
        }
    }
}
