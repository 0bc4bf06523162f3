/*
 * Holds the ident core objects that were created, deleted or changed, the changed ones mapped to
 * their attribute changes, and offers two yes-or-no summaries over them.
 */
using System.Collections.Generic;
using System.Linq;
using ObjectFrame = Siemens.Automation.ObjectFrame;
using IdentManager = Siemens.Welrator.Lang.IdentManager;
using DAC = Siemens.Welrator.Lang.IdentManager.DAC;
using DOL = Siemens.Welrator.Lang.IdentManager.DOL;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Read
{
    internal sealed class ReadChangesIdentCoreObjects
    {
        /// <summary>
        /// The collections are stored as passed, without null checks or copies, so the properties
        /// below reflect the caller's objects.
        /// </summary>
        public ReadChangesIdentCoreObjects(
            IEnumerable<ObjectFrame.ICoreObject> createdIdents,
            IEnumerable<ObjectFrame.ICoreObject> deletedIdents,
            IDictionary<ObjectFrame.ICoreObject, IList<ObjectFrame.Notification.IAttributeChange>> changedIdents)
        {
            CreatedIdents = createdIdents;
            DeletedIdents = deletedIdents;
            ChangedIdents = changedIdents;
        }

        public bool HasCreatedOrDeletedIdents
        {
            get
            {
                // Short-circuits: DeletedIdents is only enumerated when CreatedIdents is empty;
                // for example, none created and one deleted gives true.
                return CreatedIdents.Any() || DeletedIdents.Any();
            }
        }

        public bool HasChangedIdents
        {
            get
            {
                return ChangedIdents.Any();
            }
        }

        public IEnumerable<ObjectFrame.ICoreObject> CreatedIdents { get; }

        public IEnumerable<ObjectFrame.ICoreObject> DeletedIdents { get; }

        public IDictionary<ObjectFrame.ICoreObject, IList<ObjectFrame.Notification.IAttributeChange>> ChangedIdents { get; }
    }
}
