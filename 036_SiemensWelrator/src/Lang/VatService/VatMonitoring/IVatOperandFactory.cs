/*
 * Builds a monitoring operand from a block logic tag.
 */
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    public interface IVatOperandFactory
    {
        IVatOperand Create(IBLTag tag);
    }
}
