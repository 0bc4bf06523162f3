/*
 * Factory component that creates a NewSystemPagesRole for a given CPU object.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    internal class NewSystemPagesRoleFactory : DlcBase, INewSystemPagesRoleFactory
    {
        /// <summary>
        /// The clone holds no state, so the working context is not used.
        /// </summary>
        public override IDlc Clone( IWorkingContext workingContext)
        {
            return new NewSystemPagesRoleFactory();
        }

        /// <summary>
        /// A new role is created on every call, and the input is not checked for null here.
        /// </summary>
        INewSystemPagesRole INewSystemPagesRoleFactory.CreateRole(IConfigObject cpu)
        {
            return new NewSystemPagesRole(cpu);
        }
    }
}
