namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable
{
    /// <summary>A feature of the public API that plugins configure (e.g. with the actions it offers).</summary>
    public interface IHwcnOpennessConfigurableFeature
    {
        /// <summary>Offers the action in the feature.</summary>
        void ProvideAction(IHwcnOpennessActionExtension action);

        /// <summary>Offers the attribute in the feature.</summary>
        void ProvideAttribute(IHwcnOpennessAttributeExtension attribute);

        /// <summary>Offers the navigator (to browsable plug-ins) in the feature.</summary>
        void ProvideNavigator(IHwcnOpennessPluginNavigatorExtension navigator);
    }
}
