/*
 * Creates a CPU's system pages role from the CPU's configuration object.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    internal interface INewSystemPagesRoleFactory
    {
        INewSystemPagesRole CreateRole(IConfigObject cpu);
    }
}
