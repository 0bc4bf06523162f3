using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.InterfaceGrid
{
    /// <summary>
    /// Represents a collection of <see cref="IInterfaceGridObject"/>s.
    /// </summary>
    public interface IInterfaceGridCollection : IDomainGridObjectCollection
    {
        List<Automation.DomainServices.IDomainGridObject> DomainGridList { get; }

        /// <summary>
        /// Inserts a placeholder row at the given position, ahead of creating a real member.
        /// </summary>
        IInterfaceGridObject AddEmptyRow(int position);

        IInterfaceGridObject Parent { get; }

        /// <summary>
        /// Adds a member to the interface grid
        /// </summary>
        /// <param name="creationParametersString"></param>
        void AddMember(string creationParametersString);

        /// <summary>
        /// Adds a member to the interface grid
        /// </summary>
        /// <param name="index"></param>
        /// <param name="creationParameters"></param>
        void AddMember(int index, CreationParameters creationParameters);

        /// <summary>
        /// Replaces the empty row at interface grid with its own logic
        /// </summary>
        /// <param name="creationParameter"></param>
        /// <param name="UIposition"></param>
        IMember ReplaceEmptyRow(CreationParameters creationParameter, int UIposition);

        IMemberList MemberList { get; }

        Automation.ObjectFrame.ICoreObject CoreObject();

        IInterfaceGridView GetView();

        void Remove(Automation.DomainServices.IDomainGridObject value, int index);

        /// <summary>
        /// Without a predicate every member is deleted; with one, only members for which it returns
        /// true.
        /// </summary>
        void DeleteAndRemoveAll(Func<IMember, bool> memberMayBeDeleted = null);

        bool Contains(MemberID path);

        IMember CreateMember(CreationParameters creationParameter, int UIposition);

        int IndexOf(MemberID memberId);

        bool IsDisposed { get; }
        /// <summary>
        /// Positions are row indexes inside this collection.
        /// </summary>
        void RaiseAddedEvent(int pos);
        void RaiseDeletedEvent(int pos);

        IInterfaceGridObjectFactory InterfaceGridObjectFactory { get; set; }
        IMemberViewEvents MemberViewEvents { get; }

        /// <summary>
        /// Index of the most recent insertion, used to place the next one.
        /// </summary>
        int LastInsertionIndex { get; }

        IWorkingContext WorkingContext { get; }

        /// <summary>
        /// Number of placeholder rows; RemoveEmptyRows is meant to clear them.
        /// </summary>
        int EmptyCount { get; set; }

        void RemoveEmptyRows();
    }

    public interface IInterfaceGridCollectionFactory
    {
        /// <summary>
        /// parent is the owning row for nested members.
        /// </summary>
        IInterfaceGridCollection CreateInterfaceGridCollection(IMemberList memberList, IMemberViewEvents events, IInterfaceGridObject parent);
    }
}
