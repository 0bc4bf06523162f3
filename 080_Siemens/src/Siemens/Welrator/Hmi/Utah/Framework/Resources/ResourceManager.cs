/*
 * Builds, stores, looks up and releases UI resources such as menus, toolbars, frames, edit views
 * and progress dialogs, grouping them in one ResourceSet per owner type keyed by the type's full
 * name. Each kind of resource is made by a generator fetched from the context's services. Attach
 * must run before PostAttach: Attach stores the context and registers this object, while
 * PostAttach fetches the global command handler, creates the resource dictionary and subscribes to
 * events. Methods that touch the dictionary need PostAttach to have run first. Active-resource
 * tables and never-active lists read from machine settings decide which toolbars and docking
 * frames are shown, and docking layouts are loaded or saved on startup and project events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Resources;
using System.Threading;
using System.Xml;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System.Drawing;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Implements the resource-manager, loading and active-resource interfaces in one object, so
	/// the same tables serve resource creation, lifecycle calls and visibility decisions.
	/// </summary>
	[UtahSnapInServiceAttribute]
	[UtahGlobal]
	public class ResourceManager : IResourceManager, ILoadable, IActiveResources
	{
		#region 変数
		/// <summary>
		/// Setting keys are built as suffix + "_" + key, so with view type "Main" this suffix gives
		/// "ActiveResources_Main".
		/// </summary>
		internal const string suffixActive = "ActiveResources";
		/// <summary>
		/// Lists containers that must stay inactive; read by CanActivateFrame and ReActiveResources
		/// through the view-type-then-last-owner fallback.
		/// </summary>
		internal const string suffixNeverActive = "NeverUsedActiveResources";
		IContext context;
		/// <summary>
		/// Machine-level setting key under which SaveLanguage stores the current UI culture name
		/// after every culture change.
		/// </summary>
		string settingName = "UtahStartUpLanguage";
		/// <summary>
		/// Set through IActiveResources.ActiveViewType and used by ReActiveResources as the first
		/// key for the never-active list.
		/// </summary>
		string activeViewType = string.Empty;
		/// <summary>
		/// Keyed by owner type full name; stays null until PostAttach, so dictionary-based lookups
		/// before that throw.
		/// </summary>
		private ConcurrentDictionary<string, ResourceSet> resourcesDictionary = null;
		/// <summary>
		/// Replaced by every call of the XML-driven CreateResource; FindResource searches it
		/// second, after the owner's own set.
		/// </summary>
		private ResourceSet currentResourceSet = null;
		private System.Windows.Forms.Form mainFrame = null;
		/// <summary>
		/// Scratch values of the last XML-driven creation; cleared by InitializeResourceRelated at
		/// the start of each one.
		/// </summary>
		private IResource[] resources = null;
		private IBarManagerCreator creator = null;
		private System.Resources.ResourceManager rm = null;
		/// <summary>
		/// Copy of the table last passed to ActiveResources; ReActiveResources changes this copy,
		/// not the caller's dictionary.
		/// </summary>
		private ConcurrentDictionary<string, bool> activeResources = null;
		private GlobalCommandHandler globalCommandHandler = null;
		/// <summary>
		/// Static, so it is shared by every instance; Attach and Detach clear it, and
		/// SetWorkbenchFrame sets it so the frame is bound once per attach.
		/// </summary>
		private static bool WorkbenchInitialized = false;
		/// <summary>
		/// Static fallback key for never-active lookups when nothing is configured for the
		/// requested view type; set by SetActiveResources.
		/// </summary>
		private static string LastActiveResourceOwner;
		private Siemens.Welrator.Hmi.Utah.Common.Base.IConfiguration configService = null;
		#endregion

		#region プロパティ
		public System.Windows.Forms.Form MainFrame
		{
			// Reading the frame binds it on first access, so callers get the workbench's frame
			// even if no resource was created yet.
			get
			{
				if (!WorkbenchInitialized)
				{
					SetWorkbenchFrame();
				}

				return mainFrame;
			}
		}

		public System.Collections.Generic.Dictionary<string,bool> ActiveResources
		{
			// A null or empty table is ignored and keeps the previous one; otherwise the copy is
			// applied with a wait cursor and window drawing locked.
			set
			{
				if (!IsEmptyTable(value))
				{
					activeResources = new ConcurrentDictionary<string, bool>(value);				
					using (UtahWaitCursorHolder cursor = new UtahWaitCursorHolder())
					{
						LockMainFrame(true);
						// The finally unlocks window updates even when reapplying throws, so the
						// frame is never left frozen.
						try
						{
							ReActiveResources();
						}
						finally
						{
							LockMainFrame(false);
						}
					}
				}
			}
		}

		public IContext Context
		{
			get
			{
				if (null != context)
				{
					return context;
				}
				return null;
			}
		}
		#endregion //プロパティ
	
		#region メソッド
		public ResourceManager() : base()
		{
			mainFrame = null;
		}

		public ResourceManager(System.Windows.Forms.Form frame) : base()
		{
			mainFrame = frame;
		}

		/// <summary>
		/// Builds the menu and toolbar resources described by the caller type's XML file, named
		/// after the type (type "Foo" reads "Foo.xml"). Toolbars are generated before menus, and
		/// both batches get the caller type as owner and go into a fresh set. Global commands and
		/// active-resource defaults from the same file are then registered, and the set is stored
		/// under the type's full name; if that key already holds a set, the new set is added into
		/// it.
		/// </summary>
		public IResource CreateResource(IContext commandContext, object caller)
		{
			SetWorkbenchFrame();

			Type snapInType = caller.GetType();

			// The fresh set becomes the current set before the XML check, so an unreadable file
			// still leaves an empty current set behind.
			currentResourceSet = new ResourceSet();
			
			IResourceGenerator generator = null;

			InitializeResourceRelated();

			rm = UtahApplication.CachedResourceManager(caller.GetType());

			// Create menu, toolbar., etc.
			XmlDataSupplier xmlReader = new XmlDataSupplier();
			if (!xmlReader.CanReadXmlFile(caller.GetType()))
			{
				// Returning null here skips type registration and dictionary storage for this
				// caller.
				return null;
			}

			xmlReader.SetFlags(snapInType.Name + ".xml");

			DataSet menuSchema = null;
			if (xmlReader.TooBarGeneratorRequired)
			{
				generator = GetGenerator(GeneratorType.ToolBar);				
				resources = generator.Generate(commandContext, rm, menuSchema);
				if (resources !=null)
				{
					AssignOwnerType(resources, snapInType);
					currentResourceSet.Add(resources);
				}
			}

			if (xmlReader.MenuGeneratorRequired)
			{
				generator = GetGenerator(GeneratorType.Menu);				
				resources = generator.Generate(commandContext, rm, menuSchema);
				if (resources != null)
				{
					AssignOwnerType(resources, snapInType);
					currentResourceSet.Add(resources);
				}
			}

			if (xmlReader.GlobalCommandRequired)
			{
                GlobalCommandHandling(xmlReader, snapInType.Name + ".xml", snapInType);
			}

			if (null != snapInType)
			{
				ResourcesActivator.StoreActiveResourcesFromXml(snapInType.Name + ".xml", snapInType.FullName);
			}

			TypeResolver.RegisterType(snapInType);

			if (null != currentResourceSet)
			{
				AddToResourcesDictionary(snapInType.FullName,currentResourceSet);
			}

			return currentResourceSet;
		}

		/// <summary>
		/// Chooses a generator by resource type; ToolBarItem, Docking, ProgressDialog and
		/// UndefinedResource leave the result null, which AddResourceToTable then ignores.
		/// </summary>
		public IResource CreateResource(string resourceName, ResourceType resourceType, string parentName,
										CommandEventHandler handler, string descriptionFile, Type destinationID)
		{
			SetWorkbenchFrame();

			IResourceGenerator generator = null;
			IResource resource = null;
			switch(resourceType)
			{
				case ResourceType.Frame:
					generator = GetGenerator(GeneratorType.Frame);
					if (null != generator)
					{
						resource = generator.Generate(resourceName, descriptionFile) as IResource;
					}
					break;
				case ResourceType.Menu:
				case ResourceType.ContextMenu:
				case ResourceType.MenuSeparator:
				case ResourceType.MenuItem:
					// All four menu kinds share the menu generator, which receives the parent name
					// and handler so the item can be hung under its parent.
					generator = GetGenerator(GeneratorType.Menu);
					resource = generator.Generate(resourceName, parentName, handler, descriptionFile) as IResource;
					break;
				case ResourceType.ToolBar:
					generator = GetGenerator(GeneratorType.ToolBar);
					resource = generator.Generate(descriptionFile) as IResource;
					break;
				case ResourceType.ToolBarItem:
					break;
				case ResourceType.Docking:
					break;
				case ResourceType.ProgressDialog:
					break;
				case ResourceType.UndefinedResource:
					break;
			}

			AddResourceToTable(resource, destinationID);

			return resource;
		}

		/// <summary>
		/// Edit and Frame resources are generated from the owner type's own XML file, for example
		/// "Foo.xml" for type Foo, while the other kinds use the given description file.
		/// </summary>
		public IResource CreateResource(string resourceName, ResourceType resourceType, 
										string descriptionFile, Type destinationID)
		{
			SetWorkbenchFrame();

			object resource = null;

			string XMLFile = destinationID.Name + ".xml";

			switch (resourceType)
			{
				case ResourceType.Edit:
					resource = GetGenerator(GeneratorType.Edit).Generate(resourceName, XMLFile);
					break;
				
				case ResourceType.Frame :
					resource = GetGenerator(GeneratorType.Frame).Generate(resourceName, XMLFile);
					break;

				case ResourceType.MenuItem :					
					resource = GetGenerator(GeneratorType.Menu).Generate(resourceName, descriptionFile);
					break;

				case ResourceType.ToolBar :					
					resource = GetGenerator(GeneratorType.ToolBar).Generate(descriptionFile);
					break;

				case ResourceType.ProgressDialog :
					resource = GetGenerator(GeneratorType.ProgressDialog).Generate(resourceName, descriptionFile);
					break;
			}

			// Stores the active-resource defaults declared in the owner's XML file, whatever kind
			// of resource was made.
			if (null != destinationID)
			{
				ResourcesActivator.StoreActiveResourcesFromXml(destinationID.Name + ".xml", destinationID.FullName);
			}

			AddResourceToTable(resource as IResource, destinationID);

			return resource as IResource;
		}		

		/// <summary>
		/// Only MenuItem yields a resource here, and the result is returned without being stored in
		/// the table.
		/// </summary>
		public IResource CreateResource(string text, string internalName, string parentInternalName, string commandID, Icon icon, 
									ResourceType resourceType, System.Type destinationID, bool submenu, bool beginGroup, IContext context)
		{
			IResource resource = null;
			if (resourceType == ResourceType.MenuItem)
			{
				resource = (GetGenerator(GeneratorType.Menu) as IMenuGenerator).Generate(text, internalName, parentInternalName ,commandID, icon, submenu, beginGroup, context);
		
			}
			return resource;
		}

        /// <summary>
        /// Makes a menu item or toolbar item from explicit text, command and icon; any other type
        /// gives null, and only a non-null result is stored under destinationID.
        /// </summary>
        public IResource CreateResource(string text, string internalName, string parentInternalName, string commandID, Icon icon,
									ResourceType resourceType, System.Type destinationID, bool submenu, bool beginGroup, IContext context, Type destinationType)
		{
			IResource resource = null;
			
			switch(resourceType)
			{
				case ResourceType.MenuItem:
			        resource = (GetGenerator(GeneratorType.Menu) as IMenuGenerator).Generate(text, internalName, parentInternalName ,commandID, icon, submenu, beginGroup, context);			
					break;

				case ResourceType.ToolBarItem:
					resource = (GetGenerator(GeneratorType.ToolBar) as IToolBarGenerator).Generate(text, internalName, parentInternalName ,commandID, icon, submenu, beginGroup, context);			
					break;
			}

			if (resource != null)
			{
				AddResourceToTable(resource, destinationID);
			}

			return resource;
		}


		/// <summary>
		/// Looks only inside the given set; anything that is not a ResourceSet yields null.
		/// </summary>
		public IResource GetResource(IResource resSet, string resourceName)
		{
			if (null != resSet && resSet is ResourceSet)
			{
				return ((ResourceSet)resSet).GetResource(resourceName);
			}
			return null;
		}
		
		/// <summary>
		/// Uses the three-stage search of FindResource, so a name absent from the owner's set can
		/// still be found in the current or any other set.
		/// </summary>
		public IResource GetResource(string resourceName, Type destinationID)
		{
			IResource resource = FindResource(resourceName,destinationID);
			if (null == resource)
			{
				return null;
			}
			
			return resource;
		}

		/// <summary>
		/// Returns null for every input.
		/// </summary>
		public Type GetResourceType(string resourceName, Type destinationID)
		{
			return null;
		}

		/// <summary>
		/// Needs a non-null type, since its full name is read before the lookup; an unknown type
		/// gives null.
		/// </summary>
		public IResource GetResourceSet(Type destinationID)
		{
			ResourceSet resource;
			resourcesDictionary.TryGetValue(destinationID.FullName, out resource);
			return resource;
		}

		/// <summary>
		/// Returns the first match found while enumerating the sets; if several sets know the
		/// command, which one wins depends on enumeration order.
		/// </summary>
		public IResource GetCommandResource(string commandID)
		{
			IResource resource = FindCommandResource(commandID);
			if (null == resource)
			{
				return null;
			}
			
			return resource;
		}

		/// <summary>
		/// Tries the owner's set first; if the name is not there, it removes the first match found
		/// in any set.
		/// </summary>
		public void RemoveResource(string resourceName, Type destinationID)
		{
			if (null != resourcesDictionary && string.Empty != resourceName)
			{
				bool resRemoved = RemoveFromResourcesDictionary(destinationID.FullName, resourceName);
				if(!resRemoved)
					resRemoved = RemoveFromResourcesDictionary(resourceName);			
			}
		}

		/// <summary>
		/// Passing a null owner makes the lookup skip the owner stage; the resource's recorded
		/// owner type is then used for the release.
		/// </summary>
		public void ReleaseResource(string iD)
		{
			IResource resource = GetResource(iD, null);
			if (null != resource)
			{
				ReleaseResource(iD, resource.SnapInType);
			}
		}

		/// <summary>
		/// The entry is removed from the table before the matching generator is told to remove it;
		/// UndefinedResource has no generator, so only the table entry goes.
		/// </summary>
		public void ReleaseResource(string resourceName, Type destinationID)
		{
			IResourceGenerator generator = null;
			IResource res = GetResource(resourceName, destinationID);

			if (null != res)
			{
				RemoveResource(resourceName, destinationID);
                switch (res.Type)
                {
                    case ResourceType.Edit:
                        generator = GetGenerator(GeneratorType.Edit);
                        break;
                    case ResourceType.Frame:
                        generator = GetGenerator(GeneratorType.Frame);
                        break;
                    case ResourceType.Menu:
                    case ResourceType.ContextMenu:
                    case ResourceType.MenuSeparator:
                    case ResourceType.MenuItem:
                        generator = GetGenerator(GeneratorType.Menu);
                        break;					
                    case ResourceType.ToolBar:
                    case ResourceType.ToolBarItem:
                        generator = GetGenerator(GeneratorType.ToolBar);
                        break;
                    case ResourceType.ProgressDialog:
                        generator = GetGenerator(GeneratorType.ProgressDialog);
                        break;
                    case ResourceType.UndefinedResource:
                        break;
                }

                if (null != generator)
                {
                    generator.Remove(resourceName, destinationID);
                }
			}
		}

		public void ReleaseAllResources()
		{
		}

		public void ReleaseAllResources(Type snapInType)
		{
			// Releases every resource in the owner's set through the set itself.
			if (resourcesDictionary.TryGetValue(snapInType.FullName,out var set))
			{
				if (set != null)
				{
					set.ReleaseAll();
					RemoveFromResourcesDictionary(snapInType.FullName);
				}
			}
		}

		/// <summary>
		/// Merges matching menu items from every set into one dictionary; an empty name list
		/// returns an empty dictionary without searching.
		/// </summary>
		public Dictionary<string, IMenuItemResource> GetContextMenuItems(List<string> list)
		{
			Dictionary<string, IMenuItemResource> items = new Dictionary<string, IMenuItemResource>();
			if (list.Count > 0)
			{
				foreach (KeyValuePair<string, ResourceSet> pair in resourcesDictionary)
				{
					pair.Value?.FindMenuItems(list, items);
				}
			}
			return items;
		}

		public IContextMenuResource CreateContextMenuForType(Type snapInType)
		{
			return globalCommandHandler.CreateContextMenuForType(typeof(WorkbenchFrame));
		}

		/// <summary>
		/// Does nothing when no global command handler was found in PostAttach.
		/// </summary>
		public void CreateContextMenuForType(Type snapInType, IContextMenuResource contextMenuI)
		{
			if (null != globalCommandHandler)
			{
				globalCommandHandler.CreateContextMenuForType(snapInType, contextMenuI);
			}
		}

		public IContextMenuResource CreateContextMenuForInstance(Type snapInType)
		{
			return globalCommandHandler.CreateContextMenuForInstance(typeof(WorkbenchFrame));
		}

		/// <summary>
		/// Does nothing when no global command handler was found in PostAttach.
		/// </summary>
		public void CreateContextMenuForInstance(Type snapInType, IContextMenuResource contextMenuI)
		{
			if (null != globalCommandHandler)
			{
				globalCommandHandler.CreateContextMenuForInstance(snapInType, contextMenuI);
			}
		}

		/// <summary>
		/// The direct cast throws if the menu service is not an IMenuGenerator; a missing service
		/// returns null.
		/// </summary>
		public IContextMenuResource CreateEmptyContextMenu()
		{
			IMenuGenerator generator = (IMenuGenerator)(GetGenerator(GeneratorType.Menu));
			if (null != generator)
			{
				return generator.CreateEmptyContextMenu();
			}
			return null;
		}

		/// <summary>
		/// Without a global command handler no name counts as global.
		/// </summary>
		public bool IsGlobalCommand(string intName)
		{
			if (globalCommandHandler != null)
				return globalCommandHandler.IsGlobalCommand(intName);
			else
				return false;
		}
		#region IActiveResources

		/// <summary>
		/// The description file becomes the fallback key used when a view type has no never-active
		/// list of its own.
		/// </summary>
		void IActiveResources.SetActiveResources(string descriptionFile)
		{
			LastActiveResourceOwner = descriptionFile;
		}

		List<string> IActiveResources.GetActiveResources(Type snapInType, string viewType)
		{					
			return GetActiveResourcesBySuffix(snapInType, viewType, suffixActive);
		}

		/// <summary>
		/// When the requested suffix yields nothing, the active list of the same view and type is
		/// used instead.
		/// </summary>
		List<string> IActiveResources.GetActiveResources(Type snapInType, string viewType, string suffix)
		{
			List<string> containerTypes = GetActiveResourcesBySuffix(snapInType, viewType, suffix);   
			if (null == containerTypes || 0 == containerTypes.Count)
			{	// No active resources configured for suffix dialog. Expected active containers = all containers of selected type. 
				containerTypes = GetActiveResourcesBySuffix(snapInType, viewType, suffixActive);   
			}
			return containerTypes;
		}

		List<string> IActiveResources.GetActiveCurrentViewTypeResources()
		{
			return null;
		}

		bool IActiveResources.IsActive(string resID)
		{
			return false;
		}

		string IActiveResources.ActiveViewType
		{
			get
			{
				return activeViewType;
			}
			set
			{
				activeViewType = value;
			}
		}

		void IActiveResources.ResetDefaultToolbars(string viewName, ResourceType resType)
		{
		}

		/// <summary>
		/// Loads the default layout for the current state: the before-open layout when no project
		/// is open, otherwise the after-open layout. The active table, if one was assigned, is then
		/// reapplied to it.
		/// </summary>
		void IActiveResources.ResetDefaultLayout()
		{
			using (UtahWaitCursorHolder cursor = new UtahWaitCursorHolder())
			{
				LockMainFrame(true);
				try
				{
					// ConfigService may be null, and Path.Combine throws on a null path; the
					// finally still releases the window lock.
					string layout = Path.Combine(ConfigService?.GetSubdirectory("ManagerSettingsPath"),
						(UtahApplication.MainProjectContext==null)?"DefaultLayoutBeforeOpenProject.xml":"DefaultLayoutAfterOpenProject.xml");
					LoadLayout(layout);
					// Only reapplied when an active table was assigned before, because the layout
					// load alone resets visibility.
					if (activeResources != null)
					{
						ReActiveResources();
					}
				}
				finally
				{
					LockMainFrame(false);
				}
			}
		}

		/// <summary>
		/// A frame is refused only when its ID is on the never-active list stored under its own ID,
		/// or, if none exists, under the last active owner.
		/// </summary>
		bool IActiveResources.CanActivateFrame(string resourceID)
		{
			List<string> restrictedList = GetActiveResourcesFromCustomizationWithFallback(resourceID,suffixNeverActive);
			if (restrictedList!=null && restrictedList.Contains(resourceID))
			{
				return false;
			}
			return true;
		}
		#endregion

		#region ILoadable メンバー

		/// <summary>
		/// The context must also be an IServiceContainer, otherwise the casts throw; the theme
		/// manager and this manager are published as services there.
		/// </summary>
		public bool Attach(IContext context)
		{
            // Clearing the flag makes the next resource creation rebind the main frame for this
            // context.
            WorkbenchInitialized = false;
			ThemeManager themeManager = ThemeManager.ThemeManagerObject;
			((System.ComponentModel.Design.IServiceContainer)context).AddService(typeof(IThemeManager), themeManager);
			this.context = context;
					
			((System.ComponentModel.Design.IServiceContainer)this.context).AddService(typeof(Siemens.Welrator.Hmi.Utah.Framework.Resources.IResourceManager), this);
			return true;
		}

		/// <summary>
		/// Order matters: the handler must be fetched before LoadResources restores global
		/// commands, and the dictionary must exist before any event handler enumerates it.
		/// </summary>
		public void PostAttach()
		{
			IGlobalCommandHandler globalCommandService = ((System.IServiceProvider)context).GetService(typeof(Siemens.Welrator.Hmi.Utah.Framework.IGlobalCommandHandler)) as IGlobalCommandHandler;
			globalCommandHandler = globalCommandService as GlobalCommandHandler;
			resourcesDictionary = new ConcurrentDictionary<string, ResourceSet>();

			IEventManager em = ((System.IServiceProvider)context).GetService(typeof(IEventManager)) as IEventManager;
			em["CultureChanged"].Targets += new HmiObjectEventHandler(this.CultureChangedEventHandler);
			em["BeforeOpenStartScreen"].Targets += new HmiObjectEventHandler(OnBeforeOpenStartScreen);
			em["BeforeCloseProject"].Targets += new HmiObjectEventHandler(OnBeforeCloseProject);
			em["AfterCloseProject"].Targets += new HmiObjectEventHandler(OnAfterCloseProject);
			em["WorkbenchFrameLoad"].Targets += new HmiObjectEventHandler(OnWorkbenchFrameLoad);
			em["ApplicationExit"].Targets += new CancelEventHandler(OnApplicationExit);
			LoadResources();
		}
		public PreDetachResult PreDetach(bool canCloseQuery)
		{
			// Detach requests always get the Disable result.
			return PreDetachResult.Disable;
		}
		public void Detach()
		{
			// Each removal uses a new delegate, which still removes the subscription because
			// delegates with the same target and method compare equal.
			IEventManager em = ((System.IServiceProvider)context).GetService(typeof(IEventManager)) as IEventManager;
			em["CultureChanged"].Targets -= new HmiObjectEventHandler(this.CultureChangedEventHandler);
			em["BeforeOpenStartScreen"].Targets -= new HmiObjectEventHandler(OnBeforeOpenStartScreen);
			em["BeforeCloseProject"].Targets -= new HmiObjectEventHandler(OnBeforeCloseProject);
			em["AfterCloseProject"].Targets -= new HmiObjectEventHandler(OnAfterCloseProject);
			em["WorkbenchFrameLoad"].Targets -= new HmiObjectEventHandler(OnWorkbenchFrameLoad);
			em["ApplicationExit"].Targets -= new CancelEventHandler(OnApplicationExit);
			// Closes the bound frame and clears the flag so a later attach binds a frame again.
			if (mainFrame != null)
			{
				mainFrame.Close();
			}
			WorkbenchInitialized = false;
		}
        #endregion //ILoadable メンバー

        /// <summary>
        /// Generators are context services keyed by the interface type; an unknown kind or a
        /// missing service gives null, and a service that is not an IResourceGenerator makes the
        /// cast throw.
        /// </summary>
        private IResourceGenerator GetGenerator(GeneratorType type)
		{
			IResourceGenerator generator = null;

			switch(type)
			{
				case GeneratorType.Edit : 
					generator = (IResourceGenerator)((System.IServiceProvider)context).GetService(typeof(IEditFrame));
					break;

				case GeneratorType.Frame : 
					generator = (IResourceGenerator)((System.IServiceProvider)context).GetService(typeof(IFrame));
					break;

				case GeneratorType.Menu :
					generator = (IResourceGenerator)((System.IServiceProvider)context).GetService(typeof(IMenuResource));
					break;

				case GeneratorType.ToolBar :
					generator = (IResourceGenerator)((System.IServiceProvider)context).GetService(typeof(IToolBarResource));
					break;

				case GeneratorType.ProgressDialog:
					generator = (IResourceGenerator)((System.IServiceProvider)context).GetService(typeof(IProgressDialogService));
					break;
			}

			return generator;
		}

		/// <summary>
		/// True for null, for anything that is not a Dictionary&lt;string,bool&gt;, and for a
		/// dictionary with zero entries.
		/// </summary>
		private bool IsEmptyTable(object value)
		{
			bool fEmpty = true; // false if context active containertype table has values

			Dictionary<string, bool> contextActiveContainertypeTable = value as Dictionary<string, bool>;
			if (contextActiveContainertypeTable != null && contextActiveContainertypeTable.Count > 0)
			{
				fEmpty = false;
			}
			return fEmpty;
		}

		private void InitializeResourceRelated()
		{			
			resources = null;
			rm = null;
		}

		private void AssignOwnerType(IResource[] resources, Type destinationID)
		{
			if (resources != null)
			{
				foreach (IResource res in resources)
				{
					res.SnapInType = destinationID;
				}
			}
		}

		private void AssignOwnerType(IResource resources, Type destinationID)
		{
			resources.SnapInType = destinationID;
		}

		/// <summary>
		/// The flag is set before the frame's CreateResources(this) runs, so a call back into
		/// CreateResource from there skips this block instead of recursing.
		/// </summary>
		private void SetWorkbenchFrame()
		{
			if (!WorkbenchInitialized)
			{
				WorkbenchInitialized = true;
				IResourceGenerator generator = GetGenerator(GeneratorType.Edit);
				
				IWorkbenchFrame frame = ((System.IServiceProvider)context).GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
				if (null != frame)
				{
					mainFrame = frame.MainFrame;		
					((Siemens.Welrator.Hmi.Utah.Framework.WorkbenchFrame)frame).CreateResources(this);
				}							
			}	
		}

		/// <summary>
		/// Stamps the owner on the resource, gets or creates the owner's set, and registers the
		/// type; a null resource returns null and changes nothing.
		/// </summary>
		private ResourceSet AddResourceToTable(IResource resource, Type destinationID)
		{
			ResourceSet set = null;
			if (null != resource)
			{				
				AssignOwnerType(resource, destinationID);
				set = FindResourceSet(destinationID.FullName);
				set.Add(resource);
				TypeResolver.RegisterType(destinationID);
			}
			return set;
		}

		/// <summary>
		/// Creates and stores an empty set for an unknown owner, so the caller can always add to
		/// the result.
		/// </summary>
		private ResourceSet FindResourceSet(string destinationIDName)
		{
			ResourceSet set = null;
			if(!resourcesDictionary.ContainsKey(destinationIDName))
			{
				set = new ResourceSet();
				AddToResourcesDictionary(destinationIDName,set);
			}
			else
			{
				set = resourcesDictionary[destinationIDName];
			}
			return set;
		}

		/// <summary>
		/// Acts only when the main frame implements IWorkbenchFrame; the Locked flag keeps nested
		/// lock calls from locking twice.
		/// </summary>
		private void LockMainFrame(bool bLock)
		{
			if (mainFrame is Siemens.Welrator.Hmi.Utah.Framework.IWorkbenchFrame)
			{
				if (bLock)
				{
					if (!((Siemens.Welrator.Hmi.Utah.Framework.IWorkbenchFrame)(mainFrame)).Locked)
					{
						User32.LockWindowUpdate(mainFrame.Handle);
						((Siemens.Welrator.Hmi.Utah.Framework.IWorkbenchFrame)(mainFrame)).Locked = true;
					}
				}
				else
				{
					// Passing IntPtr.Zero to LockWindowUpdate releases the lock; unlocking runs
					// whatever the flag says.
					User32.LockWindowUpdate(IntPtr.Zero);
					((Siemens.Welrator.Hmi.Utah.Framework.IWorkbenchFrame)(mainFrame)).Locked = false;
				}
			}
		}

		/// <summary>
		/// Looked up on demand; while the service is missing it stays null and is looked up again
		/// on the next access.
		/// </summary>
		private IBarManagerCreator Creator
		{
			get
			{
				if (null == creator)
				{
					creator = ((System.IServiceProvider)context).GetService(typeof(Siemens.Welrator.Hmi.Utah.Framework.IBarManagerCreator)) as Siemens.Welrator.Hmi.Utah.Framework.IBarManagerCreator;
				}
				return creator;
			}
		}

		/// <summary>
		/// Cached after the first successful lookup; stays null without a context.
		/// </summary>
		private IConfiguration ConfigService
		{
			get
			{
				if ((configService == null) && (Context != null))
				{
					configService = ((System.IServiceProvider)Context).GetService(typeof(IConfiguration)) as IConfiguration;
				}
				return configService;
			}
		}

		/// <summary>
		/// Walks manager host, project manager and main project; any missing link gives null.
		/// </summary>
		public IContext ProjectContext
		{
			get
			{
				IContext projectContext = null;
				IManagerHost managerHost = ((System.IServiceProvider)(this.Context))?.GetService(typeof(IManagerHost)) as IManagerHost;
				if(managerHost != null)
				{
					Siemens.Welrator.Hmi.Utah.Project.IProjectManager pm = managerHost[TypeResolver.Project] as Siemens.Welrator.Hmi.Utah.Project.IProjectManager;
					if (pm != null)
					{
						Siemens.Welrator.Hmi.Utah.Project.IContextSupport contextSupport = pm.GetMainProject() as Siemens.Welrator.Hmi.Utah.Project.IContextSupport;
						if(contextSupport != null)
						{
							projectContext = contextSupport.ProjectContext;
						}
					}
				}
				return projectContext;
			}
		}
		#endregion

		#region private method
		/// <summary>
		/// Applies the active table to the UI. Three standard frames are forced active, and every
		/// container on the never-active list is set false. Toolbars absent from the table are
		/// hidden where disabling is allowed. Then each entry is shown or hidden. Example: table
		/// {A:false} and never-active list [B] give A, B false and the three frames true; toolbar
		/// C, not in the table, is hidden.
		/// </summary>
		private void ReActiveResources()
		{
			//Reset for the standard containers
			activeResources["OutputFrame"] = true;
			activeResources["ProjectFrame"] = true;
			activeResources["InstanceFrame"] = true;

			List<string> restrictedList = GetActiveResourcesFromCustomizationWithFallback(activeViewType,suffixNeverActive);
			bool customRestriction = false;
			if (restrictedList!=null && restrictedList.Count>0)
			{   // A default View Type has some 'never active' resources
				customRestriction = true;
				foreach (string cont in restrictedList)
				{
					activeResources[cont] = false;
				}
				// For containers that are not in the restrictedList, the customization has precedence over the XML-definition:
				// Just fall through the usual process, all objects that are still in the activeResources-table are 
				// active and thus will be enabled or disabled corresponding to the customization settings.
			}
			
			// Reset for the toolbars
			if (null != Creator)
			{
				if (null != Creator.Bars)
				{
					foreach (IResource resource in Creator.Bars)
					{
						// Only toolbars missing from the table are hidden here; toolbars listed in
						// the table are handled by the loop below.
						if (AllowedToDisable(resource) && (!activeResources.ContainsKey(resource.ID)))
						{
							IToolBarResource toolbar = resource as IToolBarResource;
							if (null != toolbar)
							{
								toolbar.VisibleState = false;
							}						
						}
					}
				}
			}

			// Now process the table
			foreach (KeyValuePair<string, bool> pair in activeResources)
			{						
				// resource has to exist even if it is visible
				IResource resource = FindResource(pair.Key, null);
				// A missing entry may belong to a service not started yet, so its owner is started
				// and the search repeated.
				if (null == resource)
				{
					resource = TryResourceLoadByForce(pair.Key); // force resource load
				}
				
				if (null != resource)
				{
					// activate the rest
					if (!pair.Value && AllowedToDisable(resource)) // false -> deactivate
					{
						ActivateResource(resource, pair.Value, false);
					}
					else
					{
						// Reached by a never-active entry only when disabling was refused; the
						// resource's own state is swapped to VisibleFloating while it is hidden
						// and then restored, so its stored customization is kept.
						if (customRestriction && restrictedList.Contains(pair.Key) && resource is ICustomResource customResource)
						{
							// Special case: containers that are declared as inactive by the View Type.
							CustomVisibleStates XMLState = customResource.CustomVisibleState;
							customResource.CustomVisibleState = CustomVisibleStates.VisibleFloating;
							ActivateResource(resource, false, false);
							customResource.CustomVisibleState = XMLState;
						}
						else if (pair.Value && AllowedToEnable(resource)) // true -> activate
						{
							ActivateResource(resource, pair.Value, false);
						}
					}
				}
			}			
		}

		/// <summary>
		/// Only resources customized as Hidden are refused; everything else may be shown.
		/// </summary>
		private bool AllowedToEnable(IResource res)
		{
			bool allowed = true;
			ICustomResource customResource = res as ICustomResource;
			if (customResource != null && customResource.CustomVisibleState == CustomVisibleStates.Hidden)
			{
				allowed = false;		
			}

			return allowed;
		}

		/// <summary>
		/// With a project open, resources customized as Visible cannot be hidden; with the project
		/// closed, "MainMenu" and entries marked true in the table cannot be hidden. Null resources
		/// are allowed.
		/// </summary>
		private bool AllowedToDisable(IResource res)
		{
			bool allowed = true;
			if (res != null)
			{
				if (!EditManager.ProjectClosed)
				{
					ICustomResource customResource = res as ICustomResource;
					if (customResource != null && customResource.CustomVisibleState == CustomVisibleStates.Visible)
					{
						allowed = false;
					}
				}
				else
				{
					if (res.ID == "MainMenu" || // anyway
						(activeResources.TryGetValue(res.ID,out var value) && value)) // is needed for target system
					{
						allowed = false;
					}
				}
			}
			return allowed;
		}

		/// <summary>
		/// Gets the owner type name through the view menu item, starts that service so it creates
		/// its resources, and searches again; without a type name it returns null.
		/// </summary>
		private IResource TryResourceLoadByForce(string snapInTypeID)
		{
			IResource resource = null;
			string snapInTypeName = RestoreSnapinTypeName(snapInTypeID);				
			if (!snapInTypeName.Equals(String.Empty))
			{
				UtahApplication.EnsureServiceStarted(snapInTypeName);
				resource = FindResource(snapInTypeID, null);				
			}				
			return resource;
		}

		/// <summary>
		/// The menu item is looked up as "ID." plus the ID, so "OutputFrame" is searched as
		/// "ID.OutputFrame"; an empty string means no owner is known.
		/// </summary>
		private string RestoreSnapinTypeName(string snapInTypeID)
		{
			string snapInTypeName = string.Empty;
			
			// Is menu item "ID.<snapInTypeID>" with snapin type name available ? 
			IMenuItemResource viewMenu = FindResource("ID."+snapInTypeID, null) as IMenuItemResource;
			if (viewMenu != null)
			{
				snapInTypeName = viewMenu.SnapInTypeName;
			}
			return snapInTypeName;
		}

		/// <summary>
		/// A resource may be both a toolbar and a dockable frame, so both checks run; properties
		/// are only set when they differ.
		/// </summary>
		private void ActivateResource(IResource res, bool state, bool fActivateHiddenSlides)
		{
			IToolBarResource ToolBarItem = res as IToolBarResource;
			if (ToolBarItem != null)
			{
				if (ToolBarItem.VisibleState != state)
					ToolBarItem.VisibleState = state;
			}

			IDockableFrame base_Frame = res as IDockableFrame;
			if (base_Frame != null)
			{
				// Auto-hidden frames change only when fActivateHiddenSlides is true; every caller
				// in this class passes false, so auto-hidden frames keep their state.
				if (base_Frame.AutoHide)
				{
					if (fActivateHiddenSlides)
						base_Frame.Visible = state;
				}			
				else
				{
					if (base_Frame.Visible != state)
						base_Frame.Visible = state;
				}
			}
		}

		/// <summary>
		/// The caller name is set on the handler before the GlobalCommand nodes of the file are
		/// added.
		/// </summary>
		private void GlobalCommandHandling(XmlDataSupplier xmlReader, string fileName, Type callerType)
		{
			XmlNodeList nodeList = null;
			globalCommandHandler.CallerType = callerType.Name;

			if (null != xmlReader)
			{
				nodeList = xmlReader.GetNodesWithTagName(fileName,"GlobalCommand");
				if (null!=nodeList)
				{
					globalCommandHandler.Add(xmlReader,nodeList);
				}
			}
		}
	
		private IResource FindCommandResource(string commandID)
		{
			foreach (KeyValuePair<string, ResourceSet> sets in resourcesDictionary)
			{
				IResource resource = sets.Value?.GetCommandResource(commandID);
				if (resource != null)
				{
					return resource;
				}
			}
			return null;
		}

		/// <summary>
		/// Each key is resolved back to a type to fetch its cached resource manager; keys that no
		/// longer resolve are skipped.
		/// </summary>
		private void CultureChangedEventHandler(object sender, HmiObjectEventArgs args)
		{	
			foreach (KeyValuePair<string,ResourceSet> set in resourcesDictionary)
			{
				Type resType = TypeResolver.Resolve(set.Key, null);
				if (null != resType)
				{
					System.Resources.ResourceManager rm = UtahApplication.CachedResourceManager(resType);
					set.Value?.CultureChanged(rm);								
				}
			}
					
			// Remember startup language
			SaveLanguage();
		}
		
		private void SaveLanguage()
		{
			// Stored at machine level under settingName, using the culture name of the current
			// thread.
			CachedSettingsHelper.SaveSetting(CustomizationTypes.Machine, settingName, Thread.CurrentThread.CurrentUICulture.Name, context);
		}

		private void LoadResources()
		{			
			RestoreGlobalCommands();
		}
		
		private void RestoreGlobalCommands()
		{
			if (globalCommandHandler != null)
			{
				globalCommandHandler.RestoreCommands();
			}
		}

		/// <summary>
		/// Files items by the snap-in type name of a menu or toolbar item instead of a Type; items
		/// without a name are skipped, and system exceptions are logged.
		/// </summary>
		private void AddResourceToTable(List<IResource> newResources)
		{
			try
			{
				if (null != newResources && null!=resourcesDictionary)
				{
					foreach (IResource resource in newResources)
					{
						string type = string.Empty;

						IMenuItemResource menuItem = resource as IMenuItemResource;
						if (null != menuItem)
						{
							type = menuItem.SnapInTypeName;
						}
						else
						{						
							IToolBarResource toolBarItem = resource as IToolBarResource;
							if (null != toolBarItem)
							{
									type = toolBarItem.SnapInTypeName;										
							}
						}

						if (null != type && string.Empty != type)
						{
							AddToResourcesDictionary(type, resource);
						}
					}		
				}
			}
			catch (SystemException e)
			{
				ErrorService.AddMessageToLogFile(this, e);
			}
		}

		/// <summary>
		/// A new key stores a ResourceSet as it is or wraps any other resource in a new set; an
		/// existing key adds the value into its set, so a whole set becomes one element.
		/// </summary>
		private void AddToResourcesDictionary(string key, IResource val)
		{
			if(resourcesDictionary.TryGetValue(key, out var value))
			{
				value.Add(val);
			}
			else
			{
				if(val is ResourceSet set)
				{
					resourcesDictionary[key] = set;
				}
				else
				{
					ResourceSet set1 = new ResourceSet();
					set1.Add(val);
					resourcesDictionary[key] = set1;
				}
			}
		}

		/// <summary>
		/// True only when the named owner's set contains the name and it was removed.
		/// </summary>
		public bool RemoveFromResourcesDictionary(string key, string name)
		{
			if(resourcesDictionary.TryGetValue(key, out var set))
			{
				if(set != null && set.Contains(name))
				{
					set.RemoveResource(name);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Removes the name from the first set that contains it; other sets keep theirs.
		/// </summary>
		public bool RemoveFromResourcesDictionary(string name)
		{
			foreach (ResourceSet set in resourcesDictionary.Values) 
			{
				if (set.Contains(name))
				{
					set.RemoveResource(name);
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Searches in three stages: the owner's set, then the current set, then every set in
		/// enumeration order, and the first hit wins.
		/// </summary>
		private IResource FindResource(string name, System.Type destinationID)
		{
			IResource resource = null;
			name = StripName(name);
			if(!string.IsNullOrEmpty(destinationID?.FullName))
			{
				if(resourcesDictionary.TryGetValue(destinationID.FullName,out var set))
				{					
					resource = set?.GetResource(name); 				
				}
			}

			// snap-in specific resource not found -> find it within current resource set
			if (resource == null)
			{
				if (currentResourceSet != null)
				{
					resource = currentResourceSet.GetResource(name);
				}
			}

			// snap-in specific resource and resource of current resource set not found -> find it within first found resource set where it belongs to
			if (resource == null)
			{
				foreach (KeyValuePair<string, ResourceSet> sets in resourcesDictionary)
				{
					resource = sets.Value?.GetResource(name);
					if (resource != null)
					{
						break;
					}					
				}
			}

			return resource;
		}

		/// <summary>
		/// Drops the ".ToolBarButton" suffix, 14 characters long, so "Save.ToolBarButton" becomes
		/// "Save" and button names match their resource; a null name throws.
		/// </summary>
		private string StripName(string name)
		{
			string Trim = ".ToolBarButton";
			if (name.EndsWith(Trim))
			{
				return name.Remove(name.Length - 14,Trim.Length);
			}
			else
			{
				return name;
			}
		}
		/// <summary>
		/// When nothing is configured and the suffix is the active one, every identifier of the
		/// owner's set plus the creator's additions counts as active; other suffixes return null or
		/// empty as found.
		/// </summary>
		private List<string> GetActiveResourcesBySuffix(Type snapInType, string viewType, string suffix)
		{			
			List<string> containerTypes = GetActiveResourcesInternal(snapInType, viewType, suffix);   
			if (null == containerTypes || 0 == containerTypes.Count)
			{					
				if (null != snapInType && suffix == suffixActive)
				{ // No active resources configured, so take all resources of the resource container.
					IResourceSet rs = GetResourceSet(snapInType) as IResourceSet;
					containerTypes = new List<string>();
					if (rs != null)
					{
						containerTypes.AddRange(rs.GetAllResourcesIdentifiers());
					}
					if (null != Creator)
					{
						Creator.ExtendActiveResources(containerTypes);
					}
				}
			}
			return containerTypes;
		}

		/// <summary>
		/// Tries the view type, then the owner's full name, then its short name; reaching the type
		/// keys with a null type throws.
		/// </summary>
		private List<string> GetActiveResourcesInternal(Type snapInType, string viewType, string suffix) 
		{
			List<string> activeCT = GetActiveResourcesFromCustomization(viewType, suffix);		
			// Containertype specified?
			if (activeCT == null)
			{	
				activeCT = GetActiveResourcesFromCustomization(snapInType.FullName, suffix);		
				if (activeCT == null)
				{ 
					activeCT = GetActiveResourcesFromCustomization(snapInType.Name, suffix);
				}						
			}	
			return activeCT;
		}

		/// <summary>
		/// Falls back to the last description file passed to SetActiveResources when the view type
		/// has no setting.
		/// </summary>
		private List<string> GetActiveResourcesFromCustomizationWithFallback(string viewType, string suffix)
		{
			List<string> activeCT = GetActiveResourcesFromCustomization(viewType, suffix);		
			// Default activation or customized for current ViewType?
			if (activeCT == null)
			{ 
				activeCT = GetActiveResourcesFromCustomization(LastActiveResourceOwner, suffix);
			}
			return activeCT;
		}

		private List<string> GetActiveResourcesFromCustomization(string viewType, string suffix)
		{ 
			// A missing setting or a value that is not a List<string> gives null.
			return CachedSettingsHelper.GetSetting(CustomizationTypes.Machine, suffix + "_" + viewType, context) as List<string>;
		}

        #region private event handlers
		private void OnWorkbenchFrameLoad(Object o, HmiObjectEventArgs args)
        {
			// At frame load no project is open, so the before-open default layout is applied.
			this.LoadLayout(Path.Combine(ConfigService?.GetSubdirectory("ManagerSettingsPath"), "DefaultLayoutBeforeOpenProject.xml"));
		}

		private void OnApplicationExit(Object o, CancelEventArgs args)
        {
		}

        private void OnBeforeOpenStartScreen(Object o, HmiObjectEventArgs args)
        {
			// Prefers the layout saved when the last project closed, then the shipped after-open
			// default.
			if (!LoadLayout(Path.Combine(ConfigService?.GetSubdirectory("LocalApplicationData"), "CurrentLayoutAfterOpenProject.xml")))
			{
				LoadLayout(Path.Combine(ConfigService?.GetSubdirectory("ManagerSettingsPath"), "DefaultLayoutAfterOpenProject.xml"));
			}
		}

        private void OnAfterCloseProject(Object o, HmiObjectEventArgs args)
        {
			// After a project closes, the before-open default layout is restored.
			LoadLayout(Path.Combine(ConfigService?.GetSubdirectory("ManagerSettingsPath"), "DefaultLayoutBeforeOpenProject.xml"));
        }

        private void OnBeforeCloseProject(Object o, HmiObjectEventArgs args)
        {
			// Saves the current layout so OnBeforeOpenStartScreen can restore it next time.
			SaveLayout(Path.Combine(ConfigService?.GetSubdirectory("LocalApplicationData"), "CurrentLayoutAfterOpenProject.xml"));
		}
	
		#endregion
		#endregion
		/// <summary>
		/// False when the file is missing or restoring throws; a null creator also ends in the
		/// logged exception. On success the "ChangeLibraryFrameLayout" command is dispatched so
		/// library frames adjust to the new layout.
		/// </summary>
		private bool LoadLayout(string fileName)
		{
			if (File.Exists(fileName))
			{
				try
				{
					Creator.Manager.RestoreLayoutFromXml(fileName); // DockSupport-layout for CoreEdit only valid , not for WorkbenchWindow !!!

					ICommandRouter cr = ((System.IServiceProvider)context).GetService(typeof(Siemens.Welrator.Hmi.Utah.Framework.ICommandRouter)) as Siemens.Welrator.Hmi.Utah.Framework.ICommandRouter;
					if (cr != null)
						cr.DispatchCommand(this, new CommandArgs("ChangeLibraryFrameLayout", null));

					return true;
				}
				catch (Exception ex)
				{
					ErrorService.AddMessageToLogFile(this,ex);
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		
		public void SaveLayout(string fileName)
		{
			// Not guarded: a null creator or a failing write throws to the caller.
			Creator.Manager.SaveLayoutToXml(fileName); // DockSupport-layout for CoreEdit only valid , not for WorkbenchWindow !!!
		}
	}
}
