/*
 * Keeps a declaration's snapshot data linked to a version element that can provide its offsets
 * when the source root is replaced. UpdateSnapshotData does nothing unless the snapshot currently
 * takes its offsets from the previous source root. It then links the new source root if that root
 * has valid offsets and the same StructureModified. Otherwise it links a version element of the
 * source block with the same name and StructureModified. If none exists, it uses a copy of the old
 * provider made under the parent of the declaration's real root.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal class SnapshotDataUpdater : ISnapshotDataUpdater
    {
        #region static

        /// <summary>
        /// Each access returns a new instance; the class holds no state.
        /// </summary>
        internal static ISnapshotDataUpdater Instance { get { return new SnapshotDataUpdater(); } }

        #endregion

        #region implemented interfaces
        public void UpdateSnapshotData(IDeclaration decl, ICoreObject sourceBlock, ICoreObject prevSourceRoot, ICoreObject newSourceRoot)
        {
            // All four arguments are required, and a null one throws ArgumentNullException before
            // any link is read.
            if (decl == null) { throw new ArgumentNullException("decl"); }
            if (sourceBlock == null) { throw new ArgumentNullException("sourceBlock"); }
            if (prevSourceRoot == null) { throw new ArgumentNullException("prevSourceRoot"); }
            if (newSourceRoot == null) { throw new ArgumentNullException("newSourceRoot"); }

            var snapshotLinkName = DataBlockData.SnapshotData;

            ICoreObject snapshotHeader = decl.CoreObject;
            ICoreObject idbSnapshotData = snapshotHeader.GetLinkedObject(snapshotLinkName);
            if (idbSnapshotData == null) { return; }

            var linkName = SnapshotData.ProvidingOffsets;
            ICoreObject providingOffsets = idbSnapshotData.GetLinkedObject(linkName);
            // Only snapshots taken from the previous source root are moved; a snapshot based on
            // another version element stays as it is.
            if (providingOffsets != prevSourceRoot) { return; }

            ICoreObject newProvidingOffsets;

            // Example: when both roots share StructureModified and the new root's offsets are
            // valid, the new root provides the offsets directly and nothing is copied.
            if (ModelHelper.AreOffsetsValid(newSourceRoot) && prevSourceRoot.GetRootData().StructureModified == newSourceRoot.GetRootData().StructureModified)
            {
                newProvidingOffsets = newSourceRoot;
            }
            else
            {
                ICoreObject idbReferenceRoot = decl.StorageManager.RealRootObject;
                ICoreObject snapshotReferenceRoot = providingOffsets.GetTarget();
                // If the provider targets the same object as the declaration's real root, the link
                // is kept unchanged.
                if (idbReferenceRoot.GetTarget() == snapshotReferenceRoot) { return; }

                newProvidingOffsets = GetMatchingVersionElementByNameAndStructureModified(sourceBlock, providingOffsets);
                if (newProvidingOffsets == null)
                {
                    ICoreObject parentRoot = idbReferenceRoot.GetParent();
                    // The copy is created under the real root's parent and linked back to the
                    // source block through VersionElementToBlock.
                    newProvidingOffsets = parentRoot.CopyObject(providingOffsets);
                    newProvidingOffsets.AddLink(InterfaceVersionRootData.VersionElementToBlock, sourceBlock);
                }
            }

            // The old link is removed before the new one is added.
            idbSnapshotData.RemoveLink(linkName, providingOffsets);
            idbSnapshotData.AddLink(linkName, newProvidingOffsets);
        }

        private ICoreObject GetMatchingVersionElementByNameAndStructureModified(ICoreObject sourceBlock, ICoreObject providingOffsets)
        {
            string versionElementName = providingOffsets.GetName();
            DateTime structureModified = providingOffsets.GetRootData().StructureModified;

            // The first version element matching both name and StructureModified is returned; null
            // means no match.
            foreach (ICoreObject versionElement in sourceBlock.EnumerateAllVersionElements())
            {
                if (versionElement.GetName() == versionElementName && versionElement.GetRootData().StructureModified == structureModified) { return versionElement; }
            }
            return null;
        }

        #endregion
    }
}
