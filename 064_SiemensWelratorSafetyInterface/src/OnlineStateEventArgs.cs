/*
 * Event data pairing an OnlineState with an online target core object; both are set once by the
 * constructor and not checked for null.
 */
using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.Safety.Interface
{
    public class OnlineStateEventArgs : EventArgs
    {
        public OnlineState OnlineState { get; }

        public ICoreObject OnlineTarget { get; }

        public OnlineStateEventArgs(OnlineState onlineState, ICoreObject onlineTarget)
        {
            this.OnlineState = onlineState;
            OnlineTarget = onlineTarget;
        }
    }
}
