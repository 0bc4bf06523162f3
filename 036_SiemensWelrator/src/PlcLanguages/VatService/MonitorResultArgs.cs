/*
 * Callback signature delivering one operand's monitored value, identified by uid.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService
{
    public delegate void MonitorResultHandler(object sender, int uid, IDebugValue result, JobResultArgs args);
}
