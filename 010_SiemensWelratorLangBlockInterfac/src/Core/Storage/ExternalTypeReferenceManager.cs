/*
 * Keeps the external types a block interface refers to in step with the referenced-block links
 * stored on the interface's root part core object, where each external type's SubPartIndex is its
 * position in that link list. Lookups go from an index or a core object to the link list and back
 * to the matching external type, while insert, remove, swap and merge operations edit the links
 * and the external types together. Timestamp updates turn update-kind flags into declaration
 * timestamps and a block make level. Library helpers copy missing library elements into the PLC
 * and rebind the links to the copies.
 */
using Siemens.Automation.CommonServices.Trace;
using Siemens.Welrator.Lang.DataTypes.Structures.DataTypeReference;
using Siemens.Welrator.Lang.Make;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    using System;
    using System.Collections.Generic;

    using DOLExternal;
    using PlcLibrary.DOLExternal;
    using Automation.Basics.Collections.Generic;
    using Automation.ObjectFrame;
    using PLInternal.BlockInterface;
    using Automation.ObjectFrame.Extensions;
    using PlcLanguages.LibraryTypes;
    using PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.Lang.IPI;

    /// <summary>
    /// Reference-based external type manager; the type list and usage map are held by the base
    /// class and filled or passed in through the constructors.
    /// </summary>
    internal sealed class ExternalTypeReferenceManager
        : ExternalTypeManager, IExternalTypeReferenceManager
    {
        #region Construction
        /// <summary>
        /// Starts with an empty external type list and an empty usage dictionary.
        /// </summary>
        public ExternalTypeReferenceManager(IXmlPartRoot rootPart)
            : base(rootPart, new List<IExternalType>(), new PEDictionary<MemberID, Usage>())
        { }

        /// <summary>
        /// Reuses the given external types and usages as they are.
        /// </summary>
        public ExternalTypeReferenceManager(IXmlPartRoot rootPart,
            IList<IExternalType> externals, IDictionary<MemberID, Usage> allUsages)
            : base(rootPart, externals, allUsages)
        { }
        #endregion

        #region Overriden methods
        public override string ToString()
        {
            // Reports only the number of external types.
            return "RPM references=" + ExternalTypeCount;
        }

        public override IXmlPartRoot GetSubPart(IExternalType et, bool setMemberContext)
        {
            // The member-context flag is not used; the sub part comes from the external type's
            // index alone.
            return GetSubPart(et.SubPartIndex);
        }

        /// <summary>
        /// Gets the sub part subinterface.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The subinterface</returns>
        public IXmlPartRoot GetSubPart(int index)
        {
            // Yields null when the index is at or past the end of the link list, or when the block
            // has no root part.
            ICoreObject referencedBlock = this.GetReferencedBlock(index);
            ICoreObject root = referencedBlock != null ? referencedBlock.GetRootPart() : null;
            if (root == null)
            {
                return null;
            }
            // Outside project conversion the block's shadow root part is returned directly.
            if (!BlockInterfaceContext.IsProjectConvertActive)
            {
                return root.GetShadowRootPart();
            }
            // During conversion a new part instance is built over the referenced root, and it gets
            // a shadow member context from the block's declaration if it has none yet.
            IXmlPartRoot subPartForConvert = (IXmlPartRoot)XmlPartBase.CreateInstance(this.StorageManager, root, this.StorageRootPart, -1, false);
            if (subPartForConvert != null && subPartForConvert.MemberContext == null)
            {
                IDeclaration declaration = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(referencedBlock);
                if (declaration != null)
                {
                    subPartForConvert.MemberContext = new MemberContextShadow(declaration, subPartForConvert, declaration.CoreObject);
                }
            }
            return subPartForConvert;
        }

        public IExternalType ReplaceReferencedBlock(IExternalType et, ICoreObject newBlock)
        {
            // Called before the link is touched, so the external type is prepared before its index
            // changes.
            this.GetFreeVersionElement(et);
            try
            {
                // If setting the link throws ArgumentException, the external type is merged into
                // the one already referring to newBlock, and the caller gets that merged-to entry
                // back instead of the original.
                ModelHelper.SetReferencedBlockAt(this.PartCoreObject, et.SubPartIndex, newBlock, true);
            }
            catch (ArgumentException)
            {
                this.MergeReferencedTypes(ref et, newBlock);
            }
            return et;
        }


        /// <summary>
        /// Merges referenced types whith one index to the other with the given coreObject.
        /// </summary>
        /// <param name="et">The et.</param>
        /// <param name="newBlock">The new block.</param>
        /// <exception cref="BlockInterfaceException">ReplaceReferencedBlock: {0}: cannot merge root part of {1}</exception>
        private void MergeReferencedTypes(ref IExternalType et, ICoreObject newBlock)
        {
            // The link at the old index is dropped first; the merge then looks for the external
            // type at that index and for the one whose link is newBlock.
            this.RemoveReferencedBlockAt(et.SubPartIndex);

            et = this.MergeReferencedTypes(et.SubPartIndex, newBlock);
            // No external type links to newBlock, so nothing could take over the removed entry.
            if (et == null)
            {
                throw new BlockInterfaceException(string.Format(@"{0}: cannot merge root part of {1}",
                    this.Declaration, newBlock.GetName()));
            }

        }

        public override IExternalType GetExternalTypeRef(ICoreObject externalType,
            LibBlockRef libRef = null)
        {
            // Entries are checked in list order; for each entry a block identity match is tested
            // before the library reference, so an earlier library match can win over a later block
            // match.
            foreach (IExternalType et in this.ExternalTypes)
            {
                if (et.Block == externalType)
                {
                    return et;
                }
                if (libRef != null && libRef == et.LibRef)
                {
                    // A library-reference match rebinds the entry to the given core object before
                    // returning it.
                    et.Block = externalType;
                    return et;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the sub part index of the line denoting the referenced part.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <param name="subPartIndex">Index of the sub part.</param>
        public override void SetSubPartIndex(IXmlPartLine line, int subPartIndex)
        {
            // Moves the block at line.RefId to subPartIndex and puts any block found there back at
            // the old index. For example, RefId 1 to index 3 removes the links at 3 and 1, sets
            // the old block at 3, renumbers the external type and line to 3, then sets the
            // displaced block at 1.
            if (line.RefId == subPartIndex)
            {
                return; // nothing to do
            }
            // Saved before line.RefId is overwritten, because it is needed to find the external
            // type and to reinsert the displaced block.
            short oldIdx = line.RefId;
            ICoreObject atNew = this.RemoveReferencedBlockAt(subPartIndex);
            ICoreObject atOld = this.RemoveReferencedBlockAt(line.RefId);
            this.InsertReferencedBlock(atOld, subPartIndex);
            IExternalType et = this.GetExternalTypeRef(oldIdx);
            et.SubPartIndex = (short)subPartIndex;
            line.RefId = et.SubPartIndex;
            // Nothing is reinserted at the old index when the target index held no block.
            if (atNew != null)
            {
                this.InsertReferencedBlock(atNew, oldIdx);
            }
        }

        protected override IExternalType CreateTypeRef(ICoreObject externalType)
        {
            // Appends the link, and the new reference uses the returned position as its sub part
            // index.
            int index = this.InsertReferencedBlock(externalType);
            return new ExternalTypeReference(this, externalType, index);
        }
        #endregion

        #region Link & unlink
        /// <summary>
        /// Gets the fixed sub part interface at given index.
        /// </summary>
        /// <param name="fixedIndex">Index of the fixed.</param>
        public ICoreObject GetReferencedBlock(int fixedIndex)
        {
            // The collection is disposed after each lookup, so every call reads the links afresh.
            using (ICoreObjectCollection referencedBlocks = PartCoreObject.GetReferencedBlocks())
            {
                // Only the upper bound is checked here; an index at or past Count returns null.
                if (fixedIndex >= referencedBlocks.Count)
                {
                    return null; // not found
                }

                return referencedBlocks[fixedIndex];
            }
        }

        /// <summary>
        /// Inserts the given data type in the fixed part. If fixedIndex is -1, it is added at the end.
        /// </summary>
        /// <param name="newPart">The external type.</param>
        /// <param name="fixedIndex">Index of the new fixed part.</param>
        /// <returns>index of inserted external type</returns>
        public int InsertReferencedBlock(ICoreObject newPart, int fixedIndex = -1)
        {
            // With -1 the block is appended and the index AddLink returns is used; any other index
            // sets the link at that position.
            if (fixedIndex == -1)
            {
                fixedIndex = this.PartCoreObject.AddLink(
                    Model.Structures.InterfaceVersionRootData.UsedTypeLibElements, newPart);
            }
            else
            {
                ModelHelper.SetReferencedBlockAt(this.PartCoreObject, fixedIndex, newPart);
            }
            return fixedIndex;
        }

        /// <summary>
        /// Removes the type at the given fixed index.
        /// </summary>
        /// <param name="fixedIndex">Index of the fixed.</param>
        /// <returns>type previously at that place</returns>
        private ICoreObject RemoveReferencedBlockAt(int fixedIndex)
        {
            ICoreObject result = this.GetReferencedBlock(fixedIndex);
            // When no block is stored at the index, nothing is removed and null is returned.
            if (result != null)
            {
                this.PartCoreObject.RemoveLink(Model.Structures.InterfaceVersionRootData.UsedTypeLibElements, result);
            }
            return result;
        }

        private ICoreObject PartCoreObject { get { return this.StorageRootPart.PartCoreObject; } }

        #endregion

        #region Updating stuff

        /// <summary>
        /// Updates the time stamps. Also updates MakeLevel in this way
        /// </summary>
        /// <param name="updateKind">Kind of the update.</param>
        /// <remarks>The function does not need to care for TRef -> edited variations </remarks>
        public override void UpdateTimestamps(UpdateKind updateKind)
        {
            // None returns at once, so no timestamp or make level is touched.
            if (updateKind == UpdateKind.None)
            {
                return; // called with None if an update is not needed
            }

            // Examples: StructureLocal plus Property updates the declaration's external-type
            // timestamps and sets make level BIStructure; ExternalRenumbered alone leaves no other
            // flag and only sets BIStructureAffected.
            Model.Structures.MakeLevel ml = Model.Structures.MakeLevel.Empty;
            if ((updateKind & UpdateKind.StructureLocal) != 0)
            {
                ml = Model.Structures.MakeLevel.BIStructure;
                updateKind &= ~UpdateKind.StructureLocal; // remove it
            }
            if (updateKind.Has(UpdateKind.ExternalRenumbered))
            {
                // ExternalRenumbered overrides BIStructure from StructureLocal.
                ml = Model.Structures.MakeLevel.BIStructureAffected;
            }

            // Clears both structure flags so that only Property, NewVersion or a remaining
            // combination is compared below.
            updateKind &= ~(UpdateKind.ExternalRenumbered | UpdateKind.StructureLocal);

            if (updateKind == UpdateKind.Property)
            {
                this.Declaration.UpdateTimeStamps(
                    DeclarationChanges.UpdateExternalType,
                    Section.VAR_External,
                    includeMakeLevel: true);
            }
            else if (updateKind == UpdateKind.NewVersion)
            {
                this.Declaration.UpdateTimeStamps(
                    DeclarationChanges.ExternalTypeName,
                    Section.VAR_External,
                    includeMakeLevel:true);
            }
            else if (updateKind != UpdateKind.None)
            {
                // Any other remaining flag or combination, such as Property together with
                // NewVersion, only raises the make level.
                ml = Model.Structures.MakeLevel.BIStructureAffected;
            }

            // set MakeLevel if needed
            if (ml != Model.Structures.MakeLevel.Empty)
            {
                this.StorageManager.UpdateTimeStamps(
                    PlcLanguages.BlockLogic.Timestamps.BLOCK_DATA_TIME_STAMP);
                this.StorageManager.Block.SetMakeLevel(ml);
            }
        }

        /// <summary>
        /// Handle the case that the user moved merged variations to another index (or merged TRef with type
        /// </summary>
        /// <param name="referencedBlock">The referenced coreObject.</param>
        /// <returns>true if merge was detected </returns>
        public override bool MergedExternalsDetected(ICoreObject referencedBlock)
        {
            // Finds the external type through the block's position in the link list; a block with
            // no link yields null.
            var variations = this.GetExternalType(referencedBlock);

            if (variations == null)
            {
                return false; // may be a type-block ref
            }

            // be sure to mark the block as modified, in case of TRef detected
            using (this.Declaration.Transaction())
            {
                // Rebinds the external type to the block inside a transaction, so the declaration
                // counts as modified before the base check runs.
                variations.Block = referencedBlock;
                return this.MergedExternalsDetected(variations, referencedBlock);
            }
        }

        protected override IExternalType GetExternalType(ICoreObject referencedBlock)
        {
            using (ICoreObjectCollection blocks = StorageRootPart.PartCoreObject.GetReferencedBlocks())
            {
                int index = blocks.IndexOf(referencedBlock);

                // A negative IndexOf means the block is not linked.
                return index < 0 ? null : this.GetExternalTypeRef(index);
            }
        }

        public IExternalType MergeReferencedTypes(int pos, ICoreObject newBlock)
        {
            if (newBlock == null)
            {
                throw new ArgumentNullException("newBlock");
            }

            IExternalType toDelete = null;
            IExternalType mergeTo = null;

            // Scans once for the entry at pos to delete and the entry whose link is newBlock,
            // stopping as soon as both are found; entries at pos are never compared against
            // newBlock.
            foreach (IExternalType v in this.ExternalTypes)
            {
                if (pos == v.SubPartIndex)
                {
                    toDelete = v;
                    if (mergeTo != null)
                    {
                        break; // both found
                    }
                    continue;
                }
                ICoreObject to = this.GetReferencedBlock(v.SubPartIndex);
                // Compares by reference with the core object stored at the entry's index.
                if (to == newBlock)
                {
                    mergeTo = v;
                    if (toDelete != null)
                    {
                        break; // both found
                    }
                }
            }

            // No entry at pos is an argument error, while no merge target only returns null, which
            // the private overload turns into a BlockInterfaceException.
            if (toDelete == null)
            {
                throw new ArgumentException(string.Format("{0}: no external reference found at {1}",
                    this.Declaration, pos), "pos");
            }

            if (mergeTo == null)
            {
                return null;
            }

            // An existing binding on the target is kept; only an unbound target is bound to
            // newBlock.
            if (mergeTo.Block == null)
            {
                mergeTo.Block = newBlock;
            }

            using (this.Declaration.Transaction())
            {
                // The merge of the deleted entry into the target runs inside one declaration
                // transaction.
                this.MergeExternalTypes(toDelete, mergeTo);
            }
            return mergeTo;
        }

        public IEnumerable<TypeLibElementDependency> EnumerateReferencedBlocksInTypeLibrary()
        {
            ICoreObject block = Declaration.CoreObject;
            // Library-bound entries are skipped, and the rest are resolved by name in the block's
            // dependencies. Since this is an iterator, the missing-dependency exception is thrown
            // while the caller enumerates, after earlier results have been yielded.
            foreach (IExternalType et in this.ExternalTypes)
            {
                if (et.LibRef != null)
                {
                    continue;
                }
                ICoreObject tle = IecplLibraryTypeHelperInternal.FindDependencyByName(block,
                    et.Name);
                if (tle == null)
                {
                    throw new BlockInterfaceException("missing dependency");
                }
                // The dependency id is a fixed base plus the sub part index, so entries at
                // different indices get different ids.
                yield return new TypeLibElementDependency(2010000001 + et.SubPartIndex, tle);
            }
        }
        #endregion

        #region Library access


        public ICoreObject CopyLibElementToProject(IExternalTypeReference et)
        {
            if (et == null)
            {
                throw new ArgumentNullException("et");
            }
            
            VelvoTroLibTargetAccess libAccess = Declaration.PLC.PlcLibrary;
            // With UseInstrGuid the library reference is taken from the member of the first usage,
            // so at least one usage must exist.
            if (et.UseInstrGuid)
            {
                var block = Declaration.LookupPath(et.Usages[0].MemberID);
                var libRef = block.TypeData.LibBlockRef;
                PlcLibElementTypeId instrGuid = libRef.InstrTypeGuid;
                // An empty instruction GUID, or a copy with no concrete part, falls through to the
                // part type lookup below.
                if (instrGuid != Guid.Empty)
                {
                    VelvoTroLibElement plcLibElement = libAccess.CopyToPlc(new LookupCurrentVersion(instrGuid).WithConcretePartName(libRef.PartName));
                    if (plcLibElement?.ConcretePart != null)
                    {
                        return plcLibElement.ConcretePart.CoreObject;
                    }
                }
            }

            // The fallback reads et.LibRef.PartName, so LibRef must be set on this path.
            LookupCriteria partVersion = new LookupCurrentVersion(et.PartTypeId).WithConcretePartName(et.LibRef.PartName);
            VelvoTroLibElement copy = libAccess.CopyToPlc(partVersion);
            return copy?.ConcretePart?.CoreObject;
        }

        public bool CopyMissingLibElementsToProject()
        {
            bool res = true;
            // Only entries whose link is missing or points to a TRef are copied; all others are
            // left as they are.
            foreach (var et in this.ExternalTypes)
            {
                var crel = GetReferencedBlock(et.SubPartIndex);
                if (crel == null
                    || crel.IsTRef)
                {
                    // Entries with no library reference cannot be copied; the result becomes false
                    // but the loop goes on with the rest.
                    if (et.LibRef == null)
                    {
                        res = false; // ignore the error here, because during load we can copy all the missing
                                     // library elements to program
                        continue;
                    }

                    var toSet = this.CopyLibElementToProject((IExternalTypeReference)et);
                    if (toSet != null)
                    {
                        // The copy replaces the link at the same index, and the interface line is
                        // then adapted to the copy's declaration as a new version.
                        ModelHelper.SetReferencedBlockAt(StorageRootPart.PartCoreObject, et.SubPartIndex,
                                toSet, true);

                        var decl = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(toSet);
                        ExternalTypeReferenceUpdater.AdaptLineOfTypeDataExternal(StorageManager.Declaration, et, decl, UpdateKind.NewVersion);
                    }
                    else
                    {
                        res = false;
                    }
                }
            }
            // True when every entry that needed a copy got one, including the case where none
            // needed one.
            return res;
        }
        #endregion
    }
}
