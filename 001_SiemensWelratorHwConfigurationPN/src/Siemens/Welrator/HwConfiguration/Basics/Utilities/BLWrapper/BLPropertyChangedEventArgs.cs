using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    public class BLPropertyChangedEventArgs<T> : EventArgs
    {
    }
}
