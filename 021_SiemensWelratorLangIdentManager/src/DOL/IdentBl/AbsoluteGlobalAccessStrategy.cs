/*
 * Decides how an operand written as an absolute address relates to the tags in the tag table.
 * AbsoluteGlobalAccess exposes the absolute-access fields held in its
 * TempAbsoluteGlobalAccessData. AbsoluteSimpleAccessStrategy works on the strategy's ident,
 * TheIdent, to accept, check or drop its tag link. When a tag no longer fits, ValidateTagLink
 * either relinks through RelinkToTag to a tag found at the same range, width and byte/bit address,
 * or it unlinks the tag. On unlinking it resets the type to a default and clears the symbolic
 * name. It returns flags that tell the caller what changed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    [DebuggerDisplay("[AbsoluteGlobalAccess] {Name}  refId={RefId}  AbsDispString={AbsDispString}")]
    internal sealed class AbsoluteGlobalAccess : GlobalAccess, IAbsoluteGlobalAccessInternal, IDebugMark
    {
        #region Internally visible members

        /// <summary>
        /// The cast relies on the base class's IdentData being the TempAbsoluteGlobalAccessData
        /// passed to the constructor; every member below reads or writes through it.
        /// </summary>
        private TempAbsoluteGlobalAccessData AbsGlobAccessData => (TempAbsoluteGlobalAccessData)IdentData;

        internal AbsoluteGlobalAccess(TempAbsoluteGlobalAccessData absGlobalAccessData)
            : base(absGlobalAccessData)
        { }

        public uint PenaltyBytes => AbsGlobAccessData.PenaltyBytes;

        public void SetByteBoolFlag(bool isByteBool)
        {
            AbsGlobAccessData.IsByteBool = isByteBool;
        }

        public ISplSwType SubType => AbsGlobAccessData.SubType;

        public IList<IDimension> Bounds => AbsGlobAccessData.Bounds;

        #endregion
    }

    #region Utility classes

    /// <summary>
    /// Overrides the symbolic strategy's link checks so that a tag stays linked only while it still
    /// fits the operand's absolute address and bit size.
    /// </summary>
    internal class AbsoluteSimpleAccessStrategy : SymbolicSimpleAccessStrategy
    {
        public override bool LinkToTagCanBeAdded(ICoreObject tagCoreObject)
        {
            return LinkToTagCanBeAdded(ImTagFactory.GetImTag(tagCoreObject, TheIdent.TagService));
        }

        public override bool LinkToTagCanBeAdded(IdentStates tagState)
        {
            if (tagState.HasFlag(IdentStates.InvalidRange) || tagState.HasFlag(IdentStates.InvalidInconsistent))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Calls the four-argument overload with an empty change list and no tag search. An
        /// inconsistent or just-created ident is passed as addressChanged = true, which skips the
        /// early return that would keep the current link.
        /// </summary>
        public override IdentChangeTypes ValidateTagLink(IImTag imTag)
        {
            bool invalidStateSet = TheIdent.TempIdentState.HasFlag(IdentStates.InvalidInconsistent)
                                || TheIdent.IdentModifiedState.HasFlag(IdentModified.FirstCreated);

            return ValidateTagLink(imTag, new List<NotificationChangeTypes>(), invalidStateSet, false);
        }

        /// <summary>
        /// Returns None when the link is kept or the ident cannot stand as an absolute operand. It
        /// returns LinkTag when the ident was relinked or unlinked, and Identifier when its
        /// symbolic name was cleared.
        /// </summary>
        public override IdentChangeTypes ValidateTagLink(IImTag imTag, IList<NotificationChangeTypes> changes, bool addressChanged, bool tryToFindTag)
        {
            if (imTag == null)
            {
                return IdentChangeTypes.None;
            }

            // A notification whose only change is the modification time leaves the link untouched.
            if (changes != null
             && changes.Count == 1
             && changes.Contains(NotificationChangeTypes.ModifiedTime))
            {
                return IdentChangeTypes.None;
            }

            // Example: a linked tag of 16 bits on an ident whose BitSize is 8 counts as changed,
            // so the link is re-evaluated even when the address did not change.
            bool bitSizeHasChanged = BitSizeOfTagHasChanged(imTag);
            if (LinkToTagCanBeAdded(imTag)
             && !addressChanged
             && !bitSizeHasChanged)
            {
                return IdentChangeTypes.None;
            }

            // Without a usable absolute address the ident has no absolute form to fall back to, so
            // the current link is left alone.
            if (!CanCreateValidAbsoluteOperand())
            {
                return IdentChangeTypes.None;
            }

            IdentChangeTypes retChange = IdentChangeTypes.None;
            if (tryToFindTag)
            {
                var tagCoreObject = GetOtherTagForAddress();
                if (tagCoreObject != null && !TheIdent.TagRef.Equals(tagCoreObject) && LinkToTagCanBeAdded(tagCoreObject))
                {
                    // Clearing the link first keeps RelinkToTag from returning early on the old
                    // TagRef, so it goes on to search by address.
                    TheIdent.TagRef = null;
                    IIdentEventDispatcher eventDispatcher = TheIdent.IdentManagerPrivate.ActiveEventDispatcher;

                    if (RelinkToTag(eventDispatcher).GotNewLink)
                    {
                        return IdentChangeTypes.LinkTag;
                    }
                }
            }

            // After unlinking, the ident is a plain absolute operand, so its type falls back to
            // the one derived from range and bit size.
            if (TheIdent.TagRef != null)
            {
                TheIdent.TagRef = null;
                TheIdent.ImType = GetDefaultType();
                retChange |= IdentChangeTypes.LinkTag;
            }
            if (!string.IsNullOrEmpty(TheIdent.Name))
            {
                TheIdent.Name = string.Empty;
                TheIdent.IdentModifiedState &= ~IdentModified.ModifiedSymbolic;
                retChange |= IdentChangeTypes.Identifier;
            }

            CheckPeripheryModifierAndAdapt();

            return retChange;
        }

        private bool BitSizeOfTagHasChanged(IImTag blTag)
        {
            if (blTag == null)
            {
                return false;
            }

            return !(blTag.TypeAndBitsize.BitSize == TheIdent.BitSize);
        }

        /// <summary>
        /// Resets TempIdentState to Valid unless the periphery check set InvalidNoPeriphery; the
        /// reset overwrites any other invalid flags the state held.
        /// </summary>
        private void CheckPeripheryModifierAndAdapt()
        {
            TheIdent.CheckPeripheryModifier(true);
            if (!TheIdent.TempIdentState.HasFlag(IdentStates.InvalidNoPeriphery))
            {
                TheIdent.TempIdentState = IdentStates.Valid;
            }
        }

        public override void AdaptAddress(IImTag blTag)
        {
            base.AdaptAddress(blTag);
            TheIdent.ChangeTypes |= IdentChangeTypes.ImTypeChanged;
        }

        /// <summary>
        /// When no valid absolute operand can be formed, any tag is accepted, since the ident has
        /// nothing to fall back to. Otherwise the tag must be free of range and inconsistency
        /// errors and have an initialized data type.
        /// </summary>
        public bool LinkToTagCanBeAdded(IImTag tag)
        {
            if (!CanCreateValidAbsoluteOperand())
            {
                return true;
            }

            IdentStates tagState = tag.IsTagValid();
            if (tagState.HasFlag(IdentStates.InvalidRange)
             || tagState.HasFlag(IdentStates.InvalidInconsistent))
            {
                return false;
            }

            bool isDataTypeValid = tag.DataType.Type != TypeClass.DT_UNINIT;
            return isDataTypeValid;
        }

        /// <summary>
        /// Adds a search by absolute address to the base relink. The search runs only when the base
        /// found no tag and the ident has no access modifier.
        /// </summary>
        public override LinkTagResult RelinkToTag(IIdentEventDispatcher eventDispatcher)
        {
            LinkTagResult retRes = base.RelinkToTag(eventDispatcher);
            if (TheIdent.TagRef != null)
            {
                return retRes;
            }

            if (TheIdent.AccessModifier != AccessModifier.NoAccessModifier)
            {
                return retRes;
            }

            IBaseIdentManagerPrivate baseIdMgr = TheIdent.BaseIdentManagerPrivate;
            // The bit offset is split into a byte and a bit: for AbsOffset 19 this gives byte 2,
            // bit 3.
            IecplTagAddress absGlobAddress = new IecplTagAddress(TheIdent.Range, TheIdent.Width,
                                                                 Convert.ToInt32(TheIdent.AbsOffset / 8u),
                                                                 Convert.ToInt32(TheIdent.AbsOffset % 8u));

            var consistencyManager = TagServiceEncapsulatingModule.Create(baseIdMgr.WorkingContext,
                                                                          baseIdMgr.Context.Target,
                                                                          (TagServiceEncapsulatingModule.ITagContextProvider)baseIdMgr.Context, null);
            ICoreObject coreTag = consistencyManager.Repository.FindNonStructuredTag_ByAddress(absGlobAddress);
            if (coreTag == null)
            {
                return retRes;
            }

            retRes.GotNewLink = true;
            // GotNewLink is already set here. If another operand with the same access and
            // simple-access modifiers already links this tag, this ident is merged into it and
            // that operand's RefId is reported. Otherwise the tag becomes this ident's own link.
            SimpleAccess existingOperand = baseIdMgr.FindSimpleAccessByLinkedTag(coreTag, TheIdent.AccessModifier, TheIdent.SimAccModifier) as SimpleAccess;
            if (existingOperand != null)
            {
                existingOperand.MergeIdent(TheIdent, eventDispatcher);
                retRes.MergedIdentRefId = existingOperand.RefId;
                return retRes;
            }

            TheIdent.TagRef = coreTag;
            TheIdent.AdaptTriggeredByEvent(new List<NotificationChangeTypes>(), eventDispatcher);
            return retRes;
        }

        private IImType GetDefaultType()
        {
            // SFC and SFB ranges get their own type classes. Every other range gets an unordered
            // type chosen from the width that the ident's BitSize maps to.
            TypeClass typeClass = TheIdent.Range switch
            {
                OperandRange.SFC => TypeClass.SFC,
                OperandRange.SFB => TypeClass.SFB,
                _ => TheIdent.BitSize.BitsizeToWidth().WidthToUnorderedType()
            };

            return ImTypeFactory.CreateImTypeFromOperandType(typeClass);
        }

        /// <summary>
        /// An absolute operand needs a non-null ident that is not a structured tag access. Its
        /// absolute display string must be non-empty and must not start with "p#" in any letter
        /// case. Its range must be assigned and its default type must not be VOID.
        /// </summary>
        private bool CanCreateValidAbsoluteOperand()
        {
            if (TheIdent == null)
            {
                return false;
            }

            if (TheIdent is IStructuredTagAccess)
            {
                return false;
            }

            if (string.IsNullOrEmpty(TheIdent.AbsDispString))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(TheIdent.AbsDispString) && TheIdent.AbsDispString.StartsWith("p#", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            if (TheIdent.Range != OperandRange.NotAssigned && TypeClass.VOID != GetDefaultType().TypeClass)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike RelinkToTag, this method gets byte and bit from the range-aware helper
        /// ConvertBitAddressToBitByteAddress. The search is run through a tag service module built
        /// from the ident manager's context.
        /// </summary>
        private ICoreObject GetOtherTagForAddress()
        {
            BitByteAddress bitAccess = IdentManagerInternalHelper.ConvertBitAddressToBitByteAddress(TheIdent.Range, TheIdent.AbsOffset);
            IecplTagAddress absGlobAddress = new IecplTagAddress(TheIdent.Range, TheIdent.Width, bitAccess.ByteAddress, bitAccess.BitAddress);
            var consistencyManager = TagServiceEncapsulatingModule.Create(TheIdent.BaseIdentManagerPrivate.WorkingContext,
                                                                          TheIdent.BaseIdentManagerPrivate.Context.Target,
                                                                          (TagServiceEncapsulatingModule.ITagContextProvider)TheIdent.BaseIdentManagerPrivate.Context, null);
            return consistencyManager.Repository.FindNonStructuredTag_ByAddress(absGlobAddress);
        }
    }

    #endregion Utility classes
}
