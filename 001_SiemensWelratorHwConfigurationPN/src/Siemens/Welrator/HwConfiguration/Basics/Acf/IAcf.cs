using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>An ACF: a piece of logic that a configuration object's type attaches to the object.</summary>
    public interface IAcf
    {
        void InitAcf(IAcfManager mgr);

        void PostInitAcf(IAcfManager mgr, OperationalModes operationalMode);

        void PrepareRemove(IAcfManager mgr);
    }
}
