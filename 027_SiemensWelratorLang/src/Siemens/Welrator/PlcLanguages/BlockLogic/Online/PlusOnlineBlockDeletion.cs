namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.DomainServices.BrowserInfrastructure;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Automation.OnlineAccess.OnlineInterface;
    using Siemens.Welrator.Lang.BlockLogic;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Utils.Ria;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices.MultiLanguage;
    using Siemens.Welrator.Lang.CrossReference.Interfaces;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Online.RidService;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using System.Collections.Generic;
    using System;
    using FeedbackService = Siemens.Automation.CommonServices.FeedbackService;
    using ServiceTransactionType = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.ServiceTransactionType;

    /// <summary>
    /// Represents the service class for deleting blocks online in TIA.
    /// </summary>
    internal class PlusOnlineBlockDeletion : IOnlineBlockDeletion
    {
        /// <summary>
        /// The operating state in which the controller is running.
        /// </summary>
        private const int OperatingStateRun = 8;

        /// <summary>
        /// The complete code set when the hardware OB flag could not be read.
        /// </summary>
        private const long HwObFlagNotAvailableErrorCode = 20;

        /// <summary>
        /// The complete code set when a block cannot be deleted.
        /// </summary>
        private const long InvalidBlockErrorCode = 7;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlusOnlineBlockDeletion" /> class.
        /// </summary>
        /// <param name="onlineTarget">The online target.</param>
        /// <exception cref="System.ArgumentNullException">onlineTarget</exception>
        public PlusOnlineBlockDeletion(ICoreObject onlineTarget)
        {
            if (onlineTarget is null)
            {
                throw new ArgumentNullException(nameof(onlineTarget));
            }

            this.OnlineServiceHelper = new OnlineServiceHelper(onlineTarget, CoreExtensionFacade.Instance, IecplUtilitiesFacade.Instance);
        }

        /// <summary>
        /// Gets the online service helper.
        /// </summary>
        private IOnlineServiceHelper OnlineServiceHelper { get; }

        /// <summary>
        /// Connect to the OMS service.
        /// </summary>
        /// <param name="onlineTarget"> The online target.</param>
        /// <returns>The connect result.</returns>
        protected OnlineErrorState Connect(ICoreObject onlineTarget, NeededProtectionLevel protectionLevel, bool showDialog)
        {
            // Connect to the OMS service
            return this.OnlineServiceHelper.Connect(protectionLevel, "OMS", showDialog);
        }

        /// <summary>
        /// This method show the message box that asks the user to switch the controller to stop.
        /// </summary>
        /// <returns>0 : user not rejects stop shutdown message, otherwise -1 : the user rejects the stop shutdown message.</returns>
        protected int ShowSwitchToStopMessageBox()
        {
            // Show the switch to stop feedback message
            int retValue = 0;

            // The operating state is read before any prompt so the user is asked to confirm a stop
            // only when the controller is actually in run.
            var operatingState = OmsPlusBlockUtilitiesLoad.GetOperatingState(((IOMSConnection)this.OnlineServiceHelper.Connection).ClientSession);
            // Only the run state triggers a stop; every other state leads to the plain delete
            // confirmation without changing the controller.
            if (operatingState == OperatingStateRun)
            {
                IFeedback switchToStopFeedback = new FeedbackBuilder().SetServiceId("FeedbackBlocklogic")
                                                                      .SetMessageId("BL_BLOCK_DELETE_STOP_PLC")
                                                                      .SetDisplayStrategy(DisplayStrategy.MessageBox150MS)
                                                                      .SetTitle(new MultiLanguageString("BL_BLOCK_DELETE_TITLE", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic"))
                                                                      .Build();
                IMessageCell messageCell = switchToStopFeedback.Log(this.OnlineServiceHelper.FeedbackContext);
                // Skipping the dialog returns at once, so the controller is never stopped unless
                // the user confirmed.
                if (messageCell.ConfirmationResult == FeedbackService.ConfirmationResult.User_Skipped)
                {
                    // A nonzero result makes the caller disconnect and abandon the deletion.
                    return -1;
                }

                ((IOMSConnection)this.OnlineServiceHelper.Connection).NodeControl.Stop();
            }
            else
            {
                IFeedback switchToStopFeedback = new FeedbackBuilder().SetServiceId("FeedbackBlocklogic")
                                                                      .SetMessageId("BL_BLOCK_DELETE_ONLINE")
                                                                      .SetDisplayStrategy(DisplayStrategy.MessageBox150MS)
                                                                      .SetTitle(new MultiLanguageString("BL_BLOCK_DELETE_TITLE", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic"))
                                                                      .Build();
                IMessageCell messageCell = switchToStopFeedback.Log(this.OnlineServiceHelper.FeedbackContext);

                // Even when no stop is needed the user can still cancel the deletion here.
                if (messageCell.ConfirmationResult == FeedbackService.ConfirmationResult.User_Skipped)
                {
                    retValue = -1;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Deletes the blocks.
        /// </summary>
        /// <param name="onlineTarget">The online target.</param>
        /// <param name="blocksToDelete">The blocks to delete.</param>
        protected Error DeleteBlocks(ICoreObject onlineTarget, IList<ICoreObject> blocksToDelete)
        {
            Error retValue = default(Error);

            // Deletion does not start when the hardware OB flag cannot be obtained, and the caller
            // reports the complete code as an error.
            if (!this.GetHwObFlagFromMddService(onlineTarget, out bool hwObFlag))
            {
                retValue.CompleteCode = HwObFlagNotAvailableErrorCode;
                return retValue;
            }

            IRidService ridservice = new RidServiceFactory().GetRidService(onlineTarget);

            List<Rid> ridToDelete = new List<Rid>();
            foreach (ICoreObject block in blocksToDelete)
            {
                IGeneralBlockSourceData generalBlockSourceData = block.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;

                // A block without source data, or one that is not written in GRAPH, is skipped and
                // marks the result as invalid, but the remaining blocks are still collected and
                // deleted.
                if (generalBlockSourceData is null || generalBlockSourceData.BlockLanguage != ProgrammingLanguage.GRAPH)
                {
                    // This code is kept only if the sequence deletion succeeds; a failed sequence
                    // result replaces it.
                    retValue.CompleteCode = InvalidBlockErrorCode;
                    continue;
                }

                // The block's runtime identifier from the rid service is what the controller uses
                // to address the object during deletion.
                uint rid = (uint)ridservice.GetBlockRid(block);

                var blockRid = new Rid(rid);
                ridToDelete.Add(blockRid);
            }

            // An empty list still reaches this call; it then returns the result of preparing the
            // head value.
            var result = this.DeleteObjectWithSequence(ridToDelete);
            if (result.Failed)
            {
                return result;
            }

            return retValue;
        }

        /// <summary>
        /// This method delete the object with sequence.
        /// </summary>
        /// <param name="ridList">The list rid been delete.</param>
        /// <returns>The operation result.</returns>
        private Error DeleteObjectWithSequence(List<Rid> ridList)
        {
            Error retValue = default(Error);

            // The service fills the sequence id and error code through the ref parameters on each
            // call, so one pair of variables is reused for every block.
            byte sequenceId = 0;
            int serviceError = -1;

            Value dummyValue = new Value();
            // Every delete sequence is opened with this same head value, so it is prepared once
            // before the loop and a failure aborts before any sequence is opened.
            var err = dummyValue.SetValue(new Rid(3u));
            if (err.Failed)
            {
                return err;
            }

            // Each block gets its own begin, delete and end sequence, so a failure on one block
            // does not stop the others.
            foreach (Rid ridelem in ridList)
            {
                err = ((IOMSConnection)this.OnlineServiceHelper.Connection).ClientSession.BeginSequence(ServiceTransactionType.DeleteHead, dummyValue, ref sequenceId, ref serviceError);
                // When a sequence cannot be opened, the first such failure is kept, that block is
                // passed over and the loop moves on.
                if (err.Failed && retValue.Succeeded)
                {
                    retValue = err;
                }

                if (err.Succeeded)
                {
                    var requestedObject = new Siemens.Automation.OMSPlus.Managed.Object();

                    err = ((IOMSConnection)this.OnlineServiceHelper.Connection).ClientSession.DeleteObjectRemote(ridelem, sequenceId, ref serviceError);
                    // Only the first delete failure is kept, so later errors never overwrite the
                    // earliest cause.
                    if (err.Failed && retValue.Succeeded)
                    {
                        retValue = err;
                    }

                    // The sequence is ended even after a failed delete so the session is not left
                    // with an open sequence.
                    err = ((IOMSConnection)this.OnlineServiceHelper.Connection).ClientSession.EndSequence(false, ref serviceError, ref requestedObject);
                }
            }

            // A begin or delete failure takes priority; otherwise the result of the last end-sequence call
            // is returned.
            if (retValue.Failed)
            {
                return retValue;
            }

            return err;
        }

        /// <summary>
        /// Get Sf_HwOBsFlag from MDD-Service.
        /// </summary>
        /// <param name="onlineTarget">online target.</param>
        /// <param name="hwObFlag">get flag from MDD-Service.</param>
        /// <returns>true or false.</returns>
        private bool GetHwObFlagFromMddService(ICoreObject onlineTarget, out bool hwObFlag)
        {
            VELVOTROInfo info = IecplUtilities.GetTargetInfo(onlineTarget);

            IMDDService mddService = info.MDD;

            // The cast assumes the target's download attributes implement the plus download
            // interface; the method always reports success.
            hwObFlag = ((IMDDPlusServiceDownload)mddService.DownloadAttributes).HardwareOBsUseStandardRid;

            return true;
        }

        /// <summary>
        /// delete a group of codeblocks.
        /// </summary>
        /// <param name="onlineTarget">The online target.</param>
        /// <param name="blocksToDelete">The blocks to delete.</param>
        /// <returns>Error code.</returns>
        public int DeleteObjects(ICoreObject onlineTarget, IList<ICoreObject> blocksToDelete)
        {
            // The protection level requested at connect time is derived from the blocks being
            // deleted.
            OnlineErrorState connectResult = this.Connect(onlineTarget, this.OnlineServiceHelper.GetProtectionLevel(blocksToDelete), true);
            // A true result means a message was shown for a failed connect, and every early exit
            // disconnects first.
            if (this.OnlineServiceHelper.ShowFeedBackMessage(connectResult))
            {
                this.OnlineServiceHelper.Disconnect();
                return -1;
            }

            if (this.ShowSwitchToStopMessageBox() != 0)
            {
                this.OnlineServiceHelper.Disconnect();
                return -1;
            }

            Error deleteResult = this.DeleteBlocks(onlineTarget, blocksToDelete);
            // Deletion errors are shown through the same feedback path; a shown message maps to
            // -1.
            if (this.OnlineServiceHelper.ShowFeedBackMessage(deleteResult))
            {
                this.OnlineServiceHelper.Disconnect();
                return -1;
            }

            this.OnlineServiceHelper.Disconnect();
            return 0;
        }
    }
}
