namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness.Configurable
{
    /// <summary>
    /// What a browsable plug-in of the openness interface is handed to declare its attributes and
    /// navigators.
    /// </summary>
    public interface IHwcnOpennessConfigurableBrowsable
    {
        void ProvideAttribute(IHwcnOpennessAttributeExtension attribute);

        void ProvideNavigator(IHwcnOpennessNavigatorExtension navigator);
    }
}
