/*
 * Works out open modes for a ClassBlock with a shorter rule set than the general block provider:
 * the support check, the open-mode hook and ident consistency. No protection, write-protection or
 * type-instance states are subscribed, because DetermineAllOpenModes does not read them; only the
 * consistency manager and the optional support state trigger InvalidateOpenMode. Each failed check
 * yields one restricting mode, and a plain OpenEditable is added only if none was yielded. Dispose
 * detaches the handlers attached in the constructor.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.BlockEditorFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
  /// <summary>
  /// Provides methods calcuating available open modes for blocks
  /// </summary>
  internal class ClassBlockOpenModeProvider<TBlock> : IecplObjectOpenModeProviderBase<TBlock>
  where TBlock : ClassBlock
  {
    private readonly IIdentConsistencyManager m_IdentConsistencyManager;
    private readonly ISupportState m_SupportState;
    /// <summary>
    /// Cached IsConsistent result, refreshed only by the consistency handler.
    /// </summary>
    private bool m_IdentsConsistent;

    public ClassBlockOpenModeProvider(TBlock block, OpenModeCaching openModeCaching, IIdentConsistencyManager identConsistencyManager)
      : this(block, openModeCaching, identConsistencyManager, null)
    {
    }

    public ClassBlockOpenModeProvider(TBlock block, OpenModeCaching openModeCaching, IIdentConsistencyManager identConsistencyManager, ISupportState supportState)
      : base(block, openModeCaching)
    {
      if (identConsistencyManager == null)
      {
        throw new ArgumentNullException("identConsistencyManager");
      }
      m_IdentConsistencyManager = identConsistencyManager;

      m_IdentsConsistent = m_IdentConsistencyManager.IsConsistent(block);

      // The subscription keeps this provider reachable from the manager until Dispose removes it.
      m_IdentConsistencyManager.ConsistencyChanged += IdentConsistencyManagerConsistencyChanged;

      m_SupportState = supportState;
      if (m_SupportState != null)
      {
        m_SupportState.SupportStateChanged += OnSupportStateChanged;
      }
    }

    /// <summary>
    /// Runs lazily on enumeration. Example: a supported class block with inconsistent idents and a
    /// hook answer of ReadWrite yields only the read-only idents entry, because that entry clears
    /// the default.
    /// </summary>
    protected override IEnumerable<IOpenMode> DetermineAllOpenModes()
    {
      bool provideDefaultOpenMode = true;
      Siemens.Automation.CommonServices.IMessageCell messageCell;
      if (!BlockLogicExtension.IsSupported(IecplObject, out messageCell, false))
      {
        provideDefaultOpenMode = false;
        OpenModeDescriptor openModeDescriptor = messageCell == null ? (OpenModeDescriptor)new EmptyOpenModeDescriptor() : new MessageBasedOpenModeDescriptor(messageCell);
        yield return new DoNotOpen(openModeDescriptor);
      }

      OpenMode openModeHookResult = this.ExecuteOpenModeHook();
      // Only ReadOnly, NoAccess and None restrict the list; ReadWrite or any other value adds
      // nothing here.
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

      if (!m_IdentsConsistent)
      {
        provideDefaultOpenMode = false;
        yield return new OpenReadOnly(new MessageIdBasedOpenModeDescriptor("FeedbackBlocklogic", "BL_BLOCK_READONLY_IDENTS_INCONSISTENT"));
      }

      if (!provideDefaultOpenMode)
      {
        yield break;
      }

      yield return new OpenEditable();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_IdentConsistencyManager.ConsistencyChanged -= IdentConsistencyManagerConsistencyChanged;
        if (m_SupportState != null)
        {
          m_SupportState.SupportStateChanged -= OnSupportStateChanged;
        }
      }
      base.Dispose(disposing);
    }

    private void IdentConsistencyManagerConsistencyChanged(object sender, IdentConsistencyChangedEventArgs e)
    {
      // Acts only on events for this block and only when the value changes, so unrelated or
      // repeated notifications trigger no recompute.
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

    private void OnSupportStateChanged(object sender, EventArgs args)
    {
      this.InvalidateOpenMode();
    }
  }
}
