namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Ncm.UI.Dialogs.PcOpcTagDialog
{
    /// <summary>
    /// What an OPC client may do with a tag (stored as int in the OPC tag settings).
    /// </summary>
    public enum AccessRights
    {
        ReadOnly,
        ReadWrite,
        ReadAndWrite = ReadWrite,
        WriteOnly
    }
}
