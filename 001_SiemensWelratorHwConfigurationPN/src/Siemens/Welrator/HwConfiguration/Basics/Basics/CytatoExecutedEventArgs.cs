using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The Cytato and SLC calculation sequence has run; <see cref="Force"/> tells whether it was forced.</summary>
    public class CytatoExecutedEventArgs : EventArgs
    {
        public CytatoExecutedEventArgs(bool force)
        {
            Force = force;
        }

        public bool Force { get; }
    }
}
