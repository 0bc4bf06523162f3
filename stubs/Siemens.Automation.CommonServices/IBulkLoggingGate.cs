// Stands in for the host framework's Siemens.Automation.CommonServices interface IBulkLoggingGate, as the PLC languages name it: while it is open, messages are logged in bulk; refreshing shows them, disposing closes it.
using System;

namespace Siemens.Automation.CommonServices
{
    public interface IBulkLoggingGate : IDisposable
    {
        void RefreshMessageListView();
    }
}
