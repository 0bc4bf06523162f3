/*
 * Event data carrying one OnlineValueChanged value, given to the constructor and read-only
 * afterwards.
 */
using System;

namespace Siemens.Welrator.Safety.Interface
{
    public class OnlineDataChangedStatusEventArgs : EventArgs
    {
        public OnlineValueChanged ValuesChanged { get; }

        public OnlineDataChangedStatusEventArgs(OnlineValueChanged changed)
        {
            ValuesChanged = changed;
        }
    }
}
