using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    /// <summary>
    /// The vat operand internal, as its users call it.
    /// </summary>
    public interface IVatOperandInternal : IVatOperand
    {
        IIdent Ident { get; }
    }
}
