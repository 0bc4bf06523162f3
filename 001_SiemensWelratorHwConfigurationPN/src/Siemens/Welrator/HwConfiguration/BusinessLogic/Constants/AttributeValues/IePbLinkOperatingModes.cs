namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>How the update times of an IE/PB link's slaves are set ("IePbLinkOperatingMode"): fixed by its IO system, free, or partly free.</summary>
    public enum IePbLinkOperatingModes : uint
    {
        NonAdjustable = 0,
        Adjustable = 1,
        SemiAdjustable = 2
    }
}
