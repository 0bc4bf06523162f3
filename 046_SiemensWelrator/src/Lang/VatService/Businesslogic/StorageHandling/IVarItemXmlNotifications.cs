namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The var item xml notifications, as its users call it.
    /// </summary>
    public interface IVarItemXmlNotifications
    {
        IVarItemXml VarItemXml { get; }
        event VarLineXmlDataChanged VarLineXmlDataChangedWrite;
        event VarLineXmlDataChanged VarLineXmlDataChangedUpdateBL;
        event CollectionChanged CollectionChangedUpdateBL;
        event CollectionChanged CollectionChangedWrite;
    }
}
