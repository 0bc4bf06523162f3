using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.Lang.VatService.Consistency.Repairer
{
    /// <summary>
    /// The vat repairer factory, as its users call it.
    /// </summary>
    internal interface IVatRepairerFactory
    {
        IVatRepairer CreateRepairer(IVarTableStorage storage);
    }
}
