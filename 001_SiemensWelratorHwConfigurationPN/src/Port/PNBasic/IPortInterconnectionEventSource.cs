/*
 * Logs port connections and disconnections by device name; only a connection carries a line
 * length, as a uint.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
    #region Log Interfaces
    public interface IPortInterconnectionEventSource
    {
        void PortsConnected(String device1, String device2, uint lineLength);
        void PortsDisconnected(String device1, String device2);
    }
    #endregion // Log Interfaces
}
