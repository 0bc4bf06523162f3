namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The var line collection storage notifications, as its users call it.
    /// </summary>
    public interface IVarLineCollectionStorageNotifications
    {
        event CollectionChanged CollectionChangedUpdateBL;
        event CollectionChanged CollectionChangedWrite;
    }
}
