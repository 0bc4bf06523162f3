/*
 * Collects IVarValueInternal items through Add, while ApplyCheckedState is a separate, later step
 * for them.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic
{
    internal interface IApplyCheckedStateDelayed
    {
        void Add(IVarValueInternal value);

        void ApplyCheckedState();
    }
}
