namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable
{
    /// <summary>A feature of the public API that plugins configure (e.g. with the actions it offers).</summary>
    public interface IHwcnOpennessConfigurableFeature
    {
        /// <summary>Offers the action in the feature.</summary>
        void ProvideAction(IHwcnOpennessActionExtension action);
    }
}
