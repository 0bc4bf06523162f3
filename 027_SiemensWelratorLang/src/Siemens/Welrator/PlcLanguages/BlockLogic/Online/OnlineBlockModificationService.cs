/*
 * Routes online operations to handlers chosen by the kind of controller behind the online target.
 * Block deletion picks a handler from the target's info: Plus or Classic, and its environment.
 * Each data block value read or write asks OnlineDbValuesModifyerFactory for a new handler and
 * passes the arguments on unchanged. The service keeps no state, so calls can come in any order.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.IecplPluginInfrastructure;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Online;
    using Siemens.Automation.DomainModel;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Represents a service which run methods for modifying blocks online.
    /// </summary>
    internal sealed class OnlineBlockModificationService : DlcBase, IOnlineBlockDeletion, IOnlineDbValuesModifyer
    {
        /// <summary>
        /// deletes a group of codeblocks.
        /// </summary>
        /// <param name="onlineTarget">The online target.</param>
        /// <param name="blocksToDelete">The blocks to delete.</param>
        /// <returns>int.</returns>
        int IOnlineBlockDeletion.DeleteObjects(ICoreObject onlineTarget, IList<ICoreObject> blocksToDelete)
        {
            // GetBlockDeletion returns null when the target is null, has no target info, is a Plus
            // controller in the IXSALOR environment, or is neither a Plus nor a Classic
            // controller.
            IOnlineBlockDeletion onlineBlockDeletion = GetBlockDeletion(onlineTarget);

            if (onlineBlockDeletion is not null)
            {
                return onlineBlockDeletion.DeleteObjects(onlineTarget, blocksToDelete);
            }

            // -1 is the failure code here; PlusOnlineBlockDeletion.DeleteObjects also returns -1
            // when the connection is refused, the prompt is declined or the delete fails.
            return -1;
        }

        /// <inheritdoc />
        ActualValuesLoadDetails IOnlineDbValuesModifyer.WriteActualValuesToDb(
            ICoreObject onlineTarget,
            OnlineBinary binaryToWrite,
            ICoreObject offlineDb)
        {
            // The factory throws ArgumentNullException for a null target and ArgumentException
            // when the target is not an online controller target; neither is caught here. Plus
            // controllers get OnlinePlusDbValuesHandler and all others get
            // OnlineClassicDbValuesHandler.
            IOnlineDbValuesModifyer onlineDbValueModifyer = OnlineDbValuesModifyerFactory.GetOnlineDbValueModifyer(onlineTarget);

            var result = onlineDbValueModifyer.WriteActualValuesToDb(onlineTarget, binaryToWrite, offlineDb);

            return result;
        }

        /// <inheritdoc />
        ActualValuesLoadDetails IOnlineDbValuesModifyer.WriteActualValuesToDbMultiple(
            ICoreObject onlineTarget,
            IDictionary<ICoreObject, OnlineBinary> dataToWrite,
            IMessageCell parentCell)
        {
            // Like the single write, this builds a fresh handler for the call, so nothing carries
            // over from earlier reads or writes.
            IOnlineDbValuesModifyer onlineDbValueModifyer = OnlineDbValuesModifyerFactory.GetOnlineDbValueModifyer(onlineTarget);

            var result = onlineDbValueModifyer.WriteActualValuesToDbMultiple(onlineTarget, dataToWrite, parentCell);

            return result;
        }

        /// <inheritdoc />
        bool IOnlineDbValuesModifyer.WriteInitialValuesToDb(
            ICoreObject onlineTarget,
            OnlineBinary binaryToWrite,
            ICoreObject offlineDb)
        {
            IOnlineDbValuesModifyer onlineDbValueModifyer = OnlineDbValuesModifyerFactory.GetOnlineDbValueModifyer(onlineTarget);

            return onlineDbValueModifyer.WriteInitialValuesToDb(onlineTarget, binaryToWrite, offlineDb);
        }

        /// <inheritdoc />
        bool IOnlineDbValuesModifyer.ReadActualValuesFromDb(
            ICoreObject onlineTarget,
            out OnlineBinary binaryToRead,
            ICoreObject blockDb)
        {
            // The handler assigns binaryToRead, and it is handed straight back through the out
            // parameter.
            IOnlineDbValuesModifyer onlineDbValueModifyer = OnlineDbValuesModifyerFactory.GetOnlineDbValueModifyer(onlineTarget);

            return onlineDbValueModifyer.ReadActualValuesFromDb(onlineTarget, out binaryToRead, blockDb);
        }

        /// <inheritdoc />
        bool IOnlineDbValuesModifyer.ReadInitialValuesFromDb(
            ICoreObject onlineTarget,
            out OnlineBinary binaryToRead,
            ICoreObject blockDb)
        {
            IOnlineDbValuesModifyer onlineDbValueModifyer = OnlineDbValuesModifyerFactory.GetOnlineDbValueModifyer(onlineTarget);

            return onlineDbValueModifyer.ReadInitialValuesFromDb(onlineTarget, out binaryToRead, blockDb);
        }

        /// <summary>
        /// Get the deletion service depending to the type of the Online target.
        /// </summary>
        /// <param name="onlineTarget">The online target.</param>
        /// <returns>Online block deletion.</returns>
        private static IOnlineBlockDeletion GetBlockDeletion(ICoreObject onlineTarget)
        {
            IOnlineBlockDeletion blockDeletion = null;

            // A null target is checked first, so GetTargetInfo is only called with a real object
            // and a null target returns null.
            ITargetInfoContainer targetInfo = onlineTarget is not null ? IecplUtilities.GetTargetInfo(onlineTarget) : null;
            if (targetInfo is null)
            {
                return null;
            }

            if (targetInfo.IsPlusPLC)
            {
                // Plus controllers get the sequence-based deletion only outside the IXSALOR
                // environment; inside it no handler is created.
                if (targetInfo.Environment != TargetEnvironment.IXSALOR)
                {
                    blockDeletion = new PlusOnlineBlockDeletion(onlineTarget);
                }
            }
            else if (targetInfo.IsClassicPLC)
            {
                // Classic controllers use the memory-card drive in the IXSALOR environment and
                // the standard classic deletion elsewhere.
                if (targetInfo.Environment == TargetEnvironment.IXSALOR)
                {
                    blockDeletion = new ClassicEpromOnlineBlockDeletion(onlineTarget);
                }
                else
                {
                    blockDeletion = new ClassicOnlineBlockDeletion(onlineTarget);
                }
            }

            // blockDeletion is still null for a Plus controller in IXSALOR and for targets that
            // are neither Plus nor Classic, so the caller returns -1.
            return blockDeletion;
        }
    }
}
