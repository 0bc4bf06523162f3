using System.Windows.Forms;
using System;
using System.Threading;
using System.ComponentModel.Design;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.ErrorHandling;
using System.Diagnostics;
using System.Collections.Generic;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Summary of the ManagerHost Class.
	/// </summary>
	[DoNotLoadOnDemand]
	public class ManagerHost : ServiceContainer, IManagerHost
	{
		// Context
		Context				context;

		// Device Create Handler
		SystemFolderCreatedHandler	systemFolderCreatedHandler;

		IDictionary					customData;


		// Background controller for saving (only if target==Runtime)  
		BackgroundSaveController	backgroundSaveController = null;

		// Background controller for loading (only if target==Runtime)  
		BackgroundLoadController	backgroundLoadController = null;


		#region Internal

		/// <summary>
		/// Built with no parent; the parent manager host is taken from the parent context and
		/// attached afterwards through SetParent.
		/// </summary>
		public ManagerHost(Context context) : base((IUtahServiceContainer)null)
		{
			this.context = context;
			this.systemFolderCreatedHandler = null;

			// Get Parent ManagerHost
			IUtahServiceContainer parentManagerHost = null;
            // Without a parent context the host stays without a parent, and DoServicesAttached
            // then creates no folder handler.
            if (context.Parent != null)
            {
                parentManagerHost = context.Parent.GetService(typeof(IManagerHost)) as IUtahServiceContainer;
            }
			SetParent(parentManagerHost);
		}

		public bool IsBackgroundLoadPaused
		{
			get
			{
				bool paused = (backgroundLoadController != null && backgroundLoadController.IsPaused);
				return paused;
			}
		}


		#endregion

		#region IManagerHost

		public void Add(Type hmiType, IManager manager)
		{
			this.AddService(hmiType, manager);
		}

		public void Remove(Type hmiType)
		{
			this.RemoveService(hmiType);
		}

		public IHmiObjects this[Type hmiType]
		{
			get
			{
				IHmiObjects hmiObjects = null;
				if (null != hmiType)
				{
					// Do not pass DoNotLoadOnDemand 
					hmiObjects = GetManager(hmiType.FullName, 0);
				}
				return hmiObjects;
			}
		}

		public IHmiObjects this[string typeName]
		{
			get
			{
				// Do not pass DoNotLoadOnDemand 
				return GetManager(typeName, 0);
			}
		}

		public IHmiObjects GetManager(Type hmiType, LoadOptions loadOptions)
		{
			return GetManager(hmiType.FullName, loadOptions);
		}

		public IHmiObjects GetManager(string typeName, LoadOptions loadOptions)
		{
			IHmiObjects hmiObjects = null;
			// A null or empty type name returns null and writes the call stack to debug output to
			// make the caller traceable.
			if (null != typeName && string.Empty != typeName)
			{
				hmiObjects = GetService(typeName, true, loadOptions)  as IHmiObjects;
			}
			else
			{
				StackTrace tr = new StackTrace();
				System.Diagnostics.Debug.WriteLine(tr.ToString());
			}
			return hmiObjects;
		}

		#endregion

		#region ManagerHost and ServiceContainer

		public void ReloadFormerlyLoadedManagers()
		{
			// Get HmiObject names from LoadStateSetting
			var names = new System.Collections.ArrayList();
			// Only string keys of the load state settings are treated as manager type names.
			if ((null != this.LoadStateSettings) && (null != this.LoadStateSettings.Dictionary))
			{
				foreach (System.Collections.DictionaryEntry entry in this.LoadStateSettings.Dictionary)
				{
					if ((null != entry.Key) && (entry.Key is string))
					{
						names.Add(entry.Key);
					}
				}
			}		

			// The synchronizer is retargeted for each manager so InvokeRequired reflects that
			// manager's owning thread.
			ThreadSynchronizer threadSync 
				= new ThreadSynchronizer(null, this.context, true, 0, null, 
										 DispatchMessages.DispatchAll); 
			IList asyncList  = new ArrayList();

			EnsureDbAccessInitDelegate ensureDbAccessInitDelegate = EnsureManagerDatabaseAccessInitialized;

			// Load the managers
			foreach(string name in names)
			{
				object o = this.GetService(name);
				if (null != o)
				{
					HmiObjectManager hmiManager = o as HmiObjectManager;
					if (null != hmiManager)
					{
						threadSync.SetSynchronizer(hmiManager);

						if (threadSync.InvokeRequired)
						{
							object[] p = {hmiManager};
							// Calls already completed at BeginInvoke need no waiting and are not
							// tracked.
							IAsyncResult ar = threadSync.BeginInvoke(ensureDbAccessInitDelegate, p);
							if ((null != ar) && (false == ar.IsCompleted))
							{
								asyncList.Add(ar);
							}
						}
						else
						{
							hmiManager.DataAccess.EnsureDatabaseAccessInitialized();
						}
					}
				}
			}

			// wait that all async requests are processed
			while (0 < asyncList.Count)
			{
				// remove handled task from the wait list
				for(int i=0; i < asyncList.Count; ++i)
				{
					IAsyncResult ar =  (IAsyncResult)asyncList[i];
					if (ar.IsCompleted)
					{
						// The index is decremented after removal so the element shifted into this
						// slot is checked too.
						asyncList.RemoveAt(i--);
					}
				}

				// Polls every 10 ms until all marshalled initializations are done; the loop never
				// ends if one of them never completes.
				Thread.Sleep(10);

				// give GUI a chance to get some data (array must be all 0 or all the same)
				// PR 760078: We must process all the synchronous concurrence calls from all other threads.
				// Some of them will be completed within this call. Note that the other scenario
				//  - Control.Invoke() - calls only one internal method (RunDelegateFromWorkerThread)
				//  - it does not abort waiting threads after given time.
				int dispatchId= ThreadSynchronizer.ThreadCallbackMessage;
				ThreadSynchronizer.DoEvents(null, dispatchId, dispatchId);
			}
		}

		/// <summary>
		/// Do not create default documents and docking positions as these will be created
		/// as intrinsic part of the device managers
		/// </summary>
		public void DeactivateDeviceCreationListener()
		{
			if (this.systemFolderCreatedHandler != null)
			{
				this.systemFolderCreatedHandler.Deactivate();
			}
		}

		/// <summary>
		/// Restore creation of operator panel/ste panel documents on device creation
		/// </summary>
		public void ActivateDeviceCreationListener()
		{
			if (this.systemFolderCreatedHandler != null)
			{
				this.systemFolderCreatedHandler.Activate();
			}
		}

		public void SingleSystemFolderCreated(IHmiObject folder)
		{
			if (this.systemFolderCreatedHandler != null)
			{
                if (folder is IHmiFolder folder_)
                {
                    this.systemFolderCreatedHandler.SingleSystemFolderCreated(folder_);
                }
            }
		}

		/// <summary>
		/// Has this service type default objects?
		/// </summary>
		public bool HasCreatedDefaultObjects(Type serviceType)
		{
			bool hasCreatedDefaultObjects = false;

			// Blobs cannot create default objects
			if (TypeResolver.IsHmiBlob(serviceType))
			{
				return false;
			}

			if (null != this.LoadStateSettings)
			{
				object o = this.LoadStateSettings[serviceType.FullName];
				// Older settings may hold a bool instead of LSSFlags; those count as having no
				// default objects.
				if ((null != o) && (o is LSSFlags))
				{
					LSSFlags flags = (LSSFlags)o;
					hasCreatedDefaultObjects = (0 != (flags & LSSFlags.HasCreatedDefaultObjects));
				}
			}
			return hasCreatedDefaultObjects;
		}

		/// <summary>
		/// Really make default objects persistent
		/// </summary>
		public void SetHasCreatedDefaultObjects(Type serviceType, bool set)
		{
			if (null != this.LoadStateSettings)
			{
				object o = this.LoadStateSettings[serviceType.FullName];
				// Only types already recorded in the load state settings are updated; an unknown
				// type is ignored.
				if (null != o)
				{
					// convert from old bool setting if required
					LSSFlags flags = LSSFlags.None;
					if (o is LSSFlags)
					{
						flags = (LSSFlags)o;
					}
					else if (true == (bool)o)
					{
						flags = LSSFlags.HasBeenStartedBefore;
					}


					LSSFlags  newFlags = flags;
					// Flags are only ever added here; passing false never clears
					// HasCreatedDefaultObjects.
					if (set)
					{
						newFlags |= LSSFlags.HasCreatedDefaultObjects;
					}

					// no unnecessary Settings change
					if (newFlags != flags)
					{
						this.LoadStateSettings[serviceType.FullName] = newFlags; 
					}
				}
			}
		}

		/// <summary>
		/// Load all managers, which created own default objects
		/// </summary>
		public void LoadManagersWithDefaultObjects()
		{
			Settings settings = this.LoadStateSettings;
			if (null != settings)
			{
				if (null != settings.Dictionary)
				{
					IList serviceTypes = null;
					
					// Keys are collected first and the managers loaded after the loop, so the
					// settings dictionary is not enumerated while GetService runs.
					foreach (DictionaryEntry de in settings.Dictionary)
					{
						object o = de.Value;
						if (o is LSSFlags)
						{
							LSSFlags flags = (LSSFlags)o;
							if (0 != (flags & LSSFlags.HasCreatedDefaultObjects))
							{
								if (null == serviceTypes)
								{
									serviceTypes = new ArrayList();
								}
								serviceTypes.Add(de.Key);
							}
						}
					}

					// Load all services. This method shoud be called only, if the user wants to create new objects.
					if (null != serviceTypes)
					{
						for (int i = 0; i < serviceTypes.Count; i++)
						{
							string s = (string)serviceTypes[i];		
							this.GetService(s);
						}
					}
				}
			}
		}


		#endregion

		#region CustomData

		public IDictionary CustomData
		{
			get
			{
				if (null == customData)
				{
					customData = new Hashtable();
				}
				return customData;
			}
		}

		#endregion

		#region Container Relations
		
		public void AddContainerRelation(string hmiObjectTypeFullName, string containerTypeFullName)
		{
			ICustomizationService custSrv = this.TheContext.GetService(typeof(ICustomizationService)) as ICustomizationService;
			if (null != custSrv)
			{
				bool changed = false;
				string nameOfSetting = HmiObjectConstants.nameForLoadContainedObjectsContainerRelation;
				// The setting is a table from container type name to a table whose keys are
				// contained type names; values are always null.
				object tmp = custSrv.GetSetting(CustomizationTypes.ToolBox, nameOfSetting);
				if (null == tmp)
				{
					// This settings does not exist yet
					tmp = new Hashtable();
					changed = true;
				}
				Hashtable ht = tmp as Hashtable;
				
				tmp = ht[containerTypeFullName];
				if (null == tmp)
				{
					// This settings does not exist yet
					tmp = new Hashtable();
					ht[containerTypeFullName] = tmp;
					changed = true;
				}
				Hashtable htFullNames = tmp as Hashtable;
				if (!htFullNames.ContainsKey(hmiObjectTypeFullName))
				{
					htFullNames.Add(hmiObjectTypeFullName, null);
					changed = true;
				}

				// Persist modified settings
				if (changed)
				{
					// Saved only when a table or key was added, so repeating a relation writes
					// nothing.
					custSrv.SaveSetting(CustomizationTypes.ToolBox, nameOfSetting, ht);
				}
			}
		}


		#endregion

		#region Background Save

		/// <summary>
		/// Start the background save operation.
		/// </summary>
		public void StartBackgroundSave()
		{
			if (null == this.backgroundSaveController)
			{
				// The controller is created once and reused, so a later Start resumes the same
				// instance.
				this.backgroundSaveController = new BackgroundSaveController(this.context); 
			}
			this.backgroundSaveController.Start();
		}

		/// <summary>
		/// Stop the background save operation and wait until the running background save operation is finished. 
		/// </summary>
		public void StopBackgroundSave()
		{
			if (null != this.backgroundSaveController)
			{
				this.backgroundSaveController.Stop();
			}
		}

		#endregion
      
		#region Background Load

		/// <summary>
		/// Start the background load operation.
		/// </summary>
		public void StartBackgroundLoad()
		{
			if (null == this.backgroundLoadController)
			{
				this.backgroundLoadController = new BackgroundLoadController(this.context); 
			}
			this.backgroundLoadController.Start();
		}

		/// <summary>
		/// Stop the background load operation and wait until the running background load operation is finished. 
		/// </summary>
		public void StopBackgroundLoad()
		{
			if (null != this.backgroundLoadController)
			{
				this.backgroundLoadController.Stop();
			}
		}

		/// <summary>
		/// Check if background load has finished.
		/// </summary>
		public bool IsBackgroundLoadFinished()
		{
			// Reports false when background load was never started.
			return ((null != this.backgroundLoadController) && this.backgroundLoadController.IsBackgroundLoadFinished());
		}


		#endregion
     
		#region ServiceContainer

		/// <summary>
		/// Servicecontainer
		/// </summary>
		protected override void DoServicesAttached()
		{
            // The folder creation handler is only set up for a host with a parent and not for copy
            // and paste projects.
            if ((this.Parent != null) && ("CopyPaste" != this.TheContext.ProjectPurpose))
			{
					this.systemFolderCreatedHandler = new SystemFolderCreatedHandler(this);
			}
		}

		/// <summary>
		/// Return name of load state settings
		/// </summary>
		protected override string GetLoadStateSettingsName()
		{
			return "ProjectManagerHost";
		}

		public override IContext TheContext
		{
			get
			{
				return this.context;
			}
		}

		
		/// <summary>
		/// Check, if type is allowed to be a service.
		/// </summary>
		protected override bool IsService(System.Type type, System.Type[] attrTypes)
		{
			// A service must pass the base check and implement both IManager and IHmiObjects.
			if (false == base.IsService(type, attrTypes))
			{
				return false;
			}
			if (false == typeof(IManager).IsAssignableFrom(type))
			{
				return false;
			}
			// so far every IManager is a IHmiObjects
			if (false == typeof(IHmiObjects).IsAssignableFrom(type))
			{
				return false;
			}
			return true;
		}

		public override PreDetachResult PreDetach(bool canCloseQuery)
		{
			// Stop background operations if user wants to cancel activity.
			if (false == canCloseQuery )
			{
				this.StopBackgroundSave();
				this.StopBackgroundLoad();
			}

			return base.PreDetach(canCloseQuery);
		}

		public override void PostAttach()
		{
			base.PostAttach();

			// Start background operations if we run on runtime
			if (ProjectTargets.Runtime == this.TheContext.ProjectTarget)
			{
				if (this.TheContext.IsProjectOpened)
				{
					IConfiguration cfg = context.Parent.GetService(typeof(IConfiguration)) as IConfiguration;
					if ((null != cfg) && (false == cfg.SilentMode))
					{
						// Save is started before load.
						this.StartBackgroundSave();
						this.StartBackgroundLoad();
					}
				}
			}
		}

		#endregion

		#region Private

		/// <summary>
		/// The following delegate is used with ISychroInvoke as pre loading in background 
		/// Thread can generate a lot of invoke calls.
		/// </summary>
		private delegate void EnsureDbAccessInitDelegate(HmiObjectManager manager);

		/// <summary>
		/// The following method is late invoked to set the database access, because pre loading in background 
		/// Thread can generate a lot of invoke calls.
		/// </summary>
		private void EnsureManagerDatabaseAccessInitialized(HmiObjectManager manager)
		{
			if (null != manager)
			{
				manager.DataAccess.EnsureDatabaseAccessInitialized();
			}
		}

		

		#endregion
	}
}
