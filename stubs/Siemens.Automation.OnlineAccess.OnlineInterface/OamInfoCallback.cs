// Stand-in for the host framework: Siemens.Automation.OnlineAccess.OnlineInterface delegate OamInfoCallback, what a
// connection calls with the information messages of the device (the message, its flags and data, when it came).
using System;

namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public delegate void OamInfoCallback(OamCallbackMessage message, int flags, int referenceCount, byte[] buffer, DateTime timeStamp, TimeSpan elapsedTime, object oamSource, object clientSource);
}
