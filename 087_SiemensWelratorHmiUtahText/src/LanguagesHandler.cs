/*
 * Keeps each system folder with a given name supplied with one object per project language. The
 * constructor finds the project language manager through the context's manager host and subscribes
 * to the added and removed events of its language collection. Those events walk the matching
 * system folders and create, undelete or delete the object named after the language. The
 * MakeSureWeHaveObjectForAllLanguages overloads reconcile a folder on demand: they rename objects
 * to mapped culture names, delete those that still match no language, and create missing ones.
 * Per-folder collections can be kept open on request; Dispose unhooks the events and disposes
 * them.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Keeps the objects of a system folder in step with the project languages:
	/// creating, deleting and undeleting them when languages are added or removed.
	/// </summary>
	internal class LanguagesHandler : IDisposable
	{
		/// <summary>
		/// These delegates are stored so DoEvents(false) can remove the same instances it added.
		/// </summary>
		private HmiObjectEventHandler LanguageAddedHandler;
		private HmiObjectEventHandler LanguageRemovedHandler;
		private IHmiObjects hmiObjectManager;
		/// <summary>
		/// When true, an added language is created directly instead of undeleting an existing
		/// object, and reconciliation requests an object for every project language.
		/// </summary>
		private bool CreateAlways;
		private IProjectLanguageManager projectLanguageManager;
		/// <summary>
		/// When true, reconciliation creates an object for the editing language if the folder is
		/// left with none, except in import projects.
		/// </summary>
		internal bool createForEditingLanguage;
		/// <summary>
		/// Kept collections keyed by folder id. This is null when not requested, and then each
		/// collection is disposed right after use.
		/// </summary>
		private System.Collections.Hashtable collections;
		private string FolderName = string.Empty;
		private ICultureMappingService cultureMappingService;

		public LanguagesHandler(IHmiObjects hmiObjectManager, string folderName, bool CreateAlways, bool createCollectionDictionary)
		{
			this.hmiObjectManager = hmiObjectManager;
			this.CreateAlways = CreateAlways;
			this.FolderName = folderName;
			collections = createCollectionDictionary ? new System.Collections.Hashtable() : null; 
			// Without the manager host service, projectLanguageManager stays null and no events
			// are hooked.
			IManagerHost managerHost = this.hmiObjectManager.Context.GetService(typeof(IManagerHost)) as IManagerHost;
			if(managerHost != null)
			{
				projectLanguageManager = managerHost[TypeResolver.TextLanguage] as IProjectLanguageManager;
				DoEvents(true);
			}
		}

		public LanguagesHandler(IHmiObjects hmiObjectManager, string folderName) : this(hmiObjectManager, folderName, false, false) {}

		// this does a sanity check on if we have any request from language manager to destroy some defaults, 
		// if so then it deletes (and destroys only in hu case) and undeletes the object accordingly in all system folders
		public void CheckForDeletedDefaultLanguage(bool destroy)
		{
			try
			{
                // Only the concrete HmiProjectLanguageManager exposes the pending deletion
                // request; if none is pending, nothing happens.
                HmiProjectLanguageManager hmiProjectLanguageManager = ProjectLanguageManager as HmiProjectLanguageManager;
                if (hmiProjectLanguageManager != null && hmiProjectLanguageManager.CheckDefaultObjectsForDeletion != null)
				{
					ArrayList folders = new ArrayList();
					ArrayList deleteme = new ArrayList();
					// the parents of the objects about to be deleted are temporarily stored in a List.
                    foreach (object obj in hmiProjectLanguageManager.CheckDefaultObjectsForDeletion.languageDeleted)
					{
						MemberSelector selector;
						// Each deleted language name selects every object with that name in the
						// manager, across all folders.
						selector = new MemberSelector(new NameFilter((string)obj), null);

						using(IHmiObjectCollection collection = hmiObjectManager.GetHmiObjectCollection(null, selector))
						{
							if(collection != null)
							{
								foreach(IHmiObject deleteObj in collection)
								{
									if (deleteObj != null)
									{
										// A parent is recorded once per object found, so each
										// folder later gets one creation for each such object it
										// held.
										folders.Add(deleteObj.Parent);
										deleteme.Add(deleteObj);
									}
								}
							}
						}
					}

					// we could have directly deleted the objects and undeleted them in above collection trolling, but there will be HmiChange objects deleted aswell and those fake NameCrazy objects don't need to suffer that..

					foreach(IHmiObject hmiObjectToDelete in deleteme)
					{
						// Only objects backed by NameCrazyHmiObject are deleted. When destroy is
						// set, the object is renamed to a new Guid first, so it no longer carries
						// the language name when it is deleted and destroyed.
						NameCrazyHmiObject ncho = hmiObjectToDelete.BaseHmiObject as NameCrazyHmiObject;
						if (ncho != null)
						{
							if (destroy)
								ncho.BaseRename(Guid.NewGuid().ToString());
							hmiObjectToDelete.Delete();
							if (destroy)
								ncho.BaseDestroy();
						}
					}

					// The foreach casts each recorded Parent to HmiObjectHandle, and each parent
					// receives an object named after languageCreated.
					foreach(HmiObjectHandle handle in folders)
                        hmiObjectManager.CreateHmiObject(handle, hmiProjectLanguageManager.CheckDefaultObjectsForDeletion.languageCreated);
				}
			}
			catch(SystemException ex)
			{
				LanguageDebug.LogException(this, ex);
			}
		}

		public void MakeSureWeHaveObjectForAllLanguages()
		{
			MakeSureWeHaveObjectForAllLanguages(false);
		}
		
		public void MakeSureWeHaveObjectForAllLanguages(IHmiFolder folder) 
		{
			MakeSureWeHaveObjectForAllLanguages(folder, false);
		}
		
		public void MakeSureWeHaveObjectForAllLanguages(bool destroy)
		{
			// Only folders whose device has a proxy are reconciled.
			IList SystemFolders = hmiObjectManager.GetAllSystemFolders();

			if(SystemFolders != null)
			{
				if(SystemFolders.Count > 0)
				{
					foreach(object obj in SystemFolders)
					{
						if (obj != null)
						{
							IHmiFolder folder = obj as IHmiFolder;
							if (folder != null && folder.Device.Proxy != null) //everything requiring language will have non-null Proxy
								MakeSureWeHaveObjectForAllLanguages(folder, destroy);
						}
					}
				}
			}
		}
		
		public void MakeSureWeHaveObjectForAllLanguages(IHmiFolder folder, bool destroy) 
		{
			// Folders with another name, folders still being created, and folders that are both
			// deleted and destroyed are skipped.
			if(folder != null && folder.Name == FolderName && !folder.Creating)
			{
				IHmiObjectState HmiObjectState = folder as IHmiObjectState;
				if(HmiObjectState != null)
				{
					if(HmiObjectState.Deleted && HmiObjectState.Destroyed)
						return;
				}

				IHmiObjectCollection collection = folder.GetSubHmiObjects(hmiObjectManager.HmiType);
				// A kept collection is disposed in Dispose; otherwise it is disposed right here.
				using(collections != null ? null : collection)
				{
                    // The count starts at the number of objects and drops for each one scheduled
                    // for deletion. For example, 3 objects with 2 unmatched leave 1, so no
                    // editing-language object is created.
                    int count = collection.Count;
					ArrayList deleteme = new ArrayList();
					foreach(IHmiObject hmiObject in collection)
					{
						if (hmiObject != null && ProjectLanguageManager.GetHmiObject(hmiObject.Name) == null)
						{
                            string name = hmiObject.Name;
                            // A name that matches no language is mapped to a culture name. If the
                            // mapping changes it, the object is renamed and checked again, so it
                            // is deleted only when neither name matches.
                            string match = CultureMappingService.MapCultureName(name);

                            if (match != name)
                            {
                                hmiObject.Name = match;
                            }

                            if (ProjectLanguageManager.GetHmiObject(hmiObject.Name) == null)
                            {
                                deleteme.Add(hmiObject);
                                count--;
                            }
						}
					}

					// Deletion waits until the enumeration above has finished. The same
					// rename-then-destroy order is used as in CheckForDeletedDefaultLanguage.
					foreach(IHmiObject hmiObjectToDelete in deleteme)
					{
						NameCrazyHmiObject ncho = hmiObjectToDelete.BaseHmiObject as NameCrazyHmiObject;
						if (ncho != null)
						{
							if (destroy)
								ncho.BaseRename(Guid.NewGuid().ToString());
							hmiObjectToDelete.Delete();
							if (destroy)
								ncho.BaseDestroy();
						}
					}

					// Creation is requested for every project language, whether or not the folder
					// already holds an object with that name.
					if(CreateAlways)
					{
						using(IHmiObjectCollection languages = projectLanguageManager.GetLanguages())
						{
							if(languages != null)
							{
								foreach(IHmiObject language in languages)
								{
									if (language != null)
									{
										hmiObjectManager.CreateHmiObject(folder.Handle, language.Name);
									}
								}
							}
						}
					}

					if(createForEditingLanguage && count <= 0 && !HmiObjectConstants.IsImportProject(hmiObjectManager.Context))
						hmiObjectManager.CreateHmiObject(folder.Handle, projectLanguageManager.EditingLanguageName);
					
					// The collection stays open and is kept per folder id; it is disposed in
					// Dispose, or here when the folder is handled again.
					if(collections != null)
					{
						// An older collection kept for this folder is disposed unless it is the
						// same instance, so the collection just stored is never disposed here.
						IHmiObjectCollection kept = collections[folder.Id] as IHmiObjectCollection;
						if(kept != null && kept != collection)
							kept.Dispose();
						collections[folder.Id] = collection;
					}
				}
			}
		}

		public void Dispose()
		{
			// Events are unhooked first, so no language change is handled while the kept
			// collections are being disposed.
			DoEvents(false);
			if(collections != null)
			{
				foreach(object obj in collections.Values)
				{
					if (obj != null)
					{
                        IHmiObjectCollection collection = obj as IHmiObjectCollection;
						if (collection != null)
							collection.Dispose();
					}
				}
			}
		}

		public IProjectLanguageManager ProjectLanguageManager {get {return projectLanguageManager;}}
		/// <summary>
		/// Returns the collection kept for a folder id. It returns null when none is kept for that
		/// id or when collections were not requested.
		/// </summary>
		public IHmiObjectCollection this[Guid id]
		{
			get 
			{
				if(collections != null && collections.ContainsKey(id))
					return collections[id] as IHmiObjectCollection;
				return null;
			}
		}
		#region Private Methods

        private ICultureMappingService CultureMappingService
        {
            get
            {
                // The service is looked up lazily. If it is absent, the field stays null and the
                // lookup is retried on the next access.
                if (cultureMappingService == null)
                {
                    cultureMappingService = hmiObjectManager.Context.GetService(typeof(ICultureMappingService)) as ICultureMappingService;
                }

                return cultureMappingService;
            }
        }
		private void OnLanguageAdded(object sender, HmiObjectEventArgs he)
		{
			HandleLanguageChanges(he.Object, true);
		}

		private void OnLanguageRemoved(object sender, HmiObjectEventArgs he)
		{
			HandleLanguageChanges(he.Object, false);
		}

		private void HandleLanguageChanges(IHmiObject language, bool Added)
		{
			try
			{
				if(language != null)
				{
					// Any SystemException raised while walking the folders and not rethrown by the
					// check below is logged. The remaining folders are then skipped.
					IList SystemFolders = hmiObjectManager.GetAllSystemFolders();

					if(SystemFolders != null)
					{
						if(SystemFolders.Count > 0)
						{
							foreach(object obj in SystemFolders)
							{
								if (obj != null)
								{
									IHmiObject folder = obj as IHmiObject;
									// Folders are matched by name only here, without the proxy
									// check used in reconciliation.
									if (folder != null && folder.Name == FolderName)
									{
										if(Added)
										{
											if(CreateAlways)
												hmiObjectManager.CreateHmiObject(folder.Handle, language.Name);
											else
												HandleIfExist(language, folder, true);
										}
										else
											HandleIfExist(language, folder, false);
									}
								}
							}
						}
					}
				}
			}
			catch(SystemException ex)
			{
				Siemens.Welrator.Hmi.Utah.Project.ProjectError.CheckRethrowGlobalExceptions(ex);
				LanguageDebug.LogException(this, ex);
			}
		}

		/// <summary>
		/// Loads every object with the language name under the folder. When a language is added, it
		/// undeletes those that are deleted but not destroyed; when one is removed, it deletes
		/// every object found, whatever its state.
		/// </summary>
		private void HandleIfExist(IHmiObject language, IHmiObject folder, bool Added)
		{
			IHmiObjectManagerDataAccess hmiObjectManagerDataAccess = hmiObjectManager as IHmiObjectManagerDataAccess;
			if(hmiObjectManagerDataAccess != null)
			{
				MemberSelector memberSelector = new MemberSelector(
					new NameFilter(language.Name),
					new ParentFilter(folder.Handle), null);

				IList objects = DAHelper.LoadObjects(hmiObjectManagerDataAccess, memberSelector);
				if (objects != null && objects.Count > 0)
				{
					foreach (object obj in objects)
					{
						if (obj != null)
						{
							IHmiObject hObject = obj as IHmiObject;
							if (hObject != null)
							{
								IHmiObjectState HmiObjectState = hObject as IHmiObjectState;
								if (HmiObjectState != null)
								{
									if (Added)
									{
										if ((HmiObjectState.Deleted) && (!HmiObjectState.Destroyed))
											hObject.UnDelete();
									}
									else
										hObject.Delete();

								}
							}
						}
					}
				}
			}
		}

		#endregion //Private Methods

		/// <summary>
		/// Unhooking removes the stored delegates and clears them, so a second unhook does nothing.
		/// </summary>
		private void DoEvents(bool Hook)
		{
			if(projectLanguageManager != null)
			{
				IHmiObjectCollection importedLanguages = projectLanguageManager.GetLanguages();
				if(importedLanguages != null)
				{
					IHmiObjectCollectionEvents hmiObjectCollectionEvents = importedLanguages as IHmiObjectCollectionEvents;
					if(hmiObjectCollectionEvents != null)
					{
						if(Hook)
						{
							LanguageAddedHandler = new HmiObjectEventHandler(OnLanguageAdded);
							hmiObjectCollectionEvents.ObjectAddedEvent += LanguageAddedHandler;
							LanguageRemovedHandler = new HmiObjectEventHandler(OnLanguageRemoved);
							hmiObjectCollectionEvents.ObjectRemovedEvent += LanguageRemovedHandler;
						}
						else
						{
							if(LanguageAddedHandler != null)
							{
								hmiObjectCollectionEvents.ObjectAddedEvent -= LanguageAddedHandler;
								LanguageAddedHandler = null;
							}

							if(LanguageRemovedHandler != null)
							{
								hmiObjectCollectionEvents.ObjectRemovedEvent -= LanguageRemovedHandler;
								LanguageRemovedHandler = null;
							}
						}
					}
				}
			}
		}
	}
}
