namespace Siemens.Welrator.Lang.VatService.Consistency.Repairer
{
    /// <summary>
    /// The vat repairer, as its users call it.
    /// </summary>
    public interface IVatRepairer
    {
    }
}
