/*
 * Lets callers read and write var lines as XML, insert and delete them, and query their changes,
 * dirty state and modification time.
 */
using System.Collections.Generic;
using System;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The var item xml, as its users call it.
    /// </summary>
    public interface IVarItemXml
    {
        /// <summary>
        /// Reports through three out parameters: added lines keyed by an int, deleted lines, and
        /// each changed line with a list of strings.
        /// </summary>
        void GetChangedItems(string changedObjectName, out SortedList<int, IVarLineStorage> addedItems, out IList<IVarLineStorage> deletedItems, out IDictionary<IVarLineStorage, IList<string>> changedItems);
        void Delete(IVarLineStorage varLineStorage);
        void Insert(int index, IVarLineStorage varLineStorage);
        int PartId { get; }
        bool Dirty { get; }
        void WriteXmlItems();
        IList<IVarLineStorage> ReadXmlItems();
        int BaseIndex { get; }
        IVarItemXmlNotifications Notifications { get; }
        DateTime ModifiedTime { get; }
    }
}
