/*
 * Exposes only a job's kind, as a VatJob value.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;

namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
    internal interface IVarJobBase
    {
        VatJob VarJobType { get; }
    }
}
