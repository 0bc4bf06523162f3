namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>
    /// Values of an IRT interface's PnIrtFragmentationMode attribute: which frames a controller fragments.
    /// ClassicMode (no fragmentation beyond the classic IRT scheme) is 0, the attribute's default; the other
    /// values follow in the order the sync-domain checks list them.
    /// </summary>
    public enum PnIrtFragmentationMode : byte
    {
        ClassicMode = 0,
        RTCYcFragmentation = 1,
        BothCyclicFragmentations = 2,
        NonRTCYcFragmentation = 3,
        OnePortFragmentation = 4,
        RTCYCFragLowerIsFrag = 5
    }
}
