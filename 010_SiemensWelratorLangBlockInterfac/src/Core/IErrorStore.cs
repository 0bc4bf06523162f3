using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockInterface.Core
{
    /// <summary>
    /// Stores compile messages keyed by member and property.
    /// </summary>
    internal interface IErrorStore : IEnumerable<ICompileMessage>
    {
        /// <summary>The errors of the members' start values, by member.</summary>
        ICollection<KeyValuePair<ErrorKey, ICompileMessage>> GetValueErrors();

        int Count { get; }

        /// <summary>
        /// returns true if errors have yet to be stored
        /// </summary>
        bool IsDirty { get; }

        /// <summary>
        /// Compared with the version passed to Reloaded to keep the store in step with undo.
        /// </summary>
        ushort UndoVersion { get; }

        /// <summary>
        /// Sets an error for the specified member and property.
        /// </summary>
        void Set(MemberID memberID, MemberProperty propertyName, ICompileMessage error, bool raiseEvent = true);

        /// <summary>
        /// gets an error for the specified member and property
        /// </summary>
        ICompileMessage GetError(MemberID memberID, MemberProperty propertyName);

        /// <summary>
        /// Gets the list of errors for a property.
        /// </summary>
        ICompileMessageCollection GetErrors(MemberProperty propertyName);

        /// <summary>
        /// True when any member has an error for this property.
        /// </summary>
        bool HasError(MemberProperty propertyName);

        /// <summary>
        /// Removes every message for this member and property.
        /// </summary>
        void RemoveAll(MemberID id, MemberProperty propertyName = MemberProperty.None);

        /// <summary>
        /// Call this, before storing error object ... (or problems are neglected)
        /// </summary>
        /// <returns>false if no work is to be done ... as error store is not marked as dirty</returns>
        bool PrepareStoring();

        /// <summary>
        /// Called, when error should be removed before storing ...
        /// </summary>
        void PrepareReload();

        /// <summary>
        /// Called after a reload with the undo version that was loaded.
        /// </summary>
        void Reloaded(int undoVersion);

        /// <summary>
        /// Free collection of error messages ...
        /// </summary>
        void UnloadErrorStore();

        /// <summary>
        /// Events are raised by default; pass false to reset quietly.
        /// </summary>
        void ResetErrorStore(bool raiseEvents = true);

        /// <summary>
        /// Moves errors over to the new member id so they are not lost when an id is renumbered.
        /// </summary>
        void OnMemberIdChange(MemberID oldID, uint newId);

        void UpdateFeedbackContext();

        /// <summary>
        /// The returned object finishes the refresh when disposed, so use it in a using block.
        /// </summary>
        OnDisposeDo PrepareRefreshErrors(MemberProperty toCheck, bool resetErrors = true);

        /// <summary>
        /// By default this repairs as well as checks; the log callbacks are optional.
        /// </summary>
        bool CheckAndRepair(bool repair = true, Action<string, string> logMember = null, Action<InterfaceState, InterfaceState> logState = null);

        InterfaceState GetCompileState(ICompileMessageInternal msg);
        InterfaceState GetCompileState(MemberProperty property, bool isError = true);

        bool IsInterfaceTypeUnknown(ICompileMessageInternal msg);
    }
}
