/*
 * Works out which ways a Block may be opened in the editor and keeps that answer current. The
 * constructor reads the block's ident consistency once and subscribes to the consistency manager,
 * the type-instance, protection and write-protection states, and an optional support state; each
 * handler calls InvalidateOpenMode so the base class recomputes. DetermineAllOpenModes is a lazy
 * iterator that runs a fixed series of checks and yields one restricting mode for each check that
 * applies, adding a plain OpenEditable only when none did. Dispose has to detach the same handlers
 * the constructor attached.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.CoreServices.CommonServices;
using Siemens.Welrator.Lang.Toolbox.CoreServices.ServiceProvider;
using Siemens.Welrator.Lang.Utilities.Diagnostics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
  /// <summary>
  /// Provides methods calcuating available open modes for blocks
  /// </summary>
  internal class BlockOpenModeProvider<TBlock> : IecplObjectOpenModeProviderBase<TBlock>
    where TBlock : Block
  {
    private readonly IIdentConsistencyManager m_IdentConsistencyManager;
    private readonly TypeInstanceState m_TypeInstanceState;
    private readonly ProtectionState m_ProtectionState;
    private readonly WriteProtectionState m_WriteProtectionState;
    private readonly ISupportState m_SupportState;
    /// <summary>
    /// Cached IsConsistent result for this block; only the ConsistencyChanged handler refreshes it,
    /// and DetermineAllOpenModes reads it without asking the manager again.
    /// </summary>
    private bool m_IdentsConsistent;

    public BlockOpenModeProvider(TBlock block, OpenModeCaching openModeCaching, IIdentConsistencyManager identConsistencyManager)
      : this(block, openModeCaching, identConsistencyManager, null)
    {
    }

    public BlockOpenModeProvider(TBlock block, OpenModeCaching openModeCaching, IIdentConsistencyManager identConsistencyManager, ISupportState supportState)
      : base(block, openModeCaching)
    {
      // The handler subscription and the consistency lookup below both need the manager; the base
      // constructor has already rejected a null block.
      if (identConsistencyManager == null)
      {
        throw new ArgumentNullException("identConsistencyManager");
      }
      m_IdentConsistencyManager = identConsistencyManager;

      // The current state objects are captured once so that Dispose detaches from exactly the
      // instances subscribed to here, even if IecplObject later returns other ones.
      m_TypeInstanceState = IecplObject.CurrentTypeInstanceState;
      m_ProtectionState = IecplObject.CurrentProtectionState;
      m_WriteProtectionState = IecplObject.CurrentWriteProtectionState;

      m_IdentsConsistent = m_IdentConsistencyManager.IsConsistent(block);

      m_IdentConsistencyManager.ConsistencyChanged += IdentConsistencyManagerConsistencyChanged;
      m_TypeInstanceState.Changed += CurrentTypeInstanceStateChanged;
      m_ProtectionState.ProtectionOpenModeChanged += CurrentProtectionStateProtectionOpenModeChanged;
      m_WriteProtectionState.WriteProtectionOpenModeChanged += CurrentWriteProtectionOpenModeStateChanged;

      // The support state is optional; with null, support changes never trigger a recompute.
      m_SupportState = supportState;
      if (m_SupportState != null)
      {
        m_SupportState.SupportStateChanged += OnSupportStateChanged;
      }
    }

    /// <summary>
    /// Because this is an iterator, none of the checks run until the result is enumerated, and each
    /// enumeration repeats them. Example: a library block with inconsistent idents, a hook answer
    /// of ReadWrite and no other restriction yields a plain OpenReadOnly from the library check,
    /// then the read-only idents entry, and no OpenEditable.
    /// </summary>
    protected override IEnumerable<IOpenMode> DetermineAllOpenModes()
    {
      bool provideDefaultOpenMode = true;
      IMessageCell messageCell;
      // An unsupported or deleting block ends the list with a single DoNotOpen, carrying the
      // support message when IsSupported returned one, so no later check can add modes.
      if (!BlockLogicExtension.IsSupported(IecplObject, out messageCell, false) || (IecplObject.CoreObject.IsDeleting))
      {
        provideDefaultOpenMode = false;
        OpenModeDescriptor openModeDescriptor = messageCell == null ? (OpenModeDescriptor)new EmptyOpenModeDescriptor() : new MessageBasedOpenModeDescriptor(messageCell);
        yield return new DoNotOpen(openModeDescriptor);
        yield break;
      }

      OpenMode openModeHookResult = this.ExecuteOpenModeHook();
      // ReadWrite and any value not listed here leave the list unchanged and the default still
      // possible.
      switch (openModeHookResult)
      {
        case OpenMode.ReadOnly:
          provideDefaultOpenMode = false;
          yield return new OpenReadOnly();
          break;
        case OpenMode.NoAccess:
          provideDefaultOpenMode = false;
          yield return new OpenProtected();
          break;
        case OpenMode.None:
          provideDefaultOpenMode = false;
          yield return new DoNotOpen();
          break;
      }

      // A protection level above ReadOnly that is not unlocked for writing yields the
      // know-how-protected mode, except for an IDataBlock with IsIDB set, which falls through to
      // the remaining checks.
      if (IecplObject.CurrentProtectionState.Protection > Siemens.Automation.ObjectFrame.ProtectionMode.ReadOnly && !IsOpenToWriteAllowed())
      {
        if (! IsIDB())
        {
          // Known protected block
          provideDefaultOpenMode = false;
          yield return new OpenProtected(new MessageIdBasedOpenModeDescriptor("FeedbackBlocklogic", "BL_BLOCK_READONLY_KNOW_HOW_PROTECTED"));
        }
      }

      bool isFromReferenceProject = IecplObject.CoreObject.IsFromReferenceProject();
      bool isInLibrary = IsInLibrary(IecplObject.PLC);

      //Treat library blocks and blocks from reference projects as read-only
      if (IecplObject.IsReadOnly
        | isFromReferenceProject
        | isInLibrary)
      {
        // Any one of the three conditions yields one plain OpenReadOnly.
        provideDefaultOpenMode = false;
        yield return new OpenReadOnly();
      }

      // Locked instances of a library type are read-only, with the library-type descriptor only
      // outside a library. Write protection is checked only when this branch does not apply, so
      // the two never yield together, and blocks from a reference project skip this branch and can
      // still reach the write-protection check.
      if (IecplObject.IsLockedInstanceOfLibraryUserType && !isFromReferenceProject)
      {
        provideDefaultOpenMode = false;
        if (isInLibrary)
        {
          yield return new OpenReadOnly();
        }
        else
        {
          yield return new OpenReadOnly(new InstanceOfLibraryTypeOpenModeDescriptor());
        }
      }
      else if (IecplObject.IsWriteProtected)
      {
        provideDefaultOpenMode = false;
        yield return new OpenReadOnly(new MessageIdBasedOpenModeDescriptor("FeedbackBlocklogic", "BL_BLOCK_READONLY_WRITE_PROTECTED"));
      }

      var byCopyInstanceObject = IecplObject.CoreObject.AccessService<Siemens.Automation.CommonServices.Library.IByCopyInstanceObject>();

      // A by-copy instance that is in work yields an editable mode with the library-type
      // descriptor; it still clears the default, so it replaces the plain OpenEditable and can
      // appear alongside earlier read-only entries.
      if (byCopyInstanceObject != null && byCopyInstanceObject.IsInWork() && !isFromReferenceProject)
      {
        provideDefaultOpenMode = false;
        yield return new OpenEditable(new InstanceOfLibraryTypeOpenModeDescriptor());
      }

      if (!m_IdentsConsistent)
      {
        provideDefaultOpenMode = false;
        yield return new OpenReadOnly(new MessageIdBasedOpenModeDescriptor("FeedbackBlocklogic", "BL_BLOCK_READONLY_IDENTS_INCONSISTENT"));
      }

      // The plain OpenEditable is the fallback only when no check above yielded.
      if (!provideDefaultOpenMode)
      {
        yield break;
      }

      yield return new OpenEditable();
    }

    /// <summary>
    /// Writing counts as allowed only when the protection state is unlocked and its Protection
    /// value is not IsDeleting.
    /// </summary>
    private bool IsOpenToWriteAllowed()
    {
      return IecplObject.CurrentProtectionState.IsUnlocked && (IecplObject.CurrentProtectionState.Protection != Siemens.Automation.ObjectFrame.ProtectionMode.IsDeleting);
    }

    /// <summary>
    /// True only for an IDataBlock whose IsIDB is set; any other object gives false.
    /// </summary>
    private bool IsIDB()
    {
      IDataBlock db = IecplObject as IDataBlock;

      return (db != null) && db.IsIDB;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_IdentConsistencyManager.ConsistencyChanged -= IdentConsistencyManagerConsistencyChanged;
        m_TypeInstanceState.Changed -= CurrentTypeInstanceStateChanged;
        m_ProtectionState.ProtectionOpenModeChanged -= CurrentProtectionStateProtectionOpenModeChanged;
        m_WriteProtectionState.WriteProtectionOpenModeChanged -= CurrentWriteProtectionOpenModeStateChanged;
        if (m_SupportState != null)
        {
          m_SupportState.SupportStateChanged -= OnSupportStateChanged;
        }
      }
      base.Dispose(disposing);
    }

    private void IdentConsistencyManagerConsistencyChanged(object sender, IdentConsistencyChangedEventArgs e)
    {
      // Events for other objects are ignored, and the cache is refreshed and the mode invalidated
      // only when the consistency value actually flips, so repeated notifications with the same
      // value cause no recompute.
      if (e.IecplObject == this.IecplObject)
      {
        bool newValue = m_IdentConsistencyManager.IsConsistent(this.IecplObject);
        if (m_IdentsConsistent != newValue)
        {
          m_IdentsConsistent = newValue;
          this.InvalidateOpenMode();
        }
      }
    }

    private void CurrentProtectionStateProtectionOpenModeChanged(object sender, EventArgs args)
    {
      // Unlike the other handlers, this one passes the event arguments on to the
      // InvalidateOpenMode overload.
      InvalidateOpenMode(args);
    }

    private void CurrentTypeInstanceStateChanged(object sender, EventArgs args)
    {
      this.InvalidateOpenMode();
    }

    private void CurrentWriteProtectionOpenModeStateChanged(object sender, EventArgs args)
    {
      this.InvalidateOpenMode();
    }

    private void OnSupportStateChanged(object sender, EventArgs args)
    {
      this.InvalidateOpenMode();
    }

    /// <summary>
    /// Returns true when the PLC's environment is Base, Extended or Technology, and false for a
    /// null PLC or any other environment; the caller treats true as a library block.
    /// </summary>
    private bool IsInLibrary(VELVOTROInfo plc)
    {
      if (plc == null)
      {
        return false;
      }
      var env = plc.Environment;
      return env == TargetEnvironment.Base || env == TargetEnvironment.Extended || env == TargetEnvironment.Technology;
    }
  }
}
