namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    public interface IAcfInfo
    {
        /// <summary>The name the ACF is known by (its AcfAttribute's).</summary>
        string Name { get; }
    }
}
