using Siemens.Welrator.Lang.VatService.Consistency.Repairer;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The vat repairer chain of the PLC languages (named by VatRepairerChain, VatRepairerFactory).
    /// </summary>
    public interface IVatRepairerChain
    {
        void Add(IVatRepairer repairer);
    }
}
