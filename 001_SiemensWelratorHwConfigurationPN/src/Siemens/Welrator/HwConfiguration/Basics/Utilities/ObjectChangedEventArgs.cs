using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public class ObjectChangedEventArgs : EventArgs
    {
    }
}
