using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public class CytatoExecutedEventArgs : EventArgs
    {
    }
}
