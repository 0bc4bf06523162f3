using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public class TemporaryObjectCreatedEventArgs : EventArgs
    {
    }
}
