namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>Direction of a parameter of a method an ACF declares with HwcnMethod.</summary>
    public enum HwcnDirections
    {
        In,
        InParam,
        Out
    }
}
