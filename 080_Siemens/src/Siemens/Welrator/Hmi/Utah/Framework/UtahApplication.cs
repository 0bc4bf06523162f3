using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Resources;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The application's contexts as the application sets them up: the snap-in context (the frame's
	/// services), the manager context (the managers' services) and the context of the project open;
	/// its configuration and folder; the resource managers of the classes (made once per class);
	/// and the load state and the start of the services of the snap-in context.
	/// </summary>
	public static class UtahApplication
	{
		private static readonly ConcurrentDictionary<Type, ResourceManager> ResourceManagers = new ConcurrentDictionary<Type, ResourceManager>();

		public static IContext SnapinContext { get; set; }

		public static IContext ManagerContext { get; set; }

		/// <summary>The context of the project open; null while none is.</summary>
		public static IContext MainProjectContext { get; set; }

		public static IConfiguration Configuration
		{
			get { return (ManagerContext ?? SnapinContext)?.GetService(typeof(IConfiguration)) as IConfiguration; }
		}

		/// <summary>The folder the application runs from.</summary>
		public static string BaseDirectory
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}

		/// <summary>The resource manager of the class's resources (one per class).</summary>
		public static ResourceManager CachedResourceManager(Type type)
		{
			return ResourceManagers.GetOrAdd(type, t => new ComponentResourceManager(t));
		}

		/// <summary>How far the service of the type name is loaded in the snap-in context; NotAvailable without one.</summary>
		public static ServiceLoadStates GetServiceLoadState(string serviceTypeName, out bool promote)
		{
			promote = false;
			IUtahServiceContainer container = SnapinContext?.GetService(typeof(IUtahServiceContainer)) as IUtahServiceContainer ?? SnapinContext as IUtahServiceContainer;
			return container == null ? ServiceLoadStates.NotAvailable : container.GetServiceLoadState(serviceTypeName, promote);
		}

		/// <summary>Starts the service of the type name (if it is not started yet); false where it can't be.</summary>
		public static bool EnsureServiceStarted(string serviceTypeName)
		{
			IUtahServiceContainer container = SnapinContext?.GetService(typeof(IUtahServiceContainer)) as IUtahServiceContainer ?? SnapinContext as IUtahServiceContainer;
			return container != null && (container.GetServiceLoadState(serviceTypeName, false) == ServiceLoadStates.Started || container.StartupService(serviceTypeName));
		}
	}
}
