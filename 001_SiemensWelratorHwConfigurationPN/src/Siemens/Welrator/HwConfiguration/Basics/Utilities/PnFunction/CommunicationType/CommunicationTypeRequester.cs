namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.PnFunction.CommunicationType
{
    /// <summary>Who asks for the communication types of a transfer area: the device, its dialog, the context menu that creates one, or the address mapping.</summary>
    public enum CommunicationTypeRequester
    {
        Device,
        DeviceDlg,
        ContextMenuCreation,
        AddressMapping
    }
}
