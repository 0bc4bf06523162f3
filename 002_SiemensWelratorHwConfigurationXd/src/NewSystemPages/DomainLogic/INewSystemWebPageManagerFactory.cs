namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    /// <summary>
    /// Creates the manager of a CPU's system web pages.
    /// </summary>
    internal interface INewSystemWebPageManagerFactory
    {
        /// <summary>The manager of the CPU's system web pages.</summary>
        INewSystemWebPageManager Create(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase cpu);
    }
}
