namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    /// <summary>
    /// Creates the manager of a CPU's system web pages.
    /// </summary>
    internal interface INewSystemWebPageManagerFactory
    {
    }
}
