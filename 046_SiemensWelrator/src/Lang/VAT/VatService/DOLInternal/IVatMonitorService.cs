namespace Siemens.Welrator.Lang.VAT.VatService.DOLInternal
{
    /// <summary>
    /// The monitor service of one controller target as its factory creates it: the operand factory for the tags it watches.
    /// </summary>
    public interface IVatMonitorService
    {
        IVatOperandFactory VatOperandFactory { get; }
    }
}
