using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Framework;

/// <summary>
/// Class for handling 'typ O' messages (the new system folder was created routine).
/// </summary>
public class SystemFolderCreatedHandler
{
    /// <summary>
    /// Keeps the handle lists of managers that are not loaded yet. When a manager loads, its
    /// pending handles are replayed and its entry is removed.
    /// </summary>
    private readonly ManagerHost managerHost;
    private Settings settings;
    private bool hooked;

    /// <summary>
    /// Default constructor.
    /// This will hook up the needed events.
    /// </summary>
    /// <param name="managerHost"></param>
    public SystemFolderCreatedHandler(ManagerHost managerHost)
    {
        this.managerHost = managerHost;
        settings = null;

        InitializeSettings();
        HookEvents();
    }

    /// <summary>
    /// Called by constructor to initialize data.
    /// </summary>
    private void InitializeSettings()
    {
        if (!Context.IsProjectNewCreated)
        {
            // An existing project reopens the stored lists, so handles recorded in earlier
            // sessions are still replayed.
            settings = Settings.Open("SystemFolderCreated", Context);
        }
        else
        {
            settings = Settings.Create("SystemFolderCreated", Context);
            var serviceNames = managerHost.GetUnloadedServiceTypes();
            if (serviceNames != null)
            {
                // We could have more than one Service type not loaded yet.
                for (int i = 0; i < serviceNames.Count; i++)
                {
                    var newList = new HmiObjectHandleList();
                    // A new project seeds every unloaded manager with HmiObjectHandle.Empty. This
                    // makes HandleManagerLoaded call CallDoSystemFolderCreated with that handle
                    // once the manager loads.
                    newList.Add(HmiObjectHandle.Empty);

                    var aName = (string)serviceNames[i];
                    settings[aName] = newList;
                }
            }
        }
    }

    /// <summary>
    /// Ensure that we do not handle the Events any more, so that this object can be freed by the garbage collector.
    /// </summary>
    public void Deactivate()
    {
        UnhookEvents();
    }

    /// <summary>
    /// Ensure that we are really handling the Events.
    /// </summary>
    public void Activate()
    {
        HookEvents();
    }

    /// <summary>
    /// Logic to handle <see cref="SystemFolderCreatedEventArgs"/>.
    /// </summary>
    /// <param name="folder">The newly created systemfolder (should be the FolderType data).</param>
    public void SingleSystemFolderCreated(IHmiFolder folder)
    {
        if (folder != null && settings != null)
        {
            var aName = folder.SourceHmiTypeFullName;
            if (aName != null)
            {
                var handleList = settings[aName] as IHmiObjectHandleList;
                if (handleList == null)
                {
                    // OK, a new one...
                    handleList = new HmiObjectHandleList();
                    settings[aName] = handleList;
                }

                // The Contains check keeps each handle in a list at most once.
                if (!handleList.Contains(folder.Handle))
                {
                    // OK, a new one...
                    handleList.Add(folder.Handle);
                    settings.Modified = true;
                }
            }
        }
    }

    /// <summary>
    /// Hooks up the needed events.
    /// </summary>
    private void HookEvents()
    {
        // The hooked flag makes HookEvents and UnhookEvents safe to call repeatedly, so Activate
        // and Deactivate never subscribe twice.
        if (!hooked)
        {
            // Need to get information when a service was loaded.
            managerHost.ServiceLoadedEvent += HandleManagerLoaded;

            if (Context.Parent != null)
            {
                // If there is no parent, there is no DeviceManager.
                var manager = DeviceManagerEvents;
                if (manager != null)
                {
                    DeviceManagerEvents.ObjectCreatedEvent += HandleDeviceCreated;
                    DeviceManagerEvents.ObjectDeletedEvent += HandleDeviceDeleted;
                }
            }

            hooked = true;
        }
    }

    /// <summary>
    /// Removes the event handlers.
    /// </summary>
    private void UnhookEvents()
    {
        if (hooked)
        {
            managerHost.ServiceLoadedEvent -= HandleManagerLoaded;

            if (Context.Parent != null)
            {
                // If there is no parent, there is no DeviceManager.
                var manager = DeviceManagerEvents;
                if (manager != null)
                {
                    DeviceManagerEvents.ObjectCreatedEvent -= HandleDeviceCreated;
                    DeviceManagerEvents.ObjectDeletedEvent -= HandleDeviceDeleted;
                }
            }

            hooked = false;
        }
    }

