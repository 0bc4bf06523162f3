namespace Siemens.Welrator.HwConfiguration.FHwcn.FAAoverGsdml
{
    /// <summary>The assignment of F-addresses over GSDML devices (a developer setting of the failsafe plug-in).</summary>
    public interface IFAAoverGsdml
    {
        /// <summary>Whether the assignment over GSDML devices is active.</summary>
        bool TryCheckIsActive();
    }
}
