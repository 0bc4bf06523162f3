/*
 * Exposes the service's timer factory, read-only, to internal code.
 */
using Siemens.Welrator.Lang.VatService;
using Siemens.Welrator.Lang.VatService.Helpers.Timer;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    internal interface IVatServiceInternal
    {
        ITimerFactory TimerFactory { get; }
    }
}
