namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>
    /// The state of an ACF in its lifetime: whether it still does its work.
    /// </summary>
    public enum AcfLifetimeState
    {
        Doable
    }
}
