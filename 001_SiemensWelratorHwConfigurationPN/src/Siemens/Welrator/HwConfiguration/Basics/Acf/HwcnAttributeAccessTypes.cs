namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>Access to an attribute an ACF declares with HwcnAttribute.</summary>
    public enum HwcnAttributeAccessTypes
    {
        Writeable
    }
}
