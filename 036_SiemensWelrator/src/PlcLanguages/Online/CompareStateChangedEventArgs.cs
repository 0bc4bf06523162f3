using System;

namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// The data of a compare state changed event of the PLC languages (named by ISplOnlineService, NullSplOnlineService, SplOnlineService).
    /// </summary>
    public class CompareStateChangedEventArgs : EventArgs
    {
    }
}
