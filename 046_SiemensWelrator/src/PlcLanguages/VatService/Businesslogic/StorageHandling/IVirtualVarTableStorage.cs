namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The virtual var table storage of the PLC languages (named by VarTableVirtualStorage, VirtualIdentAccess).
    /// </summary>
    public interface IVirtualVarTableStorage
    {
    }
}
