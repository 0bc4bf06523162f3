/*
 * Public job with a settable trigger typed as the internal trigger interface.
 */
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
    internal interface IVarJobInternal : IVarJob
    {
		IVarTriggerInternal Trigger { get; set; }
    }
}
