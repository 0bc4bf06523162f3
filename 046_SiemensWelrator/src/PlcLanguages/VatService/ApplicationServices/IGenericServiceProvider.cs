namespace Siemens.Welrator.PlcLanguages.VatService.ApplicationServices
{
    /// <summary>
    /// The generic service provider of the PLC languages (implemented by GenericServiceProvider).
    /// </summary>
    public interface IGenericServiceProvider
    {
        TService GetService<TService>(object serviceSource) where TService : class;
    }
}
