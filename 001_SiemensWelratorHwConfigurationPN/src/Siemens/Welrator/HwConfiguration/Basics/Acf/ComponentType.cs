namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>The component an ACF declared with the Acf attribute belongs to.</summary>
    public enum ComponentType
    {
        Unknown
    }
}
