using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>
    /// The service provider that printing hands to the property views it builds only to read their property
    /// adapters: it serves the configuration object's working context (as the context itself, or as its
    /// provider); other services are not served while printing.
    /// </summary>
    public class PrintingUtilitiesWorkingContextProvider : IServiceProvider, Automation.Basics.IWorkingContextProvider
    {
        public PrintingUtilitiesWorkingContextProvider(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
        }

        public IWorkingContext WorkingContext { get; }

        public object GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                return null;
            }
            if (serviceType.IsInstanceOfType(this))
            {
                return this;
            }
            return WorkingContext != null && serviceType.IsInstanceOfType(WorkingContext) ? WorkingContext : null;
        }
    }
}
