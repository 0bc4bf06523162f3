namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>
    /// How a virtual submodule of an I-device exchanges its data (its "AMCommunicationType"): the two transfer
    /// module directions forward the data of a real submodule; a direct data exchange area defaults to 2.
    /// </summary>
    public enum AMCommunicationType
    {
        CNDeviceUnit = 0,
        AcyclicAloneCommunicationWithAcknowledge = 1,
        IRTCommunicationWithSharedDeviceSynchrony = 2,
        FromCapableSubmoduleToVirtualSubmodule = 3,
        FromVirtualSubmoduleToCapableSubmodule = 4
    }
}
