/*
 * Plugs into the type library as a client-specific handler. While active, it turns each
 * UpdateTypeLibraryClientSpecificUsages call into an ObjectChanged event wrapping the source
 * object. Activate and Deactivate only flip a flag. IsResponsible asks the classifier registered
 * in OnPostAttach. CanInstantiateAdditionalObject and HasTypeLibraryClientSpecificUsage instead
 * use the FailsafeObjectFactory, accepting an IFBlock or a failsafe-compliant IUdt. Several other
 * handler members do nothing, return empty sequences, or throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventSources
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
  /// <summary>
  /// This event source is used to fire "ChangedObject" events when an object has skipped the classification 
  /// for classified objects like udts, that are also linked inside format pou.
  /// </summary>
  internal class FailsafeTypeLibraryEventSource : AbstractDlc, IHandleClientSpecificObjects, IFailsafeEventSourcePlugin
  {
    #region IFailsafeEventSourcePlugin implementation

    public string UniqueIdentifier => "FailsafeTypeLibraryEventSource";

    public event EventHandler<FailsafeChangeEventArgs> ObjectChanged;

    /// <summary>
    /// Read only in UpdateTypeLibraryClientSpecificUsages; the other handler members behave the
    /// same whether active or not.
    /// </summary>
    private bool m_Active;

    public void Deactivate()
    {
      m_Active = false;
    }

    public void Activate()
    {
      m_Active = true;
    }

    #endregion

    #region Construction

    /// <summary>
    /// Private, so the class cannot be instantiated with new from outside it.
    /// </summary>
    private FailsafeTypeLibraryEventSource()
    {
    }

    #endregion

    #region AbstractDlc overrides

    /// <summary>
    /// Called when [post attach].
    /// </summary>
    protected override void OnPostAttach()
    {
      // classification isn't registered in automation 
      base.Register<IClassifier>(Siemens.Welrator.Safety.Interface.Dlcs.FailsafeClassifierService);
    }

    /// <summary>
    /// Called when [pre detach].
    /// </summary>
    protected override void OnPreDetach()
    {
    }

    #endregion

    #region Static members

    private static readonly Guid s_ClientGuid = new Guid("{4638EC2B-F354-483A-AA97-D2842BA7ABE0}");

    #endregion

    #region IHandleClientSpecificObjects implementation

    public Guid ClientID => s_ClientGuid;

    /// <summary>
    /// Reports the Temporary value of UserKnowHowProtectionClientInterfaceRole converted to an
    /// unsigned integer.
    /// </summary>
    uint IHandleClientSpecificObjects.Role =>
      Convert.ToUInt32(UserKnowHowProtectionClientInterfaceRole.Temporary);

    ICoreObject IHandleClientSpecificObjects.GetClientProgramFolder(ICoreObject instanceCoreObject)
    {
      throw new NotSupportedException();
    }

    string IHandleClientSpecificObjects.GetSuggestedName(ICoreObject instanceCoreObject)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// No block is ever claimed as a client block.
    /// </summary>
    bool IHandleClientSpecificObjects.IsClientBlock(ICoreObject blockCoreObject)
    {
      return false;
    }

    public bool IsResponsible(ICoreObject instanceCoreObject)
    {
      if (instanceCoreObject == null)
      {
        throw new ArgumentNullException("instanceCoreObject");
      }

      // User type data is judged only by the FailsafeCompliant domain property; every other object
      // is judged by domain membership. Only ClassifierResult.Yes yields true.
      if (instanceCoreObject.IsUserTypeData())
      {
        return Resolve<IClassifier>().HasDomainProperty(instanceCoreObject, "FailsafeCompliant") == ClassifierResult.Yes;
      }
      else
      {
        return Resolve<IClassifier>().IsInDomain(instanceCoreObject) == ClassifierResult.Yes;
      }
    }

    /// <summary>
    /// No extra objects are added for release or PLC update.
    /// </summary>
    public IEnumerable<ICoreObject> GetAdditionalObjectsForRelease(ICoreObject instanceCoreObject)
    {
      return Enumerable.Empty<ICoreObject>();
    }

    public IEnumerable<ICoreObject> GetAdditionalObjectsForPlcUpdate(ICoreObject coreObject)
    {
      return Enumerable.Empty<ICoreObject>();
    }

    public void AfterCreateVersionContent(ICoreObject copyInstanceCoreObject)
    {
    }

    public void AfterCreateInstance(ICoreObject instanceCoreObject, IEnumerable<ICoreObject> additionalCoreObjects)
    {
    }

    public void RelinkInstanceWithAdditionalObjects(ICoreObject instanceCoreObject, IEnumerable<ICoreObject> additionalCoreObjects)
    {
    }

    public bool CanInstantiateAdditionalObject(ICoreObject controllerTarget, ICoreObject additionalObject)
    {
      return IsSafetyObject(additionalObject);
    }

    private bool IsSafetyObject(ICoreObject additionalObject)
    {
      // An object that yields an IFBlock counts without the UDT attempt. Otherwise it must yield
      // an IUdt whose IsFailsafeCompliant is true. The discard keeps just the success flag of the
      // first attempt.
      return ((IAbstractFailsafeObjectFactory<ICoreObject>)FailsafeObjectFactory).TryCreate<IFBlock>(additionalObject, out var _) ||
             (((IAbstractFailsafeObjectFactory<ICoreObject>)FailsafeObjectFactory).TryCreate<IUdt>(additionalObject, out var udt) && udt.IsFailsafeCompliant);
    }

    public bool HasTypeLibraryClientSpecificUsage(ICoreObject sourceObject)
    {
      return IsSafetyObject(sourceObject);
    }

    /// <summary>
    /// The null check on sourceObject runs only while active, so an inactive instance accepts null.
    /// targetObject is never used.
    /// </summary>
    public bool UpdateTypeLibraryClientSpecificUsages(ICoreObject sourceObject, ICoreObject targetObject)
    {
      // this is the connection to the rest of the system.
      if (m_Active)
      {
        if (sourceObject == null)
        {
          throw new ArgumentNullException("sourceObject");
        }

        // Wraps both the source object's Id and the object itself, so subscribers get the changed
        // object without a lookup.
        this.ObjectChanged?.Invoke(this,
          new FailsafeObjectChangedEventArgs(
            new ChangedCoreObject(sourceObject.Id, sourceObject))
          );
      }

      // Returns true whether or not an event was raised.
      return true;
    }
    #endregion
  }
}
