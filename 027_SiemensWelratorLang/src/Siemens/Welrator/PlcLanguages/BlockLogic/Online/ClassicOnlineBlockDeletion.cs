/*
 * Deletes a list of blocks from a classic PLC and reports whether that worked. DeleteObjects runs
 * the sequence: connect with the protection level the blocks need, ask for confirmation when the
 * PLC is in run or online state, delete each block, show an error message if a deletion failed,
 * then disconnect and start an update of dependent online objects. The BlocksDeleted flag is the
 * state shared between DeleteBlocks, which sets it, and StartPnvUpdate, which reads it. Connect,
 * Disconnect, the confirmation and the deletion are virtual, so a subclass can replace any of
 * these steps.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using FeedbackService = Siemens.Automation.CommonServices.FeedbackService;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal class ClassicOnlineBlockDeletion : IOnlineBlockDeletion
    {
        #region "Properties"

        protected OnlineServiceHelper OnlineServiceHelper { get; }


        #endregion

        #region Used Variables

        /// <summary>
        /// Set by DeleteBlocks as soon as one deletion succeeds. It is never reset here, so it
        /// stays true for later calls on the same instance.
        /// </summary>
        protected bool BlocksDeleted;


        #endregion

        #region "Public"

        public ClassicOnlineBlockDeletion(ICoreObject onlineTarget)
        {
            if (onlineTarget == null)
            {
                throw new ArgumentNullException("onlineTarget");
            }
            OnlineServiceHelper = new OnlineServiceHelper(onlineTarget, CoreExtensionFacade.Instance, IecplUtilitiesFacade.Instance);
        }

        /// <summary>
        /// Returns 0 on success and -1 when connecting fails, the user cancels or any block
        /// deletion reports an error. Every path disconnects before it returns.
        /// </summary>
        public int DeleteObjects(ICoreObject onlineTarget, IList<ICoreObject> blocksToDelete)
        {
            OnlineErrorState onlineErrorState;
            //establish connection from PG to plc 
            onlineErrorState = Connect(onlineTarget, OnlineServiceHelper.GetProtectionLevel(blocksToDelete), true);
            if (OnlineServiceHelper.ShowFeedBackMessage(onlineErrorState, null))
            {
                Disconnect();
                return -1;
            }

            if (ShowSwitchToStopMessageBox() != 0)
            {
                Disconnect();
                return -1;
            }

            // Reached only when the connection exists and the user did not cancel.
            var deleteBlocksResult = DeleteBlocks(onlineTarget, blocksToDelete);

            // The update still starts on this path, because blocks deleted before the failing one
            // are already gone from the PLC.
            if (ShowFeedBackMessage(deleteBlocksResult))
            {
                Disconnect();
                StartPnvUpdate(onlineTarget);
                return -1;
            }

            Disconnect();
            StartPnvUpdate(onlineTarget);

            return 0;
        }
        #endregion


        /// <summary>
        /// Does nothing when no deletion succeeded, so a run where every deletion failed triggers
        /// no refresh.
        /// </summary>
        protected void StartPnvUpdate(ICoreObject onlineTarget)
        {
            if (BlocksDeleted)
            {
                var onlineObjectProvider = OnlineServiceHelper.GetOnlineObjectProvider(onlineTarget);
                onlineObjectProvider.BeginUpdateDependantOnlineObjects(onlineTarget, null, null);
            }
        }

        /// <summary>
        /// Returns true when the result counts as a failure. With a feedback context, a non-int
        /// state throws, zero returns false, and a nonzero code logs an error and flushes it for
        /// display.
        /// </summary>
        protected bool ShowFeedBackMessage(object errorState)
        {
            // With no feedback context no message is shown, and only a nonzero error code counts
            // as a failure.
            if (OnlineServiceHelper.FeedbackContext == null)
                return !(errorState is int) || (int)errorState != 0;

            if (!(errorState is int))
                throw new ArgumentException("Use correct error type for classic deletion", nameof(errorState));

            var errorValue = (int)errorState;

            if (errorValue == 0)
                return false;

            // The text is the same for every nonzero code, so the code itself is not shown to the
            // user.
            var message = OnlineServiceHelper.FeedbackContext.LogDirect(MessageClass.Error,
                0, 0, new MultiLanguageString("Can't delete blocks. Use <Download -> Software> or <Reset to factory settings> instead."), null, true, null);
            OnlineServiceHelper.FeedbackContext.FlushDelayed(message, DisplayStrategy.All);
            return true;
        }
        /// <summary>
        /// Establish connection
        /// </summary>
        protected virtual OnlineErrorState Connect(ICoreObject onlineTarget, NeededProtectionLevel protectionLevel, bool showDialog)
        {
            // The onlineTarget argument is not used here; the helper connects to the target given
            // to the constructor.
            return OnlineServiceHelper.Connect(protectionLevel, "SPS7", showDialog);
        }
        /// <summary>
        /// Finish Connection
        /// </summary>
        protected virtual void Disconnect()
        {
            OnlineServiceHelper.Disconnect();
        }
        /// <summary>
        /// showing the message while deletion the blocks
        /// </summary>
        protected virtual int ShowSwitchToStopMessageBox()
        {
            // A confirmation dialog appears only in RunState or Online. Any other condition
            // returns 0 without a dialog.
            if (OnlineServiceHelper.Connection.NodeControl.RemoteCondition == OamRemoteCondition.RunState)
            {
                var feedback = new FeedbackBuilder()
                    .SetServiceId("FeedbackBlocklogic")
                    .SetMessageId("BL_BLOCK_DELETE_IN_RUN")
                    .SetDisplayStrategy(DisplayStrategy.Dialog)
                    .SetTitle(new MultiLanguageString("BL_BLOCK_DELETE_TITLE", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic"))
                    .Build();
                var message = feedback.Log(OnlineServiceHelper.FeedbackContext);
                // Only Cancel aborts the deletion; any other confirmation result lets it go ahead.
                if (message.ConfirmationResult == FeedbackService.ConfirmationResult.Cancel)
                {
                    return -1;
                }
            }
            else if (OnlineServiceHelper.Connection.NodeControl.RemoteCondition == OamRemoteCondition.Online)
            {
                var feedback = new FeedbackBuilder()
                    .SetServiceId("FeedbackBlocklogic")
                    .SetMessageId("BL_BLOCK_DELETE_ONLINE")
                    .SetDisplayStrategy(DisplayStrategy.Dialog)
                    .SetTitle(new MultiLanguageString("BL_BLOCK_DELETE_TITLE", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic"))
                    .Build();
                var message = feedback.Log(OnlineServiceHelper.FeedbackContext);
                if (message.ConfirmationResult == FeedbackService.ConfirmationResult.Cancel)
                {
                    return -1;
                }
            }
            return 0;
        }
        /// <summary>
        /// Deletion of blocks
        /// </summary>
        protected virtual object DeleteBlocks(ICoreObject onlineTarget, IList<ICoreObject> blocksToDelete)
        {
            // Keeps the first nonzero code only. For example, results 0, 5, 7 return 5, and
            // BlocksDeleted becomes true because of the first block.
            int errorCode = 0;
            foreach (var obj in blocksToDelete)
            {
                var blockInfo = obj.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
                // Objects without this attribute set are skipped. They are neither deleted nor
                // counted as failures.
                if (blockInfo != null)
                {
                    // Each block is deleted by its block type and number, so the object itself is
                    // not passed to the PLC.
                    int ecmCode = OnlineServiceHelper.Connection.Blocks.Delete(blockInfo.BlockType.ToOamBlockType(), blockInfo.Number,
                         OamBlockLocation.Ex);
                    if (ecmCode != 0 && errorCode == 0)
                    {
                        errorCode = (int)ecmCode;
                    }

                    if (ecmCode == 0)
                    {
                        BlocksDeleted = true;
                    }
                }
            }
            // Returned as a boxed int, which is the only error type ShowFeedBackMessage accepts
            // when a feedback context exists.
            return errorCode;
        }
    }

}
