namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>Kind of a method an ACF declares with HwcnMethod.</summary>
    public enum HwcnMethodType
    {
        Generic,
        GenericMethod,
        Value
    }
}
