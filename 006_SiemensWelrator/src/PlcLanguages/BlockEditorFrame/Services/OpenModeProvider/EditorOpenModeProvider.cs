/*
 * Wraps a block's open mode provider and changes the modes it reports according to the editor
 * mode, write access and function rights. DetermineOpenMode and DetermineAllOpenModes both pass
 * each mode from the wrapped provider through ReplaceOpenMode. Caching is turned off in the base
 * constructor, and the wrapped provider's OpenModeChanged is passed on through InvalidateOpenMode
 * until Dispose removes the subscription.
 */
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Security.AccessControl;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.OpenModeProvider
{
  public class EditorOpenModeProvider :
    OpenModeProviderBase,
    IEditorOpenModeProvider,
    IOpenModeProvider,
    IDisposable
  {
    private readonly IOpenModeProvider m_OpenModeProvider;
    private readonly IAccessCheck m_AccessCheck;
    private readonly Automation.ObjectFrame.ICoreObject m_ObservedObject;
    private readonly Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.EditorMode m_EditorMode;
    private readonly IEditorAccessControl m_AccessControl;

    public EditorOpenModeProvider(
      Automation.ObjectFrame.ICoreObject observedObject,
      IOpenModeProvider openModeProvider,
      IAccessCheck accessCheck,
      Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.EditorMode editorMode,
      IEditorAccessControl accessControl)
      : base(OpenModeCaching.Disabled)
    {
      // The observed object and the wrapped provider are required; accessCheck and accessControl
      // may be null, and the checks that use them are then skipped.
      this.m_ObservedObject = observedObject != null ? observedObject : throw new ArgumentNullException(nameof (observedObject));
      this.m_OpenModeProvider = openModeProvider != null ? openModeProvider : throw new ArgumentNullException(nameof (openModeProvider));
      this.m_OpenModeProvider.OpenModeChanged += new EventHandler(this.OpenModeProviderOpenModeChanged);
      this.m_AccessCheck = accessCheck;
      this.m_AccessControl = accessControl;
      this.m_EditorMode = editorMode;
    }

    protected Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.EditorMode EditorMode
    {
      get
      {
        return this.m_EditorMode;
      }
    }

    protected override IOpenMode DetermineOpenMode()
    {
      IOpenMode openMode = this.m_OpenModeProvider.GetOpenMode();
      return this.ReplaceOpenMode(openMode);
    }

    private IOpenMode ReplaceOpenMode(IOpenMode openMode)
    {
      // Only the Disabled and ReadOnlyExclusive states are changed; any other mode is returned
      // unchanged.
      switch (openMode.State)
      {
        case OpenMode.Disabled:
          // For Disabled the checks run in order and the first match wins: a compare target opens
          // read-only, missing write access gives the access control's ACP mode, and a missing
          // ModifyOnOperatingPanel right opens read-only. If none apply, the mode stays Disabled.
          if (this.m_EditorMode == Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.EditorMode.CompareTarget)
          {
            openMode = (IOpenMode) new OpenReadOnly();
            break;
          }
          if (this.m_AccessControl != null && !this.m_AccessControl.IsWriteAccessGranted())
          {
            openMode = this.m_AccessControl.CreateAcpMode();
            break;
          }
          IAccessCheck accessCheck = this.m_AccessCheck;
          if (accessCheck != null && !accessCheck.CheckFunctionRight(FunctionRight.ModifyOnOperatingPanel))
            return (IOpenMode) new OpenReadOnly();
          break;
        case OpenMode.ReadOnlyExclusive:
          // In either compare mode a ReadOnlyExclusive object that is neither a data block nor
          // user type data is refused with a message naming the object; data blocks and user types
          // keep ReadOnlyExclusive.
          if (!this.m_ObservedObject.IsTypeOf(typeof (DataBlockData)) && !this.m_ObservedObject.IsTypeOf(typeof (UserTypeData)) && (this.m_EditorMode == Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.EditorMode.CompareSource || this.m_EditorMode == Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.EditorMode.CompareTarget))
            return (IOpenMode) new DoNotOpen((OpenModeDescriptor) new MessageIdBasedOpenModeDescriptor(BlockEditorFrameFeedback.ServiceId, BlockEditorFrameFeedback.MessageIdCannotCompareKnowHowProtectedBlocks, new Automation.Basics.MultiLanguageString(BlockEditorFrameFeedback.TitleIdCannotCompareKnowHowProtectedBlocks, typeof (FeedbackResources)), (object) this.m_ObservedObject.GetName()));
          break;
      }
      return openMode;
    }

    /// <summary>
    /// An iterator, so each enumeration queries the wrapped provider again and maps every mode
    /// through ReplaceOpenMode.
    /// </summary>
    protected override IEnumerable<IOpenMode> DetermineAllOpenModes()
    {
      IEnumerable<IOpenMode> availableOpenModes = this.m_OpenModeProvider.GetAvailableOpenModes();
      foreach (IOpenMode openMode in availableOpenModes)
        yield return this.ReplaceOpenMode(openMode);
    }

    protected override void Dispose(bool disposing)
    {
      // Only an explicit dispose removes the subscription to the wrapped provider's event.
      if (disposing)
        this.m_OpenModeProvider.OpenModeChanged -= new EventHandler(this.OpenModeProviderOpenModeChanged);
      base.Dispose(disposing);
    }

    private void OpenModeProviderOpenModeChanged(object sender, EventArgs e)
    {
      this.InvalidateOpenMode(e);
    }
  }
}
