namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Providers
{
    /// <summary>
    /// Gives the texts of a unit for the dynamic certificates.
    /// </summary>
    internal interface IUnitTextServiceProvider
    {
    }
}