    /// <summary>
    /// Handle the 'manager loaded' situation.
    /// </summary>
    private void HandleManagerLoaded(object sender, ServiceChangedEventArgs args)
    {
        if (settings != null)
        {
            var manager = args.ServiceInstance as IHmiObjects;
            if (manager is INameServiceSupport)
            {
                // Folder managers get no replay, but their entry is still removed below.
                if (TypeResolver.Folder != manager.HmiType)
                {
                    var handleList = settings[manager.HmiType.FullName] as IHmiObjectHandleList;
                    if (handleList != null)
                    {
                        // In the startup phase it is possible that there are more than one Systemproject.
                        foreach (HmiObjectHandle aHandle in (IEnumerable)handleList)
                        {
                            // OK, this is really special, the handle is the id of the handle for unresolved IHmiFolder.
                            CallDoSystemFolderCreated(manager, aHandle);
                        }
                    }
                }

                // The entry is removed whether or not any handles were replayed, so each manager
                // is notified at most once per stored list.
                settings.Remove(manager.HmiType.FullName);
            }
        }
    }

    /// <summary>
    /// Called to check for new created systemfolders.
    /// This happens synchronously with other calls to the same managers.
    /// </summary>
    private void HandleDeviceCreated(object sender, HmiObjectEventArgs args)
    {
        // Recreated objects are not handled here.
        if (args != null &&
            args is ObjectCreatedEventArgs &&
            ((ObjectCreatedEventArgs)args).Recreated)
        {
            return;
        }

        if (settings != null)
        {
            var handle = args.Object;
            // The device handle is recorded for every manager that is still unloaded; managers
            // that are already loaded are not notified here.
            var serviceNames = managerHost.GetUnloadedServiceTypes();

            // This assumes GetUnloadedServiceTypes returns a list here; InitializeSettings checks
            // the same call for null, but this loop does not.
            foreach (string serviceName in serviceNames)
            {
                var handleList = settings[serviceName] as IHmiObjectHandleList;
                if (handleList == null)
                {
                    // OK, a new one...
                    handleList = new HmiObjectHandleList();
                    settings[serviceName] = handleList;
                }

                if (!handleList.Contains(handle.Handle))
                {
                    // OK, a new one...
                    handleList.Add(handle.Handle);
                    settings.Modified = true;
                }
            }
        }
    }

    /// <summary>
    /// Called to check for deleted systemfolders.
    /// </summary>
    private void HandleDeviceDeleted(object sender, HmiObjectEventArgs args)
    {
        if (settings != null)
        {
            if (args.Object is IHmiDevice device)
            {
                var isModified = false;
                var removeList = new ArrayList();

                foreach (DictionaryEntry entry in settings.Dictionary)
                {
                    if (entry.Value is IHmiObjectHandleList handleLlist)
                    {
                        var index = handleLlist.IndexOf(device.Handle);
                        if (0 <= index)
                        {
                            ((IList)handleLlist).RemoveAt(index);
                            isModified = true;
                        }

                        // A list that becomes empty loses its whole key in the loop below instead
                        // of staying as an empty entry.
                        if (((ICollection)handleLlist).Count == 0)
                        {
                            removeList.Add((string)entry.Key);
                        }
                    }
                }

                if (0 < removeList.Count)
                {
                    foreach (string key in removeList)
                    {
                        settings.Remove(key);
                    }

                    // After keys are removed, Modified is not set to true here, even when handles
                    // were also removed from other lists.
                    isModified = false;
                }

                if (isModified)
                {
                    settings.Modified = true;
                }
            }
        }
    }

    /// <summary>
    /// Call this method to make the callback DoSystemFolderCreated()
    /// </summary>
    /// <param name="manager">The Manager (for the DoSystemFolderCreated callback).</param>
    /// <param name="handle">The Handle (or handle of the folder).</param>
    private void CallDoSystemFolderCreated(IHmiObjects manager, HmiObjectHandle handle)
    {
        if (manager is INameServiceSupport support)
        {
            // A handle of folder type is resolved and passed directly. Any other handle is treated
            // as a device whose system folders are looked up.
            if (TypeResolver.Folder == handle.HmiType)
            {
                // This should have point to a new systemproject.
                var hmiObject = handle.GetHmiObject(Context);
                support.DoSystemFolderCreated(hmiObject);
            }
            else
            {
                // OK, determine the systemfolders for this...
                var objects = manager.GetSystemFolders(handle);

                if (objects != null)
                {
                    // Suppress Undo for these operations.
                    using var uch = new Common.Services.UndoControlHolder(Context, new UndoControlEventArgs(true));
                    for (var i = 0; i < objects.Count; i++)
                    {
                        var create = objects[i] as IHmiObject;
                        try
                        {
                            support.DoSystemFolderCreated(create);
                        }
                        catch (Exception ex)
                        {
                            // A failure for one folder is logged and the loop continues with the
                            // remaining folders.
                            ErrorService.AddMessageToLogFile(this, ex);
                        }
                    }
                }
            }
        }
    }

    private IContext Context => managerHost.TheContext;

    private IHmiObjectManagerEvents DeviceManagerEvents => managerHost[TypeResolver.Device] as IHmiObjectManagerEvents;

    private IEventManager EventManager => ((IServiceProvider)Context).GetService(typeof(IEventManager)) as IEventManager;
}
