/*
 * Decides whether a plugin service may start and, if so, builds it on demand for a service
 * container. ServiceStartupEntry hands out a ServiceCreatorCallback bound to a ServiceCreator that
 * holds the entry and the context. When the container invokes the callback, CreateService runs
 * AllowStartup, which checks the EXCLUDEDSERVICES pattern and then an optional permission checker
 * service looked up by name. Only after both pass does it resolve and instantiate the creator
 * type. The exclusion pattern is built once per process and shared by all instances through static
 * fields.
 */
namespace Siemens.Welrator.Hmi.Utah.Framework
{
	using System;
	using System.ComponentModel.Design;
	using System.Text.RegularExpressions;

	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
	using Siemens.Welrator.Hmi.Utah.Common.Services;
	using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

	public class ServiceCreator
	{
		/// <summary>
		/// Built from the configuration's EXCLUDEDSERVICES argument; stays null when there is no
		/// configuration or no argument, and then nothing is excluded.
		/// </summary>
		static private Regex excludedServices;
		/// <summary>
		/// Set after the first IsServiceExcluded call whatever it found, so the configuration is
		/// read once per process even when the pattern stays null, and later configuration changes
		/// are not seen.
		/// </summary>
		static bool excludedServicesChecked;
		ServiceStartupEntry entry;
        IContext context;

		public ServiceCreator(ServiceStartupEntry entry, IContext context)
		{
			this.entry = entry;
            this.context = context;
		}

		public ServiceCreatorCallback GetServiceCreatorCallback()
		{
			return new ServiceCreatorCallback(CreateService);
		}

		public ServiceStartupEntry Entry
		{
			get { return entry; }
		}

		/// <summary>
		/// Matches the ServiceCreatorCallback signature, but container and serviceType are not
		/// used; the object is created from the entry's creator type through its parameterless
		/// constructor. Returns null when startup is refused or the type does not resolve.
		/// </summary>
		private object CreateService(IServiceContainer container, Type serviceType)
		{
			object serviceObject = null;
            
			if ( AllowStartup(entry, context) )
			{
				Type type = TypeResolver.Resolve(entry.CreatorTypeName, entry.CreatorAssemblyName);

				if ( null != type )
				{
					serviceObject = Activator.CreateInstance(type);
                }
			}

			return serviceObject;
		}

		/// <summary>
		/// Only entries whose option for the current project target is immediate-conditional are
		/// checked; every other entry is allowed. Without a checker name or checker service the
		/// answer stays true, unlike AllowStartup.
		/// </summary>
		static public bool AllowImmediateStartup(ServiceStartupEntry entry, IContext context)
		{
			bool allow = true;

			if ( entry.StartupImmediatelyConditional(context.ProjectTarget) )
			{
				string permissionCheckerType = entry.PermissionCheckerTypeName(context.ProjectTarget);
				if ( null != permissionCheckerType && null != context )
				{
					IServiceStartCheckService serviceStartCheckService = 
						((IUtahServiceContainer)context).GetService(permissionCheckerType) as IServiceStartCheckService;
					
					if ( null != serviceStartCheckService )
					{
						allow = serviceStartCheckService.IsImmediateStartup(
							entry.PermissionTypeName(context.ProjectTarget), entry.ServiceTypeName);
					}
				}
			}

			return allow;
		}

		/// <summary>
		/// Excluded services are refused. If the entry names a permission checker for the project
		/// target, startup is refused unless that checker service exists and reports the service
		/// available; entries without a checker start freely.
		/// </summary>
		static public bool AllowStartup(ServiceStartupEntry entry, IContext context)
		{
			bool allow = !IsServiceExcluded(context, entry.ServiceTypeName);

			if ( allow )
			{
				string permissionCheckerType = entry.PermissionCheckerTypeName(context.ProjectTarget);
				if ( null != permissionCheckerType ) 
				{
					// Deny by default once a checker is named, so a missing context or checker
					// service blocks startup.
					allow = false;
					if ( null != context )
					{
						IServiceStartCheckService serviceStartCheckService = 
							((IUtahServiceContainer)context).GetService(permissionCheckerType) as IServiceStartCheckService;
					
						if ( null != serviceStartCheckService )
						{
							allow = serviceStartCheckService.IsServiceAvailable(
								entry.PermissionTypeName(context.ProjectTarget), entry.ServiceTypeName);
						}
					}
				}
			}

			return allow;
		}

		/// <summary>
		/// Matches the full type name from TypeResolver.FullName against the pattern; returns false
		/// when no pattern exists or the name does not resolve.
		/// </summary>
		static public bool IsServiceExcluded(IContext context, string serviceTypeName)
		{
            if (!excludedServicesChecked)
                {
                    IConfiguration configuration =
                        context.GetService(typeof(IConfiguration)) as IConfiguration;
                    if (null != configuration)
                	{
                		string excludedArgument =
                			configuration.OtherArgs["EXCLUDEDSERVICES"] as string;
                		if (null != excludedArgument)
                		{
                			// Turns the semicolon list into an anchored alternation: ';' becomes
                			// '|', dots are escaped, '*' becomes '.*'. Example: 'A.B;C.*' becomes
                			// '^(?:A\.B|C\..*)$', which matches A.B exactly and any name starting
                			// with 'C.'.
                			excludedArgument = excludedArgument.Replace(";", "|");
                			excludedArgument = excludedArgument.Replace(".", "\\.");
                			excludedArgument = excludedArgument.Replace("*", ".*");
                			excludedServices = new Regex("^(?:" + excludedArgument + ")$", RegexOptions.Compiled);
                		}
                	}
                	excludedServicesChecked = true;
                }
			if ( null != excludedServices )
			{
				string serviceName = TypeResolver.FullName(serviceTypeName);
				if ( null != serviceName )
				{
					return excludedServices.IsMatch(serviceName);
				}
			}

			return false;
		}
	}
}
