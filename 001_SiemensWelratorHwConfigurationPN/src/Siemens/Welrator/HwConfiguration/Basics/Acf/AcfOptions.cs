namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>Options of an ACF declared with the Acf attribute.</summary>
    public enum AcfOptions
    {
        None
    }
}
