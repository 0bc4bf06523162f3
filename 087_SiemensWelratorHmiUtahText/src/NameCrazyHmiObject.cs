namespace Siemens.Welrator.Hmi.Utah.Text
{
  using Siemens.Welrator.Hmi.Utah.Common.Base;
  using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
  using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;


  /// <summary>
  /// HmiObject with a custom name property
  /// </summary>
  public abstract class NameCrazyHmiObject : HmiObject
  {
    public NameCrazyHmiObject()
    {
    }

    /// <summary>
    /// SYSTEM: Called before the object gets marked as deleted.
    /// </summary>
    protected override void SetDeletedName()
    {
    }

    /// <summary>
    /// SYSTEM: Called after an object gets undeleted.
    /// </summary>
    protected override void SetOriginalName()
    {
    }

    /// <summary>
    /// Renames to a fresh GUID before destruction so the old name becomes free for a new object
    /// under the same parent.
    /// </summary>
    protected override void DoDestroy()
    {
      try
      {
        // make Name unique
        this.Name = System.Guid.NewGuid().ToString();
      }
      catch(System.SystemException systemException)
      {
        // A failed rename is only logged; destruction still proceeds.
        LanguageDebug.LogException(this, systemException);
      }

      base.DoDestroy();
    }

    protected override void OnObjectDeleted(bool root)
    {
      // Renumbering runs before the base deletion notification so listeners see the updated
      // numbering.
      this.HandleOnObjectDeleted(root);
      base.OnObjectDeleted(root);
    }

    protected override void OnObjectUnDeleted(bool root)
    {
      this.HandleOnObjectUnDeleted(root);
      base.OnObjectUnDeleted(root);
    }


    protected virtual void HandleOnObjectDeleted(bool root)
    {
      try
      {
        // Assumes the manager derives from NameCrazyHmiObjectManager; if not, the null access is
        // caught below and only logged.
        NameCrazyHmiObjectManager ncom = this.Manager as NameCrazyHmiObjectManager;
        if(ncom.numberPropertyHandler.StateOfNumberFieldNameAttribute == State.Active)
        {
          // Prepare modification
          this.PrepareModification();
          ncom.numberPropertyHandler.HandleDelete(this, "Language");
          this.OnInternalObjectChanged("Deleted", false);
        }
      }
      catch(System.SystemException systemException)
      {
        LanguageDebug.LogException(this, systemException);
      }
    }

    protected virtual void HandleOnObjectUnDeleted(bool root)
    {
      try
      {
        NameCrazyHmiObjectManager ncom = this.Manager as NameCrazyHmiObjectManager;
        if(ncom.numberPropertyHandler.StateOfNumberFieldNameAttribute == State.Active)
        {
          // Prepare modification
          this.PrepareModification();
          ncom.numberPropertyHandler.HandleUnDelete(this, "Language");
          this.OnInternalObjectChanged("Deleted", true);
        }
      }
      catch(System.SystemException systemException)
      {
        LanguageDebug.LogException(this, systemException);
      }
    }

    /// <summary>
    /// Gives the manager access to the base Destroy and Rename that derived classes override or
    /// hide.
    /// </summary>
    protected internal void BaseDestroy()
    {
      base.Destroy();
    }

    /// <summary>
    /// The Name properties of objects with a custom name property must not be accessed directly
    /// </summary>
    protected internal void BaseRename(string newValue)
    {
      base.Rename(newValue, false);
    }

    public override void Destroy(bool destroyReferences, bool root)
    {
      // Cleanup always runs, but base destruction is skipped for the root object.
      this.DoCleanUpForDestroy();
      if(!root)
        base.Destroy(destroyReferences, root);
    }

    /// <summary>
    /// Allows the derived class to clean up
    /// </summary>
    protected virtual void DoCleanUpForDestroy()
    {
    }
  }
}
