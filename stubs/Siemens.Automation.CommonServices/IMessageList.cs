// Stands in for the host framework's Siemens.Automation.CommonServices interface IMessageList, as the PLC languages name it.
namespace Siemens.Automation.CommonServices
{
    public interface IMessageList : System.Collections.IEnumerable, System.IDisposable
    {
        int Count { get; }
        int NumberOfListViewsAttached { get; }
        int NumberOfMessagesNotDisplayedYet { get; }
        int Add(IMessageCell item);
        void Clear();
        bool Contains(IMessageCell item);
        int IndexOf(IMessageCell messageCell);
        int Insert(int index, IMessageCell item);
        void LanguageHasBeenSwitched();
        event ListChangedEventHandler ListChanged;
        void Remove(IMessageCell messageCell);
        IMessageCell RemoveAt(int index);
        IMessageCell this[int index] { get; }
        /// <summary>The first message with the given id from the start index on; null if there is none.</summary>
        IMessageCell Get(FeedbackId id, int startIndex);
        /// <summary>Writes the messages to the file in the format; false if it could not be written.</summary>
        bool ExportToFile(FileFormat format, string fileName);
        /// <summary>Sorts the messages by the fields, each ascending or descending.</summary>
        void Sort(SortOrderFields[] sortOrder, bool[] sortAscending);
        /// <summary>Updates a message of the list after a notification.</summary>
        void Update(IMessageCell messageCell, Siemens.Automation.CommonServices.FeedbackService.NotificationUpdateParameters updateParameters);
    }
}
