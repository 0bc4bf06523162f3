namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Xml
{
    /// <summary>
    /// The var line storage notifications of the PLC languages (named by VarLineStorage).
    /// </summary>
    public interface IVarLineStorageNotifications
    {
        event VarLineStorageChanged ChangedWrite;
        event VarLineStorageChanged ChangedUpdateBL;
    }
}
