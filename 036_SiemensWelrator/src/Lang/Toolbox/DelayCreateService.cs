using System;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.Toolbox
{
	// Helper methods of service container.
    public delegate object DelayCreateService(ServiceContainer container, Type serviceType);
}
