namespace Siemens.Welrator.HwConfiguration.Basics.IntItf
{
    /// <summary>Kind of a navigation an ACF declares with HwcnNavigation.</summary>
    public enum HwcnNavigationType
    {
        Implicit
    }
}
