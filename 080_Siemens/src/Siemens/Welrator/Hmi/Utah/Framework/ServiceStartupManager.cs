/*
 * Collects startup entries for plugin services and answers which of them to register or start for
 * a project target. AttachingServices must run first: on its first call it subscribes to the
 * container's add and remove events. It then scans every *.dll in the given directories and
 * Startup.dll in the base directory, keeping each class the selector accepts. While subscribed,
 * the handlers keep the entry list in step with the container and set the changed flag, until
 * ServicesAttached unsubscribes them. The query methods filter this shared list by startup option
 * and drop duplicate creator type names.
 */
namespace Siemens.Welrator.Hmi.Utah.Framework
{
	using System;
	using System.ComponentModel.Design;
	using System.Collections;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;

	using Siemens.Welrator.Hmi.Utah.Common.Base;
	using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
	using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

	[UtahSerializableAttribute()]
	public class ServiceStartupManager : IServiceStartupManager
	{
		private String baseDirectory;
		private String[] directories;
		/// <summary>
		/// Decides for each exported class whether it becomes a startup entry; called only for
		/// classes whose full name is not listed yet.
		/// </summary>
		private ServiceSelectorCallback selector;

		/// <summary>
		/// Null until AttachingServices or HandleServiceAdded creates it; query methods then return
		/// empty results, except GetStartupEntriesOfAttachedServices, which returns null.
		/// </summary>
		private IList serviceStartupEntries;
		/// <summary>
		/// Set after the first scan and whenever the event handlers change the list; nothing in
		/// this class resets it.
		/// </summary>
		private bool changed;

		public ServiceStartupManager(string baseDirectory, string[] directories,
			ServiceSelectorCallback selector)
		{
			this.baseDirectory = baseDirectory;
			this.directories = directories;
			this.selector = selector;
			serviceStartupEntries = null;
			changed = false;
		}

		/// <summary>
		/// Registers a ServiceEntry under each service type name whose entry has default or delayed
		/// startup on the context's target. Entries without a service type name are skipped. A
		/// later entry with the same name overwrites an earlier one and anything the caller already
		/// stored there.
		/// </summary>
		public IDictionary AddServices(IContext context, IDictionary services)
		{
			if ( null == services ) services = new Hashtable();

			if ( null != serviceStartupEntries)
			{
				foreach ( ServiceStartupEntry entry in serviceStartupEntries )
				{
					if ( null != entry.ServiceTypeName )
					{
						if ( entry.StartupDefault(context.ProjectTarget) || entry.StartupDelayed(context.ProjectTarget) )
						{
							services[entry.ServiceTypeName] = new ServiceEntry(entry.GetServiceCreatorCallback(context));
						}
					}
				}
			}

			return services;
		}

		/// <summary>
		/// Appends manual-startup entries whose creator type name the list does not hold yet, so
		/// passing the same list twice adds nothing new.
		/// </summary>
		public IList AddManualStartupServices(ProjectTargets projectTarget, IList manualStartupServices)
		{
			if ( null == manualStartupServices ) manualStartupServices = new ArrayList();

			if ( null != serviceStartupEntries)
			{
				foreach ( ServiceStartupEntry entry in serviceStartupEntries )
				{
					if ( entry.StartupManual(projectTarget) )
					{
						int index = FindByCreatorTypeName(manualStartupServices, entry.CreatorTypeName);
						if ( -1 == index )
						{
							manualStartupServices.Add(entry);
						}
					}
				}
			}
			return manualStartupServices;
		}

		public IList GetServiceTypes(ProjectTargets projectTarget, 
			StartupAttribute.StartupOptions startupOption)
		{
			IList serviceTypes = new ArrayList();

			if ( null != serviceStartupEntries)
			{
				foreach ( ServiceStartupEntry entry in serviceStartupEntries )
				{
					if ( !entry.StartupDisabled(projectTarget) )
					{
						// An entry with no known service type name is treated as immediate, so it
						// is returned for the immediate option whatever its attribute says, unless
						// it is disabled.
						if	((null == entry.ServiceTypeName && 
							StartupAttribute.StartupOptions.StartupOptionsImmediate == startupOption) ||
							CheckEntryForStartupOption(entry, projectTarget, startupOption))
						{
							int index = FindByCreatorTypeName(serviceTypes, entry.CreatorTypeName);
							if ( -1 == index )
							{
								serviceTypes.Add(entry);
							}
						}
					}
				}
			}
			return serviceTypes;
		}

