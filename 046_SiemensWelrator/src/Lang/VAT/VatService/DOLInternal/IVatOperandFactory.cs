using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.VatService.VatMonitoring;

namespace Siemens.Welrator.Lang.VAT.VatService.DOLInternal
{
    /// <summary>
    /// Creates the operand of a tag that the monitor service of a controller target watches.
    /// </summary>
    public interface IVatOperandFactory
    {
        IVatOperand Create(IBLTag tag);
    }
}
