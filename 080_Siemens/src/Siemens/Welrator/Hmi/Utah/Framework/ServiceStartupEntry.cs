/*
 * Holds the startup description of one service creator type: its type and assembly names, the
 * service type it provides, and a table of StartupAttribute objects keyed by project target.
 * Entries are built either by reflecting over a creator type's StartupAttributes or from values
 * passed in directly. Every query method looks up the attribute for one project target and
 * compares its Options or reads its permission names. ServiceStartupManager filters entries with
 * these queries, and ServiceCreator reads the permission names when the callback handed out here
 * is invoked.
 */
namespace Siemens.Welrator.Hmi.Utah.Framework
{
	using System;
	using System.ComponentModel.Design;
	using System.Collections;
	using System.Windows.Forms;
	using System.Reflection;

	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.Utils;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;

	public class ServiceStartupEntry
	{
		private string creatorTypeName;
		private string creatorAssemblyName;
		private string serviceTypeName;
		/// <summary>
		/// Maps a project target to its StartupAttribute; may be null when built through the second
		/// constructor, which every query method tolerates by treating it as no attribute.
		/// </summary>
		private IDictionary startupAttributes;

		/// <summary>
		/// Reflects over the creator type's StartupAttributes, inherited ones included. If two
		/// attributes share a project target, the later one in the array wins. The service type
		/// name is the last non-null one seen, whichever target it came from.
		/// </summary>
		public ServiceStartupEntry(Type serviceType)
		{
			creatorTypeName = serviceType.FullName;
			creatorAssemblyName = serviceType.Assembly.FullName;
			serviceTypeName = null;
			startupAttributes = new Hashtable();

			object[] startupAttributeArray = serviceType.GetCustomAttributes(
				typeof(StartupAttribute), true);

			if ( null != startupAttributeArray )
			{
				for ( int i = 0; i < startupAttributeArray.Length; ++i )
				{
					StartupAttribute startupAttribute = startupAttributeArray[i] as StartupAttribute;

					// Indexer assignment instead of Add, so a duplicate project target replaces
					// the earlier attribute rather than throwing.
					startupAttributes[startupAttribute.ProjectTarget] = startupAttribute;

					if ( null != startupAttribute.ServiceTypeName )
					{
						serviceTypeName = startupAttribute.ServiceTypeName;
					}
				}
			}
		}

		public ServiceStartupEntry(string creatorTypeName, string creatorAssemblyName, 
			IDictionary startupAttributes, string serviceTypeName)
		{
			this.creatorTypeName = creatorTypeName;
			this.creatorAssemblyName = creatorAssemblyName;
			this.startupAttributes = startupAttributes;
			this.serviceTypeName = serviceTypeName;
		}

		public string CreatorTypeName
		{
			get { return creatorTypeName; }
		}

		public string CreatorAssemblyName
		{
			get { return creatorAssemblyName; }
		}

		/// <summary>
		/// Resolved anew through TypeResolver on each read, not cached.
		/// </summary>
		public Type CreatorType
		{
			get { return TypeResolver.Resolve(creatorTypeName, creatorAssemblyName); }
		}

		public string ServiceTypeName
		{
			get { return serviceTypeName; }
			// ServiceStartupManager sets this when a container reports the service type created by
			// this entry's creator.
			set
			{
				serviceTypeName = value;
			}
		}

		public IDictionary StartupAttributes
		{
			get { return startupAttributes; }
		}

		/// <summary>
		/// True when there is no attribute for the target or its Options is zero, so a type without
		/// a StartupAttribute for that target counts as default startup.
		/// </summary>
		public bool StartupDefault(ProjectTargets projectTarget)
		{
			StartupAttribute startupAttribute = (null != startupAttributes) ?
				startupAttributes[projectTarget] as StartupAttribute : null;

			return (null == startupAttribute || 0 == startupAttribute.Options);
		}
        
		/// <summary>
		/// Two options count as immediate here: plain immediate and immediately-after-splash.
		/// </summary>
		public bool StartupImmediately(ProjectTargets projectTarget)
		{
			StartupAttribute startupAttribute = (null != startupAttributes) ? 
			startupAttributes[projectTarget] as StartupAttribute : null;            
			return (null != startupAttribute && 
				(StartupAttribute.StartupOptions.StartupOptionsImmediate == startupAttribute.Options ||
				StartupAttribute.StartupOptions.StartupOptionsImmediatelyAfterSplash == startupAttribute.Options));
		}
		/// <summary>
		/// Entries with this option are started early only if the permission checker consulted by
		/// ServiceCreator.AllowImmediateStartup agrees.
		/// </summary>
		public bool StartupImmediatelyConditional(ProjectTargets projectTarget)
		{
			StartupAttribute startupAttribute = (null != startupAttributes) ? 
				startupAttributes[projectTarget] as StartupAttribute : null;
            
			return (null != startupAttribute && 
				StartupAttribute.StartupOptions.StartupOptionsImmediateConditional == startupAttribute.Options);
		}

		public bool StartupDelayed(ProjectTargets projectTarget)
		{
			StartupAttribute startupAttribute = (null != startupAttributes) ?
				startupAttributes[projectTarget] as StartupAttribute : null;

			return (null != startupAttribute && 
				StartupAttribute.StartupOptions.StartupOptionsDelayed == startupAttribute.Options);
		}

		public bool StartupManual(ProjectTargets projectTarget)
		{
			StartupAttribute startupAttribute = (null != startupAttributes) ?
				startupAttributes[projectTarget] as StartupAttribute : null;

			return (null != startupAttribute && 
				StartupAttribute.StartupOptions.StartupOptionsManual == startupAttribute.Options);
		}

		public bool StartupDisabled(ProjectTargets projectTarget)
		{
			StartupAttribute startupAttribute = (null != startupAttributes) ?
				startupAttributes[projectTarget] as StartupAttribute : null;

			return (null != startupAttribute && 
				StartupAttribute.StartupOptions.StartupOptionsDisabled == startupAttribute.Options);
		}

		/// <summary>
		/// Names the service that ServiceCreator looks up to decide whether startup is permitted;
		/// null when there is no attribute for the target.
		/// </summary>
		public string PermissionCheckerTypeName(ProjectTargets projectTarget)
		{
			StartupAttribute startupAttribute = (null != startupAttributes) ?
				startupAttributes[projectTarget] as StartupAttribute : null;

			if ( null == startupAttribute )
			{
				return null;
			}

			return startupAttribute.PermissionCheckerTypeName;
		}

		/// <summary>
		/// Passed, together with the service type name, to the checker service's availability and
		/// immediate-startup queries.
		/// </summary>
		public string PermissionTypeName(ProjectTargets projectTarget)
		{
			StartupAttribute startupAttribute = (null != startupAttributes) ?
				startupAttributes[projectTarget] as StartupAttribute : null;

			if ( null == startupAttribute )
			{
				return null;
			}

			return startupAttribute.PermissionTypeName;
		}

		/// <summary>
		/// Each call creates a new ServiceCreator bound to this entry and the given context, and
		/// the returned callback keeps both alive.
		/// </summary>
		public ServiceCreatorCallback GetServiceCreatorCallback(IContext context)
		{
			ServiceCreator creator = new ServiceCreator(this, context);

			return creator.GetServiceCreatorCallback();
		}
	}
}
