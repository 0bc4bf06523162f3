/*
 * Repairs interface roots whose tracking guid is empty, and re-points links from an old library
 * root to its replacement. RepairMissingTrackingGuid fills a missing guid through
 * RetrieveNewGuidForMissingTGuid. That method starts from a fresh guid and instead takes over the
 * library root's guid when the element is a version element with a target and both share the same
 * StructureModified. If that library root has no guid either, one is first derived from its name.
 * RelinkSystemLibraryRoot walks the versions that use the old root, swaps or drops their part
 * link, and for parts that IsRootOfIDB reports it moves or deletes the snapshot that took its
 * offsets from the old root.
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
    static class RepairModelHelper
    {
        /// <summary>
        /// Only an empty guid is replaced; an existing tracking guid is left untouched, so repeat
        /// calls change nothing.
        /// </summary>
        public static void RepairMissingTrackingGuid(this ICoreObject root)
        {
            IInterfaceVersionData versionData = root.GetRootData();

            if (versionData.TrackingGuid == Guid.Empty)
            {
                versionData.TrackingGuid = RetrieveNewGuidForMissingTGuid(versionData);
            }
        }

        /// <summary>
        /// Besides returning a guid, this may write one into the library root's data, so the
        /// library root gets repaired along the way.
        /// </summary>
        public static Guid RetrieveNewGuidForMissingTGuid(IInterfaceVersionData versionData)
        {
            Guid result = Guid.NewGuid();

            ICoreObject elementInBlock = versionData.CoreObject;
            if (versionData.Context.Has(InterfaceContext.IsVersionElement) && elementInBlock.GetTarget() != null)
            {
                // The owning block comes from the UsedByBlock link, falling back to
                // GetLinkedBlock; a null anywhere along this chain leaves the fresh guid as the
                // result.
                ICoreObject rootOfBlock = elementInBlock.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) ?? elementInBlock.GetLinkedBlock();
                ICoreObject libraryRootPart = rootOfBlock != null ? rootOfBlock.GetLibraryRootPart() : null;
                IInterfaceVersionData libraryRootData = libraryRootPart != null ? libraryRootPart.GetRootData() : null;
                // the library root's TGuid is taken over only if its structure matches; otherwise the new guid is returned
                if (libraryRootData != null && libraryRootData.StructureModified == versionData.StructureModified)
                {
                    if (libraryRootData.TrackingGuid == Guid.Empty)
                    {
                        libraryRootData.TrackingGuid = ExtractGuidOfRoot(libraryRootPart);
                    }
                    result = libraryRootData.TrackingGuid;
                }
            }
            return result;
        }

        private static Guid ExtractGuidOfRoot(ICoreObject root)
        {
            string rootName = root.GetName();
            // LastIndexOf returns -1 when there is no '/', so index becomes 0 and the whole name
            // is parsed; for a name like "prefix/guidtext" only "guidtext" is used. The Guid
            // constructor throws FormatException if that text is not a guid.
            int index = rootName.LastIndexOf('/') + 1;
            Guid newGuidForMissingTGuid = new Guid(rootName.Substring(index));
            return newGuidForMissingTGuid;
        }


        internal static void RelinkSystemLibraryRoot(ICoreObject oldLibRoot, ICoreObject newLibRoot)
        {
            foreach (ICoreObject part in oldLibRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions, false))
            {
                // When ReplaceSubPart throws ArgumentException, the old root is only removed from
                // UsedParts, so that version loses its reference without gaining a link to the new
                // root.
                try { part.ReplaceSubPart(oldLibRoot, newLibRoot, true); }
                catch (ArgumentException) { part.RemoveLink(InterfaceVersionRootData.UsedParts, oldLibRoot); }
                if (part.IsRootOfIDB()) { RelinkSnapshot(part, newLibRoot); }
            }
        }

        private static void RelinkSnapshot(ICoreObject parentRoot, ICoreObject newLibRoot)
        {
            ICoreObject snapshotHeader = parentRoot.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
            ICoreObject idbSnapshotData = snapshotHeader != null ? snapshotHeader.GetLinkedObject(DataBlockData.SnapshotData) : null;
            // Without a snapshot header or snapshot data there is nothing to relink.
            if (idbSnapshotData == null) { return; }

            ICoreObject providingOffsets;
            // A snapshot already pointing at the new root is left alone, and its provider is not
            // released.
            if ((providingOffsets = idbSnapshotData.GetLinkedObject(SnapshotData.ProvidingOffsets)) == newLibRoot) { return; }
            ISnapshotData attributeSet = idbSnapshotData.GetAttributeSet<ISnapshotData>();
            // The snapshot stays usable only if its timestamp equals the new root's
            // StructureModified; then only the ProvidingOffsets link is swapped, otherwise the
            // snapshot is unlinked and deleted.
            if (attributeSet.SnapshotTimestamp == newLibRoot.GetRootData().StructureModified)
            {
                idbSnapshotData.RemoveLinks(SnapshotData.ProvidingOffsets);
                idbSnapshotData.AddLink(SnapshotData.ProvidingOffsets, newLibRoot);
            }
            else
            {
                snapshotHeader.RemoveLink(DataBlockData.SnapshotData, idbSnapshotData); idbSnapshotData.Delete();
            }
            // The previous offsets provider is released in both branches, after the snapshot no
            // longer refers to it.
            if (providingOffsets != null) { VersionElementWorkflowHandler.Instance.ReleaseVersionElement(providingOffsets); }
        }
    }
}
