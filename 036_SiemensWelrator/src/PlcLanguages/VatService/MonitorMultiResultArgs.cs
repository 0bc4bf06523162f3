using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Collections.Generic;
namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>Signature of monitor-multi callback</summary>
    /// <param name="sender">  </param>
    ///<param name="results">
    ///    a Dictionary&lt;int, IDebugValue&gt; that contains a result for each requested operand.
    /// The key is the index passed to the DebugJob.Values property.
    /// </param>
    /// <param name="args"></param>
    public delegate void MonitorMultiResultHandler(object sender, Dictionary<int, IDebugValue> results, JobResultArgs args);
}
