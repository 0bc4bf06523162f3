using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
    /// <summary>
    /// Collects the debug values of the text editor: requests those of a network from the monitor handler and
    /// takes in the values read back.
    /// </summary>
    public interface IDebugValueCollector
    {
        /// <summary>Forgets all debug values.</summary>
        void CleanUpDebugValues();

        /// <summary>Requests the values still to read for the network and unit; false when nothing was requested.</summary>
        bool RequestDebugValues(IMonitorHandler monitorHandler, int netId, int uId, MonitorMultiResultHandler jobResultAsync);

        /// <summary>Takes in the values read (by uid) and which uids were read.</summary>
        void Update(Dictionary<int, IDebugValue> results, List<int> readUids);
    }
}
