namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The var value storage, as its users call it.
    /// </summary>
    public interface IVarValueStorage
    {
    }
}
