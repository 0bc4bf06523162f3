using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
  /// <summary>
  /// Defines how to adapt the given instruction if the instruction contains an identstate with "Adapt".
  /// <para>
  /// internal.
  /// </para>
  /// </summary>
  internal class InstructionAdaption
  {
    #region Fields

    /// <summary>
    /// Instruction ident that should be adapted.
    /// </summary>
    private readonly Instruction m_InstructionIdent;

    /// <summary>
    /// Reference to the library element service for instruction idents.
    /// </summary>
    private ILibraryElementServicesPrivate m_LibraryElementServices;

    /// <summary>
    /// Helper class to check library version.
    /// </summary>
    private ILibraryVersionChecker m_LibraryVersionChecker;

    /// <summary>
    /// The adaption that should be used if the instruction is applicable for an compatble version change.
    /// </summary>
    private readonly CompatibleVersionChangeAdaption m_CompatibleVersionChangeAdaption;

    #endregion //Fields

    #region Members

    /// <summary>
    /// Gets the library element services.
    /// </summary>
    /// <value>
    /// The library element services.
    /// </value>
    private ILibraryElementServicesPrivate LibraryElementServices
    {
      get
      {
        // Resolved once from the instruction and cached for all later calls on this adaption.
        return m_LibraryElementServices ?? (m_LibraryElementServices = m_InstructionIdent.LibElementServices);
      }
    }

    /// <summary>
    /// Gets the lib version checker.
    /// If not already set the LibraryVersionChecker will be created.
    /// </summary>
    /// <value>
    /// The lib version checker.
    /// </value>
    private ILibraryVersionChecker LibVersionChecker
    {
      get
      {
        // Created on first use and bound to this instruction, so later checks reuse the same
        // checker.
        return m_LibraryVersionChecker ?? (m_LibraryVersionChecker = new LibraryVersionChecker(m_InstructionIdent));
      }
    }

    #endregion //Members

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="InstructionAdaption"/> class.
    /// </summary>
    /// <param name="instruction">Instruction ident.</param>
    internal InstructionAdaption(Instruction instruction)
    {
      m_InstructionIdent = instruction;
      m_CompatibleVersionChangeAdaption = new CompatibleVersionChangeAdaption(instruction);
    }

    #endregion //Constructor

    #region Methods

    /// <summary>
    /// Execute all adaption methods.
    /// </summary>
    internal void AdaptInternal()
    {
      // Remove work flow state UncheckedIdent.
      if ((m_InstructionIdent.TempIdentState & IdentStates.UncheckedIdent) != 0)
      {
        // Cleared before any other step so that an early return still leaves the instruction
        // marked as checked.
        m_InstructionIdent.TempIdentState &= ~IdentStates.UncheckedIdent;
      }

      // Reset version string cache.
      m_InstructionIdent.DisplayVersionStringCache = null;

      // Runs before the category 1 adaption and relinking, so the counters compare against the
      // version id of the proxy that is still linked.
      UpdateSymbolInformationCounter();

      // Adapt category 1 states
      m_CompatibleVersionChangeAdaption.Adapt(m_InstructionIdent.TempIdentState);

      // If the proxy is missing, only type information is present or the ID description changed,
      // no relink is attempted and the state set so far stays as it is.
      if (m_InstructionIdent.TempIdentState.HasFlag(IdentStates.ProxyNotAvailable) ||
          m_InstructionIdent.TempIdentState.HasFlag(IdentStates.OnlyTypeInformationAvailable) ||
          m_InstructionIdent.TempIdentState.HasFlag(IdentStates.IDDescriptionHasChanged))
      {
        return;
      }

      // Relink with proxy if link creation is needed.
      if ((m_InstructionIdent.TempIdentState & IdentStates.WatchIdentGuidChanges) != 0)
      {
        // The flag is cleared before relinking, so a failed relink leaves ProxyNotAvailable as the
        // only state rather than asking for another relink.
        m_InstructionIdent.TempIdentState &= ~IdentStates.WatchIdentGuidChanges;
        LinkToProxyWithIdentGuid();
        return;
      }

      // Without TRefProxyAvailable there is no T-ref to replace, so the current link is kept.
      if ((m_InstructionIdent.TempIdentState & IdentStates.TRefProxyAvailable) == 0)
      {
        return;
      }

      // On failure CloseTRefToInstructionProxy has already set ProxyNotAvailable, so nothing is
      // left to do here.
      if (!CloseTRefToInstructionProxy())
      {
        return;
      }

      // Update ident with library information.
      m_InstructionIdent.GetIdentDataFromLibraryProxy();

      // The whole temporary state is overwritten by the new version check, so flags set earlier in
      // this method do not survive it.
      m_InstructionIdent.TempIdentState = LibVersionChecker.CheckForCompatibleLibraryVersion();
      // A second adaption runs only when the fresh version check reports a changed ID description.
      if (m_InstructionIdent.TempIdentState.HasFlag(IdentStates.IDDescriptionHasChanged))
      {
        m_CompatibleVersionChangeAdaption.Adapt(m_InstructionIdent.TempIdentState);
      }
    }

    /// <summary>
    /// Adapts the instruction and notify the event dispatcher.
    /// </summary>
    /// <param name="myEventDispatcher">My event dispatcher.</param>
    internal void AdaptTriggeredByEvent(IIdentEventDispatcher myEventDispatcher)
    {
      IdentChangeTypes identChanges = IdentChangeTypes.None;

      // Instructions under an online parent are never adapted and no notification is sent.
      if (m_InstructionIdent.BaseIdentManagerPrivate.HasOnlineParent)
      {
        return;
      }

      IdentStates oldIdentState = m_InstructionIdent.IdentState;
      // The new state comes from the version check and not from the stored state, so earlier flags
      // are dropped.
      IdentStates newIdentState = LibVersionChecker.CheckForCompatibleLibraryVersion();
      m_CompatibleVersionChangeAdaption.Adapt(newIdentState);
      m_InstructionIdent.IdentState = newIdentState;
      m_InstructionIdent.DisplayVersionStringCache = null;

      ICoreObject linkedProxy = m_InstructionIdent.Data.Proxy;

      // With no linked proxy the state becomes ProxyNotAvailable and listeners are told before
      // returning.
      if (linkedProxy == null)
      {
        SetIdentstateAndChangeTypeIfProxyIsNotLinkedToIdent(myEventDispatcher, identChanges, oldIdentState);
        return;
      }

      // Copy IDDescription to declarationview's cache if it's pending
      if ((linkedProxy.IsTRef) && !ReplaceTrefLinkByProxyLink(myEventDispatcher, identChanges, oldIdentState))
      {
        // ReplaceTrefLinkByProxyLink has already notified listeners or the ident is buffered for
        // deletion, so no second notification is sent.
        return;
      }

      // After relinking, the T-ref flag no longer applies, and a state left at NoAdaptionNeeded is
      // shown as IdentGuidIsUpToDate.
      m_InstructionIdent.IdentState &= ~IdentStates.TRefProxyAvailable;
      if (m_InstructionIdent.IdentState == IdentStates.NoAdaptionNeeded)
      {
        m_InstructionIdent.IdentState = IdentStates.IdentGuidIsUpToDate;
      }

      // A forbidden call replaces every other state, including the up-to-date state set just
      // above.
      if (LibraryElementServices.IsCostumerForbiddenInstructionCall())
      {
        m_InstructionIdent.IdentState = IdentStates.CustomerForbiddenCall;
      }

      // PlcTypeAvailability is reported only when the final state differs from the state before
      // this call.
      identChanges |= m_InstructionIdent.IdentState != oldIdentState
        ? IdentChangeTypes.PlcTypeAvailability
        : IdentChangeTypes.None;
      // append all changes to identchange event dispatcher
      myEventDispatcher.AddChangedIdent(m_InstructionIdent, NotificationType.Changed, identChanges);
      // Extended change types go out as a separate notification after the ident change types.
      myEventDispatcher.AddChangedIdent(m_InstructionIdent, NotificationType.Changed, m_InstructionIdent.ExtendedChangeTypes);
    }

    /// <summary>
    /// Closes the t reference to the instruction library proxy.
    /// </summary>
    /// <returns>Retruns true if t refs are closed.</returns>
    private bool CloseTRefToInstructionProxy()
    {
      // The T-ref flag is cleared whatever the outcome; the temporary state is then either kept or
      // reset to ProxyNotAvailable.
      ICoreObject proxy = LibraryElementServices.CopyProxyToPnv(); ;
      m_InstructionIdent.TempIdentState &= ~IdentStates.TRefProxyAvailable;
      ICoreObject identProxy = m_InstructionIdent.Data.Proxy;
      // A copied proxy replaces the link only if it is a real proxy and the current link is
      // missing or is itself a T-ref, so an existing real link is never overwritten.
      if (proxy != null && !proxy.IsTRef && (identProxy == null || identProxy.IsTRef))
      {
        m_InstructionIdent.SetLinkToProxy(proxy);
        identProxy = proxy;
        m_InstructionIdent.GetIdentDataFromLibraryProxy();
        m_InstructionIdent.ExtendedChangeTypes |= ExtendedIdentChangeTypes.InstructionIdDescCopied;
      }
      // Succeeds only when the instruction ends up linked to a real proxy, either the existing one
      // or the new copy.
      if (identProxy != null && identProxy.IsTRef == false)
      {
        return true;
      }
      else
      {
        m_InstructionIdent.TempIdentState = IdentStates.ProxyNotAvailable;
        return false;
      }
    }

    /// <summary>
    /// Relinks the instruction with the proxy that is matching the identguid.
    /// </summary>
    private void LinkToProxyWithIdentGuid()
    {
      ICoreObject libraryProxy = LibraryElementServices.CopyProxyToPnv();

      // Without a proxy copy the link is left unchanged and the temporary state marks the proxy as
      // unavailable.
      if (libraryProxy == null)
      {
        m_InstructionIdent.TempIdentState = IdentStates.ProxyNotAvailable;
        return;
      }

      m_InstructionIdent.SetLinkToProxy(libraryProxy);
      m_InstructionIdent.GetIdentDataFromLibraryProxy();
      m_InstructionIdent.ExtendedChangeTypes |= ExtendedIdentChangeTypes.InstructionIdDescCopied;
    }

    /// <summary>
    /// Replaces the t ref link by proxy link.
    /// </summary>
    /// <param name="myEventDispatcher">My event dispatcher.</param>
    /// <param name="identChanges">The ident changes.</param>
    /// <param name="oldIdentState">State of the old ident.</param>
    /// <returns>False if there is no instruction proxy available.</returns>
    private bool ReplaceTrefLinkByProxyLink(
      IIdentEventDispatcher myEventDispatcher,
      IdentChangeTypes identChanges,
      IdentStates oldIdentState)
    {
      // The copy is made before the deletion check, so it also happens for an ident that is
      // buffered for deletion.
      ICoreObject libraryProxy = LibraryElementServices.CopyProxyToPnv();
      // Copy IDDescription to declarationview's cache if it's pending
      // Also this method has to remove references to tref's
      // otherwise problems are to be expected
      if (((IIdentChangeHandling)m_InstructionIdent.BaseIdentManagerPrivate.StorageManager).IsIdentBufferedForDeletion(
        m_InstructionIdent))
      {
        // An ident waiting for deletion is not relinked and no notification is sent for it.
        return false;
      }

      if (m_InstructionIdent.Data.Proxy != libraryProxy)
      {
        // The link is replaced even when the new proxy is null or a T-ref; the old T-ref link is
        // not kept.
        m_InstructionIdent.SetLinkToProxy(libraryProxy);
      }

      if (libraryProxy == null || libraryProxy.IsTRef)
      {
        SetIdentstateAndChangeTypeIfProxyIsNotLinkedToIdent(myEventDispatcher, identChanges, oldIdentState);
        return false;
      }

      m_InstructionIdent.GetIdentDataFromLibraryProxy();

      return true;
    }

    /// <summary>
    /// Sets the IdentState to ProxyNotAvailable and sends ident change notification.
    /// </summary>
    /// <param name="myEventDispatcher">Event dispatcher</param>
    /// <param name="identChanges">changed identchanges. This will be send as ident change notification.</param>
    /// <param name="oldIdentState">Old ident state.</param>
    private void SetIdentstateAndChangeTypeIfProxyIsNotLinkedToIdent(
      IIdentEventDispatcher myEventDispatcher,
      IdentChangeTypes identChanges,
      IdentStates oldIdentState)
    {
      m_InstructionIdent.IdentState = IdentStates.ProxyNotAvailable;
      // identChanges is passed by value, so the flag added here goes only to this notification and
      // not back to the caller.
      identChanges |= m_InstructionIdent.IdentState != oldIdentState ? IdentChangeTypes.PlcTypeAvailability : 0;
      // append all changes to identchange event dispatcher
      myEventDispatcher.AddChangedIdent(m_InstructionIdent, NotificationType.Changed, identChanges);
      myEventDispatcher.AddChangedIdent(m_InstructionIdent, NotificationType.Changed, m_InstructionIdent.ExtendedChangeTypes);
    }

    /// <summary>
    /// Update symbolinformation counter.
    /// After Adapt we have the newest information.
    /// </summary>
    private void UpdateSymbolInformationCounter()
    {
      bool libVersionChanged = m_InstructionIdent.IdentModifiedState.HasFlag(IdentModified.LibVersion);
      bool pathGuidChanged = m_InstructionIdent.IdentModifiedState.HasFlag(IdentModified.LibPathGuid);
      // Counters are updated only when the library version or the library path GUID was marked as
      // modified by the check.
      if (!libVersionChanged && !pathGuidChanged)
      {
        return;
      }

      string oldVersionId;
      string currentVersionGuid;

      // The cast assumes the linked proxy reports a version id; a null value would throw here.
      Guid version = m_InstructionIdent.LibElementServices.GetVersionIdOfLinkedProxy();
      oldVersionId = version.ToString();
      currentVersionGuid = m_InstructionIdent.LibElementServices.GetCurrentVersionGuidString();

      BinaryCounter counter;
      if (libVersionChanged &&
          LibVersionChecker.IncrementOrDecrementSymbolInformationNeeded(oldVersionId,
                                                                        currentVersionGuid,
                                                                        IdentModified.LibVersion,
                                                                        out counter))
      {
        // Version and path counters are decided separately, so either one, both or neither may be
        // updated.
        m_InstructionIdent.IdentManagerPrivate.SetSymbolInformationCounter(counter);
      }

      BinaryCounter pathCounter;
      if (pathGuidChanged &&
          LibVersionChecker.IncrementOrDecrementSymbolInformationNeeded(oldVersionId,
                                                                        currentVersionGuid,
                                                                        IdentModified.LibPathGuid,
                                                                        out pathCounter))
      {
        m_InstructionIdent.IdentManagerPrivate.SetSymbolInformationPathCounter(pathCounter);
      }
    }

    #endregion // Methods
  }
}
