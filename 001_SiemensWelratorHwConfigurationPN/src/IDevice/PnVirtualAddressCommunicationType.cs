namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// The communication types ("AMCommunicationType") of an I-device's virtual submodules that the details view
    /// treats on its own: the I-device's own IO transfer areas (CD), which are also the default type of the view.
    /// </summary>
    internal enum PnVirtualAddressCommunicationType
    {
        IO = 1,
        IOSystemDataObject = IO
    }
}
