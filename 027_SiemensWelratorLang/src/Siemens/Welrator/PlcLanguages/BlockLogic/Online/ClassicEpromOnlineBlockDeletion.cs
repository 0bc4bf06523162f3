namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.OnlineAccess.OnlineInterface;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Automation.DomainServices.BrowserInfrastructure;
    using Siemens.Automation.ObjectFrame;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using DisplayStrategy = Siemens.Automation.CommonServices.DisplayStrategy;

    /// <summary>
    /// This class delete block online in theClassic Epromcontroller.
    /// </summary>
    internal class ClassicEpromOnlineBlockDeletion : ClassicOnlineBlockDeletion
    {
        /// <summary>
        /// The EProm s7 block drive.
        /// </summary>
        private IEpromS7BlocksDrive eromS7BlockDrive;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicEpromOnlineBlockDeletion" /> class.
        /// </summary>
        /// <param name="onlineTarget">Online target.</param>
        public ClassicEpromOnlineBlockDeletion(ICoreObject onlineTarget)
            : base(onlineTarget)
        {
        }

        /// <summary>
        /// No switch to stop message is shown for the Eprom controller.
        /// </summary>
        /// <returns> Always 0.</returns>
        protected override int ShowSwitchToStopMessageBox()
        {
            // Returning the no-error code lets the base flow go on straight to deletion without
            // prompting.
            return OperationResultClassic.NRC_NONE;
        }

        /// <summary>
        /// Buil and triger the command to delete block online in the Eprom classic controller.
        /// </summary>
        /// <param name="onlineTarget">Online target.</param>
        /// <param name="blocksToDelete">Block to delete.</param>
        protected override object DeleteBlocks(ICoreObject onlineTarget, IList<ICoreObject> blocksToDelete)
        {
            int retValue = OperationResultClassic.NRC_NONE;
            foreach (ICoreObject blockToDelete in blocksToDelete)
            {
                IGeneralBlockSourceData generalBlockSourceData = blockToDelete.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
                if (generalBlockSourceData != null)
                {
                    // Blocks are addressed by type and number and removed from the RAM location of
                    // the drive.
                    int result = this.eromS7BlockDrive.Blocks.Delete(generalBlockSourceData.BlockType.ToOamBlockType(), generalBlockSourceData.Number, OamBlockLocation.OamBLS7RAM);
                    // The first failing code is kept as the overall result while the remaining
                    // blocks are still attempted.
                    if (result != OperationResultClassic.NRC_NONE && retValue == OperationResultClassic.NRC_NONE)
                    {
                        retValue = result;
                    }

                    // The flag is set once at least one block was removed, even when others fail.
                    if (result == OperationResultClassic.NRC_NONE)
                    {
                        this.BlocksDeleted = true;
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Opens the Eprom drive and legitimates the access to it.
        /// </summary>
        /// <param name="onlineTarget"> The online target.</param>
        /// <returns>The connect result.</returns>
        protected override OnlineErrorState Connect(ICoreObject onlineTarget, NeededProtectionLevel protectionLevel, bool showDialog)
        {
            // The drive is opened once and reused until disconnect clears it.
            if (this.eromS7BlockDrive is null)
            {
                try
                {
                    this.eromS7BlockDrive = this.OnlineServiceHelper.CardReaderService.GetDrive(onlineTarget);
                }
                catch (CardReaderSlotOpenException exp)
                {
                    // Propagate exception message to feedback box
                    if (this.OnlineServiceHelper.FeedbackContext is not null)
                    {
                        this.OnlineServiceHelper.FeedbackContext.Log(
                           "140",
                           exp.ErrorCode.ToString(System.Globalization.CultureInfo.InvariantCulture),
                           DisplayStrategy.LogOnly,
                           null);
                    }

                    // A slot-open failure is logged only and reported as success.
                    return OnlineErrorState.SUCCESS;
                }
            }

            // A missing drive or a failed ping also ends the connect with success, without
            // legitimation.
            if (this.eromS7BlockDrive is null || this.eromS7BlockDrive.Ping() != 0)
            {
                return OnlineErrorState.SUCCESS;
            }

            if (this.OnlineServiceHelper.LegitimationService is null)
            {
                return OnlineErrorState.SERVICE_IS_NOT_INITIALIZED;
            }

            // The legitimation may show a dialog depending on showDialog; a refusal is reported as
            // missing rights.
            if (!this.OnlineServiceHelper.LegitimationService.Legitimate(this.eromS7BlockDrive, protectionLevel, showDialog))
            {
                return OnlineErrorState.SERVICE_HAS_NO_RIGHTS;
            }

            return OnlineErrorState.LEGITIMATION_ENABLED;
        }

        /// <summary>
        /// Disconnect the online service.
        /// </summary>
        protected override void Disconnect()
        {
            if (this.eromS7BlockDrive is object)
            {
                this.OnlineServiceHelper.CardReaderService.CloseDrive(this.eromS7BlockDrive);
                // Clearing the field makes the next connect open the drive again.
                this.eromS7BlockDrive = null;
            }
        }
    }
}
