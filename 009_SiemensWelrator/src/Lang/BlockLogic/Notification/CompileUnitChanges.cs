/*
 * Collects the changes of one notification round, keyed by object id, so each compile unit appears
 * at most once. Add either stores a change or merges it into the entry already held for that id.
 * TryGetChange finds the entry for a unit through its core object's id. ObjectChanges exposes the
 * stored entries to the subscriber callback.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockLogic.Notification;
using Siemens.Welrator.Lang.Common.Notification.Objects;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    internal sealed class CompileUnitChanges : ICompileUnitChanges
    {
        /// <summary>
        /// The first change for an id becomes the entry, and later changes for that id are merged
        /// into it.
        /// </summary>
        private readonly Dictionary<ObjectId, CompileUnitChange> m_ObjectChanges;

        public CompileUnitChanges(NotificationType notificationType)
        {
            NotificationType = notificationType;
            m_ObjectChanges = new Dictionary<ObjectId, CompileUnitChange>();
        }

        public NotificationType NotificationType { get; }

        public IEnumerable<ICompileUnitChange> ObjectChanges { get => m_ObjectChanges.Values; }

        /// <summary>
        /// Adds a new change, if it is not already present. Changes of the same intent for
        /// the same object are merged.
        /// <param name="change">The change to be added</param>
        /// </summary>

        internal void Add(CompileUnitChange change)
        {
            ObjectId id = change.Id;
            CompileUnitChange  existingChange;
            // Example: a Title change and then a Data change for the same id leave one entry whose
            // attributes are Title, Data.
            if (m_ObjectChanges.TryGetValue(id, out existingChange))
            {
                existingChange.Merge(change);
            }
            else
            {
                m_ObjectChanges.Add(id, change);
            }
        }

        public bool TryGetChange(ICompileUnit compileUnit,
            out ICompileUnitChange compileUnitChange)
        {
            // The key is the core object id, which must match the id the change was added under,
            // or the unit is not found.
            ObjectId objectId = compileUnit.CoreObject.Id;
            bool foundChange = m_ObjectChanges.TryGetValue(objectId, out CompileUnitChange compileUnitChangeObject);
            // When nothing is found, TryGetValue leaves null, so the out value is null and the
            // method returns false.
            compileUnitChange = compileUnitChangeObject;
            return foundChange;
        }
    }
}
