namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Facade
{
    /// <summary>
    /// Initializes a persistence proxy from a remote target.
    /// </summary>
    internal interface IPersistenceProxyInitializer
    {
    }
}
