namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>Who may call a method an ACF declares with HwcnMethod.</summary>
    public enum HwcnMethodAccessTypes
    {
        Public,
        ReadAccess,
        All
    }
}
