namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.CommonServices;

    /// <summary>The deletion of one MRP domain, with its result once the command ran.</summary>
    public interface IDeleteMrpDomainCommandItem : IBaseCommandItem
    {
        CommandReturnCodes Result { get; }
    }
}
