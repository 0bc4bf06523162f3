namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Facade
{
    /// <summary>
    /// Updates a persistence proxy to a new target.
    /// </summary>
    internal interface IIpiPersistenceProxyUpdater
    {
    }
}
