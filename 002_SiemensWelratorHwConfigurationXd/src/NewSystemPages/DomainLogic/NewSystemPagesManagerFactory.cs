/*
 * Factory component that builds a NewSystemWebPageManager for a CPU by passing a new pages role
 * and a new default web pages role to an adapter factory.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    internal class NewSystemPagesManagerFactory : DlcBase, INewSystemWebPageManagerFactory
    {
        /// <summary>
        /// The clone ignores the working context and returns an instance that has no state.
        /// </summary>
        public override IDlc Clone( IWorkingContext workingContext)
        {
            return new NewSystemPagesManagerFactory();
        }

        public INewSystemWebPageManager Create(IConfigBase cpu)
        {
            // Each call creates new role objects for the same cpu; nothing is cached between
            // calls.
            return new NewSystemWebPageManager(new NewSystemPagesAdapterFactory(new NewSystemPagesRole(cpu), new DefaultWebPagesRole(cpu), cpu));
        }
    }
}