		/// <summary>
		/// Supports only the immediate and immediate-conditional options; any other option yields
		/// false, so GetServiceTypes returns an empty list for it.
		/// </summary>
		protected bool CheckEntryForStartupOption(
			ServiceStartupEntry entry, ProjectTargets projectTarget, 
			StartupAttribute.StartupOptions startupOption)
		{
			bool returnValue = false;
			switch ( startupOption )
			{
				case StartupAttribute.StartupOptions.StartupOptionsImmediate:
					returnValue = entry.StartupImmediately(projectTarget);
					break;
			
				case StartupAttribute.StartupOptions.StartupOptionsImmediateConditional:
					returnValue = entry.StartupImmediatelyConditional(projectTarget);
					break;
			
				default:
					break;
			}
			return returnValue;
		}

		/// <summary>
		/// Every entry except disabled and manual ones, deduplicated by creator type name.
		/// </summary>
		public IList GetAllServiceTypes(ProjectTargets projectTarget)
		{
			IList serviceTypes = new ArrayList();

			if ( null != serviceStartupEntries)
			{
				foreach ( ServiceStartupEntry entry in serviceStartupEntries )
				{
					if ( !entry.StartupDisabled(projectTarget) && !entry.StartupManual(projectTarget) )
					{
						int index = FindByCreatorTypeName(serviceTypes, entry.CreatorTypeName);
						if ( -1 == index )
						{
							serviceTypes.Add(entry);
						}
					}
				}
			}
			return serviceTypes;
		}

		/// <summary>
		/// Only the first call does work; later calls neither rescan nor subscribe again, because
		/// the entry list already exists.
		/// </summary>
		public void AttachingServices(IUtahServiceContainer container)
		{
			if ( null == serviceStartupEntries )
			{
				container.ServiceAddedEvent += new ServiceChangedEventHandler(HandleServiceAdded);
				container.ServiceRemovedEvent += new ServiceChangedEventHandler(HandleServiceRemoved);
                

				// zuerst initiale services aus den plugins sammeln
				serviceStartupEntries = new ArrayList();
				for ( int i = 0; i < directories.Length; ++i )
				{
					// Each directory appends to the same list, so the first directory supplying a
					// creator type name wins.
					serviceStartupEntries = ScanDirectory(directories[i], selector, serviceStartupEntries);
				}
                // Startup.dll is scanned last and outside the try/catch used for directories, so a
                // failure loading it reaches the caller. Its types are added only where no plugin
                // directory already supplied the same creator type name.
                string assemblyFilename = Path.Combine(baseDirectory, "Startup.dll");
                ScanAssembly(assemblyFilename,selector, serviceStartupEntries);

				changed = true;
			}
		}

		/// <summary>
		/// Removing freshly created delegates detaches the handlers added in AttachingServices
		/// because delegate equality compares target and method.
		/// </summary>
		public void ServicesAttached(IUtahServiceContainer container, IList startedServiceTypes)
		{
			container.ServiceAddedEvent -= new ServiceChangedEventHandler(HandleServiceAdded);
			container.ServiceRemovedEvent -= new ServiceChangedEventHandler(HandleServiceRemoved);
		}

		/// <summary>
		/// Maps each non-empty service type name to its first entry in list order; returns null
		/// before any scan.
		/// </summary>
		public IDictionary GetStartupEntriesOfAttachedServices()
		{
			if ( null == serviceStartupEntries )
			{
				return null;
			}

			IDictionary startupEntries = new Hashtable();

			foreach ( ServiceStartupEntry startupEntry in serviceStartupEntries )
			{
				string serviceTypeName = startupEntry.ServiceTypeName;
				if ( null != serviceTypeName && serviceTypeName != string.Empty &&
					!startupEntries.Contains(serviceTypeName) )
				{
					startupEntries.Add(serviceTypeName, startupEntry);
				}
			}

			return startupEntries;
		}

		public bool HasChanged
		{
			get { return changed; }
		}

