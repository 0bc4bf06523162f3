namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The var line storage, as its users call it.
    /// </summary>
    public interface IVarLineStorage
    {
    }
}
