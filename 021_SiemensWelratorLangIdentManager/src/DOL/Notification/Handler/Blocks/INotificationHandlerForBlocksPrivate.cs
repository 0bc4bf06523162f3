/*
 * Helper operations for block notification handling. GetActiveEventDispatcher supplies a
 * dispatcher, and three members take one as an argument: updating the DB idents associated with a
 * block, resolving the duplicate state of type operands for a block number and class, and adapting
 * idents to a block name change, which also fills a result object. Two members find idents and
 * Simatic storages not linked to a block. OnBlockModifiedPrivate has the same parameters as
 * OnBlockModified.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Blocks
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using System.Collections.Generic;
    using DOL.Administration.Interfaces;
    using DOL.Notification.Broker;
    using DOL.Notification.Broker.Interfaces;
    using DOL.Notification.Workspace;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

    internal interface INotificationHandlerForBlocksPrivate
    {
        IIdentEventDispatcher GetActiveEventDispatcher();

        void UpdateAssociatedDBIdents(ICoreObject block, BlockClass blockType, IIdentEventDispatcher eventDispatcher, List<NotificationChangeTypes> changeTypes);

        void ResolveTypeOperandDuplicateState(IEnumerable<IIdent> typeOperands, int blockNumber, BlockClass blockType, IIdentEventDispatcher eventDispatcher);
        List<IIdent> FindUnlinkedIdents(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject block);

        List<ISimaticStorage> FindUnlinkedSimaticStoragesForBlock(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject block);

        void AdaptIdentsToBlockNameChange(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject externalBlock, IIdentEventDispatcher eventDispatcher, List<IIdent> ident, HandleUnrelatedIdentsResult result);

        void OnBlockModifiedPrivate(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects, IDictionary<ICoreObject, int> oldNumbers);


    }
}