		/// <summary>
		/// Ignores services added without a creator type. It walks the list in order: the first
		/// entry already carrying the service type name ends the search, and the first entry of the
		/// same creator type still lacking a name adopts it. If neither is found, a new entry is
		/// built by reflecting over the creator type.
		/// </summary>
		public void HandleServiceAdded(object sender, ServiceChangedEventArgs args)
		{
			if ( null == serviceStartupEntries )
			{
				serviceStartupEntries = new ArrayList();
			}

			if ( null != args.ServiceCreatorType )
			{
				bool newEntry = true;
				for ( int i = 0; i < serviceStartupEntries.Count; ++i )
				{
					ServiceStartupEntry startupEntry = 
						serviceStartupEntries[i] as ServiceStartupEntry;

					if ( startupEntry.ServiceTypeName == args.ServiceType.FullName )
					{
						newEntry = false;
						break;
					}
					else if ( startupEntry.CreatorTypeName == args.ServiceCreatorType.FullName &&
						startupEntry.ServiceTypeName == null )
					{
						startupEntry.ServiceTypeName = args.ServiceType.FullName;
						newEntry = false;
						changed = true;
						break;
					}
				}
				if ( true == newEntry )
				{
					ServiceStartupEntry startupEntry = 
						new ServiceStartupEntry(args.ServiceCreatorType);
					// Overrides whatever the attributes named, so the entry records the service
					// type the container actually added.
					startupEntry.ServiceTypeName = args.ServiceType.FullName;
					serviceStartupEntries.Add(startupEntry);
					changed = true;
				}
			}
		}

		/// <summary>
		/// Removes only the first entry with that service type name.
		/// </summary>
		public void HandleServiceRemoved(object sender, ServiceChangedEventArgs args)
		{
			if ( null != serviceStartupEntries )
			{
				int index = FindByServiceTypeName(serviceStartupEntries, args.ServiceType.FullName);
				if ( -1 < index )
				{
					serviceStartupEntries.RemoveAt(index);
					changed = true;
				}
			}
		}

		private int FindByCreatorTypeName(IList list, string creatorTypeName)
		{
			int index = -1;

			if ( null != list )
			{
				for ( int i = 0; i < list.Count; ++i )
				{
					if ( (list[i] as ServiceStartupEntry).CreatorTypeName == creatorTypeName )
					{
						index = i;
						break;
					}
				}
			}

			return index;
		}

		private int FindByServiceTypeName(IList list, string serviceTypeName)
		{
			int index = -1;

			if ( null != list )
			{
				for ( int i = 0; i < list.Count; ++i )
				{
					if ( (list[i] as ServiceStartupEntry).ServiceTypeName == serviceTypeName )
					{
						index = i;
						break;
					}
				}
			}

			return index;
		}

		private bool CheckDatastore(string filename)
		{
			if (File.Exists(filename))
			{
				// check ob datastore neuer als die utah binaries ist
				DateTime datastoreTime = File.GetLastWriteTime(filename);
				DateTime utahTime = File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);

				return datastoreTime > utahTime;
			}
			return false;
		}
        

		/// <summary>
		/// Adds to the given list in place and returns it; a missing directory leaves it unchanged,
		/// and only the top directory is searched. An assembly that fails to load or scan is logged
		/// and skipped, so one bad plugin does not stop the scan.
		/// </summary>
		private IList ScanDirectory(
			string directory, ServiceSelectorCallback selector, IList serviceTypes)
		{
			if ( null == serviceTypes ) serviceTypes = new ArrayList();

			if ( Directory.Exists(directory) )
			{
				DirectoryInfo dir = new DirectoryInfo(directory);
				foreach ( FileInfo file in dir.GetFiles("*.dll") )
				{
					try
					{
						ScanAssembly(file.FullName, selector, serviceTypes);
					}
					catch ( Exception argument )
					{
                        ErrorService.AddMessageToLogFile(this, argument);
					}
				}
			}

			return serviceTypes;
		}

		/// <summary>
		/// Checks every exported class: those implementing IHmiObject are registered with
		/// TypeResolver whatever the selector says. A class becomes an entry only if its full name
		/// is not listed yet and the selector accepts it; the duplicate test runs first, so the
		/// selector is not called for known names.
		/// </summary>
		private void ScanAssembly(string assemblyFilename, 
			ServiceSelectorCallback selector, IList theServiceTypes)
		{
			Assembly assembly  = UtahAssemblyResolver.LoadFromAssemblyPath(assemblyFilename);
          Type[] exportedTypes = assembly.GetExportedTypes();
            foreach (Type type in exportedTypes)
			{
				if ( type.IsClass )
				{
					if ( typeof(IHmiObject).IsAssignableFrom(type) )
					{
						TypeResolver.RegisterType(type);
					}

					int index = FindByCreatorTypeName(theServiceTypes, type.FullName);
                    if (0 > index && selector(type) )
					{
						theServiceTypes.Add(new ServiceStartupEntry(type));
					}
				}
			}
		}
	}
}
