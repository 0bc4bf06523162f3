using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// The var line collection storage, as its users call it.
    /// </summary>
    public interface IVarLineCollectionStorage
    {
        int Count { get; }
        IVarLineStorage this[int index] { get; }
        IEnumerable<IVarLineStorage> GetAllLineStorages();
        bool IsReadOnly { get; }
        void DeleteRange(IList<IVarLineStorage> varLinesToDelete);
        IVarLineStorage InsertNewItemAt(int index, int lineUid);
        IVarLineCollectionStorageNotifications StorageNotifications { get; }
        Dictionary<int, ICoreTextDataAccess> GetLineComments();
        void Insert(int index, IVarLineStorage varLineStorage);
        int IndexOf(IVarLineStorage varLineStorage);

        /// <summary>
        /// The position of the line of the UId; -1 for a UId no line has.
        /// </summary>
        int IndexOf(int uid);
    }
}
