/*
 * Manages the online language objects of HMI devices. Copies go through only for restores, or when
 * the project already has a language of the same culture name; otherwise a warning is shown and
 * nothing is created. A lazily built LanguagesHandler creates language objects when data access
 * starts and when a device's system folder is created. GetOnlineLanguages caches the names for one
 * device at a time. Object create and delete events, subscribed in PostAttach and removed in
 * DoPreDetach, invalidate that cache.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
  using Siemens.Welrator.Hmi.Utah.Common.Base;
  using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
  using Siemens.Welrator.Hmi.Utah.Common.Services;
  using Siemens.Welrator.Hmi.Utah.Common.Services.Interfaces;
  using Siemens.Welrator.Hmi.Utah.Project;
  using Siemens.Welrator.Hmi.Utah.Device;
  using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
  using System.Collections.Generic;

  [UtahManagerAttribute]
  [UtahLocalAttribute]
  public class OnlineLanguageManager : NameCrazyHmiObjectManager, IOnlineLanguageManager, IHmiObjects
  {
    private LanguagesHandler languagesHandler;
    internal System.ComponentModel.PropertyDescriptorCollection protoTypePropertyDescriptorCollection;
    System.Guid onlineLanguagesDeviceId = System.Guid.Empty;
    List<string> onlineLanguages;

    public OnlineLanguageManager()
      : base(typeof(HmiOnlineLanguage))
    {
    }

    /// <summary>
    /// SYSTEM: Gets called on every system folder that gets created. Uses its parameter to fill the folder
    /// </summary>
    public override void AddFolderInformation(IFolderInfo folderInfo)
    {
      if (folderInfo != null)
      {
        // A device folder with SubId 2 gets a system folder for online languages. A folder of the
        // online language type is told that it holds online language objects.
        if (folderInfo.Id.HmiType == TypeResolver.Device && folderInfo.Id.SubId == 2/*ProjectSubFolderId.ESLoop - Gets created only for ES devices*/)
        {
          folderInfo.AddFolder(TypeResolver.OnlineLanguage, 0, FolderTypes.System,
            this.GetDefaultFolderName(null), false);
        }
        else if (folderInfo.Id.HmiType == TypeResolver.OnlineLanguage)
        {
          folderInfo.AddType(TypeResolver.OnlineLanguage);
        }
      }
    }

    public override IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent,
      string name, CopyOptions options, System.Collections.IDictionary initData,
      System.Guid id, ICopier copier)
    {
      // A missing name falls back to the source name, and the checks below test that name.
      if (string.IsNullOrEmpty(name))
      {
        name = source.Name;
      }

      // Do not trigger creation of multi-language warning in case of a restore or 
      // language existence check.
      bool checkPassed = false;
      // Restore copies skip the language check and are always passed on.
      if ((this.GetCopyScenario(source, copier) & CopyScenarios.Restore) == CopyScenarios.Restore)
      {
        checkPassed = true;
      }
      else if (CultureInfoX.IsCultureName(name))
      {
        // A culture name passes only when the project language manager already has an object with
        // that name. Otherwise a warning naming the culture is shown in the output window.
        IHmiObject pLanguageObject = ((IHmiObjects)ProjectLanguageManager).GetHmiObject(name);
        checkPassed = pLanguageObject != null;
        if (!checkPassed)
        {
          // Not logged as regular error, since no clean-up done when specific language cannot be created
          CultureInfoX cultureInfo = CultureInfoX.CreateCulture(name);
          MultiLanguageString message = new MultiLanguageString("CopyLanguageWarning", GetType(), new object[] { ((System.Globalization.CultureInfo)cultureInfo).DisplayName });
          ErrorService.ShowOutputWindow();
          ErrorService.AddMessage(this, OutputChannels.Output, 0, 
            MessageLevels.Warning, message, string.Empty, null, string.Empty, null, null);
        }
      }

      // A name that is neither restored nor a culture name also leaves checkPassed false, so null
      // is returned. A passed check continues into the unique-name handling of
      // NameCrazyHmiObjectManager.CopyHmiObject.
      return checkPassed ? base.CopyHmiObject(source, parent, name, options, initData, id, copier) : null;
    }

    /// <summary>
    /// Called when the system folder creation is finished, but no children are loaded
    /// </summary>
    protected override void OnSystemFolderCreated(IHmiFolder newSystemFolder)
    {
      base.OnSystemFolderCreated(newSystemFolder);
      // Failures while creating language objects for the new folder are swallowed, so the folder
      // creation itself still completes.
      try
      {
        IHmiFolder folder = ((IHmiObject)newSystemFolder).BaseHmiObject as IHmiFolder;
        this.LanguagesHandler.MakeSureWeHaveObjectForAllLanguages(folder, true);
      }
      catch (System.SystemException)
      {
      }
    }

    public override void PostAttach()
    {
      base.PostAttach();

      // Creating or deleting any online language clears the cached device id. DoPreDetach removes
      // these handlers again; delegates to the same method on the same instance compare equal, so
      // the new delegates there remove these.
      base.ObjectCreatedEvent += new HmiObjectEventHandler(this.OnOnlineLanguageAddedRemoved);
      base.ObjectDeletedEvent += new HmiObjectEventHandler(this.OnOnlineLanguageAddedRemoved);
    }

    void OnOnlineLanguageAddedRemoved(object sender, HmiObjectEventArgs args)
    {
      // With the id reset, the next GetOnlineLanguages call for a device with a non-empty id sees
      // a mismatch and reloads from the database.
      onlineLanguagesDeviceId = System.Guid.Empty;
    }

    protected override PreDetachResult DoPreDetach(bool canCloseQuery)
    {
      // During a CanClose query nothing is released, because the close may still be aborted. Only
      // a real detach disposes the handler, drops the cache and unsubscribes.
      if (!canCloseQuery)
      {
        // cleaning up language handler
        if (languagesHandler != null)
        {
          languagesHandler.Dispose();
        }
        onlineLanguages = null;
        onlineLanguagesDeviceId = System.Guid.Empty;

        base.ObjectCreatedEvent -= new HmiObjectEventHandler(this.OnOnlineLanguageAddedRemoved);
        base.ObjectDeletedEvent -= new HmiObjectEventHandler(this.OnOnlineLanguageAddedRemoved);
      }

      return base.DoPreDetach(canCloseQuery);
    }

    protected override void DoInitializeDataAccess()
    {
      // We cannot allow the default language to be deleted
      // so check for this after data is loaded.
      this.LanguagesHandler.CheckForDeletedDefaultLanguage(true); 

      // Then creates any language objects that are still missing, through the same lazily built
      // handler.
      this.LanguagesHandler.MakeSureWeHaveObjectForAllLanguages();
    }

    /// <summary>
    /// Queries the online languages for a device
    /// </summary>
    /// <param name="device"/>
    public System.Collections.Generic.IList<string> GetOnlineLanguages(IHmiObject device)
    {
      // A null device, or one without a device object, gets a new empty list and leaves the cache
      // untouched.
      if (device == null || device.Device == null)
      {
        return new System.Collections.Generic.List<string>(0);
      }

      // The lock on the manager guards a cache that holds names for onlineLanguagesDeviceId only.
      // Calls that alternate between two devices reload each time.
      lock (this)
      {
        // get Online Languages from Database
        if (((ICachedObject)device.Device).Id != onlineLanguagesDeviceId || onlineLanguages == null)
        {
          // Load excluding the destroyed and deleted objects
          System.Collections.IList objects = DAHelper.LoadObjects(this, new MemberSelector(new ExcludeFilter(true, true, true), new DeviceNumberFilter(device.DeviceNumber), null), true);

          if (onlineLanguages == null)
          {
            onlineLanguages = new List<string>(objects.Count);
          }
          else
          {
            onlineLanguages = new List<string>(objects.Count);
          }

          foreach (IHmiObject o in objects)
          {
            onlineLanguages.Add(o.Name);
          }
          
          // Recording the device id lets later calls for the same device return the cached names
          // without a database load.
          onlineLanguagesDeviceId = ((ICachedObject)device.Device).Id;
        }

        // The read-only view wraps the cached list; a later reload for another device builds a
        // new list, so earlier callers keep what they were given.
        return onlineLanguages.AsReadOnly();
      }
    }

    /// <summary>
    /// Resolves the device's default online language system folder and delegates to the handle
    /// overload, so it returns the same limit or -1.
    /// </summary>
    public int GetNumberOfOnlineLanguages(IHmiDevice device)
    {
      IHmiFolder folder = this.GetDefaultSystemFolder(((IHmiObject)device).Handle) as IHmiFolder;
      return this.GetNumberOfOnlineLanguages(((IHmiObject)folder).Handle);
    }

    public int GetNumberOfOnlineLanguages(HmiObjectHandle deviceOnlineLanguageFolder)
    {
      // -1 is returned when the folder, the proxy service, the proxy or the property cannot be
      // resolved, or when anything throws.
      int maxNrOfOnlineLanguages = -1;

      try
      {
        IHmiObject deviceOnlineLanguageFolderObject = deviceOnlineLanguageFolder.GetHmiObject(this.ManagerHost);
        if (deviceOnlineLanguageFolderObject != null)
        {
          IHmiDevice device = deviceOnlineLanguageFolderObject.Device as IHmiDevice;
          if (this.DeviceProxyService != null)
          {
            // The value comes from a proxy for the device type, not from the objects in the
            // folder. It is therefore the allowed maximum for that type, not a current count.
            IHmiObject targetPart = this.DeviceProxyService.CreateHmiDeviceProxy(TypeResolver.OnlineLanguage, device.DeviceType);
            IPropertyAccess targetPartPropertyAccess = targetPart != null ? targetPart as IPropertyAccess : null;
            if (targetPartPropertyAccess != null)
            {
              PropertyResults result = PropertyResults.Error;
              object value = targetPartPropertyAccess.GetProperty("MaxNrOfInstances", out result);
              if (result == PropertyResults.Ok)
              {
                // The value is parsed from its text form. For example, a value whose text is "4"
                // gives 4, while non-numeric text throws into the catch below and leaves -1.
                maxNrOfOnlineLanguages = int.Parse(value.ToString());
              }
            }
          }
        }
      }
      catch (System.Exception)
      {
      }

      return maxNrOfOnlineLanguages;
    }




    internal LanguagesHandler LanguagesHandler
    {
      get
      {
        if(languagesHandler == null)
        {
          // Built on first use with the default folder name, and createForEditingLanguage is set
          // before first use. Folder creation, data access start-up and ProjectLanguageManager all
          // go through this instance.
          languagesHandler = new LanguagesHandler(this, this.GetDefaultFolderName(null), false, true);
          languagesHandler.createForEditingLanguage = true;
        }
        return languagesHandler;
      }
    }

    /// <summary>
    /// Reading this property also creates the handler if it does not exist yet.
    /// </summary>
    internal IProjectLanguageManager ProjectLanguageManager
    {
      get
      {
        return this.LanguagesHandler.ProjectLanguageManager;
      }
    }
  }
}
