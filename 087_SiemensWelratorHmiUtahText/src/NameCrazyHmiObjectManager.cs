namespace Siemens.Welrator.Hmi.Utah.Text
{
  using Siemens.Welrator.Hmi.Utah.Common.Base;
  using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
  using Siemens.Welrator.Hmi.Utah.Common.Services;
  using Siemens.Welrator.Hmi.Utah.Common.Services.Interfaces;
  using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
  using Siemens.Welrator.Hmi.Utah.Project;


  /// <summary>
  /// Abstract base class for HmiObjectManagers designed to handle localized objects
  /// HmiObject with a custom name property
  /// </summary>
  public abstract class NameCrazyHmiObjectManager : HmiObjectManager
  {
    /// <summary>
    /// Set to null in DoPreDetach; later calls through it fail after the manager has been detached.
    /// </summary>
    internal NumberPropertyHandler numberPropertyHandler;
    private SafeResourceManager safeResourceManager;

    public NameCrazyHmiObjectManager(System.Type hmiType) : base(hmiType)
    {
      this.numberPropertyHandler = new NumberPropertyHandler(this);
    }

    /// <summary>
    /// You have to overide this method in order to handle the method AddHmiObject() or
    /// AddUniqueHmiObject() in HmiObjects with a custom name property.
    /// </summary>
    public override IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, 
      CopyOptions options, System.Collections.IDictionary initData, System.Guid id, ICopier copier)
    {
      IHmiObject newObject;

      // Name handling applies only to types with unique names; all other types use the plain base
      // copy.
      if(this.HasUniqueNames == true)
      {
        // Local device copies rely on the base copy to keep names unique.
        if(copier != null && copier.CopyType != CopyTypes.Remote && copier.IsDeviceCopy)
        {
          if(source != null && source.Device != null)
          {
            // Copying within a device must ensure unique names
            newObject = base.CopyHmiObject(source, parent, name, options, initData, id, copier);
            return newObject;
          }
        }

        if(this.numberPropertyHandler.DatabaseNameService != null)
        {
          // Fetch name from source if name was not provided
          if(string.Empty == name || null == name)
          {
            // Assumes source is not null when no name was given.
            name = source.Name;
          }

          // Check for existence and get free name if name already used etc...
          if(this.numberPropertyHandler.DatabaseNameService.ExistHmiObjectName(this.HmiType, name, parent.Id) > 0)
          {
            // A name is already registered, so look for a live (not destroyed) object with that
            // name under the same parent and reuse it.
            MemberSelector memsel = new MemberSelector(new IMemberSelectorFilter[]{new NameFilter(name), new ParentFilter(parent), new StringFilter("Destroyed=0")}, null);
            System.Collections.IList list = DAHelper.LoadObjects(this, memsel);

            if(list != null && list.Count > 0)
            {
              IHmiObject foundObject = list[0] as IHmiObject;

              if(null != foundObject)
              {
                IHmiObjectState state = foundObject as IHmiObjectState;
                if (null != state)
                {
                  // Undelete
                  if (state.Deleted && !state.Destroyed )
                    foundObject.UnDelete();
                  return foundObject;
                }
              }
            }

            // Freeing and creating doesn't work if the language has been deleted, we have to recover this state
            ErrorService.AddMessageToLogFile(this, new System.InvalidOperationException("Inconsistent database name service. Trying to repair..."));
            // Reaching this point means the name service lists a name with no usable object, so
            // the name is freed before creating a new object.
            this.numberPropertyHandler.DatabaseNameService.FreeHmiObjectNames(this.HmiType, new string[]{name}.GetEnumerator(), new System.Guid[]{parent.Id}.GetEnumerator());
            this.DoInitCreationData(source, parent, name, options, ref initData, id);
            IHmiObject tmpObject = base.CopyHmiObject(source, parent, name, options, initData, id, copier);
            // The base copy may have renamed the object to avoid a clash; an object under any
            // other name is removed and null is returned.
            if(tmpObject == null || tmpObject.Name != name)
            {
              // Still a problem, something else than LanguagesMissing?
              // "Language"object hasn't been created
              string message = string.Format("Repair failed: Could not create an object of type '{0}' with name '{1}'.", this.HmiType.FullName, name);
              ErrorService.AddMessageToLogFile(this, new System.InvalidOperationException(message));
              if(tmpObject != null)
              {
                tmpObject.Delete();
                tmpObject.Destroy();
                tmpObject = null;
              }
            }
            return tmpObject;
          }
          else
          {
            this.DoInitCreationData(source, parent, name, options, ref initData, id);
            return base.CopyHmiObject(source, parent, name, options, initData, id, copier);
          }
        }
      }

      return base.CopyHmiObject(source, parent, name, options, initData, id, copier);
    }

    /// <summary>
    /// SYSTEM: This function gets called when a Manager is ready for detaching via IHmiObjectManagerAccess::PreDetach(),
    /// it manages clean up.
    /// </summary>
    /// <param name="canCloseQuery">
    /// This flag indicates whether the caller is CanClose. In this case the function must not 
    /// do any kind of clean up, because in this case it must be possible to entirely abort the project close.
    /// </param>
    protected override PreDetachResult DoPreDetach(bool canCloseQuery)
    {
      // A CanClose query must be able to abort, so nothing is disposed in that case.
      if(!canCloseQuery)
      {
        // CanClose can end with "Doing nothing", so be carefull
        if(this.numberPropertyHandler != null)
        {
          this.numberPropertyHandler.Dispose();
          this.numberPropertyHandler = null;
        }
      }
      return base.DoPreDetach(canCloseQuery);
    }

    protected virtual void DoInitCreationData(IHmiObject source, HmiObjectHandle parent, string name, 
      CopyOptions options, ref System.Collections.IDictionary initData, System.Guid id)
    {
      if(this.numberPropertyHandler.StateOfNumberFieldNameAttribute == State.Active)
      {
        // Writes the next free number into initData under the "Language" property before the
        // object is created.
        this.numberPropertyHandler.GetNewProperty(parent, ref initData, "Language");
      }
    }

    internal SafeResourceManager SafeResourceManager
    {
      get
      {
        // Created lazily on first use.
        if(safeResourceManager == null)
        {
          IHmiObjectManagerResources resources = this;
          safeResourceManager = new SafeResourceManager(resources.ResourceManager);
        }
        return safeResourceManager;
      }
    }
  }
}
