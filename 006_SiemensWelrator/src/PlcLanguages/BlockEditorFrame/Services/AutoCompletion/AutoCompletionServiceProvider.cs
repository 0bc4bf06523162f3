using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    /// <summary>
    /// The services auto-completion uses, from the working context: a service is the DLC loaded under the full
    /// name of its type.
    /// </summary>
    public sealed class AutoCompletionServiceProvider : IServiceProvider
    {
        private readonly IWorkingContext m_WorkingContext;

        public AutoCompletionServiceProvider(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
        }

        /// <summary>The DLC that serves <paramref name="serviceType"/>; null when none does.</summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException(nameof(serviceType));
            }
            object service = m_WorkingContext.DlcManager.Load(serviceType.FullName);
            return serviceType.IsInstanceOfType(service) ? service : null;
        }
    }
}
