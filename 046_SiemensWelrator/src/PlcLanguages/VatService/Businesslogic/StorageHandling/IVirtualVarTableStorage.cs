namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The virtual var table storage of the PLC languages (named by VarTableVirtualStorage, VirtualIdentAccess): a var
    /// table storage kept in memory only (VatDevice uses VarTableVirtualStorage as an IVarTableStorage).
    /// </summary>
    internal interface IVirtualVarTableStorage : IVarTableStorage
    {
    }
}
