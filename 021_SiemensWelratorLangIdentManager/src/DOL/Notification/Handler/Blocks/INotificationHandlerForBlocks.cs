/*
 * Receives notifications about block-related objects. Creation and deletion arrive as object lists
 * for UDTs and blocks. Modifications arrive as maps from each object to its list of change types,
 * for UDTs, blocks, data blocks and data types. Separate members handle data block parent exchange
 * and const DB access references. Block and data block modifications also receive a map of old
 * numbers per object, and OnFbtDeleted takes no arguments.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler.Blocks
{
    using Siemens.Automation.ObjectFrame;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;


    internal interface INotificationHandlerForBlocks
    {
        void OnUdtCreated(IList<ICoreObject> objects);
        void OnUdtModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects);
        void OnUdtDeleted(IList<ICoreObject> objects); 
        void OnBlockCreated(IList<ICoreObject> objects);
        void OnBlockDeleted(IList<ICoreObject> objects); 
        void OnBlockModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects, IDictionary<ICoreObject, int> oldNumbers);
        void OnDataBlockModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects, IDictionary<ICoreObject, int> oldNumbers);
        void OnDataBlockParentExchanged(IDictionary<Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject, ICoreObject> objects);
        void OnConstDBAccessRefCreatedDeleted(IList<ICoreObject> objects);
        void OnConstDBAccessRefModified(IDictionary<ICoreObject, int> objects);
        void OnDataTypeModified(IDictionary<ICoreObject, IList<NotificationChangeTypes>> objects);
        void OnFbtDeleted(); 
    }
}
