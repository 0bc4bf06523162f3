namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>What activates an ACF declared with the Acf attribute.</summary>
    public enum AcfActivators
    {
        None
    }
}
