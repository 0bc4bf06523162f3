namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>
    /// Profile bits of an ACF: in which products it is hidden.
    /// </summary>
    [System.Flags]
    public enum AcfProfileBitValues
    {
        None = 0,
        HideForSitpAddOnProducts = 0x1
    }
}
