using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    public class AcfsLoadedEventArgs : EventArgs
    {
    }
}
