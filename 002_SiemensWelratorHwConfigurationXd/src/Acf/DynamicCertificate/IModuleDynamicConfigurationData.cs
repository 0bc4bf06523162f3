namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage
{
    /// <summary>
    /// The dynamic certificate configuration of a module.
    /// </summary>
    internal interface IModuleDynamicConfigurationData
    {
    }
}
