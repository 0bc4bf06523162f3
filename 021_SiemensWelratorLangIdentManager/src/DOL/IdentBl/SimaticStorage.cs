/*
 * Models a storage identifier whose operand is reached through a chain of access objects,
 * outermost first, and ties it to a block interface member either by its numeric id path or by a
 * lookup by name. During compile, CheckAccessObjs compares each access object with the member
 * chain and records differences as flags in TempIdentState and IdentModifiedState. AdaptAccessObjs
 * and SwTypeCheckAdapt then write back what those flags ask for and raise change types. Renames
 * are handled by CheckForMergeAfterNameChange and AdaptTriggeredByEventInternal: each removes the
 * ident from the dictionary facade, looks for another ident with the same structure path, merges,
 * and adds it back. Persistent values live in the TempSimaticStorageData behind Data, and every
 * setter marks a dirty attribute only when the value really differs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DAC.TagAccess;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.PLInterface.IdentManager;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.TypeSystem.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Access objects are cached in m_AccessObjects, and every other attribute is read from and
    /// written to Data. The virtual members (GetBlock, GetMemberRoot, CalculateAbsOffset, Section,
    /// UpdateOffsets, ToTemp and others) carry the default behaviour.
    /// </summary>
    [DebuggerDisplay("[SimaticStorage] {Name}  refId={RefId}  state={IdentState}")]
    internal class SimaticStorage : Storage, IWelratorStoragePrivate, IWelratorStorageInternal, ISimaticStorageExtended
    {
        /// <summary>
        /// Cache behind the AccessObjects property. The getter fills it from Data.AccessObjects on
        /// first use, and the constructor already triggers that through
        /// SetSimaticStorageIdentAtAccessObjects. ComponentName and TopType read the field
        /// directly, so they see null only while Data holds no access objects.
        /// </summary>
        private IAccessObject[] m_AccessObjects;

        /// <summary>
        /// Is set during compile, if position of MemberID isn't correct, we have to do a new lookup
        /// member has to be changed to new found member
        /// ChangeTypes of dependent new IdentObject must be set for cross-references
        /// </summary>
        internal IMember TempMember { get; set; }

        /// <summary>
        /// Casts the base IdentData to the concrete data type. The constructor hands a
        /// TempSimaticStorageData to the base, so for idents built here the cast matches the stored
        /// object.
        /// </summary>
        private TempSimaticStorageData Data
        {
            get { return (TempSimaticStorageData)IdentData; }
        }

        /// <summary>
        /// The base constructor must store the data first, because
        /// SetSimaticStorageIdentAtAccessObjects reads AccessObjects, which falls back to Data;
        /// each access object then gets a back-reference to this ident.
        /// </summary>
        internal SimaticStorage(TempSimaticStorageData tempSimaticStorageData) : base(tempSimaticStorageData)
        {
            MarkFlag = Marks.NONE;
            IdentBl = IdentBusinessLogics.SimaticStorage;
            SetSimaticStorageIdentAtAccessObjects();
        }

        /// <summary>
        /// Called after a rename. This ident is taken out of the dictionary facade so the path
        /// search below can only return other entries, and it is added back at the end unless it
        /// was merged away.
        /// </summary>
        internal virtual void CheckForMergeAfterNameChange(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool allowTempIdentStateModification = true)
        {
            IdentDictionaryFacade.Remove(this);

            // When no path can be built, merging is skipped and only the re-add and the flag reset
            // at the end run.
            var path = IdentManagerStaticHelper.AccessObjects2PathElements(AccessObjects);

            if (path != null)
            {
                //first search:
                // for global SimaticStorage or LocalSimaticStorage
                //      search for global SimaticStorage
                // for MultiInstanceSimaticStorage
                //      search for global SimaticStorage and MultiInstanceSimaticStorage
                // for CompleteInstanceSimaticStorage
                //      search CompleteInstanceSimaticStorage if not found nothing should be merged
                var identToMerge = (IIdentPrivate)GetIdentToMerge(path, Scope, AccessModifier);

                // No merge happens when nothing was found or when the search returned an ident
                // with this ident's own RefId.
                if (identToMerge != null && identToMerge.RefId != RefId)
                {
                    // special respectively instance related idents will merged at the end
                    if ((identToMerge.GetType() != typeof(SimaticStorage)) && (identToMerge.GetType() != typeof(Ident)))
                    {
                        if (BaseIdentManagerPrivate.AdaptForEventingActive)
                        {
                            // The extra Check only runs while the ident manager reports that
                            // eventing adaptation is active.
                            identToMerge.Check();
                        }

                        identToMerge.Adapt(adaptedIdentList, mergedIdentList, false);
                        // maybe this is already merged to a new instance
                        identToMerge = identToMerge.GetMergedIdent(mergedIdentList) as Ident;

                        // still global, must not match a gap rule, that could be accidentional
                        if (identToMerge != null && string.Compare(identToMerge.Display(), Display, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            // Returning here skips the re-add at the end and keeps
                            // ADAPT_TRIGGERED, because this ident now lives on in identToMerge.
                            identToMerge.MergeIdent(this, mergedIdentList, false);

                            // We merge to an existing ident, so no TempIdentStateModification is necessary
                            return;
                        }
                    }
                    else
                    {
                        // The exact-type match is removed from the dictionary before this ident
                        // absorbs it, so only this ident is added back afterwards.
                        IdentDictionaryFacade.Remove(identToMerge);
                        MergeIdent(identToMerge, mergedIdentList, false);
                    }
                }
            }

            IdentDictionaryFacade.Add(this);
            if (allowTempIdentStateModification)
            {
                // Callers that still need to see ADAPT_TRIGGERED pass false so the flag survives
                // this call.
                TempIdentState &= ~IdentStates.ADAPT_TRIGGERED;
            }
        }

        /// <summary>
        /// The structure path comes from the argument, but the lookup is given this ident's own
        /// Scope and AccessModifier properties.
        /// </summary>
        public virtual IIdent GetIdentToMerge(PathElement[] structurePath, OperandScope scope, AccessModifier modifier)
        {
            return ((Workflow.IdentManager)BaseIdentManagerPrivate).FindIdentByStructurePath(structurePath, Scope, AccessModifier);
        }

        /// <summary>
        /// Check-only pass: it compares access objects against members and never edits the access
        /// objects, recording differences as flags. Pairing runs from the last access object
        /// (paired with member) outwards through the member's parents. The result is false on a
        /// null member, null access objects, or a member chain that ends too early, and true
        /// otherwise even when differences were flagged. Example: with entries [root, s, x] and a
        /// type operand, x is checked against member, s against its named parent, and root only by
        /// name.
        /// </summary>
        internal bool CheckAccessObjs(IMember member, IIdent typeOperand, ParameterArea area, bool ignoreFirstAccessObject = false)
        {
            if (member == null)
            {
                return false;
            }

            if (AccessObjects == null)
            {
                return false;
            }

            int aoIndexToStart = 0;
            // With a type operand, entry 0 stands for the operand's root. It is compared by name
            // against typeOperand and excluded from the member walk.
            if (typeOperand != null)
            {
                aoIndexToStart = 1;

                if (!ignoreFirstAccessObject)
                {
                    // The flag is also set when the type operand itself carries
                    // TOP_ELEMENT_NAME_CHANGED, so a rename further up reaches this ident. The
                    // cast requires typeOperand to be an Ident.
                    if (!AccessObjects[0].Name.Equals(typeOperand.Name) ||
                        ((((Ident)typeOperand).TempIdentState & IdentStates.TOP_ELEMENT_NAME_CHANGED) != 0))
                    {
                        TempIdentState |= IdentStates.TOP_ELEMENT_NAME_CHANGED;
                    }
                }
            }

            IMemberContainer navigatorItem = member;
            // Built once before the loop and read with the same index i as AccessObjects inside
            // it.
            PathElement[] structurePath = IdentManagerStaticHelper.AccessObjects2PathElements(AccessObjects);

            for (int i = AccessObjects.Length - 1; i >= aoIndexToStart; --i)
            {
                AccessObject accessObject = AccessObjects[i] as AccessObject;
                if (accessObject == null)
                {
                    throw new IdentManagerException("Error in accessing AccessObject");
                }

                // The member chain ran out before the access objects did; the storage no longer
                // matches the interface.
                if (navigatorItem == null)
                {
                    TempIdentState |= IdentStates.ACCESS_OBJECT_NOT_FOUND;
                    return false;
                }

                IMemberContainer memberOfPath = navigatorItem;
                // Climbs past members for which IsIndexNavigator is true, so the name comparison
                // below uses the enclosing named member.
                while (IdentManagerInternalHelper.IsIndexNavigator((IMember)memberOfPath))
                {
                    memberOfPath = memberOfPath.Parent;
                }

                // A name difference at any level sets TOP_ELEMENT_NAME_CHANGED. AdaptAccessObjs
                // then copies the names of every level, not only the differing one.
                if (!accessObject.Name.Equals(memberOfPath.Name))
                {
                    TempIdentState |= IdentStates.TOP_ELEMENT_NAME_CHANGED;
                }

                int[] indices;
                IImType arraySwType, swType;
                uint offset;
                string name;
                uint bitSize;
                DerefFlags derefFlags;

                ((Workflow.IdentManager)BaseIdentManagerPrivate).GetAccessObjectInfoOutOfNavigatorItem(navigatorItem as IMember, structurePath[i], navigatorItem.MemberID.IsArrayElement, out indices, out swType, out arraySwType, out offset, out name, out bitSize, out derefFlags, area);

                // TypeChanged also reports a change when only the type name or Rid differ, so
                // AO_TYPE is raised in IdentModifiedState for the adapt pass.
                if (TypeChanged(accessObject, arraySwType, swType))
                {
                    TempIdentState |= IdentStates.ACCESS_OBJECT_TYPE_CHANGED;
                    IdentModifiedState |= IdentModified.AO_TYPE;
                }

                // A bit size difference is recorded only in IdentModifiedState, not as an error
                // state.
                if (accessObject.ElementBitSize != bitSize)
                {
                    IdentModifiedState |= IdentModified.BIT_SIZE;
                }

                // Offsets are compared only when the memory layout of the innermost member has
                // offsets; that same layout decides for every level of the walk.
                if (member.MemoryLayout.HasOffsets && accessObject.RelBitOffset != offset)
                {
                    IdentModifiedState |= IdentModified.OFFSET;
                }

                // Moves to the parent of the named member and skips sections and the member root,
                // so the next outer access object pairs with a real member or with null.
                navigatorItem = memberOfPath.Parent;
                while (((navigatorItem != null) && (navigatorItem.IsSection || navigatorItem is IMemberRoot)))
                {
                    navigatorItem = navigatorItem.Parent;
                }
            }

            return true;
        }

        /// <summary>
        /// Clearing INDEX_ADMIN_OUT_OF_RANGE first keeps an earlier out-of-range result from
        /// persisting once the indices are valid again; CheckIndexState then adds whatever it finds
        /// now.
        /// </summary>
        internal void CheckIndex()
        {
            // Delete index flag and check if index is valid
            TempIdentState &= ~IdentStates.INDEX_ADMIN_OUT_OF_RANGE;
            IdentStates indexState = IdentManagerInternalHelper.CheckIndexState(AccessObjects, BaseIdentManagerPrivate, false);

            if (indexState != IdentStates.NONE)
            {
                TempIdentState |= indexState;
            }
        }

        /// <summary>
        /// Collects, for every index ident referenced by the access objects, whether its name,
        /// value or type changed, and returns the union as AOIDENT_* flags. Only the
        /// AO_IDENT_NOT_OK state is written directly into TempIdentState. Referenced idents that
        /// cannot be found or are not Ident are skipped.
        /// </summary>
        internal IdentModified CheckIndexNameAndValue()
        {
            IdentModified identModified = IdentModified.NONE;

            // Storages without any index return NONE without looking at the access objects.
            if (HasIndex == HasIndex.No)
            {
                return identModified;
            }

            foreach (IAccessObject accessObject in this.AccessObjects)
            {
                if (accessObject.RefIdIndices != null)
                {
                    foreach (int accessObjectRefId in accessObject.RefIdIndices)
                    {
                        Ident accessObjectRef = BaseIdentManagerPrivate.Get(accessObjectRefId) as Ident;

                        if (accessObjectRef == null)
                        {
                            continue;
                        }

                        // The name bit is set while the index ident is being adapted or after it
                        // was renamed.
                        if ((accessObjectRef.TempIdentState & IdentStates.ADAPT_TRIGGERED) != 0 || (accessObjectRef.IdentModifiedState & IdentModified.NAME_CHANGED) != 0)
                        {
                            identModified |= IdentModified.AOIDENT_NAME;
                        }

                        // The condition groups as follows: VALUE_NOT_ALLOWED, or a constant with
                        // VALUE_OUT_OF_RANGE, or a modified VALUE. A non-constant index with
                        // VALUE_OUT_OF_RANGE alone does not set the bit.
                        if ((accessObjectRef.TempIdentState & IdentStates.VALUE_NOT_ALLOWED) != 0 || ((accessObjectRef is IConstant) && (accessObjectRef.TempIdentState & IdentStates.VALUE_OUT_OF_RANGE) != 0 || (accessObjectRef.IdentModifiedState & IdentModified.VALUE) != 0))
                        {
                            identModified |= IdentModified.AOIDENT_VALUE;
                        }

                        if ((accessObjectRef.TempIdentState & IdentStates.TYPE_MISMATCH) != 0 || (accessObjectRef.IdentModifiedState & IdentModified.TYPE) != 0)
                        {
                            identModified |= IdentModified.AOIDENT_TYPE;
                        }

                        // An index ident marks this storage as not OK when it lacks the OK bit and
                        // its state is not exactly NO_OFFSET, NONE or INITIAL_WITH_ERROR. For
                        // example, a state of only NO_OFFSET passes, while NO_OFFSET combined with
                        // another error bit marks it.
                        if ((accessObjectRef.TempIdentState & IdentStates.OK) != IdentStates.OK && accessObjectRef.TempIdentState != IdentStates.NO_OFFSET && accessObjectRef.TempIdentState != IdentStates.NONE && accessObjectRef.TempIdentState != IdentStates.INITIAL_WITH_ERROR)
                        {
                            TempIdentState |= IdentStates.AO_IDENT_NOT_OK;
                        }
                    }
                }
            }

            return identModified;
        }

        /// <summary>
        /// The parameter area is taken from the member's remanence as reported for the compiler,
        /// the same way CheckAccessObjects does, so both passes resolve the member with the same
        /// area.
        /// </summary>
        internal virtual bool AdaptAccessObjects(IMember member, IIdent typeOperand)
        {
            if (member == null)
            {
                return false;
            }

            var area = member.GetRemanenceForCompiler();

            return AdaptAccessObjs(member, typeOperand, area);
        }

        /// <summary>
        /// Write-back counterpart of CheckAccessObjs. It walks the same pairing from innermost to
        /// outermost, but copies data only where TempIdentState or IdentModifiedState already ask
        /// for it. Without a preceding check it can only fix an undefined root type. It returns
        /// true when anything was written. A member chain that ends early returns false, even
        /// though changes to the inner entries are already applied.
        /// </summary>
        internal bool AdaptAccessObjs(IMember member, IIdent typeOperand, ParameterArea area, bool ignoreFirstAccessObject = false)
        {
            if (member == null)
            {
                return false;
            }

            if (AccessObjects == null)
            {
                return false;
            }

            bool changed = false;
            int aoIndexToStart = 0;

            if (typeOperand != null)
            {
                aoIndexToStart = 1;

                if (!ignoreFirstAccessObject)
                {
                    // Root renamed from the type operand when the check pass flagged a top element
                    // rename.
                    if ((TempIdentState & IdentStates.TOP_ELEMENT_NAME_CHANGED) == IdentStates.TOP_ELEMENT_NAME_CHANGED)
                    {
                        ((AccessObject)AccessObjects[0]).Name = typeOperand.Name;
                        this.ChangeTypes |= IdentChangeTypes.NAME;
                        this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.AO_IDENT_ROOT;
                        changed = true;
                    }

                    // An undefined root type is replaced by a fixed byte-array type, because the
                    // code comment above says the real end of the type cannot be known yet.
                    if (AccessObjects[0].Type.TypeClass == TypeClass.UNDEF)
                    {
                        //in this case TA_BYTE_STRUC we have to set here bacause it depends on end of typedef, unknown type because we does not know end of typedef until we have all info.
                        IImType swTypeRValue = ImTypeFactory.CreateImTypeSpecific(TypeClass.TA_BYTE_ARRAY, EnumConverter.ToString(TypeClass.TA_BYTE_ARRAY), 33554457u);
                        ((AccessObject)AccessObjects[0]).ImType = swTypeRValue;
                        changed = true;
                    }
                }
            }

            IMemberContainer navigatorItem = member;
            PathElement[] structurePath = IdentManagerStaticHelper.AccessObjects2PathElements(AccessObjects);

            for (int i = AccessObjects.Length - 1; i >= aoIndexToStart; --i)
            {
                AccessObject accessObject = AccessObjects[i] as AccessObject;
                if (accessObject == null)
                {
                    throw new IdentManagerException("Error in accessing AccessObject");
                }

                if (navigatorItem == null)
                {
                    return false;
                }

                IMemberContainer memberOfPath = navigatorItem;

                // Here the climb stops at the first member whose MemberID is not an array element,
                // or at null. A null result skips the rename and ends the walk at the next
                // iteration.
                while (memberOfPath != null && memberOfPath.MemberID.IsArrayElement)
                {
                    memberOfPath = memberOfPath.Parent;
                }

                // While the rename flag is set, every level takes its name from the member, which
                // also rewrites names that were already equal.
                if (((TempIdentState & IdentStates.TOP_ELEMENT_NAME_CHANGED) == IdentStates.TOP_ELEMENT_NAME_CHANGED) && (memberOfPath != null))
                {
                    accessObject.Name = memberOfPath.Name;
                    this.ChangeTypes |= IdentChangeTypes.NAME;
                    this.ExtendedChangeTypes |= ExtendedIdentChangeTypes.AO_IDENT_ROOT;
                    changed = true;
                }

                // The loop requires IMember items for the info query and throws on anything else
                // instead of skipping it.
                var member_local_var_submodule_instance_ = navigatorItem as IMember;

                if (member_local_var_submodule_instance_ == null)
                {
                    throw new IdentManagerException("We got something unexpected as navigatorItem!");
                }

                int[] indices;
                IImType arraySwType, swType;
                uint offset;
                string name;
                uint bitSize;
                DerefFlags derefFlags;

                ((Workflow.IdentManager)BaseIdentManagerPrivate).GetAccessObjectInfoOutOfNavigatorItem(member_local_var_submodule_instance_, structurePath[i], ((IMemberBase)member_local_var_submodule_instance_).MemberID.IsArrayElement, out indices, out swType, out arraySwType, out offset, out name, out bitSize, out derefFlags, area);

                // Type changes replace both types. ElementBitSize falls back to the bit size of
                // the new type class when the interface reports 0; for example, bitSize 0 and a
                // class whose TypeToBitsize is 16 store 16.
                if (IdentModifiedState.HasFlag(IdentModified.AO_TYPE))
                {
                    accessObject.ArrayImType = arraySwType;
                    accessObject.ImType = swType;

                    accessObject.ElementBitSize = (int)(bitSize != 0 ? bitSize : swType.TypeClass.TypeToBitsize());

                    ChangeTypes |= IdentChangeTypes.TYPECLASS;
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.AO_IDENT_TYPE;
                    changed = true;
                }

                // The bit size is written only when it differs, but TYPECLASS is raised in either
                // case so dependent idents recompute their types.
                if ((IdentModifiedState & IdentModified.BIT_SIZE) == IdentModified.BIT_SIZE)
                {
                    // write only if changed
                    if (accessObject.ElementBitSize != bitSize)
                    {
                        accessObject.ElementBitSize = (int)bitSize;
                        changed = true;
                        ExtendedChangeTypes |= ExtendedIdentChangeTypes.AO_IDENT_TYPE;
                    }

                    // always, because if symbol kind is missing in dependent symbol TypeClass.UNDEFs, because type is missing
                    ChangeTypes |= IdentChangeTypes.TYPECLASS;
                }

                // The offset is written only when it differs, but END_OFFSET is raised in either
                // case so dependents recalculate their end offset.
                if ((IdentModifiedState & IdentModified.OFFSET) == IdentModified.OFFSET)
                {
                    if (accessObject.RelBitOffset != offset)
                    {
                        accessObject.RelBitOffset = offset;
                        changed = true;
                        ExtendedChangeTypes |= ExtendedIdentChangeTypes.AO_IDENT_OFFSET;
                    }

                    this.ChangeTypes |= IdentChangeTypes.END_OFFSET;
                }

                // A null memberOfPath leaves navigatorItem null, so the next iteration returns
                // false.
                navigatorItem = memberOfPath != null ? memberOfPath.Parent : null;
                while ((navigatorItem != null) && (navigatorItem.IsSection || navigatorItem is IMemberRoot))
                {
                    navigatorItem = navigatorItem.Parent;
                }
            }

            if (changed)
            {
                // Self-assignment runs the AccessObjects setter. The entries were edited in place,
                // and without the setter they would not be stored into Data, marked dirty or raise
                // AO_IDENT.
                AccessObjects = AccessObjects;
            }

            return changed;
        }

        /// <summary>
        /// Recomputed on every call: the flag is set or cleared each time, so it follows the
        /// current target and modifier.
        /// </summary>
        internal void CheckAccessModifierOnCpu()
        {
            // local simatic storages might have access modifiers and cannot be used on Classic-PLCs
            if ((AccessModifier != 0) && (BaseIdentManagerPrivate.IsClassicPLC))
            {
                TempIdentState |= IdentStates.LOCAL_ON_CLASSIC;
            }
            else
            {
                TempIdentState &= ~IdentStates.LOCAL_ON_CLASSIC;
            }
        }

        /// <summary>
        /// A null member means the storage no longer resolves. In adapt mode IdentState is replaced
        /// entirely by ACCESS_OBJECT_NOT_FOUND; in check mode the flag is added to TempIdentState.
        /// </summary>
        internal void SwTypeCheckAdapt(IMember member, bool adapt)
        {
            if (member == null)
            {
                if (adapt)
                {
                    IdentState = IdentStates.ACCESS_OBJECT_NOT_FOUND;
                }
                else
                {
                    TempIdentState |= IdentStates.ACCESS_OBJECT_NOT_FOUND;
                }
                return;
            }

            // INVALID_STRUCTURED_ACCESS is set or cleared each call, based on the member, the
            // accessed area and the current type class.
            if (IdentManagerInternalHelper.IsInvalidStructuredAccess(member, AccessedArea, Type.TypeClass))
            {
                TempIdentState |= IdentStates.INVALID_STRUCTURED_ACCESS;
            }
            else
            {
                TempIdentState &= ~IdentStates.INVALID_STRUCTURED_ACCESS;
            }

            // Starts from the member's declared type and applies the dereferences recorded in the
            // access objects, so a storage reached through references gets the type of the final
            // target.
            var baseType = ImTypeFactory.CreateImTypeForMember(member);
            baseType = IdentManagerInternalHelper.ApplyDereferencesToType(baseType, BaseAccessObjects, member);
            TypeClass swType = baseType.TypeClass;
            string swTypeName = baseType.Name;

            //for variable we have Remanence instead of area. For SimaticStorage we should use the area and in memebr the remanence
            ParameterArea area = member.GetRemanenceForCompiler();
            // A remanence of 0 means the member gives no area, so the storage's own AccessedArea
            // is used to compute the bit size.
            if (area == 0)
            {
                area = AccessedArea;
            }
            uint bitSize = IdentManagerInternalHelper.GetBitSizeFromMember(member, area);

            bool isByteBool = false;
            // The byte-bool property is read from the member only outside the INSTANCE area;
            // inside it stays false.
            if (area != ParameterArea.INSTANCE)
            {
                isByteBool = member.TypeData.IsByteBool();
            }

            // UDT types are resolved by name on the PLC, which gives the specific type class and
            // Rid; the name is kept, and the result goes to the overload.
            if (swType == TypeClass.UDT)
            {
                var splSwType = TypeConverterExtensions.ResolveType(this.BaseIdentManagerPrivate.PLC, swTypeName);
                var imType = ImTypeFactory.CreateImTypeSpecific(splSwType.TypeClass, swTypeName, splSwType.Rid);
                SwTypeCheckAdapt(imType, bitSize, isByteBool, adapt);
                return;
            }

            SwTypeCheckAdapt(baseType, bitSize, isByteBool, adapt);
        }

        /// <summary>
        /// Compares a resolved type against the stored one and, in adapt mode, stores it. A
        /// non-zero access modifier replaces the type with one derived from the modifier, or with
        /// INVALID and zero values when the modifier is not valid for the target. CheckType's
        /// result is added to TempIdentState, and differences in bit size and byte-bool are flagged
        /// before any write.
        /// </summary>
        protected void SwTypeCheckAdapt(IImType imType, uint bitSize, bool isByteBool, bool adapt)
        {
            var swType = imType.TypeClass;
            uint rId = imType.Rid;
            string swTypeName = imType.Name;

            if (AccessModifier != 0)
            {
                // Local SimaticStorages may  have access modifiers, not only full-access
                if (!AccessModifierInfo.FromAccessModifier(AccessModifier).GetIsValid(BaseIdentManagerPrivate.Context.Target, swType))
                {
                    TempIdentState |= IdentStates.ACCESSMODIFIER_ERROR;
                    rId = 0;
                    swTypeName = null;
                    bitSize = 0;
                    swType = TypeClass.INVALID;
                }
                else
                {
                    if (adapt)
                    {
                        // ACCESSMODIFIER_ERROR is cleared only in adapt mode, so a check-only pass
                        // keeps an error left by an earlier pass.
                        TempIdentState &= ~IdentStates.ACCESSMODIFIER_ERROR;
                    }
                    // With a valid modifier, the Rid, name and bit size are all taken from the
                    // recalculated type class, replacing what came from the member.
                    IdentManagerInternalHelper.RecalculateType(ref swType, AccessModifier);
                    rId = (uint)TypeSystemUtilities.GetRId(swType);
                    swTypeName = EnumConverter.ToString(swType);
                    bitSize = swType.TypeToBitsize();
                }
            }

            TempIdentState |= CheckType(swTypeName, rId, swType);

            // Compared against the stored BitSize before the adapt branch overwrites it, so the
            // flag records the difference even in adapt mode.
            if (BitSize != bitSize)
            {
                IdentModifiedState |= IdentModified.BIT_SIZE;
            }

            if (isByteBool != IsByteBool)
            {
                TempIdentState |= IdentStates.BYTE_BOOL_FLAG;
            }

            if (adapt)
            {
                if ((TempIdentState & IdentStates.ACCESSMODIFIER_ERROR) == 0)
                {
                    // REF types keep the given type object; the check uses the incoming class.
                    // Every other type is rebuilt from the possibly recalculated class, name and
                    // Rid.
                    ImType = imType.TypeClass == TypeClass.REF ? imType : ImTypeFactory.CreateImTypeSpecific(swType, swTypeName, rId);
                    IsByteBool = isByteBool;
                    BitSize = bitSize;

                    // BYTE_BOOL_FLAG is cleared after a write only for a valid, known type and
                    // when GET_BLOCK is not pending in IdentModifiedState.
                    if ((swType != TypeClass.INVALID) && (swType != TypeClass.UNKNOWN) && ((IdentModifiedState & IdentModified.GET_BLOCK) == 0))
                    {
                        TempIdentState &= ~IdentStates.BYTE_BOOL_FLAG;
                    }
                }
                else
                {
                    // On a modifier error the type becomes undefined and the bit size 0, while
                    // ACCESSMODIFIER_ERROR stays set.
                    ImType = ImTypeFactory.CreateUndefType();
                    BitSize = 0;

                    if ((IdentModifiedState & IdentModified.GET_BLOCK) == 0)
                    {
                        TempIdentState &= ~IdentStates.BYTE_BOOL_FLAG;
                    }
                }
            }
        }

        /// <summary>
        /// The default implementation is suitable for global aggregations and function parameters (eg. aggregations, functions, cam tracks).
        /// Constants, local variables and FB parameters have to overwrite this method.
        /// </summary>
        /// <returns>The comment of the innermost member of the structure path of the aggregation.</returns>
        protected string GetCommentOfBlockInterfaceMember()
        {
            // GetMember yields null when the id path is empty, the member root is missing or the
            // index lookup fails; all of these give an empty comment.
            var member = GetMember();
            return member == null ? string.Empty : member.Comment;
        }

        // The fundamental type of a component of a structured accessed operand may only have changed with respect to the
        // respective access object, if global storages or access modifiers are involved
        private static bool TypeChanged(AccessObject accessObject, IImType arraySwType, IImType swType)
        {
            // Any of four differences counts: array type class, type class, type name or Rid. For
            // example, two types with the same TypeClass but different Rid count as a change.
            return accessObject.ArrayImType.TypeClass != arraySwType.TypeClass ||
                   accessObject.ImType.TypeClass != swType.TypeClass ||
                   accessObject.ImType.Name != swType.Name ||
                   accessObject.ImType.Rid != swType.Rid;
        }

        #region ICopyable

        /// <summary>
        /// After the base copy, the cache is reloaded from Data and the back-references are set
        /// again. This bypasses the AccessObjects setter, so no dirty mark or change type is
        /// raised.
        /// </summary>
        internal override void CopyDataFrom(Ident sourceIdent)
        {
            base.CopyDataFrom(sourceIdent);
            m_AccessObjects = Data.AccessObjects;
            SetSimaticStorageIdentAtAccessObjects();
        }

        #endregion //ICopyable

        /// <summary>
        /// Gets the corresponding block (i.e. the call-able representation) of this SimaticStorage. The result can be the block
        /// in which the SimaticStorage is defined or the block addressed by a data type reference.
        /// </summary>
        /// <returns>Corresponding block</returns>
        public virtual ICoreObject GetBlock()
        {
            // By default this is the context object of the ident manager's external context.
            return BaseIdentManagerPrivate.ExternalContext.ContextObject;
        }

        /// <summary>
        /// Returns the BlockInterfaceRoot from the ContextBL or the corresponding TDB for DataTypeBlockDependencies
        /// </summary>
        /// <returns></returns>
        internal virtual IMemberDataView GetMemberRoot()
        {
            return BaseIdentManagerPrivate.GetMemberRoot();
        }

        /// <summary>
        /// Same area choice as AdaptAccessObjects. The first access object is never ignored here,
        /// so with a type operand its name is always compared.
        /// </summary>
        internal virtual bool CheckAccessObjects(IMember member, TypeOperand typeOperand = null)
        {
            if (member == null)
            {
                return false;
            }

            return CheckAccessObjs(member, typeOperand, member.GetRemanenceForCompiler());
        }

        /// <summary>
        /// The default implementation is suitable for global SimaticStorages and constants.
        /// Local variables, FB parameters have to overwrite this method with return
        /// baseOffset + relOffset for their special use case.
        /// </summary>
        /// <param name="baseOffset">Base Offset</param>
        /// <param name="relOffset">Relative Offset</param>
        /// <returns>Absolute Offset</returns>
        internal virtual uint CalculateAbsOffset(uint baseOffset, uint relOffset)
        {
            // In an unchecked context a sum above uint.MaxValue wraps around.
            return baseOffset + relOffset;
        }

        internal void CheckReadOnlyStateAndSetIdentModified(IMember member)
        {
            // Only records the difference in IdentModifiedState; IsReadOnly itself is updated
            // elsewhere.
            if (member.IsCodeReadOnly() != IsReadOnly)
            {
                IdentModifiedState |= IdentModified.READ_ONLY;
            }
        }

        /// <summary>
        /// Gives every access object a back-reference to this ident. The cast throws when an entry
        /// is not the concrete AccessObject, and a null array is ignored.
        /// </summary>
        internal void SetSimaticStorageIdentAtAccessObjects()
        {
            var accessObjects = AccessObjects;
            if (accessObjects == null)
            {
                return;
            }

            foreach (var accessObject in accessObjects)
            {
                ((AccessObject)accessObject).SimaticStorageIdent = this;
            }
        }

        internal OverallChangeType GetIdentChangeTypeForNewIdPath()
        {
            // A new id path is reported as an update of all change types plus the IDPATH extended
            // type.
            return new OverallChangeType(NotificationType.UPDATED, IdentChangeTypes.ALL, ExtendedIdentChangeTypes.IDPATH);
        }

        #region ISimaticStorage Member

        /// <summary>
        /// Gets/sets absolute offset
        /// </summary>
        public virtual uint AbsOffset
        {
            get
            {
                return Data.AbsOffset;
            }

            internal set
            {
                // The early return keeps unchanged values from being marked dirty or raising
                // AO_IDENT_OFFSET.
                if (Data.AbsOffset == value)
                {
                    return;
                }

                Data.AbsOffset = value;
                DirtyAttributes.SetDirty(SimaticStorageAttributes.ABS_OFFSET);
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.AO_IDENT_OFFSET;
            }
        }

        /// <summary>
        /// Gets/sets id path
        /// </summary>
        public virtual uint[] IdPath
        {
            get
            {
                return Data.IdPath;
            }

            internal set
            {
                // Arrays are compared element by element through CompareArrayMembers; when they
                // match, nothing is marked.
                if (IdPath.CompareArrayMembers(value))
                {
                    return;
                }

                Data.IdPath = value;
                DirtyAttributes.SetDirty(SimaticStorageAttributes.ID_PATH);
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.IDPATH;
            }
        }

        /// <summary>
        /// Returns if a simatic storage has an element address with indexes.
        /// </summary>
        public HasIndex HasIndex
        {
            get
            {
                // Returns Immediate as soon as any entry reports it. Otherwise the last non-No
                // kind seen wins, for example entries reporting [No, A, B] give B.
                if (AccessObjects.IsNullOrEmpty())
                {
                    return HasIndex.No;
                }

                HasIndex hasIndex = HasIndex.No;
                foreach (var accessObject in this.AccessObjects)
                {
                    var index = ((AccessObject)accessObject).GetTypeOfIndex();
                    switch (index)
                    {
                        case HasIndex.No:
                            break;
                        case HasIndex.Immediate:
                            return HasIndex.Immediate;
                        default:
                            hasIndex = index;
                            break;
                    }
                }

                return hasIndex;
            }
        }

        /// <summary>
        /// Gets/sets the ParameterArea the storage is accessed in
        /// </summary>
        public virtual ParameterArea AccessedArea
        {
            get
            {
                return Data.AccessedArea;
            }

            internal set
            {
                if (Data.AccessedArea == value)
                {
                    return;
                }

                Data.AccessedArea = value;
                DirtyAttributes.SetDirty(SimaticStorageAttributes.ACCESSED_AREA);
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.STORAGE;
            }
        }

        /// <summary>
        /// Gets/sets the Accessibility of the storage
        /// </summary>
        public virtual Accessibility Accessibility
        {
            get
            {
                return Data.Accessibility.ToPublicAccessibility();
            }
            internal set
            {
                // Both sides are compared in the public form, and the value is stored converted
                // back to the block interface form.
                if (Data.Accessibility.ToPublicAccessibility() == value)
                {
                    return;
                }

                Data.Accessibility = value.ToBlockInterfaceAccessibility();
                DirtyAttributes.SetDirty(SimaticStorageAttributes.ACCESSIBILITY);
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.ACCESSIBILITY;
            }
        }

        /// <summary>
        /// Gets/sets the Accessibility of the storage
        /// </summary>
        public virtual AccessModifier AccessModifier
        {
            get
            {
                return Data.AccessModifier;
            }

            internal set
            {
                // Unlike the other setters, this one marks the attribute dirty without raising an
                // extended change type.
                if (Data.AccessModifier == value)
                {
                    return;
                }

                Data.AccessModifier = value;
                DirtyAttributes.SetDirty(SimaticStorageAttributes.ACCESS_MODIFIER);
            }
        }

        /// <summary>
        /// Checks if there is at least one dereference in the real path of this simatic storage.
        /// <note type="implement">
        /// Only non AO-IDENT part of real path leads to positive result.
        /// </note>
        /// </summary>
        /// <returns>Whether at least one dereference exists in path of this simatic storage.</returns>
        public bool ContainsDereference()
        {
            // True as soon as any access object has non-zero dereference flags; null or empty
            // access objects give false.
            if (AccessObjects == null)
            {
                return false;
            }

            if (AccessObjects.Length == 0)
            {
                return false;
            }

            foreach (var accessObject in this.AccessObjects)
            {
                if (((AccessObject)accessObject).DerefFlagsValue != 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets/sets the flag indicating that the storage is symbolic only
        /// </summary>
        public virtual bool IsSymbolicOnly
        {
            get { return Data.IsSymbolicOnly; }
            internal set
            {
                if (Data.IsSymbolicOnly == value)
                {
                    return;
                }

                Data.IsSymbolicOnly = value;
                DirtyAttributes.SetDirty(SimaticStorageAttributes.IS_SYMBOLIC_ONLY);
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.IS_SYMBOLIC_ONLY;
            }
        }

        /// <summary>
        /// Gets/sets the readOnly property of the code-checkbox in PG
        /// </summary>
        public virtual bool IsReadOnly
        {
            get { return Data.IsReadOnly; }
            internal set
            {
                if (Data.IsReadOnly == value)
                {
                    return;
                }

                Data.IsReadOnly = value;
                DirtyAttributes.SetDirty(SimaticStorageAttributes.IS_READ_ONLY);
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.IS_READ_ONLY;
            }
        }

        /// <summary>
        /// Gets the name of of the referenced (possibly nested) INoHelper instance (innermost access object).
        /// </summary>
        public virtual string ComponentName
        {
            get
            {
                // Reads the field, not the property, and returns the name of the last, innermost
                // entry, or an empty string when there is none.
                if ((m_AccessObjects == null) || (m_AccessObjects.Length == 0))
                {
                    return string.Empty;
                }

                return m_AccessObjects[m_AccessObjects.Length - 1].Name;
            }
        }
        /// <summary>
        /// Gets the definition comment which should be shown in dependent dialogs for a symbolic simatic storage.
        /// The default implementation is suitable for global aggregations and function parameters (eg. aggregations, functions, cam tracks).
        /// Constants, local variables and FB parameters have to overwrite this method.
        /// </summary>
        /// <returns>Definition comment.</returns>
        public virtual string DefinitionComment
        {
            get
            {
                // EnsureNotInReadOnlyMode runs before the comment lookup, which resolves the
                // member through GetMember.
                EnsureNotInReadOnlyMode();
                return GetCommentOfBlockInterfaceMember();
            }
        }

        /// <summary>
        /// Gets the member referenced by this SimaticStorage.
        /// </summary>
        /// <returns>Member</returns>
        public IMember GetMember()
        {
            // Resolves the member from IdPath. Without indices it is a direct Find. With indices
            // the id path is combined with the per-level index arrays into a MemberID, and the
            // found member must also pass HasValidMemberIndices for the positions listed in
            // IndicesToCheck.
            EnsureNotInReadOnlyMode();
            var idPath = IdPath;

            if (idPath == null || idPath.Length == 0)
            {
                return null;
            }

            var memberRoot = GetMemberRoot();

            if (memberRoot == null)
            {
                return null;
            }

            if (HasIndex == HasIndex.No)
            {
                return memberRoot.Find(idPath);
            }
            else
            {
                var memberIdLookupInformation = GetIndexArrayInternal();
                if (memberIdLookupInformation.Indices == null)
                {
                    return null;
                }
                var memberId = new MemberID(idPath, memberIdLookupInformation.Indices);
                var member = memberRoot.Find(memberId);

                // IndicesToCheck holds (path position, index position) pairs whose constant value
                // equalled int.MinValue, so only those positions are validated here.
                if (!member.HasValidMemberIndices(memberIdLookupInformation.IndicesToCheck))
                {
                    return null;
                }
                return member;
            }
        }

        internal IMember GetMemberByName()
        {
            // Returns null when the lookup by name finds nothing.
            return GetMemberLookUpInformationByName()?.Member;
        }

        /// <summary>
        /// Looks the member up by name, refreshes IdPath from it only when an id path already
        /// exists, and adapts modifier and access objects when the member was found under a
        /// different access modifier. Merges caused by that adaptation are appended to
        /// mergedIdentList.
        /// </summary>
        internal IMember GetMemberByNameAndAdaptAccessObjects(IList<IIdent> mergedIdentList)
        {
            IMember member = null;
            var memberLookUpInformation = GetMemberLookUpInformationByName();
            if (memberLookUpInformation != null)
            {
                member = memberLookUpInformation.Member;
                if (IdPath != null)
                {
                    IdPath = member.MemberID.IdPathArray;
                }
                if (memberLookUpInformation.IsAdaptOfAccessObjectsNecessary)
                {
                    AdaptAccessObjects(memberLookUpInformation, mergedIdentList);
                }
            }

            return member;
        }

        /// <summary>
        /// Collects the merges in a fresh list so events can be created for exactly the idents
        /// merged by this call.
        /// </summary>
        internal IMember GetMemberByNameAdaptAccessObjectsAndCreateEventsForMergedIdents(IIdentEventDispatcher myEventDispatcher)
        {
            IList<IIdent> mergedIdentList = new List<IIdent>();
            var member = GetMemberByNameAndAdaptAccessObjects(mergedIdentList);
            CreateEventsForMergedIdents(mergedIdentList, myEventDispatcher);
            return member;
        }

        /// <summary>
        /// Builds one index array per id path element. Elements whose value is below the fixed
        /// threshold or equal to uint.MaxValue get an empty array and consume no access object.
        /// Every other element takes the indices of the next access object in order. Block and
        /// structured tag accesses start at access object 1. Example: an id path [a, b] with only b
        /// above the threshold, not a block access, gives [[], indices of AccessObjects[0]].
        /// </summary>
        internal MemberIDLookupInformation GetIndexArrayInternal(uint[] idPath = null)
        {
            int indexOfAccessObject = 0;

            if (idPath == null)
            {
                idPath = IdPath;
            }

            if ((this is IBlockAccess) || (this is IStructuredTagAccess))
            {
                indexOfAccessObject += 1;
            }

            IList<Tuple<int, int>> indicesToCheck = null;
            var indices = new int[idPath.Length][];
            for (int i = 0; i < idPath.Length; ++i)
            {
                if (idPath[i] < 50u || IdPath[i] == uint.MaxValue)
                {
                    indices[i] = new int[0];
                }
                else
                {
                    var accessObjectInformations = GetIndexOfAccessObject(AccessObjects[indexOfAccessObject]);
                    indices[i] = accessObjectInformations.Indices;
                    ++indexOfAccessObject;

                    if (accessObjectInformations.IndicesToCheck != null)
                    {
                        if (indicesToCheck == null)
                        {
                            indicesToCheck = new PEList<Tuple<int, int>>();
                        }

                        foreach (var indexToCheck in accessObjectInformations.IndicesToCheck)
                        {
                            // Index positions are paired with the id path position i so the later
                            // check knows which level they belong to.
                            indicesToCheck.Add(new Tuple<int, int>(i, indexToCheck));
                        }
                    }
                }
            }

            return new MemberIDLookupInformation
            {
                Indices = indices,
                IndicesToCheck = indicesToCheck
            };
        }

        bool IWelratorStorageInternal.HasStructureInformation()
        {
            // True only for a non-null, non-empty id path.
            return IdPath != null && IdPath.Length != 0;
        }

        /// <summary>
        /// Resolves each index reference to a number. A constant uses its DintVal, an expression
        /// with a constant value uses that value, and anything else gets int.MinValue. The result
        /// has one entry per entry of RefIdIndices, so RefIdIndices must not be null here.
        /// </summary>
        private IndexLookupInformation GetIndexOfAccessObject(IAccessObject accessObject)
        {
            IList<int> indicesToCheck = null;
            var indices = new int[accessObject.RefIdIndices.Length];
            for (int i = 0; i < accessObject.RefIdIndices.Length; ++i)
            {
                var indexIdent = BaseIdentManagerPrivate.Get(accessObject.RefIdIndices[i]);

                if (indexIdent is IConstant)
                {
                    SimaticStorage.HandleConstantIndexOfAccessObject(indices, i, ((IConstant)indexIdent).ConstantValue.DintVal, ref indicesToCheck);
                }
                else
                {
                    IExpression expressionIndex = indexIdent as IExpression;
                    if (indexIdent is IExpression && expressionIndex.ConstantValue.HasValue)
                    {
                        SimaticStorage.HandleConstantIndexOfAccessObject(indices, i, expressionIndex.ConstantValue.Value, ref indicesToCheck);
                    }
                    else
                    {
                        indices[i] = int.MinValue; // dummy value needed so that member.HasValidMemberID does not fail and the check HasValidMemberIndices can find out that this Index has to be checked later on.
                    }
                }
            }

            return new IndexLookupInformation
            {
                Indices = indices,
                IndicesToCheck = indicesToCheck
            };
        }

        /// <summary>
        /// Stores the constant and records its position only when the constant equals int.MinValue.
        /// A recorded position is later checked by HasValidMemberIndices. The list is created only
        /// when the first position is added.
        /// </summary>
        private static void HandleConstantIndexOfAccessObject(int[] indices, int i, int constValue, ref IList<int> indicesToCheck)
        {
            indices[i] = constValue;
            if (indices[i] != int.MinValue)
            {
                return;
            }

            if (indicesToCheck == null)
            {
                indicesToCheck = new PEList<int>();
            }
            indicesToCheck.Add(i);
        }

        /// <summary>
        /// The default implementation is suitable for global SimaticStorages,
        /// while local ones have to overwrite it.
        /// </summary>
        /// <returns>Returns the PLCopenTC6Section.empty</returns>
        protected Section GetSection_ForSimaticStorage_WithoutMember()
        {
            // IsAccessIntoLStack is false by default, so this returns Section.Empty unless an
            // override reports access into the local stack.
            if (!IsAccessIntoLStack())
            {
                return Section.Empty;
            }

            return Section.PLCOpenTC6_LOCALS;
        }

        protected virtual bool IsAccessIntoLStack()
        {
            return false;
        }

        /// <summary>
        /// Constructs the path to the SimaticStorage's access objects.
        /// </summary>
        /// <returns>The path to the access objects.</returns>
        public PathElement[] GetStructurePath()
        {
            // Same path construction as the merge searches use, guarded against read-only mode.
            EnsureNotInReadOnlyMode();
            return IdentManagerStaticHelper.AccessObjects2PathElements(AccessObjects);
        }

        /// <summary>
        /// Creates a clone of this SimaticStorage and exchanges the refIds of its indories by the new given refId indices.
        /// The new given refId indices must be as many as indories exist and must have the same order.
        /// </summary>
        /// <param name="refIdIndices">The new refIds of the indories.</param>
        /// <returns>The clone with exchanged indory refIds.</returns>
        public IWelratorStorageInternal ToTempWithIndexExchange(IList<int> refIdIndices)
        {
            EnsureNotInReadOnlyMode();

            // RefId 0 passes this check; only negative RefIds are rejected.
            if (RefId < 0)
            {
                throw new IdentManagerException("CloneAndExchangeIndex(IList<int>) is only available for persistent idents.");
            }

            // The cast yields null when an overridden ToTemp returns a different type, which ends
            // in the exception below.
            var ident = ToTemp() as SimaticStorage;
            if (ident == null)
            {
                throw new IdentManagerException("Cloning SimaticStorage failed.");
            }

            // The clone's access objects are replaced by copies of this ident's stored access
            // objects, bound to the clone, before its index references are exchanged.
            ident.AccessObjects = IdentManagerInternalHelper.Clone_AccessObjects_AndExchangeIdent(Data.AccessObjects, ident);

            // The result can be an existing ident from the dictionary instead of the clone.
            return ident.ExchangeIndexIdents(refIdIndices);
        }

        int[][] IWelratorStorageInternal.GetIndexArray()
        {
            return GetIndexArrayInternal().Indices;
        }

        protected virtual IWelratorStorageInternal ToTemp()
        {
            // The new ident is built from a snapshot of this ident's data and needs the ident
            // manager set before its properties that use BaseIdentManagerPrivate can be used.
            var ident = new SimaticStorage(GetTempData() as TempSimaticStorageData);
            ident.SetIdentManager(BaseIdentManagerPrivate);
            return ident;
        }

        /// <summary>
        /// Builds the nested temp data, ident data inside operand data inside storage data inside
        /// the storage data itself, with a new RefId from the temp-ident provider. The data type
        /// reference is stored as its RefId, or 0 when there is none. Every access object is
        /// rebuilt entry by entry from its current name, index references, types, offset, bit size
        /// and dereference flags.
        /// </summary>
        protected virtual object GetTempData()
        {
            var tempIdentData = new TempIdentData(Name, Scope,
                ((Workflow.IdentManager)BaseIdentManagerPrivate).MyIdentFactory.RefIdProvider_TempIdents.GetNewRefId(),
                FailSafe, new List<int>(), IdentState, null, null);

            var tempOperandData = new TempOperandData(ImType, DataTypeReference?.RefId ?? 0, BitSize, tempIdentData);

            var tempStorageData = new TempStorageData(ParentSpecificStatement, IsByteBool, tempOperandData);

            var aos = AccessObjects;

            var clonedAos = new AccessObject[aos.Length];
            for (int i = 0; i < aos.Length; i++)
            {
                clonedAos[i] = new AccessObject(aos[i].Name, aos[i].RefIdIndices, ((AccessObject)aos[i]).ImType, ((AccessObject)aos[i]).ArrayImType, aos[i].RelBitOffset, aos[i].ElementBitSize, aos[i].DerefFlagsValue, null);
            }

            return new TempSimaticStorageData(AbsOffset, IdPath, Section, AccessedArea, AccessModifier, clonedAos, IsSymbolicOnly, IsReadOnly, Accessibility, tempStorageData);
        }

        /// <summary>
        /// Assigns the given RefIds to the index slots in order: access objects first, then slots
        /// within each. Example: slots [[i, j], [], [k]] with ids (7, 8, 9) become [[7, 8], [],
        /// [9]]. Afterwards an ident with the same symbolic key in the global current-block search
        /// is returned instead of this one; otherwise this ident is added to the dictionaries.
        /// </summary>
        internal IWelratorStorageInternal ExchangeIndexIdents(IList<int> refIdIndices)
        {
            if (AccessObjects != null && refIdIndices != null && refIdIndices.Count > 0)
            {
                using (var refIdIndexEnumerator = refIdIndices.GetEnumerator())
                {
                    // The first MoveNext positions the enumerator on the first id before any slot
                    // is written.
                    refIdIndexEnumerator.MoveNext();
                    foreach (AccessObject accessObject in this.AccessObjects)
                    {
                        if (accessObject.RefIdIndices != null && accessObject.RefIdIndices.Length != 0)
                        {
                            for (int i = 0; i < accessObject.RefIdIndices.Length; i++)
                            {
                                accessObject.RefIdIndices[i] = refIdIndexEnumerator.Current;
                                refIdIndexEnumerator.MoveNext();
                            }
                        }
                    }
                }
            }

            // The key is built from the exchanged indices, so a match is an existing ident with
            // the same indices.
            var aoIdent = BaseIdentManagerPrivate.IdentDictionaryFacade.GetFromSymbolicDictionary(BaseIdentManagerPrivate.SymbolKeyFactory.CreateFromIdent(this), IdentSearchMode.GLOBAL_CURRENT_BLOCK);
            if (aoIdent != null)
            {
                return aoIdent as IWelratorStorageInternal;
            }
            if (IdentDictionaryFacade != null)
            {
                // This ident is registered only when no existing ident matched, so the dictionary
                // never holds two idents for the same key from this path.
                IdentDictionaryFacade.Add(this); // add my changed ident to dictionaries
            }
            return this;
        }
        #endregion

        #region ISimaticStorage-Section Member

        /// <summary>
        /// Gets the section of a simatic storage.
        /// The default implementation is suitable for global SimaticStorages,
        /// while local ones have to overwrite it.
        /// </summary>
        /// <returns>Section of the simatic storage.</returns>
        public virtual Section Section
        {
            get
            {
                EnsureNotInReadOnlyMode();
                // Temporary idents use the stored section and fall back when it is Empty;
                // persistent idents always ask the resolved member.
                if (IsTemporaryIdent)
                {
                    return Data.Section == Section.Empty ? GetSection_ForSimaticStorage_WithoutMember() : Data.Section;
                }
                else
                {
                    var member = GetMember();
                    return member == null ? GetSection_ForSimaticStorage_WithoutMember() : member.Section;
                }
            }
        }

        /// <summary>
        /// Get the topmost type of this simatic storage
        /// </summary>
        /// <returns>The topmost type of this simatic storage.</returns>
        public virtual TypeClass TopType
        {
            get
            {
                // Type class of the outermost access object, or INVALID when there are none.
                return m_AccessObjects != null && (m_AccessObjects.Length > 0) ? m_AccessObjects[0].Type.TypeClass : TypeClass.INVALID;
            }
        }

        /// <summary>
        /// Gets whether simatic storage has type char or character - from index2 directly or from index4 wirt reference to array or string.
        /// <note type="implement">
        /// Using and dereferencing pointer is not treated as true. Without real type of an referenced object we cannot decide.
        /// </note>
        /// </summary>
        /// <returns>If simatic storage has char-type at least at its second index returns true - else false.</returns>
        public bool IsStringChar
        {
            get
            {
                EnsureNotInReadOnlyMode();

                // Only CHAR and WCHAR storages can qualify; every other type returns false at
                // once.
                TypeClass baseSimaticStorageType = this.Type.TypeClass;
                if (((baseSimaticStorageType == TypeClass.CHAR) ||
                     (baseSimaticStorageType == TypeClass.WCHAR)) == false)
                {
                    return false;
                }

                var parentMember = GetMember()?.Parent as IMember;
                if (parentMember == null)
                {
                    return false;
                }

                TypeClass parentMemberType = parentMember.SplType.TypeClass;

                // A REF parent qualifies only when it references STRING or WSTRING and this ident
                // does not carry BASE_REF. With BASE_REF the else branch compares the REF class
                // itself, so the result is false.
                if ((parentMemberType == TypeClass.REF) && (!this.IdentState.HasFlag(IdentStates.BASE_REF)))
                {
                    ISplReferenceType reference = parentMember.SplType as ISplReferenceType;
                    if (reference != null && reference.ReferencedType.TypeClass == TypeClass.STRING)
                    {
                        return true;
                    }
                    else if (reference != null && reference.ReferencedType.TypeClass == TypeClass.WSTRING)
                    {
                        return true;
                    }
                    else if (reference == null)
                    {
                        return false;
                    }

                    return false;
                }
                else
                {
                    return (parentMemberType == TypeClass.STRING) || (parentMemberType == TypeClass.WSTRING);
                }
            }
        }
        #endregion //ISimaticStorage-Section Member

        #region IDebugMark Member

        /// <summary>
        /// Gets/sets the marking flag
        /// </summary>
        public Marks MarkFlag
        {
            // Set to NONE in the constructor; no other code here changes it.
            get;
            set;
        }

        /// <summary>
        /// Gets/sets the values for a left or right trace
        /// </summary>
        public IDebugMarkValue[] DebugMarkValues
        {
            get;
            set;
        }

        #endregion //IDebugMark Member

        #region ISimaticStorageInternal1 Member

        /// <summary>
        /// Gets/sets the access objects
        /// </summary>
        public IAccessObject[] AccessObjects
        {
            // Lazy read. When Data also holds null, the field stays null and Data is read again on
            // the next call.
            get
            {
                if (m_AccessObjects != null)
                {
                    return m_AccessObjects;
                }

                m_AccessObjects = Data.AccessObjects;
                return m_AccessObjects;
            }
            // Order matters: the cache is set first, so SetSimaticStorageIdentAtAccessObjects
            // links the new entries, then the array is stored into Data and marked dirty.
            // Assigning the same array still runs every step.
            set
            {
                m_AccessObjects = value;
                // set SimaticStorages at access-objects
                SetSimaticStorageIdentAtAccessObjects();
                Data.AccessObjects = value;
                DirtyAttributes.SetDirty(SimaticStorageAttributes.ACCESS_OBJECTS);
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.AO_IDENT;
            }
        }

        public IBaseAccessObject[] BaseAccessObjects
        {
            get
            {
                // Returns the same array as AccessObjects, typed as base access objects.
                IAccessObject[] accessObjects = this.AccessObjects;
                return accessObjects;
            }
        }

        /// <summary>
        /// Gets the operand type of the parent of this simatic storage. To determine the TypClass the index structure of the access objects is checked as well.
        /// </summary>
        /// <returns>The operand type of the parent of this simatic storage.</returns>
        public virtual TypeClass ParentOperandType
        {
            // Three cases. If the last access object has index references, the result is the type
            // of the resolved member's parent. If there is only one access object, it is the
            // operand type of the context block. Otherwise it is the type of the second-to-last
            // access object, or its array type when that entry has indices. Example: entries
            // [root, s, x] without indices give the type class of s.
            get
            {
                EnsureNotInReadOnlyMode();
                if (AccessObjects == null || AccessObjects.Length == 0)
                {
                    return TypeClass.INVALID;
                }

                var iLast = AccessObjects.Length - 1;
                var lastAo = AccessObjects[iLast];
                if (lastAo.RefIdIndices != null && lastAo.RefIdIndices.Length > 0)
                {
                    var member = GetMember();
                    if (member == null)
                    {
                        return TypeClass.INVALID;
                    }
                    member = member.Parent as IMember;
                    if (member != null)
                    {
                        return ImTypeFactory.CreateImTypeForMember(member).TypeClass;

                    }
                    else
                    {
                        return TypeClass.INVALID;
                    }
                }

                if (iLast <= 0)
                {
                    var bl = BaseIdentManagerPrivate.ExternalContext.ContextBL;
                    return bl != null ? ImTypeFactory.BlockType2OperandType(bl.Blocktype) : TypeClass.INVALID;
                }
                var accessObject = AccessObjects[iLast - 1];
                if (accessObject.Indices == null || accessObject.Indices.Length == 0)
                {
                    return accessObject.Type.TypeClass;
                }
                return accessObject.ArrayType.TypeClass;
            }
        }

        #endregion //ISimaticStorageInternal1 Member

        #region IdentBase implementation

        public override void AddToRefIdDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade)
        {
            base.AddToRefIdDictionary(identDictionaryFacade);

            // Temp idents with RefId 0 or less and all derived types stay out of the tree.
            if (RefId > 0 && GetType() == typeof(SimaticStorage))
            {
                // only non temp local storages can be in SimaticStorageTree
                identDictionaryFacade.SimaticStorageTree.AddSimaticStorage(this);
            }
        }

        public override void RemoveFromRefIdDictionary(IIdentDictionaryFacadeIdent identDictionaryFacade)
        {
            base.RemoveFromRefIdDictionary(identDictionaryFacade);

            if (RefId > 0 && GetType() == typeof(SimaticStorage))
            {
                // Mirrors the add, so the same idents leave the tree.
                identDictionaryFacade.SimaticStorageTree.RemoveSimaticStorage(this);
            }
        }

        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // When FakeMerge handles the ident, the display change is not processed.
            if (FakeMerge(mergedIdentList))
            {
                return;
            }
            HandleDisplayChange();
        }

        /// <summary>
        /// Runs when a referenced ident is undone. A name change there re-keys this ident in the
        /// symbolic dictionary. A value or value-type change of an ident used as an index raises
        /// END_OFFSET. Both UNDO entries are added even when they stay NONE.
        /// </summary>
        internal override void UndoTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
            base.UndoTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);

            var interestingItems = IdentChangeTypes.NONE;
            var extInterestingItems = ExtendedIdentChangeTypes.NONE;

            if (refEventDispatcher.ChangedIdents.ContainsKey(ident))
            {
                var allChanges = refEventDispatcher.ChangedIdents[ident];
                var changes = allChanges.ChangesOfInterest;
                var changesExtended = allChanges.ExtendedChangesOfInterest;

                if ((changes & IdentChangeTypes.NAME) == IdentChangeTypes.NAME)
                {
                    if (NameChangeAtReferenceIdentInfluencesOwnName(ident))
                    {
                        // Remove then add, so the symbolic key is computed again from the
                        // referenced ident's restored name.
                        RemoveFromSymbolicDictionary(IdentDictionaryFacade);
                        AddToSymbolicDictionary(IdentDictionaryFacade);
                        interestingItems |= IdentChangeTypes.NAME;
                        extInterestingItems |= ExtendedIdentChangeTypes.AO_IDENT_ROOT;
                    }
                }

                if ((changesExtended & ExtendedIdentChangeTypes.AO_IDENT_VALUE) != 0 || (changesExtended & ExtendedIdentChangeTypes.AO_IDENT_VALUE_TYPE) != 0)
                {
                    // Only offsets depend on an index ident's value, so value changes matter only
                    // when the ident is one of this storage's indices.
                    if (IsIdentUsedAsIndex(ident.RefId))
                    {
                        interestingItems |= IdentChangeTypes.END_OFFSET;
                        extInterestingItems |= ExtendedIdentChangeTypes.AO_IDENT_OFFSET;
                    }
                }
            }

            myEventDispatcher.AddChangedIdent(this, NotificationType.UNDO, interestingItems);
            myEventDispatcher.AddChangedIdent(this, NotificationType.UNDO, extInterestingItems);
        }

        internal bool IsIdentUsedAsIndex(int identRefid)
        {
            if (!AccessObjects.IsNullOrEmpty())
            {
                foreach (var accessObject in this.AccessObjects)
                {
                    var indices = accessObject.RefIdIndices;
                    if (indices != null && indices.Contains(identRefid))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true by default, so every name change of a referenced ident re-keys this
        /// storage.
        /// </summary>
        internal virtual bool NameChangeAtReferenceIdentInfluencesOwnName(IIdent refIdent)
        {
            return true;
        }

        /// <summary>
        /// Recomputes this storage after a referenced ident changed or was merged. An exact
        /// SimaticStorage first tries to merge into a freshly created ident. It re-keys and merges
        /// when its symbolic key changed, then recalculates index and member state. The new
        /// IdentState is published with change events only when it differs.
        /// </summary>
        public override void AdaptTriggeredByEventInternal(IIdent ident, IIdentEventDispatcher refEventDispatcher, IIdentEventDispatcher myEventDispatcher)
        {
            base.AdaptTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);
            var identType = ident.GetType();
            if (identType == typeof(DepDBBlock) || identType == typeof(DataTypeBlock))
            {
                // DataTypeBlocks and depDB-Blocks don't influence symbols
                return;
            }

            bool identWasMerged = refEventDispatcher.MergedIdents.ContainsKey(ident);
            // Idents that neither changed nor merged in this dispatch cause no work.
            if ((!refEventDispatcher.ChangedIdents.ContainsKey(ident)) && (!identWasMerged))
            {
                return;
            }

            var internalIdent = ident as Ident;
            if (internalIdent == null)
            {
                return;
            }


            // SimaticStorage basically needs to be checked in base block under the given circumstances.
            internalIdent.TempIdentState = internalIdent.IdentState;

            // Only exact SimaticStorage instances try the merge; derived types go straight to the
            // key comparison.
            if (GetType() == typeof(SimaticStorage))
            {
                // global aggregations merge to symbols.
                // Because of wildcard problem aggregations can merge to more than one symbol.
                // In this case we create a temp ident (aggregation) with final name
                IdentDictionaryFacade.Remove(this);

                using (IdentManagerPrivate.Transaction())
                {
                    var ident2merge = CreateMergeIdent() as Ident;
                    if (ident2merge != null)
                    {
                        // Locations must hold at least one entry, because First throws on an empty
                        // sequence. The return inside the using block still ends the transaction.
                        IdentManagerPrivate.ExternalXRefLocationManager.AddLocation(ident2merge, Locations.First());
                        ident2merge.MergeIdent(this, myEventDispatcher);
                        UpdateInternalReferences(myEventDispatcher);
                        return;
                    }
                }

                // If we could not merge, we have to adapt the temp ident before Dependencies are recalculated
                // else the Display (Symbol - only used for other Dependencies) could be broken
                IdentDictionaryFacade.Add(this);
            }

            var oldSymbolicDictionaryKey = SymbolicDictionaryKey;
            var newSymbolicDictionaryKey = BaseIdentManagerPrivate.SymbolKeyFactory.CreateFromIdent(this);

            // The keys are compared through their string forms. A difference means the ident's
            // name changed with the referenced ident.
            if (oldSymbolicDictionaryKey != null && newSymbolicDictionaryKey != null &&
                oldSymbolicDictionaryKey.ToString() != newSymbolicDictionaryKey.ToString())
            {
                IdentDictionaryFacade.Remove(this);

                // find ident with new name
                var path = IdentManagerStaticHelper.AccessObjects2PathElements(AccessObjects);
                var identWithNewName = ((Workflow.IdentManager)BaseIdentManagerPrivate).FindIdentByStructurePath(path, Scope, AccessModifier) as Ident;

                // identWithNewName is a non reference hassling ident (because of above defined GetSymbolicDictionaryKey
                if (identWithNewName != null && identWithNewName.RefId != RefId)
                {
                    // recalculate the ident with the new name
                    identWithNewName.AdaptTriggeredByEventInternal(ident, refEventDispatcher, myEventDispatcher);

                    if (string.Compare(identWithNewName.Display, Display, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        MergeIdent(identWithNewName, myEventDispatcher);
                    }
                }
                IdentDictionaryFacade.Add(this);

                // In any case we might need new dependency information, because we now have the new name
                myEventDispatcher.AddChangedIdent(this, NotificationType.UPDATED, IdentChangeTypes.NAME);
                myEventDispatcher.AddChangedIdent(this, NotificationType.UPDATED, ExtendedIdentChangeTypes.AO_IDENT_ROOT);
            }

            // Recalculation starts from the committed state, so flags set by earlier passes are
            // recomputed instead of piling up.
            TempIdentState = IdentState;

            TempIdentState &= ~IdentStates.INDEX_ADMIN_OUT_OF_RANGE; // remove flags to be recalculated
            TempIdentState &= ~IdentStates.UNKNOWN; // Beware! This Flag might set by "CheckIndex()" and "GetMember()" calls within this method!

            // did anything change at all?
            IdentChangeTypes identChangesOfInterest = refEventDispatcher.ChangedIdents.TryGetValue(ident, out var allChanges) ? allChanges.ChangesOfInterest : IdentChangeTypes.NONE;
            // An ident that was only merged has no entry in ChangedIdents, so both change sets are
            // NONE.
            ExtendedIdentChangeTypes extChangesOfInterest = refEventDispatcher.ChangedIdents.TryGetValue(ident, out allChanges) ? allChanges.ExtendedChangesOfInterest : ExtendedIdentChangeTypes.NONE;

            // Check indices
            IdentStates indexState = IdentManagerInternalHelper.CheckIndexState(AccessObjects, BaseIdentManagerPrivate, false);

            // Index errors clear OK and skip the member lookup completely.
            if (indexState != IdentStates.NONE)
            {
                TempIdentState &= ~IdentStates.OK;
                TempIdentState |= indexState;
            }
            else
            {
                // The id path lookup comes first; only when it fails does the lookup by name run,
                // which may adapt access objects and raise merge events.
                var oldMember = GetMember() ?? GetMemberByNameAdaptAccessObjectsAndCreateEventsForMergedIdents(myEventDispatcher);
                if (oldMember != null)
                {
                    // The or-operator binds tighter than the and-operator. The offsets are updated
                    // when the trigger is a constant and it either changed its value or was
                    // merged.
                    if (!oldMember.MemoryLayout.HasOffsets)
                    {
                        TempIdentState |= IdentStates.NO_OFFSET;
                    }
                    else if (ident is IConstant && identChangesOfInterest.Has(IdentChangeTypes.VALUE) | identWasMerged)
                    {
                        // The default UpdateOffsets does nothing and returns false, but the events
                        // are raised regardless.
                        UpdateOffsets(oldMember);
                        myEventDispatcher.AddChangedIdent(this, NotificationType.UPDATED, IdentChangeTypes.VALUE);
                        myEventDispatcher.AddChangedIdent(this, NotificationType.UPDATED, ExtendedChangeTypes);
                    }
                }
                if (IdPath == null)
                {
                    // IdPath info is missing IDENT -> check again with next compile, but check for init window in adapt only
                    IdentModifiedState |= IdentModified.NAME;
                    myEventDispatcher.AddChangedIdent(this, NotificationType.UPDATED, IdentChangeTypes.ALL);
                }

                // special case ientconstant if changed, memberid of dependend simaticstorage have too be changed (const indexes)
                if (identChangesOfInterest.HasAny(IdentChangeTypes.NAME | IdentChangeTypes.TYPECLASS))
                {
                    myEventDispatcher.AddChangedIdent(this, NotificationType.UPDATED, IdentChangeTypes.VALUE);
                    myEventDispatcher.AddChangedIdent(this, NotificationType.UPDATED, ExtendedIdentChangeTypes.AO_IDENT_VALUE);
                }
            }

            if ((extChangesOfInterest & ExtendedIdentChangeTypes.AO_IDENT_VALUE) != 0 || (extChangesOfInterest & ExtendedIdentChangeTypes.AO_IDENT_VALUE_TYPE) != 0)
            {
                if (IsIdentUsedAsIndex(ident.RefId))
                {
                    myEventDispatcher.AddChangedIdent(this, NotificationType.UPDATED, IdentChangeTypes.END_OFFSET);
                    myEventDispatcher.AddChangedIdent(this, NotificationType.UPDATED, ExtendedIdentChangeTypes.AO_IDENT_OFFSET);
                }
            }

            // A state with no flag left is promoted to OK.
            if (TempIdentState == IdentStates.NONE)
            {
                TempIdentState |= IdentStates.OK;
            }

            // SimaticStorage with errors are no good candidates for XREfData preselection
            if ((TempIdentState & IdentStates.UNKNOWN) != 0)
            {
                // UNKNOWN replaces every other flag. NAME is marked modified only when the
                // committed state was not unknown before, so the next adapt reinitialises the
                // ident once.
                TempIdentState = IdentStates.UNKNOWN;
                if ((IdentState & IdentStates.UNKNOWN) == 0)
                {
                    IdentModifiedState |= IdentModified.NAME;   // trigger init in 1st adapt after exit of foreign block's editor window
                }
            }

            // idents changed
            if (TempIdentState != IdentState)
            {
                // IdentState is committed and events raised only when the recalculated state
                // differs.
                IdentState = TempIdentState;
                myEventDispatcher.AddChangedIdent(this, NotificationType.UPDATED, IdentChangeTypes.ADMIN | IdentChangeTypes.VALUE | IdentChangeTypes.TYPECLASS | IdentChangeTypes.SYMBOLONLY);
                myEventDispatcher.AddChangedIdent(this, NotificationType.UPDATED, ExtendedChangeTypes);
            }

            UpdateInternalReferences(myEventDispatcher);
        }

        /// <summary>
        /// Create a new merged ident and set location into old report (symbol identifier could have been changed while typing)
        /// </summary>
        protected override IIdent CreateMergeIdent()
        {
            // All additionally used idents of the aggregation. Arrays can have index which is variable...
            // we have to create those, bacause they are not in the ident dictionary.
            var path = IdentManagerStaticHelper.AccessObjects2PathElements(AccessObjects);
            // The new ident is created from the first location, the access path, scope and
            // modifier, so Locations must not be empty.
            return ((Workflow.IdentManager)BaseIdentManagerPrivate).MyIdentFactory.Impl.CreateIdent(Locations.First(), path, Scope, AccessModifier, false) as IIdent;

        }

        public override string GetSymbolicIdentString()
        {
            return BaseIdentManagerPrivate.IdentDisplayStringProvider.GetDisplayString(this,
                                                                                       new IdentStringConfiguration(false, true));
        }

        /// <summary>
        /// Two-stage lookup by name. First the access path is looked up directly; on success with
        /// valid indices the result needs no adaptation. Otherwise the structure path is checked
        /// through the block's CheckAccessModifier, and a hit is returned with the modifier it
        /// found, its validity and IsAdaptOfAccessObjectsNecessary set. Null is returned when there
        /// are no access objects, no member root, an invalid index or no hit.
        /// </summary>
        private MemberNameLookUpInformation GetMemberLookUpInformationByName()
        {
            var memberNameLookUpInformation = new MemberNameLookUpInformation();
            if (AccessObjects == null)
            {
                return null;
            }

            var memberRoot = GetMemberRoot();

            if (memberRoot == null)
            {
                return null;
            }

            bool invalidIndex;
            var accessPathInformation = AccessObjects2NavigationPathParts(out invalidIndex);

            if (invalidIndex)
            {
                return null;
            }

            var accessResult = memberRoot.Lookup(accessPathInformation.AccessPath);

            memberNameLookUpInformation.Member = accessResult.Member;

            if (accessResult.State == AccessLookupResult.SUCCESSFUL && accessResult.Member.HasValidMemberIndices(accessPathInformation.IndicesToCheck))
            {
                return memberNameLookUpInformation;
            }

            var idPath = GetStructurePath();
            var accessPath = accessPathInformation.AccessPath;

            // block interface is the block the ident belongs to and not the one it is loaded in (data type blocks)
            if (idPath.Length == accessPath.Depth + 1)
            {
                var temp = new PathElement[accessPath.Depth];
                System.Array.Copy(idPath, 1, temp, 0, accessPath.Depth);
                idPath = temp;
            }

            var iecplObject = memberRoot.BlockBL;
            if (iecplObject == null)
            {
                // CheckAccessModifier needs the block's business logic, so a root without it is
                // treated as an error.
                throw new IdentManagerException("Block without BusinessLogic");
            }

            var result = iecplObject.CheckAccessModifier(refId => BaseIdentManagerPrivate.Get(refId), idPath, AccessModifier, true);
            var structuredAccessResult = result.Result;
            var accessModifier = result.Modifier;
            bool modifierIsValid = result.ModifierIsValid;

            if (AccessLookupResult.SUCCESSFUL != structuredAccessResult.State)
            {
                return null;
            }

            // Found member using different access modifier
            memberNameLookUpInformation.PathElements = idPath;
            memberNameLookUpInformation.AccessModifier = accessModifier;
            memberNameLookUpInformation.ModifierIsValid = modifierIsValid;
            memberNameLookUpInformation.Member = structuredAccessResult.Member;
            memberNameLookUpInformation.IsAdaptOfAccessObjectsNecessary = true;

            return memberNameLookUpInformation;
        }

        private void AdaptAccessObjects(MemberNameLookUpInformation memberNameLookUpInformation, IList<IIdent> mergedIdentList)
        {
            // The state flags are set before the modifier comparison, so they apply even when
            // nothing else changes.
            SetTempIdentStateByAccessModifierAndPlcType(memberNameLookUpInformation);

            // if the AccessModifier changed, remove it from ident dictionary before modifying it,
            // which will be reflected there since identRef is a pointer.
            if (AccessModifier != memberNameLookUpInformation.AccessModifier)
            {
                // The ident leaves the dictionary before its modifier and access objects change,
                // so it is not kept under a key that no longer matches.
                BaseIdentManagerPrivate.IdentDictionaryFacade.Remove(this);
            }
            else
            {
                return;
            }

            SetAccessModifierAndAccessObjects(memberNameLookUpInformation);
            // Duplicates are searched while this ident is out of the dictionary, so a hit is
            // another entry under the new key.
            LookForDuplicatesAndMerge(mergedIdentList);

            BaseIdentManagerPrivate.IdentDictionaryFacade.Add(this);
        }

        private void SetTempIdentStateByAccessModifierAndPlcType(MemberNameLookUpInformation memberNameLookUpInformation)
        {
            // A non-zero modifier on a target where IsClassicPLC is true gives LOCAL_ON_CLASSIC.
            // Otherwise a modifier reported as invalid gives ACCESSMODIFIER_ERROR. Both clear OK.
            if ((memberNameLookUpInformation.AccessModifier != 0) && (BaseIdentManagerPrivate.IsClassicPLC))
            {
                // local SimaticStorages may have access modifiers. These are not allowed on Classic-PLCs.
                TempIdentState |= IdentStates.LOCAL_ON_CLASSIC;
                TempIdentState &= ~IdentStates.OK; // state can be reset, if member is found
            }
            else
            {
                // we have no AccessModifier because we have not found our ident in a block interface
                // property does not give us any information
                if (!memberNameLookUpInformation.ModifierIsValid)
                {
                    // member was just found by accident because its AM is different from its name's
                    TempIdentState |= IdentStates.ACCESSMODIFIER_ERROR;
                    TempIdentState &= ~IdentStates.OK; // state can be reset, if member is found
                }
            }
        }

        private void LookForDuplicatesAndMerge(IList<IIdent> mergedIdentList)
        {
            var duplicateSimaticStorage = BaseIdentManagerPrivate.IdentDictionaryFacade.GetFromSymbolicDictionary(BaseIdentManagerPrivate.SymbolKeyFactory.CreateFromIdent(this), IdentSearchMode.EXCACT_MATCH) as Ident;
            if (duplicateSimaticStorage != null)
            {
                // The duplicate is merged into this ident, which is then added back under the new
                // key.
                this.MergeIdent(duplicateSimaticStorage, mergedIdentList, true);
            }
        }

        private void SetAccessModifierAndAccessObjects(MemberNameLookUpInformation memberNameLookUpInformation)
        {
            // set new found access modifier
            AccessModifier = memberNameLookUpInformation.AccessModifier;

            // remove optimization section from aggregation (front&back-end works directly with optimized members)
            AccessObject[] resultAccessObjects = new AccessObject[AccessObjects.Length - 1]; //no code optimization anymore; this is just for IList<AccessObjects> cast
            System.Array.Copy(AccessObjects, resultAccessObjects, AccessObjects.Length - 1);
            IAccessObject[] accessObjects = resultAccessObjects;
            AccessObjects = accessObjects; //no code optimization anymore; this is just for IList<AccessObjects> cast
        }

        internal virtual AccessPathLookupInformation AccessObjects2NavigationPathParts(out bool invalidIndex)
        {
            // Converts the access objects into an access path; invalidIndex reports indices that
            // cannot be used.
            return IdentManagerInternalHelper.AccessObjects2AccessPath(AccessObjects, false, out invalidIndex, BaseIdentManagerPrivate);
        }

        public override IList<IIdent> GetIdents_ThisIdent_DependsOn(bool withIndexIdents = true)
        {
            if (!withIndexIdents)
            {
                // Without index idents the result is a new empty list, not the base dependencies.
                IList<IIdent> result = new List<IIdent>();
                return result;
            }

            return GetIndexIdents();
        }

        /// <summary>
        /// A dependency chain may end at a SimaticStorage
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<IIdent> GetXRefRelevantDependentIdents()
        {
            // Cross-reference dependencies are the same as GetIdents_ThisIdent_DependsOn with
            // index idents included.
            return GetIdents_ThisIdent_DependsOn();
        }

        /// <summary>
        /// Gets and updates the offsets of the given member of a section
        /// </summary>
        /// <param name="member">The member.</param>
        /// <returns>true, if updated</returns>
        internal virtual bool UpdateOffsets(IMember member)
        {
            // By default nothing is updated and false is returned.
            return false;
        }

        /// <summary>
        /// Replaces every occurrence of oldRefId in the index arrays with newRefId. For example,
        /// [3, 5, 3] with old 3 and new 9 becomes [9, 5, 9]. Each affected access object gets a new
        /// array, reruns the AccessObjects setter and calls PostProcessDependencyChange once;
        /// changed is reset so the next access object is judged on its own.
        /// </summary>
        internal override void UpdateReference(int oldRefId, int newRefId)
        {
            var changed = false;
            if (AccessObjects == null)
            {
                return;
            }
            foreach (AccessObject accessObject in this.AccessObjects)
            {
                if (accessObject.RefIdIndices == null || accessObject.RefIdIndices.Length == 0)
                {
                    continue;
                }

                foreach (int refId in accessObject.RefIdIndices)
                {
                    if (refId == oldRefId)
                    {
                        changed = true;
                    }
                }

                if (changed)
                {
                    var tempArray = new int[accessObject.RefIdIndices.Length];
                    for (int i = 0; i < accessObject.RefIdIndices.Length; i++)
                    {
                        if (accessObject.RefIdIndices[i] == oldRefId)
                        {
                            tempArray[i] = newRefId;
                        }
                        else
                        {
                            tempArray[i] = accessObject.RefIdIndices[i];
                        }
                    }
                    accessObject.RefIdIndices = tempArray;
                    AccessObjects = AccessObjects;
                    PostProcessDependencyChange(newRefId);
                    changed = false;
                }
            }
        }

        public override void DeleteLocation(CrossRefLocation xRefLocation)
        {
            EnsureNotInReadOnlyMode();
            using (BaseIdentManagerPrivate.Transaction())
            {
                // The base deletion runs inside a transaction of the ident manager, after the
                // read-only guard.
                base.DeleteLocation(xRefLocation);
            }
        }

        public override void AddLocation(CrossRefLocation xrefLocation, bool exchangeXref)
        {
            EnsureNotInReadOnlyMode();
            using (BaseIdentManagerPrivate.Transaction())
            {
                // Same transaction wrapping as DeleteLocation.
                base.AddLocation(xrefLocation, exchangeXref);
            }
        }

        public override IEnumerable<IIdent> GetIdentsThisIdentUsesAsIndexDependency()
        {
            return GetIndexIdents();
        }

        /// <summary>
        /// Starts from the base dependency list and appends each index ident once. References that
        /// Get cannot resolve are skipped.
        /// </summary>
        internal IList<IIdent> GetIndexIdents()
        {
            var result = base.GetIdents_ThisIdent_DependsOn();
            if (this.AccessObjects != null)
            {
                foreach (IAccessObject accessObject in this.AccessObjects)
                {
                    if (accessObject == null)
                    {
                        continue;
                    }
                    int[] indices = accessObject.RefIdIndices;
                    if (indices != null)
                    {
                        foreach (int index in indices)
                        {
                            var indexIdent = BaseIdentManagerPrivate.Get(index);
                            if (indexIdent != null && (!result.Contains(indexIdent)))
                            {
                                result.Add(indexIdent);
                            }
                        }
                    }
                }
            }

            return result;
        }

        internal static bool HasIndices(int[][] indexRefIds)
        {
            // True when any inner array has at least one entry; null entries are skipped.
            var hasIndex = false;
            foreach (var index in indexRefIds)
            {
                if (index != null && index.Length > 0)
                {
                    hasIndex = true;
                    break;
                }
            }
            return hasIndex;
        }

        internal override void UpdateInternalReferencesToThisIdent(int oldRefId, int newRefId)
        {
            // For every ident this storage depends on, including its index idents, the internal
            // reference to oldRefId is replaced by newRefId. The cast requires each to be an
            // Ident.
            foreach (var identUsingMe in this.GetIdents_ThisIdent_DependsOn())
            {
                var identUsedByMe = (Ident)identUsingMe;
                identUsedByMe.RemoveInternalReference(oldRefId);
                identUsedByMe.AddInternalReference(newRefId);
            }
        }

        #endregion //IdentBase implementation

        #region IIdentObject implementation
        /// <summary>
        /// Calls the Visit method of the visitor object.
        /// </summary>
        /// <param name="tdv"></param>
        public override void Accept(IIdentVisitor tdv)
        {
            // Dispatches to the storage-specific visit method.
            tdv.Visit_WelratorStorage(this);
        }
        #endregion //IIdentObject implementation

        public void SetIdPath(uint[] idPath)
        {
            // Public wrapper over the internal IdPath setter, so an equal array still causes no
            // dirty mark.
            IdPath = idPath;
        }
    }
}
