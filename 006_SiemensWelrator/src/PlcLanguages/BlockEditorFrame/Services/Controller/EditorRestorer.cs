/*
 * Remembers which editors were open so they can be reopened later, possibly after their blocks
 * were deleted and recreated. CreateSession snapshots the active and docked editor frames from the
 * active editor service. The session's Add method wraps each editor in an action that records its
 * trigger, its block, and the name and target of every core object involved. Restore runs the
 * actions: other editors first, then the docked editor, then the active one. Finally, it brings
 * back an instruction profile editor frame that was active when Restore began. Deleted objects are
 * replaced by looking them up by their recorded name in their recorded target.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
  public class EditorRestorer : IEditorRestorer
  {
    private readonly IActiveEditorService m_ActiveEditorService;
    private readonly IBlockLocator m_Locator;
    private readonly IBlockOpener m_Opener;

    /// <summary>
    /// The locator and opener are not checked here and are passed to every session. Only the active
    /// editor service is null-checked, inside the session constructor.
    /// </summary>
    public EditorRestorer(IActiveEditorService service, IBlockLocator locator, IBlockOpener opener)
    {
      this.m_ActiveEditorService = service;
      this.m_Locator = locator;
      this.m_Opener = opener;
    }

    public IEditorRestoreSession CreateSession()
    {
      return (IEditorRestoreSession) new EditorRestorer.EditorRestoreSession(this.m_ActiveEditorService, this.m_Locator, this.m_Opener);
    }

    private class OpenEditorFrameAction : EditorRestorer.IReopenAction
    {
      private readonly IEditorFrame m_EditorFrame;

      public OpenEditorFrameAction(IEditorFrame editorFrame)
      {
        this.m_EditorFrame = editorFrame;
      }

      /// <summary>
      /// Reports success only when the recorded frame is still open, and then activates it. A
      /// closed frame is left alone and false is returned.
      /// </summary>
      public bool Open()
      {
        bool opened = false;
        if (!this.m_EditorFrame.IsClosed)
        {
          opened = true;
          this.m_EditorFrame.Activate(true);
        }
        return opened;
      }
    }

    private class OpenEditorAction : EditorRestorer.IReopenAction
    {
      /// <summary>
      /// Filled in the constructor, while the objects are still alive, so their names and targets
      /// can still be read after they are deleted.
      /// </summary>
      private readonly IDictionary<ICoreObject, EditorRestorer.OpenEditorAction.BlockInfo> m_BlockInfoCache = (IDictionary<ICoreObject, EditorRestorer.OpenEditorAction.BlockInfo>) new Dictionary<ICoreObject, EditorRestorer.OpenEditorAction.BlockInfo>(1);
      private readonly IBlockLocator m_Locator;
      private readonly IBlockOpener m_Opener;
      private readonly IEditorTrigger m_Trigger;
      private readonly ICoreObject m_Block;

      public OpenEditorAction(IEditor editor, IBlockLocator locator, IBlockOpener opener)
      {
        this.m_Locator = locator;
        this.m_Opener = opener;
        this.m_Block = editor.CoreObject;
        this.m_Trigger = editor.Trigger;
        // Covers every ICoreObject among the trigger's command objects plus the editor's block.
        // Where is evaluated lazily during the loop, so an object that appears twice is added only
        // once.
        foreach (ICoreObject key in this.m_Trigger.CommandObjects.OfType<ICoreObject>().Concat<ICoreObject>((IEnumerable<ICoreObject>) new ICoreObject[1]{ this.m_Block }).Where<ICoreObject>((Func<ICoreObject, bool>) (a => !this.m_BlockInfoCache.ContainsKey(a))))
          this.m_BlockInfoCache.Add(key, new EditorRestorer.OpenEditorAction.BlockInfo(key));
      }

      public bool Open()
      {
        bool opened = false;
        IList commandObjects = this.GetNewCommandObjectForTrigger();
        // A count mismatch means a deleted object could not be resolved and was dropped, so the
        // trigger is not used and only the fallback below can open the block.
        if (commandObjects.Count == this.m_Trigger.CommandObjects.Count)
        {
          if (!object.ReferenceEquals((object) commandObjects, (object) this.m_Trigger.CommandObjects))
          {
            // A fixed-size or read-only list cannot be cleared, so the property is replaced.
            // Otherwise the existing list is refilled in place, keeping the same list instance.
            if (this.m_Trigger.CommandObjects.IsFixedSize || this.m_Trigger.CommandObjects.IsReadOnly)
            {
              this.m_Trigger.CommandObjects = commandObjects;
            }
            else
            {
              this.m_Trigger.CommandObjects.Clear();
              foreach (object commandObject in (IEnumerable) commandObjects)
                this.m_Trigger.CommandObjects.Add(commandObject);
            }
          }
          opened = this.m_Opener.Open(this.m_Trigger);
        }
        // Fallback when opening through the trigger failed or was skipped: if the editor's own
        // block is deleted, the block with its recorded name in its recorded target is opened
        // directly.
        if (!opened && this.m_Block != null && this.m_Block.IsDeleted && this.m_BlockInfoCache.TryGetValue(this.m_Block, out EditorRestorer.OpenEditorAction.BlockInfo blockInfo))
        {
          ICoreObject block = this.m_Locator.FindByName(blockInfo.Target, blockInfo.Name);
          if (block != null)
            opened = this.m_Opener.Open(block);
        }
        return opened;
      }

      /// <summary>
      /// Builds the trigger's command objects again, replacing each deleted object with the live
      /// object that has the same name in the same target, as the cache recorded it. If nothing
      /// needs replacing, the trigger's own list is returned unchanged.
      /// </summary>
      private IList GetNewCommandObjectForTrigger()
      {
        IList cachedObjects = this.m_Trigger.CommandObjects;
        IList newCommandObjects = (IList) new ArrayList(cachedObjects.Count);
        bool changed = false;
        foreach (object entry in cachedObjects)
        {
          // Non-core-object entries and live objects fall through and are copied unchanged.
          if (entry is ICoreObject coreObject && coreObject.IsDeleted)
          {
            ICoreObject block = (ICoreObject) null;
            if (this.m_BlockInfoCache.TryGetValue(coreObject, out EditorRestorer.OpenEditorAction.BlockInfo blockInfo))
              block = this.m_Locator.FindByName(blockInfo.Target, blockInfo.Name);
            if (block != null)
            {
              changed = true;
              newCommandObjects.Add((object) block);
              continue;
            }
            // An unresolved deleted entry is dropped unless it is the first entry, in which case
            // the loop stops. For example, [A deleted and not found, B] yields an empty list, and
            // Open then skips the trigger because 0 is not 2.
            if (!object.ReferenceEquals(entry, cachedObjects[0]))
              continue;
            changed = true;
            break;
          }
          newCommandObjects.Add(entry);
        }
        // Returning the trigger's own list when nothing changed lets Open detect this by reference
        // and leave the trigger untouched.
        return changed || cachedObjects.Count != newCommandObjects.Count ? newCommandObjects : cachedObjects;
      }

      private class BlockInfo
      {
        /// <summary>
        /// Captures the name and target once. A null block yields null for both, and a lookup by
        /// those values is then left to the locator.
        /// </summary>
        public BlockInfo(ICoreObject block)
        {
          this.Block = block;
          this.Name = block != null ? block.GetName() : (string) null;
          this.Target = block != null ? block.GetTarget() : (ICoreObject) null;
        }

        public ICoreObject Block { get; }

        public string Name { get; }

        public ICoreObject Target { get; }
      }
    }

    private class EditorRestoreSession : IEditorRestoreSession
    {
      /// <summary>
      /// Frame ids starting with this prefix mark instruction profile editors. The match uses
      /// string.StartsWith with the current culture.
      /// </summary>
      private const string c_InstructionProfileEditorNamespace = "Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor.";
      private readonly IActiveEditorService m_ActiveEditorService;
      private readonly IBlockLocator m_Locator;
      private readonly IBlockOpener m_Opener;
      private readonly IList<EditorRestorer.IReopenAction> m_OtherEditors;
      private EditorRestorer.IReopenAction m_ActiveEditor;
      private EditorRestorer.IReopenAction m_DockedEditor;
      /// <summary>
      /// Set to null once an added editor claims this frame, so no later editor can replace that
      /// editor's action.
      /// </summary>
      private IEditorFrame m_ActiveEditorFrame;
      private IEditorFrame m_DockedEditorFrame;

      public EditorRestoreSession(
        IActiveEditorService activeEditorService,
        IBlockLocator locator,
        IBlockOpener opener)
      {
        this.m_ActiveEditorService = activeEditorService ?? throw new ArgumentNullException(nameof (activeEditorService));
        this.m_ActiveEditorFrame = activeEditorService.ActiveEditor;
        this.m_DockedEditorFrame = activeEditorService.DockedEditor;
        this.m_Locator = locator;
        this.m_Opener = opener;
        if (this.m_ActiveEditorFrame != null)
          this.m_ActiveEditor = (EditorRestorer.IReopenAction) new EditorRestorer.OpenEditorFrameAction(this.m_ActiveEditorFrame);
        if (this.m_DockedEditorFrame != null)
          this.m_DockedEditor = (EditorRestorer.IReopenAction) new EditorRestorer.OpenEditorFrameAction(this.m_DockedEditorFrame);
        this.m_OtherEditors = (IList<EditorRestorer.IReopenAction>) new List<EditorRestorer.IReopenAction>();
      }

      public void Add(IEditor editor)
      {
        if (editor == null)
          throw new ArgumentNullException(nameof (editor));
        EditorRestorer.OpenEditorAction action = new EditorRestorer.OpenEditorAction(editor, this.m_Locator, this.m_Opener);
        List<IEditorFrame> frames = editor.FrameGroup.GetFrames<IEditorFrame>().ToList<IEditorFrame>();
        // The active frame is checked first, so an editor whose frame group holds both frames
        // takes the active slot. An editor that matches neither frame is reopened with the other
        // editors.
        if (frames.Contains(this.m_ActiveEditorFrame))
        {
          this.m_ActiveEditor = (EditorRestorer.IReopenAction) action;
          this.m_ActiveEditorFrame = (IEditorFrame) null;
        }
        else if (frames.Contains(this.m_DockedEditorFrame))
        {
          this.m_DockedEditor = (EditorRestorer.IReopenAction) action;
          this.m_DockedEditorFrame = (IEditorFrame) null;
        }
        else
          this.m_OtherEditors.Add(action);
      }

      public void Restore()
      {
        // Read before anything is reopened, because opening other editors can change which frame
        // is active.
        IEditorFrame activeEditor = this.m_ActiveEditorService.ActiveEditor;
        bool isInstructionProfileEditor = this.IsInstructionProfileEditorFrame(activeEditor);
        // The results of Open are ignored. The active editor is opened last so that it ends up on
        // top.
        foreach (EditorRestorer.IReopenAction otherEditor in (IEnumerable<EditorRestorer.IReopenAction>) this.m_OtherEditors)
          otherEditor.Open();
        if (this.m_DockedEditor != null)
          this.m_DockedEditor.Open();
        if (this.m_ActiveEditor != null)
          this.m_ActiveEditor.Open();
        // If an instruction profile editor was active when Restore began, it is activated again
        // after the reopened editors, so it stays in front.
        if (!isInstructionProfileEditor)
          return;
        activeEditor.Activate(true);
      }

      private bool IsInstructionProfileEditorFrame(IEditorFrame editorFrame)
      {
        return editorFrame != null && editorFrame.Id.StartsWith(c_InstructionProfileEditorNamespace);
      }
    }

    private interface IReopenAction
    {
      bool Open();
    }
  }
}
