namespace Siemens.Welrator.Lang.VatService.Consistency.Repairer
{
    /// <summary>
    /// The vat repairer, as its users call it.
    /// </summary>
    public interface IVatRepairer
    {
        bool Check(out string message);
        bool Repair();
        bool Repair(out string message);
    }
}
