namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Deletes objects of the hardware configuration (e.g. an MRP domain of a subnet).</summary>
    public interface IDeleteCommand : IBaseCommand
    {
        IDeleteMrpDomainCommandItem AddDeleteMrpDomainCommandItem(ICoreObject mrpDomain);

        /// <summary>The working context the command runs in (that of the objects it deletes).</summary>
        Siemens.Automation.Basics.IWorkingContext WorkingContext { get; set; }
    }
}
