namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable
{
    public interface IHwcnOpennessConfigurableFeature
    {
    }
}
