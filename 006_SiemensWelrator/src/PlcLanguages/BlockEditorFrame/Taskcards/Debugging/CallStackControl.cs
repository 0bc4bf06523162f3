/*
 * Hosts a call stack list for the editor's block and turns a clicked entry into opening a block in
 * the editor at the matching position. Assigning EditorLogic subscribes to the logic's call stack
 * provider and resolves the online service and command processor. Each CallStackChanged event
 * refills the list. A click runs through GetAppropriateCoreObject to pick the online block, or its
 * offline counterpart. GetNetworkAndUId then maps the entry's offset to a network id and element
 * id through the block's debug information, and GotoError issues an edit command with them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.FrameApplication.ViewManager;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.Traits;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
   public class CallStackControl : UserControl
   {
      #region Attributes

      /// <summary>
      /// Set only when the online service provider loads in the EditorLogic setter. It maps a
      /// controller target or block between its online and offline objects, so the lookups after a
      /// click need it.
      /// </summary>
      private ISplOnlineService m_OnlineService;

      /// <summary>
      /// Command Processor
      /// </summary>
      private ICommandProcessor m_CommandProcessor;

      private BlockEditorLogicBase m_BlockEditorLogic;

      /// <summary>
      /// CallStackProvider for the current controller target
      /// </summary>
      private ICallStackProvider m_CallStackProvider;

      /// <summary>
      /// The list of call stack entries
      /// </summary>
      private CallStackList m_CallStackList;
      #endregion


      public CallStackControl()
      {
         InitializeComponent();

         this.AccessibleDescription = "#AD.IEC:CallStackControl";
      }


      #region Interface

      /// <summary>
      /// Assigning a different logic detaches from the previous provider and services before
      /// attaching to the new one. Assigning the same instance does nothing, and assigning null
      /// leaves the control detached.
      /// </summary>
      public BlockEditorLogicBase EditorLogic
      {
         get
         {
            return m_BlockEditorLogic;
         }
         set
         {
            if (value == m_BlockEditorLogic)
               return;

            if (m_BlockEditorLogic != null)
            {
               // Unsubscribing first keeps the previous editor's provider from refilling this list
               // after the switch.
               if (m_CallStackProvider != null)
               {
                  m_CallStackProvider.CallStackChanged -= CallStackProvider_CallStackChanged;
                  m_CallStackProvider = null;
               }
               m_OnlineService = null;
               m_CommandProcessor = null;
            }

            m_BlockEditorLogic = value;

            if (m_BlockEditorLogic != null)
            {
               // The logic's online manager must supply a provider here, because it is subscribed
               // to at once. Its CallStackChanged event drives every refill of the list.
               m_CallStackProvider = m_BlockEditorLogic.OnlineManager.CallStackProvider;
               m_CallStackProvider.CallStackChanged += CallStackProvider_CallStackChanged;

               // The online service is resolved through a service provider loaded by name. If that
               // load yields no IServiceProvider, m_OnlineService stays null.
               IServiceProvider onlineServiceProvider = m_BlockEditorLogic.WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider;
               if (onlineServiceProvider != null)
                  m_OnlineService = onlineServiceProvider.GetService(typeof(ISplOnlineService)) as ISplOnlineService;
               // Loads the command processor that GotoError uses to issue the edit command.
               m_CommandProcessor = m_BlockEditorLogic.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor", true) as ICommandProcessor;
            }
         }
      }

      #endregion


      #region Callbacks

      /// <summary>
      /// CallStack of the target information has changed
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void CallStackProvider_CallStackChanged( object sender, EventArgs e )
      {
         // Fill in the call stack entries...

         m_CallStackList.ClearList();
         // When a call stack is available, the placeholder is hidden and the list is emptied again
         // before appending, so reused link labels are filled in the provider's order. Otherwise
         // the placeholder message is shown.
         if (m_CallStackProvider.IsCallStackAvailable)
         {
            // This must precede the second ClearList. The setter removes and disposes the
            // placeholder label, and with the flag false ClearList removes other non-link controls
            // instead of keeping them.
            m_CallStackList.ShowUnavailableMessage = false;
            m_CallStackList.ClearList();

            // Each item fills the first blank link label left by ClearList, or a new link label is
            // added when none is free.
            foreach (ICallStackItem item in m_CallStackProvider.CallStack)
               m_CallStackList.AppendItem(item);
         }
         else
            m_CallStackList.ShowUnavailableMessage = true;
      }


      /// <summary>
      /// Runs when the list reports a clicked entry. Entries of type EnCallSubstitute are resolved
      /// as call nodes and all others as plain language elements. Nothing opens when no block
      /// object is found.
      /// </summary>
      private void CallStackList_GotoCallStackItem( object sender, GotoCallStackItemEventArgs e )
      {
         ICoreObject onlineObject = GetAppropriateCoreObject(e.CallStackItem.BlockType, e.CallStackItem.BlockNumber);
         int offset = e.CallStackItem.Offset;
         bool isCallNode = e.CallStackItem.ItemType == CallStackItemType.EnCallSubstitute;
         if (onlineObject != null)
            GotoError(onlineObject, offset, isCallNode);
      }
      #endregion

      /// <summary>
      /// Returns the target unchanged when it is already the online object, and otherwise asks the
      /// online service for its online counterpart, which may be null. Requires m_OnlineService
      /// from the EditorLogic setter.
      /// </summary>
      private ICoreObject GetOnlineControllerTarget(ICoreObject controllerTarget)
      {
         if (m_OnlineService.IsOnlineObject(controllerTarget))
            return controllerTarget;
         else
            return m_OnlineService.FindOnlineObject(controllerTarget);
      }

      /// <summary>
      /// Returns null for a missing target. Otherwise it loads the online block service from the
      /// target's own working context, not from the editor's.
      /// </summary>
      private IOnlineBlockService GetOnlineBlockServiceFromObject(ICoreObject onlineControllerTarget)
      {
         if (onlineControllerTarget == null)
            return null;
         IWorkingContext workingContext = onlineControllerTarget.GetWorkingContext();
         IOnlineBlockService onlineBlockService = (IOnlineBlockService)workingContext.DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService");
         return onlineBlockService;
      }

      /// <summary>
      /// Starts from the controller target of the editor's code block, moves to its online
      /// counterpart and looks up the block of the given class and number there. Returns null if
      /// any of these steps finds nothing. The online block is returned unless its offline
      /// counterpart exists and has change state ChangedFailed; in that case the offline block is
      /// opened instead.
      /// </summary>
      private ICoreObject GetAppropriateCoreObject(BlockClass block, int blockNumber)
      {
         ICoreObject onlineBlock = null;
         BlockClass blockType = block;


         // The editor's code block must implement ITargetInfoProvider. The block class and number
         // from the call stack entry are looked up on this block's controller.
         ICoreObject offlineControllerTarget = ((ITargetInfoProvider)EditorLogic.CodeBlock).ControllerTarget;


         ICoreObject onlineControllerTarget = GetOnlineControllerTarget(offlineControllerTarget);
         IOnlineBlockService onlineBlockService = GetOnlineBlockServiceFromObject(onlineControllerTarget);


         if (onlineBlockService != null && onlineControllerTarget != null)
            onlineBlock = onlineBlockService.GetBlockObject(onlineControllerTarget, blockType, blockNumber);
         if (onlineBlock == null)
            return null;

         ICoreObject offlineBlock = m_OnlineService.FindOfflineObject(onlineBlock);
         if (offlineBlock != null)
         {
            IIECPLObject iecplObject = offlineBlock.GetIECPLObject();
            if ((iecplObject != null) && (iecplObject.CurrentChangeState == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState.ChangedFailed))
               return offlineBlock;
         }

         return onlineBlock;
      }


      /// <summary>
      /// Converts the block to its business logic code block and delegates the lookup. The
      /// instruction is the entry's offset, passed on unchanged as the SAC value that the debug
      /// block supplier interprets.
      /// </summary>
      private bool GetNetworkAndUId( ICoreObject onlineBlock, int instruction, bool isCallNode, out int netId, out int uid )
      {
         IIecplFacade plutil = IecplUtilitiesFacade.Instance;
         ICodeBlock onlineCodeBlock = (ICodeBlock)plutil.GetBusinessLogicBlock(onlineBlock);

         bool ok = GetCompileUnitIndex(onlineCodeBlock, instruction, isCallNode, out netId, out uid);

         return ok;
      }

      /// <summary>
      /// Note: The key for NamedValueTypes.UId is "UID" not "UId"
      /// </summary>
      private void GotoError( ICoreObject onlineObject, int instruction, bool isCallNode )
      {
         // EditObject takes the objects to open as a list, and here that list holds only the
         // chosen block.
         IList editObjects = new ICoreObject[] { onlineObject };

         NameObjectCollection editArguments = new NameObjectCollection();

         int uid;
         int netId;
         // With a resolved position, both UID and NetID are passed so the editor can jump to the
         // element. Both keys must be spelled exactly as written here.
         if (GetNetworkAndUId(onlineObject, instruction, isCallNode, out netId, out uid))
         {
            editArguments["UID"] = uid;
            editArguments["NetID"] = netId;
         }
         else
            editArguments["UID"] = 0; // only open block in editor

         ICommand command = m_CommandProcessor.CreateCommand("Application.EditObject");
         // The command runs in the editor's working context, even when the block came from the
         // online target.
         command.WorkingContext = EditorLogic.WorkingContext;
         command.CommandObjects = editObjects;
         command.Arguments = editArguments;

         m_CommandProcessor.Execute(command);
      }


      /// <summary>
      /// Sets both outputs to -1 first so that every early false return leaves them defined. The
      /// working context comes from the call stack provider's view of this block, and the command
      /// invoker is loaded from that context. A debug block supplier must be obtainable before
      /// either path runs. Debug information that implements IDebugBlockInfoInternal takes the
      /// classic path, and any other takes the plus path.
      /// </summary>
      private bool GetCompileUnitIndex( ICodeBlock codeBlock, int instruction, bool isCallNode, out int compileUnitRefId, out int elementUId )
      {
         compileUnitRefId = -1;
         elementUId = -1;

         if (codeBlock == null)
            return false;
         if (codeBlock.CoreObject == null)
            return false;

         IWorkingContext workingContext = m_CallStackProvider.GetViewWorkingContext(codeBlock);

         bool retValue = false;
         IOnlineCommandInvoke onlineCommandInvoke = workingContext.DlcManager.LoadByDlcId<IOnlineCommandInvoke>(DlcIds.Platform.DomainServices.OnlineCommandInvoke);
         if ((onlineCommandInvoke != null) && (codeBlock.DebugBlockInformation != null))
         {
            IDebugBlockSupplier debugBlockSupplier = codeBlock.DebugBlockInformation.GetDebugBlockSupplier();

            if (debugBlockSupplier != null)
            {
               var debugBlockInfoInternal = codeBlock.DebugBlockInformation as IDebugBlockInfoInternal;
               if (debugBlockInfoInternal != null)
                  retValue = GetCompileUnitIndexForClassic(codeBlock, instruction, isCallNode, onlineCommandInvoke, debugBlockInfoInternal, out compileUnitRefId, out elementUId);
               else
                  retValue = GetCompileUnitIndexForPlus(codeBlock, instruction, isCallNode, onlineCommandInvoke, out compileUnitRefId, out elementUId);
            }
         }
         return retValue;
      }


      /// <summary>
      /// Gets the supplier through TryGetDebugBlockSupplier on the internal interface. When no
      /// supplier is yielded, the block's supplier is released and false is returned with both
      /// outputs at -1.
      /// </summary>
      private static bool GetCompileUnitIndexForClassic( ICodeBlock codeBlock, int sacOfCallExecute, bool isCallNode, IOnlineCommandInvoke onlineCommandInvoke, IDebugBlockInfoInternal debugBlockInfoInternal, out int compileUnitRefId, out int elementUId )
      {
         compileUnitRefId = elementUId = -1;
         IDebugBlockSupplier debugBlockSupplier;
         if (debugBlockInfoInternal.TryGetDebugBlockSupplier(out debugBlockSupplier))
            return ExecuteGetLanguageElementCommand(sacOfCallExecute, debugBlockSupplier, isCallNode, onlineCommandInvoke, out compileUnitRefId, out elementUId);

         codeBlock.DebugBlockInformation.ReleaseDebugBlockSupplier();
         return false;
      }


      /// <summary>
      /// Works like the classic path but fetches the supplier through DebugBlockInformation. When
      /// that returns null, the supplier is released and false is returned with both outputs at -1.
      /// </summary>
      private static bool GetCompileUnitIndexForPlus( ICodeBlock codeBlock, int sacOfCallExecute, bool isCallNode, IOnlineCommandInvoke onlineCommandInvoke, out int compileUnitRefId, out int elementUId )
      {
         compileUnitRefId = elementUId = -1;
         IDebugBlockSupplier debugBlockSupplier = codeBlock.DebugBlockInformation.GetDebugBlockSupplier();
         if (debugBlockSupplier != null)
            return ExecuteGetLanguageElementCommand(sacOfCallExecute, debugBlockSupplier, isCallNode, onlineCommandInvoke, out compileUnitRefId, out elementUId);

         codeBlock.DebugBlockInformation.ReleaseDebugBlockSupplier();
         return false;
      }


      /// <summary>
      /// Runs the lookup inside the command invoker's delegate. C# does not let a lambda capture
      /// out parameters, so the results go to locals and are copied out after Invoke returns. If
      /// the delegate did not run, the result is false with both ids at -1. Call nodes use
      /// GetCallFromSac, and all other entries use GetLanguageElementFromSac.
      /// </summary>
      private static bool ExecuteGetLanguageElementCommand( int sacOfCallExecute, IDebugBlockSupplier debugBlockSupplier, bool isCallNode, IOnlineCommandInvoke onlineCommandInvoke, out int compileUnitRefId, out int elementUId )
      {
         bool ok = false;
         int refId = -1;
         int elementId = -1;
         onlineCommandInvoke.Invoke(() =>
                  {
                     if (isCallNode)
                        ok = debugBlockSupplier.GetCallFromSac(sacOfCallExecute, out refId, out elementId);
                     else
                        ok = debugBlockSupplier.GetLanguageElementFromSac(sacOfCallExecute, out refId, out elementId);
                  });
         compileUnitRefId = refId;
         elementUId = elementId;
         return ok;
      }


      #region Cleanup

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         // Managed cleanup releases the designer container and drops the provider subscription, so
         // the provider's event no longer references this control.
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
            // unregister event handler
            if (m_CallStackProvider != null)
            {
               m_CallStackProvider.CallStackChanged -= CallStackProvider_CallStackChanged;
               m_CallStackProvider = null;
            }
         }
         base.Dispose(disposing);
      }
      #endregion


      #region Component Designer generated code

      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private IContainer components = null;

      /// <summary>
      /// Required method for Designer support
      /// </summary>
      private void InitializeComponent()
      {
         this.SuspendLayout();
         DpiAwarenessHelper.ApplyAutoScaleDimension(this);
         DpiAwarenessHelper.ApplyAutoScaleMode(this);

         m_CallStackList = new CallStackList();
         m_CallStackList.Dock = System.Windows.Forms.DockStyle.Fill;
         m_CallStackList.GotoCallStackItem += CallStackList_GotoCallStackItem;

         this.BackColor = System.Drawing.Color.Lavender;
         this.Controls.Add(m_CallStackList);
         this.Name = "CallStackToolbarControl";
         this.Size = new System.Drawing.Size(213, 204);
         this.ResumeLayout(false);

         ToolTipInfo TTI = new ToolTipInfo("");

         TTI.SetToolTip(this);
      }
      #endregion

   }
}
