using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Knows which services exist (from the scanned assemblies) and when each starts; the service
	/// container asks it while it attaches its services.
	/// </summary>
	public interface IServiceStartupManager
	{
		IDictionary AddServices(IContext context, IDictionary services);
		IList AddManualStartupServices(ProjectTargets projectTarget, IList manualStartupServices);
		IList GetServiceTypes(ProjectTargets projectTarget, StartupAttribute.StartupOptions startupOption);
		IList GetAllServiceTypes(ProjectTargets projectTarget);
		void AttachingServices(IUtahServiceContainer container);
		void ServicesAttached(IUtahServiceContainer container, IList startedServiceTypes);
		IDictionary GetStartupEntriesOfAttachedServices();
	}
}
