/*
 * Adds two read-only properties, a TriggerEvent and a TriggerMode, to the public trigger; they are
 * visible only inside the assembly because the interface is internal.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.VatService.OnlineServices;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Utils.Connection;
using Siemens.Welrator.PlcLanguages.MnemonicsConnection.Base;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.ControllerEvent;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    internal interface IVarTriggerInternal : IVarTrigger
    {
        TriggerEvent DebugTriggerEvent { get; }
        TriggerMode DebugTriggerMode { get; }
    }
}
