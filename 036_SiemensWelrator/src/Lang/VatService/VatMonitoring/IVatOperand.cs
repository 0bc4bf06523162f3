/*
 * Wraps an untyped operand object and renders it as text.
 */
namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    public interface IVatOperand
    {
        object Operand { get; }
        string GetOperandString();
    }
}
