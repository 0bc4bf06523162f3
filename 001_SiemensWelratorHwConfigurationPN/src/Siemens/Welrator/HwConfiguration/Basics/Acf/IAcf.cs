using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>An ACF: a piece of logic that a configuration object's type attaches to the object.</summary>
    public interface IAcf
    {
        /// <summary>The ACF's name (its first <see cref="AcfAttribute"/>'s, else its class's).</summary>
        string Name { get; }

        void InitAcf(IAcfManager mgr);

        void PostInitAcf(IAcfManager mgr, OperationalModes operationalMode);

        void PrepareRemove(IAcfManager mgr);

        /// <summary>Whether the ACF is attached (initialized, and not yet removed).</summary>
        bool IsValid { get; }
    }
}
