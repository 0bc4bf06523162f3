/*
 * Holds the parts reported as created, deleted or changed and tells whether each group of changes
 * is non-empty; unlike the ident core object report, changed parts are a plain sequence without
 * attribute details.
 */
using System.Collections.Generic;
using System.Linq;
using ObjectFrame = Siemens.Automation.ObjectFrame;
using IdentManager = Siemens.Welrator.Lang.IdentManager;
using DAC = Siemens.Welrator.Lang.IdentManager.DAC;
using DOL = Siemens.Welrator.Lang.IdentManager.DOL;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification.Read
{
    internal sealed class ReadChangesParts
    {
        public ReadChangesParts(
            IEnumerable<ObjectFrame.ICoreObject> createdParts,
            IEnumerable<ObjectFrame.ICoreObject> deletedParts,
            IEnumerable<ObjectFrame.ICoreObject> changedParts)
        {
            CreatedParts = createdParts;
            DeletedParts = deletedParts;
            ChangedParts = changedParts;
        }

        public bool HasCreatedOrDeletedParts
        {
            get
            {
                // DeletedParts is enumerated only when CreatedParts is empty; one created part and
                // no deleted parts gives true.
                return CreatedParts.Any() || DeletedParts.Any();
            }
        }

        public bool HasChangedParts
        {
            get
            {
                return ChangedParts.Any();
            }
        }

        public IEnumerable<ObjectFrame.ICoreObject> CreatedParts { get; }

        public IEnumerable<ObjectFrame.ICoreObject> DeletedParts { get; }

        public IEnumerable<ObjectFrame.ICoreObject> ChangedParts { get; }
    }
}
