/*
 * Attachable factory that returns a new DefaultWebPagesRole for each CPU passed to Create;
 * attaching only checks the working context and keeps no state.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    internal class DefaultWebPagesRoleFactory : IAttachable, IDefaultWebPagesRoleFactory
    {
        /// <summary>
        /// Stores nothing from the context; any non-null context returns true.
        /// </summary>
        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            if (workingContext is null)
            {
                throw new ArgumentNullException(nameof( workingContext));
            }

            return true;
        }

        void IAttachable.PostAttach()
        {
        }

        /// <summary>
        /// Each call builds a fresh role, which subscribes to notifications in its constructor, so
        /// no role is shared between calls.
        /// </summary>
        IDefaultWebPagesRole IDefaultWebPagesRoleFactory.Create(IConfigObject cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }
            return new DefaultWebPagesRole(cpu);
        }
    }
}
