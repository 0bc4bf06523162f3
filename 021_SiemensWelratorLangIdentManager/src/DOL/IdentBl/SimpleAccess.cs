/*
 * Models one use of a tag in the code and keeps the link to that tag in step with the tag itself.
 * Its range, simple access modifier, modification time and tag link live in a TempSimpleAccessData
 * record, and each real change marks a dirty attribute and raises change-type flags. CheckInternal
 * compares the linked tag with the ident's own copies of name, address, type, safety state,
 * accessibility and timestamp, and collects what it finds in TempIdentState and
 * IdentModifiedState. AdaptInternal reads those flags back: it resolves or keeps a link, may hand
 * the ident over to a structured tag access or a sister ident by merging, and copies tag data in.
 * AdaptTriggeredByEvent does check and adapt in one pass in answer to tag notifications and
 * reports the result to a dispatcher. SetDependencies_SimpleAccess must run before any tag or
 * safety member is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Safety.SafetySubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ITagService = Siemens.Welrator.Lang.Tags.DOLExternal.ITagService;
using SimpleAccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier;
using ParentSpecificStatement = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ParentSpecificStatement;
using OperandRange = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using OperandWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Business logic representing simple ident linked to EAMTZ or EAM. Other ident subclasses, for example Temp and Ebk accesses are
    /// subclass of this class. Ident scope of this class is SAct.
    /// </summary>
    [DebuggerDisplay("[SimpleAccess] {Name}  refId={RefId}  state={IdentState}")]
    internal class SimpleAccess : SimaticStorage, ISimpleAccessInternal
    {
        /// <summary>
        /// Tag subsystem injected by SetDependencies_SimpleAccess. TagService, the repository
        /// lookups by name and address, and the tag area time comparisons all go through it, so it
        /// must be set before any of them run.
        /// </summary>
        protected TagServiceEncapsulatingModule.IIMTagServiceSubsystem m_TagSubsystem;
        /// <summary>
        /// Decides whether the linked tag is a safety tag. CheckInternal and AdaptTriggeredByEvent
        /// compare that answer with FailSafe.
        /// </summary>
        protected ISafetySubsystem m_SafetySubsystem;

        /// <summary>
        /// SPL tag service instance
        /// </summary>
        public ITagService TagService
        {
            // Fetched anew from the tag subsystem on every read, never cached; reading it before
            // dependencies are injected dereferences a null field.
            get {return m_TagSubsystem.GetSplTagService(); }
        }

        #region interface implementations

        /// <summary>
        /// Implements <see cref="SimaticStorage.TagRef" />
        /// </summary>
        public ICoreObject TagRef
        {
            get { return GetTagRaw(); }
            internal set
            {
                // The link counts as changed only in three cases: null to an object, an object to
                // null, or two objects with different Id values. Assigning another instance with
                // the same Id therefore raises no flags and leaves the stored instance in place.
                if(SimpleAccessData.TagRef != null && value == null 
                     || SimpleAccessData.TagRef == null && value != null
                     || SimpleAccessData.TagRef != null && value != null && SimpleAccessData.TagRef.Id != value.Id)
                {
                    // After the raw write, the tag-link extended flag, the LinkChanged change type
                    // and the dirty TagRef attribute are all set, so persistence and notification
                    // both see the new link.
                    SetTagRaw(value);
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.TagLinkChanged;
                    ChangeTypes |= IdentChangeTypes.LinkChanged;
                    DirtyAttributes.SetDirty(GeneralIdentAttributes.TagRef);
                }
            }
        }

        /// <summary>
        /// Implements <see cref="SimaticStorage.Tag" />
        /// </summary>
        public IBLTag TagBL
        {
            get
            {
                ICoreObject tagRef = TagRef;
                // Yields null without a link; otherwise asks the linked core object for the
                // business logic registered under the tag service name.
                return tagRef == null ? null : tagRef.GetBusinessLogic<IBLTag>("Siemens.Automation.DomainServices.TagService");
            }
        }

        /// <summary>
        /// Gets the impl class representing this tag for addtional operations.
        /// Attention: Usually this method must not be called. There must be higher level methods
        /// available for your task. For example ImTag class provides some duplication methods
        /// and is therefore no write method is available.
        /// </summary>
        public IImTag ImTag
        {
            get
            {
                ICoreObject tagRef = TagRef;
                // Wraps the current link, which may be null, together with the current tag
                // service; a new wrapper is requested on every read.
                return ImTagFactory.GetImTag(tagRef, TagService);
            }
        }

        #endregion

        #region Protected methods


        /// <summary>
        /// This method must only be used by inheriting classes!
        /// External users are not allowed to use this method.
        /// </summary>
        /// <returns></returns>
        protected ICoreObject GetTagRaw()
        {
            // Reads the link straight from the data record. Unlike the TagRef setter, no change
            // type or dirty flag is involved.
            return SimpleAccessData.TagRef;
        }

        internal override ICoreObject GetExternalObject()
        {
            // For a simple access the external object is its linked tag.
            return TagRef;
        }

        /// <summary>
        /// This method must only be used by inheriting classes!
        /// External users are not allowed to use this method.
        /// </summary>
        /// <param name="tagCoreObject"></param>
        protected void SetTagRaw(ICoreObject tagCoreObject)
        {
            // Writes the link without raising change types or dirty flags. AdaptInternal raises
            // them itself after calling this, and only when the link really differs.
            SimpleAccessData.TagRef = tagCoreObject;
        }

        protected TempSimpleAccessData SimpleAccessData
        {
            // Casts the base class's data record; the constructor hands the base a
            // TempSimpleAccessData, so every member that reads range, modifier, time or link
            // depends on that cast.
            get { return (TempSimpleAccessData) IdentData; }
        }
        #endregion


        /// <summary>
        /// Gets the <see cref="ISimpleAccessStrategy"/> used for IdentText calculation on UI,classic and plus.
        /// </summary>
        internal virtual ISimpleAccessStrategy Strategy
        {
            // Asked for from the strategy provider on every access, so the strategy can differ
            // from call to call depending on the provider.
            get { return BaseIdentManagerPrivate.StrategyProvider.GetSimpleAccessStrategy(this); }
        }

        /// <summary>
        /// Gets or Sets a flag which is also used for PersistAccess to decides if TagRef need to be linked 
        /// to WriteAccessObjects after Check/Adapt is called at last save operation in SplEditor.
        /// Skipped Adapt if it's false and reset if it's true.
        /// </summary>
        protected bool WriteAccessObjectsAfterAdapt { get; set; }
        
        /// <summary>
        /// Gets the tag offset inside a block.
        /// </summary>
        protected virtual uint TagOffset
        {
            // Here the tag offset is simply AbsOffset. CheckInternal compares the tag address
            // against TagOffset, while CheckIfTagAddressHasChanged compares against AbsOffset, so
            // an override of this property changes only the first comparison.
            get { return AbsOffset; }
            set { AbsOffset = value; }
        }

        internal SimpleAccess(TempSimpleAccessData tempSimpleAccessData)
            : base(tempSimpleAccessData)
        {
            // Marks the instance as the SimpleAccess kind of business logic right after the base
            // has taken the data record.
            IdentBl = IdentBusinessLogics.SimpleAccess;
        }

        /// <summary>
        /// Sets all dependency objects.
        /// DependencyBag based access approach must be replaced step by step by setter injection.
        /// See EsDevelop 511057 Refactoring of SPL ident management.
        /// </summary>
        /// <param name="tagSubsystem"></param>
        /// <param name="safetySubsystem"></param>
        internal void SetDependencies_SimpleAccess(TagServiceEncapsulatingModule.IIMTagServiceSubsystem tagSubsystem, ISafetySubsystem safetySubsystem)
        {
            // Both arguments are checked before either field is written, so a rejected call leaves
            // previously injected dependencies untouched.
            if (tagSubsystem == null) { throw new ArgumentNullException("tagSubsystem"); }
            if (safetySubsystem == null) { throw new ArgumentNullException("safetySubsystem");}

            m_TagSubsystem = tagSubsystem;
            m_SafetySubsystem = safetySubsystem;
        }

        /// <summary>
        /// Implements <see cref="ISimpleAccess.Range" />
        /// </summary>
        public OperandRange Range
        {
            get { return SimpleAccessData.Range; }
            internal set
            {
                // Throws when the ident may not be changed, before any value is compared.
                CheckCanChangeIdent_OtherwiseThrow();

                // Only a real change writes the range, marks it dirty and raises the Address
                // extended change; assigning the current value does nothing.
                if (SimpleAccessData != null && SimpleAccessData.Range != value)
                {
                    SimpleAccessData.Range = value;
                    DirtyAttributes.SetDirty(SimpleAttributes.Range); 
                    ExtendedChangeTypes |= ExtendedIdentChangeTypes.Address;
                }
            }
        }

        /// <summary>
        /// Gets or sets the modification time.
        /// </summary>
        public DateTime ModificationTime
        {
            get { return SimpleAccessData.ModificationTime; }
            internal set
            {
                CheckCanChangeIdent_OtherwiseThrow();

                // Equal timestamps leave the dirty set unchanged; AdaptInternal and
                // AdaptTriggeredByEvent rely on this when they copy the tag's time on every pass.
                if (SimpleAccessData.ModificationTime != value)
                {
                    SimpleAccessData.ModificationTime = value;
                    DirtyAttributes.SetDirty(SimpleAttributes.ModificationTime);
                }
            }
        }

        /// <summary>
        /// Implements <see cref="ISimpleAccess.SimAccModifier" />
        /// </summary>
        public SimpleAccessModifier SimAccModifier
        {
            get
            {
                return SimpleAccessData.SimAccModifier;
            }
            internal set
            {
                CheckCanChangeIdent_OtherwiseThrow();

                // Unlike Range, the modifier is written and marked dirty on every assignment, even
                // when the value is the same, and no change type is raised.
                if (SimpleAccessData != null)
                {
                    SimpleAccessData.SimAccModifier = value;
                    DirtyAttributes.SetDirty(SimpleAttributes.SimAccModifier);
                }
            }
        }

        /// <summary>
        /// Implements <see cref="ISimpleAccess.GetClassicAnyPointer" />
        /// </summary>
        /// <returns></returns>
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.S7Any GetClassicAnyPointer()
        {
            uint descriptor;
            // For the two Eamtz ranges the type class fills the top byte and AbsOffset is added
            // below it. For example, a type class of 2 with AbsOffset 12 gives 0x02000000 + 12.
            if ((Range == OperandRange.Eamtz) || (Range == OperandRange.EamtzSByteArea))
            {
                descriptor = ((uint)Type.TypeClass << 24) + AbsOffset;
            }
            else if (SimAccModifier == SimpleAccessModifier.Peripheral)
            {
                // The modifier test comes before the Eam, Aam and Marker range tests, so any
                // non-Eamtz peripheral access takes this prefix whatever its range. The byte and
                // bit split adds back up to AbsOffset: 13 becomes (1 << 3) + 5 = 13.
                descriptor = 0x80000000 + ((AbsOffset / 8) << 3) + AbsOffset % 8;
            }
            else if (Range == OperandRange.Eam)
            {
                // Same low-part calculation as the peripheral branch, with a different high
                // prefix; the Aam and Marker branches below differ only in that prefix.
                descriptor = 0x81000000 + ((AbsOffset / 8) << 3) + AbsOffset % 8;
            }
            else if (Range == OperandRange.Aam)
            {
                descriptor = 0x82000000 + ((AbsOffset / 8) << 3) + AbsOffset % 8;
            }
            else if (Range == OperandRange.Marker)
            {
                descriptor = 0x83000000 + ((AbsOffset / 8) << 3) + AbsOffset % 8;
            }
            else
            {
                // Any other range gets a zero descriptor, and a pointer is still built and
                // returned with it.
                descriptor = 0;
            }

            // The pointer always has count 1 and DB number 0. Its data type byte is the ident's
            // type class, the same value that the Eamtz branch puts into the descriptor.
            Types.DOLExternal.TypeSystem.S7Any s7Any = new Lang.Types.DOLExternal.TypeSystem.S7Any();
            s7Any.syntax_id = 0x10;
            s7Any.datatyp = (byte)Type.TypeClass;
            s7Any.count = 1;
            s7Any.pointer_val.DbNumber = 0;
            s7Any.pointer_val.Ptr = descriptor;
            return s7Any;
        }


        /// <summary>
        /// Implements <see cref="StructuredTagAccess.CompleteModifier" />
        /// </summary>
        internal string CompleteModifier
        {
            get
            {
                // InsertModifier starts from the "#" seed. A result of two characters or fewer
                // counts as no modifier and yields an empty string; a longer result loses its
                // first two characters.
                string completeModifier = "#";
                completeModifier = DisplayStringUtilities.InsertModifier(completeModifier, SimAccModifier, AccessModifier);
                
                if (completeModifier.Length <= 2)
                {
                    return string.Empty;
                }

                return completeModifier.Substring(2);
            }
        }

        public override string GetDisplay(IdentDisplayStringStrategies strategy)
        {
            // The base class display wins. Only when it is null or empty does the absolute display
            // string take its place.
            string display = base.GetDisplay(strategy);
            if (!string.IsNullOrEmpty(display))
            {
                return display;
            }

            return AbsDispString;
        }

        public override string GetAbsDispString(Automation.DomainModel.Mnemonic mnemonic = 0)
        {
            // An access modifier, or an index with invalid syntax, means there is no absolute
            // display at all.
            if(AccessModifier != AccessModifierConstants.None)
            {
                return string.Empty;
            }

            if(HasIndex == HasIndex.InvalidSyntax)
            {
                return string.Empty;
            }
            // When checking found that the tag's address differs from the stored one, a real
            // linked tag shows its logical address instead, with ":P" added for peripheral access.
            // A missing link or a TRef link falls back to the address stored in the ident.
            if((IdentState & IdentStates.TagAddressChanged) == IdentStates.TagAddressChanged)
            {
                ICoreObject tagCoreObject = TagRef;

                if(tagCoreObject == null || tagCoreObject.IsTRef)
                {
                    return CalcAbsDispString(mnemonic);
                }

                var symAddr = ImTag.LogicalAddress;
                if(SimAccModifier == SimpleAccessModifier.Peripheral)
                {
                    return symAddr + ":P";
                }
                return symAddr;
            }
            return CalcAbsDispString(mnemonic);
        }

        public void SetOperandTypeOfTempIdent(ISplSwType newType)
        {
            // Allowed only on non-persistent idents; the read-only guard runs before the
            // persistence check.
            EnsureNotInReadOnlyMode();

            if(this.IsPersistent())
            {
                throw new InvalidOperationException("This method must not be called with persistent idents");
            }

            // Replaces the type directly from the given type; no change type or dirty flag is
            // raised here.
            ImType = ImTypeFactory.CreateImTypeFromSplType(newType);
        }

        /// <summary>
        /// Goes through the virtual GetEntityName, which returns Name in this class.
        /// </summary>
        public string EntityName { get { return GetEntityName(); } }

        /// <summary>
        /// A simple access never has a namespace.
        /// </summary>
        public string Namespace { get { return string.Empty; } }

        protected virtual string GetEntityName()
        {
            return this.Name;
        }

        /// <summary>
        /// Called after reupload was invoked.
        /// </summary>
        internal override void AdaptFromOnline(Func<BlockClass, int, IIECPLObject> func)
        {
            // An unlinked ident first tries to relink after an upload. ReLinkOnUpload assigns
            // through the TagRef setter, so a found tag raises the usual link-change flags.
            if(TagRef == null)
            {
                ReLinkOnUpload();
            }

            ICoreObject tagCoreObject = TagRef;

            // Without a real link (none, or a TRef), there is nothing to check against and the
            // upload handling ends here.
            if (tagCoreObject == null || tagCoreObject.IsTRef)
            {
                return;
            }
            
            var imTag = ImTagFactory.GetImTag(tagCoreObject, TagService);
            if(imTag == null)
            {
                return;
            }
            // A deep check refreshes TempIdentState and IdentModifiedState before the adapt
            // decision below reads them.
            CheckInternal(true);
            

            // Adapting runs in two cases: on a classic PLC when no tag address change was found,
            // or when no tag rename is pending and the tag is not marked Idel. Fresh lists are
            // passed, so the adapted and merged idents are not reported to the caller.
            if (((TempIdentState & IdentStates.TagAddressChanged) == 0 && BaseIdentManagerPrivate.IsClassicPLC)
                || ((IdentModifiedState & IdentModified.NewTagNameOnAdapt) == 0 && (TempIdentState & IdentStates.Idel) == 0))
            {
                AdaptInternal(new List<IIdent>(), new List<IIdent>());
            }
        }

        internal virtual string TagName
        {
            // In this class the tag name is the ident's own Name, so renaming the tag renames the
            // ident.
            get { return this.Name; }
            set { this.Name = value; }
        }

        /// <summary>
        /// This method checks if the state of the tag is valid
        /// The implementation declared in this class is just a standard implementation. 
        /// Clients who wish to provide their own implementation must set a new implementation 
        /// via the IdentManager class.
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        internal virtual IdentStates IsTagValid(IImTag tag)
        {
            // Delegates to the validity check of the ident's own linked tag wrapper.
            return ImTag.IsTagValid();
        }


        /// <summary>
        /// Ident state of this tag represents valid object or not.
        /// An inherited invalid ident state like instanceless FB calls indicates also that this call is forbidden.
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            // Valid when the Valid bit is set, or when the state is exactly DB1Unknown_Duplicate;
            // a duplicate state combined with other bits does not qualify.
            return ((IdentState & IdentStates.Valid) == IdentStates.Valid || IdentState == IdentStates.DB1Unknown_Duplicate);
        }

        /// <summary>
        /// Gets the type class top. Typeclass 255.
        /// </summary>
        public override TypeClass TopType
        {
            // Always the top type class, whatever type the linked tag has.
            get { return TypeClass.TopTypeClass; }
        }

        /// <summary>
        /// For simple accesses comment contains version history 
        /// Implements <see cref="Ident.DefinitionComment"/>
        /// </summary>
        public override string DefinitionComment
        {
            get
            {
                // The read-only guard runs first. A linked object without a business logic
                // connector throws. No link, or no tag wrapper, yields an empty comment.
                EnsureNotInReadOnlyMode();

                ICoreObject tagCoreObject = TagRef;
                if (tagCoreObject != null)
                {
                    if (!(tagCoreObject is IBusinessLogicConnector))
                    {
                        throw new IdentManagerException("conn = null");
                    }
                    IImTag imTag = ImTagFactory.GetImTag(tagCoreObject, TagService);

                    if(imTag != null)
                    {
                        return imTag.Comment;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Sets TempIdentState and IdentModifiedState without changing the persisted data;
        /// AdaptInternal later acts on the flags. The checkDeep argument forces the full comparison
        /// even when the tag's timestamps match the stored modification time.
        /// </summary>
        internal override void CheckInternal(bool checkDeep = false)
        {
            // Outside the offline scope no checks run and the ident is simply valid.
            if (BaseIdentManagerPrivate.Context.Target.IsScopeNotOffline)
            {
                TempIdentState = IdentStates.Valid;
                return;
            }

            // Check tag access from Unit1 is validate
            TempIdentState = BaseIdentManagerPrivate.Context.UnitService.ValidateUnitAccess(
                this.GetTagRaw().GetBLTag(), TempIdentState);
            // The unit check has just rebuilt the state, so a stale RangeOutOfBounds is cleared
            // here and then set again only if the range test below fails.
            TempIdentState &= ~IdentStates.RangeOutOfBounds;

            // An unsupported range flags RangeOutOfBounds and marks the range as modified, but the
            // check carries on; the linked branch later stops early on this flag.
            if (!BaseIdentManagerPrivate.Context.Target.IsOperandRangeSupported(Range, BaseIdentManagerPrivate.MddService))
            {
                TempIdentState |= IdentStates.RangeOutOfBounds;
                IdentModifiedState |=IdentModified.Range;
            }

            // Without a link, the result depends on whether the ident still knows a tag name.
            ICoreObject tagCoreObject = GetTagRaw();
            if(tagCoreObject == null)
            {
                // With no tag name, a tag is searched at the ident's own address. The Eamtz ranges
                // search with width 0, so the width stored in the ident does not take part in the
                // lookup.
                if (String.IsNullOrEmpty(TagName))
                {
                    OperandWidth usedWidth = this.Width;
                    if ((this.Range == OperandRange.Eamtz) || (this.Range == OperandRange.EamtzSByteArea))
                    {
                        usedWidth = 0;
                    }

                    IecplTagAddress address = IecplTagAddress.FromAddress(this.Range, usedWidth, this.AbsOffset);
                    IdentStates foundTagIdentState;
                    var flu = ((Workflow.IdentManager)BaseIdentManagerPrivate).MyIdentFactory.TagIdentSubsystem;
                    StructuredTagLookUpResult lookUpResult = flu.FindOrCreateTag(address, TypeClass.TopTypeClass, false, out foundTagIdentState);

                    // A tag at this address means the ident can be linked, so it becomes
                    // Unresolved and AdaptInternal will link it.
                    if (lookUpResult.Tag != null)
                    {
                        TempIdentState = IdentStates.Unresolved;
                        return;
                    }      

                    // Peripheral accesses are checked for a range and width the modifier allows.
                    CheckPeripheryModifier(true);

                    // An Eamtz offset beyond the limits of the device data flags RangeOutOfBounds
                    // and stops, leaving any earlier flags set.
                    if (IdentManagerInternalHelper.EamtzOutOfRange(Range, AbsOffset, BaseIdentManagerPrivate.MddService, BitSize))
                    {
                        TempIdentState |= IdentStates.RangeOutOfBounds;
                        return;
                    }

                    // A state with no flag left becomes Valid; any flags already set are kept
                    // unchanged. For example, 0 becomes Valid, while PeripheryAccess stays
                    // PeripheryAccess.
                    TempIdentState = TempIdentState == 0 ? IdentStates.Valid : TempIdentState;
                    return;
                }

                // A named but unlinked ident is Unresolved, so adapt can later search the
                // repository by that name.
                TempIdentState = IdentStates.Unresolved;
                return;
            }

            // A link exists, so Unresolved no longer applies.
            TempIdentState &= ~IdentStates.Unresolved;
            IImTag imTag = ImTagFactory.GetImTag(tagCoreObject, TagService);
            // A name that differs from the tag's name is only recorded here; AdaptInternal
            // performs the rename through SetNewTagNameOnAdapt.
            if(TagName != imTag.Name)
            {
                IdentModifiedState |= IdentModified.NewTagNameOnAdapt;
            }

            CheckForDisplayChange();

            // A TRef link gets TagRefChanged and no further comparison.
            if (tagCoreObject.IsTRef)
            {
                TempIdentState |= IdentStates.TagRefChanged;
                return;
            }

            // With the range already out of bounds, the tag comparisons below are skipped.
            if(TempIdentState.Has(IdentStates.RangeOutOfBounds))
            {
                return;
            }

            // A duplicate tag adds DB1Unknown_Duplicate, which IsValid still accepts when it is
            // the whole state.
            if(imTag.IsDuplicate)
            {
                TempIdentState |= IdentStates.DB1Unknown_Duplicate;
            }
            
            CheckAccessModifierOnCpu();

            if ((BitSize == 0) && (this.Type.TypeClass == TypeClass.DbAnyTypeClass))
            {
                // In this case the tag contains UDT_ANY which has to be merged with the access type.
                // But this takes place in classic adapt function. So in case of a symbolic database
                // we have to force an adapt. Therefore in plus case we take the "long" check (checkDeep == true).
                checkDeep = true;
            }

            bool tagIsSafety;

            bool tagAreaTimeChanged = TagServiceEncapsulatingModule.IsTagAreaTimeDifferentToModificationTime(m_TagSubsystem, imTag);

            // Shortcut: unless checkDeep is set or one of the tag's times has moved away from the
            // stored modification time, everything below is skipped. Statement, safety, type,
            // address and accessibility drift are therefore only found when a timestamp changed or
            // a deep check runs.
            if (!checkDeep && !tagAreaTimeChanged && imTag.ModifiedTime.Equals(ModificationTime))
            {
                return;
            }

            var parentSpecificStatement = GetParentSpecificStatement(imTag);

            // A statement that differs from the one computed from the tag is only recorded; adapt
            // copies it in.
            if (this.ParentSpecificStatement != parentSpecificStatement)
            {
                IdentModifiedState |= IdentModified.ParentSpecificStatement;
            }

            tagIsSafety = m_SafetySubsystem.IsSafetyTag(imTag);
            // The XOR is true when the tag's safety status and FailSafe disagree; AdaptInternal
            // then toggles FailSafe.
            if (tagIsSafety ^ FailSafe)
            {
                IdentModifiedState |= IdentModified.FailSafe;
            }

            if (IdentManagerInternalHelper.EamtzOutOfRange(Range, AbsOffset, BaseIdentManagerPrivate.MddService,
                                                           BitSize))
            {
                TempIdentState |= IdentStates.RangeOutOfBounds;
            }
            else
            {
                // Validity is asked for only when the range fits. The compile and unit-reference
                // bits are cleared first so that only the tag's current answer stays, and
                // UnChanged from the tag adds nothing.
                IdentStates trialIdentState = imTag.IsTagValid();
                TempIdentState &=
                    ~(IdentStates.CompileStatus | IdentStates.UnitRefImplStatefulLink |
                      IdentStates.UnitRefImplStatelessLink | IdentStates.UnitRefMissingLink |
                      IdentStates.UnitRefSubStatefulLink | IdentStates.UnitRefSubStatelessLink |
                      IdentStates.UnitRefSubSubStatefulLink | IdentStates.UnitRefSubSubStatelessLink);

                if (trialIdentState != IdentStates.UnChanged)
                {
                    TempIdentState |= trialIdentState;
                    IdentModifiedState |= IdentModified.IdentState;
                }
            }
            // Passes false as the adapt argument, so the ident's type is compared with the tag's
            // type and bit size without the adapt flag; the returned change summary is not used
            // here.
            CheckAdaptTagType(imTag.TypeAndBitsize, false, this.ImType, imTag);

            // With an invalid address mode there is no tag address to compare, so address,
            // accessibility and modifier checks are skipped.
            if (imTag.HasInvalidAddressMode)
            {
                return;
            }

            IecplTagAddress descriptor = imTag.Address;
            OperandRange newDescRange = descriptor.Range;

            // The tag's bit address is compared against TagOffset and its range against Range. For
            // example, a tag at bit address 16 against a TagOffset of 8 sets TagAddressChanged.
            if ((descriptor.AbsoluteBitAddressOrIndex != TagOffset) ||
                (newDescRange != Range))
            {
                TempIdentState |= IdentStates.TagAddressChanged;
            }

            // Only records the difference; AdaptInternal copies the tag's accessibility and clears
            // the flag.
            Accessibility tagAccess = imTag.BlockinterfaceAccessibility;
            if(this.Accessibility != tagAccess)
            {
                IdentModifiedState |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentModified.Accessibility;
            }

                       
            // A simple access modifier together with an access modifier is flagged as an
            // unsupported combination.
            if((SimAccModifier != SimpleAccessModifier.Unspecified) && (AccessModifier != AccessModifierConstants.None))
            {
                TempIdentState |= IdentStates.NotSupportedModifiedCombination;
            }
            CheckPeripheryModifier(true);
        }

        /// <summary>
        /// Applies what CheckInternal found: finds or keeps a link, merges with structured or
        /// sister idents, and copies address, type, accessibility, fail-safe state, statement and
        /// timestamp from the tag. The ident may hand itself over to another ident through merging
        /// and return early; adapted and merged idents are collected in the two lists.
        /// </summary>
        internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
        {
            // The unit check runs again because adapt can be entered without a preceding check.
            TempIdentState = BaseIdentManagerPrivate.Context.UnitService.ValidateUnitAccess(
                this.GetTagRaw().GetBLTag(), TempIdentState);

            HandleDisplayChange();
            // Fast exit: the state is Valid or TagRefChanged, the strategy sees no link change,
            // and nothing is marked modified.
            if(TempIdentState == IdentStates.Valid || TempIdentState == IdentStates.TagRefChanged)
            {
                
                IImTag imTag = GetTagRaw() != null ? ImTagFactory.GetImTag(GetTagRaw(), TagService) : null;

                if((Strategy.ValidateTagLink(imTag) & IdentChangeTypes.LinkChanged) == 0 
                    && IdentModifiedState == IdentModified.UnChanged)
                {
                    return;
                }

            }
            // A TRef link with a pending rename only takes on the tag's current name and stops
            // there.
            if (TempIdentState == IdentStates.TagRefChanged && (IdentModifiedState & IdentModified.NewTagNameOnAdapt) != 0)
            {
                var tagname = this.GetTagRaw().GetBLTag().Name;
                SetNewTagNameOnAdapt(tagname, adaptedIdentList, mergedIdentList);
                return;
            }

            // An unsupported range stops adapting entirely, leaving the flags from the check in
            // place.
            if (!BaseIdentManagerPrivate.Context.Target.IsOperandRangeSupported(Range, BaseIdentManagerPrivate.MddService))
            {
                return;
            }

            // Set when the link was found by name in the repository. Such a link skips the
            // strategy's LinkToTagCanBeAdded test and the ValidateTagLink re-check below.
            bool externalFoundTagExistsAlready = false;

            // Unresolved or unlinked idents look for a tag first, by address when no name is known
            // and by name otherwise.
            if(TempIdentState == IdentStates.Unresolved || GetTagRaw() == null)
            {
                ICoreObject linkedTag;
                if (String.IsNullOrEmpty(TagName))
                {
                    OperandWidth usedWidth = this.Width;
                    if ((this.Range == OperandRange.Eamtz) || (this.Range == OperandRange.EamtzSByteArea))
                    {
                        usedWidth = 0;
                    }

                    IecplTagAddress address = IecplTagAddress.FromAddress(this.Range, usedWidth, this.AbsOffset);
                    IdentStates foundTagIdentState;
                    StructuredTagLookUpResult found = ((Workflow.IdentManager)BaseIdentManagerPrivate).MyIdentFactory.TagIdentSubsystem.FindOrCreateTag(address, TypeClass.TopTypeClass, false, out foundTagIdentState);

                    // The result can name a tag, a member inside a block interface, or neither.
                    linkedTag = found.Tag != null ? found.Tag.StorageObject : null;

                    // is it a structured tag access - than remove this ident - 
                    // create a StructuredTagAccess instead and merge it with existing one
                    if(found.BlockInterfaceLookUpResult != null)
                    {
                        //Remove this ident from symbol dictionary, while we're connected to a structure member.
                        IdentDictionaryFacade.Remove(this);

                        // A block interface member means this access belongs to a structured tag.
                        // It has already left the symbol dictionary; creating the replacement,
                        // recording its location and merging happen in one transaction.
                        using (IdentManagerPrivate.Transaction())
                        {
                            // The first location of this ident becomes the location of the
                            // replacement; an ident without locations throws here.
                            var loc = Locations.First();


                            Ident identStruct = CreateTagAccessIdent(loc, found);
                            if(identStruct == null)
                            {
                                throw new IdentManagerException("Creation of StructuredTagAccess failed.");
                            }

                            (ExternalXRefLocationManager).AddLocation(identStruct, loc);

                            // The replacement absorbs this ident, so adapt stops right after the
                            // transaction ends.
                            identStruct.MergeIdent(this, mergedIdentList, true);

                        }

                        return;
                    }
                }
                else 
                {
                    if(GetTagRaw() == null)
                    {
                        // Searched by name only when no link exists yet; a missing tag leaves
                        // linkedTag null.
                        linkedTag = m_TagSubsystem.Repository.FindTagByName(TagName)?.StorageObject;
                        if (linkedTag != null)
                        {
                            externalFoundTagExistsAlready = true;
                        }
                    }
                    else
                    {
                        linkedTag = GetTagRaw();
                    }
                }

               if (linkedTag != null)
			   {
            		// Tags found by address or already linked must pass the strategy's test before
            		// the link is kept.
            		if(!externalFoundTagExistsAlready && !Strategy.LinkToTagCanBeAdded(linkedTag))
				    {
                        return;
                    }
                    // A sister ident that is already linked to this tag is adapted and merged into
                    // this one before the link is written.
                    LookForExistingIdentAndMergeIt(linkedTag, adaptedIdentList, mergedIdentList, adaptDeep);

                    // Only a different link writes the raw link, raises the three link-change
                    // flags and re-runs Check so the state matches the new tag.
                    if(GetTagRaw() != linkedTag)
                    {
                        SetTagRaw(linkedTag);
                        ChangeTypes |= IdentChangeTypes.LinkChanged;
                        DirtyAttributes.SetDirty(GeneralIdentAttributes.TagRef);
                        ExtendedChangeTypes |= ExtendedIdentChangeTypes.TagLinkChanged;
                        Check();
                    }
               }
               else
               {
                   // No tag was found, so the ident stays unlinked and adapt ends.
                   return;
               }
            }

            // From here on the ident has a link.
            IImTag imTag2 = ImTagFactory.GetImTag(GetTagRaw(), TagService);

            if (!externalFoundTagExistsAlready)
            {
                // When the strategy reports a link change, the ident is checked and adapted again
                // from the top with the same lists; that second pass finishes the work and this
                // call returns.
                IdentChangeTypes checkResult = this.Strategy.ValidateTagLink(imTag2);

                if (checkResult != IdentChangeTypes.UnChanged)
                {
                    ChangeTypes |= checkResult;
                    CheckInternal(adaptDeep);
                    AdaptInternal(adaptedIdentList, mergedIdentList, adaptDeep);
                    return;
                }
            }

            // A rename noted by the check is applied now, after the link is settled.
            if ((IdentModifiedState & IdentModified.NewTagNameOnAdapt) != 0)
            {
                SetNewTagNameOnAdapt(imTag2 == null ? null : imTag2.Name, adaptedIdentList, mergedIdentList);
            }

            // Both the check's flag and a real difference between the tag's address and AbsOffset
            // or Range are needed before the strategy moves the address.
            if (((TempIdentState & IdentStates.TagAddressChanged) == IdentStates.TagAddressChanged) && 
                this.CheckIfTagAddressHasChanged(imTag2.Address.AbsoluteBitAddressOrIndex, imTag2.Address.Range))
            {
                Strategy.AdaptAddress(imTag2);
            }

            // Any type, validity or bit size change found in the check leads to a real type
            // adaptation, whose change summary is added to this ident's change types.
            if(((IdentModifiedState & IdentModified.HasTagTypeChanges) == IdentModified.HasTagTypeChanges) ||
                ((IdentModifiedState & IdentModified.HasTagValidityChanges) == IdentModified.HasTagValidityChanges) ||
                ((IdentModifiedState & IdentModified.TagBitsize) == IdentModified.TagBitsize)
                )
            {
                OverallChangeType overallChange = CheckAdaptTagType(imTag2.TypeAndBitsize, true, this.ImType, imTag2);

                ChangeTypes |= overallChange.ChangesOfInterest;
                ExtendedChangeTypes |= overallChange.ExtendedChangesOfInterest;

                CheckPeripheryModifier(true);
            }

            // Copies the tag's accessibility and clears the request so it is applied once.
            if ((IdentModifiedState & IdentModified.Accessibility) == IdentModified.Accessibility)
            {
                Accessibility = imTag2.BlockinterfaceAccessibility;
                IdentModifiedState &= ~IdentModified.Accessibility;
            }

            // An offset of uint.MaxValue is never flagged as out of bounds; in every other case
            // the flag follows the current range test.
            if (IdentManagerInternalHelper.EamtzOutOfRange(Range, AbsOffset, BaseIdentManagerPrivate.MddService, BitSize) && AbsOffset != uint.MaxValue)
            {
                TempIdentState |= IdentStates.RangeOutOfBounds;
            }
            else
            {
                TempIdentState &= ~IdentStates.RangeOutOfBounds;
            }

            // The flag means the check found FailSafe disagreeing with the tag's safety status, so
            // a toggle brings the two in line.
            if ((IdentModifiedState & IdentModified.FailSafe) == IdentModified.FailSafe)
            {
                this.FailSafe = !FailSafe;
                ChangeTypes |= IdentChangeTypes.FailSafe;
            }

            // The pending state is compared with the committed IdentState. A difference in the
            // address or duplicate bit is reported as an Address change.
            if (((this.TempIdentState & IdentStates.TagAddressChanged) != (this.IdentState & IdentStates.TagAddressChanged))
                || ((this.TempIdentState & IdentStates.DB1Unknown_Duplicate) != (this.IdentState & IdentStates.DB1Unknown_Duplicate)))
            {
                ChangeTypes |= IdentChangeTypes.Address;
            }

            if ((IdentModifiedState & IdentModified.ParentSpecificStatement) == IdentModified.ParentSpecificStatement)
            {
                ParentSpecificStatement = GetParentSpecificStatement(imTag2);
                ChangeTypes |= IdentChangeTypes.Statement;
            }            

            // Uses the overridable validity hook. An Idel result is also recorded as WasDeleted;
            // UnChanged clears Idel.
            IdentStates validity = IsTagValid(imTag2);
            
            if (validity != Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.UnChanged)
            {
                if((validity & IdentStates.Idel) == IdentStates.Idel)
                {
                    IdentModifiedState |= IdentModified.WasDeleted;
                }
                TempIdentState |= validity;
            }
            else
            {
                TempIdentState &= ~IdentStates.Idel;
            }

            // The tag's time is stored through the setter, so the modification time is marked
            // dirty only when it really differs.
            if(TagServiceEncapsulatingModule.IsTagAreaTimeDifferentToModificationTime(m_TagSubsystem, imTag2, ModificationTime))
            {
                ModificationTime = imTag2.ModifiedTime;
            }
        }

        /// <summary>
        /// Builds the structured replacement from the path of the lookup result, passing both of
        /// this ident's modifiers; a result of another kind comes back as null.
        /// </summary>
        internal Ident CreateTagAccessIdent(CrossRefLocation xref, StructuredTagLookUpResult lookUpResult)
        {
            PathElement[] path = StructuredTagLookUpResult2PathElementArray(lookUpResult);
            return IdentManagerPrivate.MyIdentFactory.Impl.CreateStorageFromStructurePath(xref, path, AccessModifier, SimAccModifier) as Ident;
        }
        /// <summary>
        /// This method checks if for the tag exist a "sister" ident. If this is the case it adapt this ident and merge this ident ontop of the sister ident.
        /// </summary>
        /// <param name="tagCoreObject"></param>
        /// <param name="adaptedIdentList"></param>
        /// <param name="mergedIdentList"></param>
        /// <param name="adaptDeep"></param>
        protected virtual void LookForExistingIdentAndMergeIt(ICoreObject tagCoreObject, IList<IIdent> adaptedIdentList,  IList<IIdent> mergedIdentList, bool adaptDeep)
        {
            // A sister is an existing simple access with the same linked tag and both modifiers
            // equal to this one's.
            var ident = ((Workflow.IdentManager) BaseIdentManagerPrivate).FindSimpleAccessByLinkedTag(tagCoreObject, AccessModifier, SimAccModifier) as SimpleAccess;
            if (ident == null)
            {
                return;
            }

            // The sister is adapted first and may itself be merged away; GetMergedIdent then
            // yields the ident that survives.
            ident.AdaptInternal(adaptedIdentList, mergedIdentList, adaptDeep);
            ident = ident.GetMergedIdent(mergedIdentList) as SimpleAccess;

            // The merge goes ahead only if the survivor is a simple access that still holds this
            // exact tag object.
            if (ident == null || ident.TagRef != tagCoreObject)
            {
                return;
            }

            // The sister leaves the symbol dictionary before it is merged into this ident.
            IdentDictionaryFacade.Remove(ident);
            this.MergeIdent(ident, mergedIdentList, true, true);
        }


        /// <summary>
        /// Reacts to tag notifications by checking and adapting in one pass, committing the result
        /// to IdentState, and always posting two Changed notifications: the basic change types and
        /// the extended ones. Nothing is posted when the ident has no link.
        /// </summary>
        public override void AdaptTriggeredByEvent(IList<NotificationChangeTypes> changes, IIdentEventDispatcher myEventDispatcher)
        {
            base.AdaptTriggeredByEvent(changes, myEventDispatcher);
            var ret = IdentChangeTypes.UnChanged;

            // The pending state starts from the initial check state, not from the previous result.
            TempIdentState = this.InitialIdentStateForCheck;
            
            // An ident that was TagRefChanged or Unresolved and gets a notification counts as
            // newly linked; it becomes Valid and reports unit changes.
            bool tagIsDeletedOrCreated = CheckForTagCreation(ref ret);

            var tagCoreObject = GetTagRaw();
            // Without a link there is nothing to compare, and no notification is posted.
            if (tagCoreObject == null)
            {
                return;
            }

            IBLTag tag = tagCoreObject.GetBLTag();

            IImTag imTag = ImTagFactory.GetImTag(tagCoreObject, TagService);
            if(imTag == null)
            {
                throw new InvalidOperationException("imTag is null");
            }

            bool checkForTagChanges = false;
            bool checkForTagTypeChanges = false;
            // Measured against AbsOffset and Range before SetAddress overwrites them below.
            bool addressChanged = CheckIfTagAddressHasChanged(imTag.Address.AbsoluteBitAddressOrIndex, imTag.Address.Range);

            // Unlike adapt, a renamed tag is taken on at once here, and both a Name change and a
            // tag-name extended change are reported.
            if (imTag.Name != TagName)
            {
                TagName = imTag.Name;
                checkForTagChanges = true;
                ret |= IdentChangeTypes.Name;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.TagName;
            }

            // A full re-check is needed when the duplicate status recorded in IdentState no longer
            // matches the tag's status.
            if (((IdentState & IdentStates.DB1Unknown_Duplicate) == IdentStates.DB1Unknown_Duplicate && imTag.IsUnique)
                || ((IdentState & IdentStates.DB1Unknown_Duplicate) != IdentStates.DB1Unknown_Duplicate && imTag.IsDuplicate))
            {
                checkForTagChanges = true;
            }

            // A full re-check is also needed when the recorded address-change bit no longer agrees
            // with the tag's invalid address mode.
            if ((((IdentState & IdentStates.TagAddressChanged) == IdentStates.TagAddressChanged) && !imTag.HasInvalidAddressMode)
                || (((IdentState & IdentStates.TagAddressChanged) != IdentStates.TagAddressChanged) && imTag.HasInvalidAddressMode))
            {
                checkForTagChanges = true;
            }

            if (changes.Contains(NotificationChangeTypes.CompileStatus))
            {
                checkForTagChanges = true;
            }

            // A moved address, or one already flagged, is copied from the tag; both type and full
            // checks follow.
            if (addressChanged || ((IdentState & IdentStates.TagAddressChanged) == IdentStates.TagAddressChanged))
            {
                this.SetAddress(imTag.Address);

                checkForTagChanges = true;
                checkForTagTypeChanges = true;

                ret |= IdentChangeTypes.Address;
            }

            bool tagIsSafety = m_SafetySubsystem.IsSafetyTag(imTag);

            // Here FailSafe is toggled at once when it disagrees with the tag, rather than being
            // marked for adapt.
            if (tagIsSafety ^ FailSafe)
            {
                FailSafe = !FailSafe;
                ret |= IdentChangeTypes.FailSafe;
            }

            // The type before adaptation is kept so CheckAdaptTagType can tell whether name or
            // type class changed.
            var oldType = ImType;
            if (CheckIfTagTypeHasChanged(imTag.TypeAndBitsize) || changes.Contains(NotificationChangeTypes.Type))
            {
                checkForTagTypeChanges = true;
                checkForTagChanges = true;
            }

            var parentSpecificStatement = GetParentSpecificStatement(imTag);

            // The statement computed from the tag is applied directly and reported as a Statement
            // change.
            if (this.ParentSpecificStatement != parentSpecificStatement)
            {
                this.ParentSpecificStatement = parentSpecificStatement;
                ChangeTypes |= IdentChangeTypes.Statement;
            }

            if (checkForTagChanges)
            {
                // The duplicate bit is cleared so the tag's current answer alone decides it.
                TempIdentState = TempIdentState & ~IdentStates.DB1Unknown_Duplicate;
   
                IdentStates trialIdentState = imTag.IsTagValid();
                // The Valid bit is removed from the tag's answer; the state becomes Valid only if
                // no other bit is left at the end.
                trialIdentState &= ~IdentStates.Valid;

                if((trialIdentState & IdentStates.Idel) != 0)
                {
                    this.IdentModifiedState |= IdentModified.WasDeleted;
                }
                else
                {
                    this.IdentModifiedState &= ~IdentModified.WasDeleted;
                    TempIdentState &= ~IdentStates.Idel;
                }

                // A tag that reports an address change makes the range Undefined, through the
                // Range setter, which throws if the ident cannot be changed.
                if((trialIdentState & IdentStates.TagAddressChanged) != 0 && this.Range != OperandRange.Undefined)
                {
                    this.Range = OperandRange.Undefined;
                }

                // The type is adapted only when checkForTagTypeChanges is set; the summary
                // returned is added to the basic and extended change types.
                OverallChangeType overallChangeOfType = CheckAdaptTagType(imTag.TypeAndBitsize, checkForTagTypeChanges, oldType, imTag);
                
                ret |= overallChangeOfType.ChangesOfInterest;
                ExtendedChangeTypes |= overallChangeOfType.ExtendedChangesOfInterest;

                // Link, compile and unit-reference bits are cleared before the tag's validity is
                // merged in, so only current conditions stay.
                TempIdentState = TempIdentState & ~IdentStates.Unresolved & ~IdentStates.TagRefChanged
                                 & ~IdentStates.CompileStatus
                                 & ~IdentStates.UnitRefMissingLink & ~IdentStates.UnitRefImplStatelessLink
                                 & ~IdentStates.UnitRefImplStatefulLink & ~IdentStates.UnitRefSubStatelessLink
                                 & ~IdentStates.UnitRefSubStatefulLink & ~IdentStates.UnitRefSubSubStatelessLink
                                 & ~IdentStates.UnitRefSubSubStatefulLink;

                TempIdentState |= trialIdentState;

                if (IdentManagerInternalHelper.EamtzOutOfRange(Range, AbsOffset, BaseIdentManagerPrivate.MddService, BitSize))
                {
                    TempIdentState |= IdentStates.RangeOutOfBounds;
                }
                else
                {
                    TempIdentState = TempIdentState & ~IdentStates.RangeOutOfBounds;
                }

                CheckAccessModifierOnCpu();
                CheckPeripheryModifier(true);


                // An empty state becomes Valid.
                if (TempIdentState == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.UnChanged)
                {
                    TempIdentState |= IdentStates.Valid;
                }

                // Unresolved overrides all other bits.
                if ((TempIdentState & IdentStates.Unresolved) != 0)
                {
                    TempIdentState = IdentStates.Unresolved;
                }

                // Only a real difference commits the state and reports the unit and
                // statement-accessibility changes.
                if (IdentState != TempIdentState)
                {
                    IdentState = TempIdentState;
                    ret |= IdentChangeTypes.UnitAccessibility | IdentChangeTypes.UnitReference | IdentChangeTypes.StatementAccessibility;
                }
            }

            // Tag creation, an address move, or any unit or duplicate notification makes the unit
            // access check run again against the committed state.
            if (tagIsDeletedOrCreated | addressChanged || changes.Contains(NotificationChangeTypes.UnitAccessibilityChanged)
                || changes.Contains(NotificationChangeTypes.UnitOfCodeElementChanged)
                || changes.Contains(NotificationChangeTypes.UnitReferenceChanged)
                || changes.Contains(NotificationChangeTypes.DuplicateState))
            {
                var identState = BaseIdentManagerPrivate.Context.UnitService.ValidateUnitAccess(tag, IdentState);

                if (identState != IdentState)
                {
                    IdentState = identState;
                    ret |= IdentChangeTypes.UnitAccessibility | IdentChangeTypes.UnitReference | IdentChangeTypes.StatementAccessibility;
                }
            }

            // An empty committed state is treated as Valid.
            if (IdentState == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates.UnChanged)
            {
                IdentState = IdentStates.Valid;
            }

            // The pending state is set equal to the committed one so a later check starts from it.
            TempIdentState = IdentState;

            // if the ident is out of scope and the unit name changed, 
            // report the unit related change types
            if (TempIdentState == IdentStates.UnitOutOfScope
                && changes.Contains(NotificationChangeTypes.UnitNameChanged))
            {
                ret |= IdentChangeTypes.UnitAccessibility | IdentChangeTypes.UnitReference | IdentChangeTypes.StatementAccessibility;
            }

           // Change types and extended change types are posted as two separate Changed
           // notifications.
           myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, ret);
           myEventDispatcher.AddChangedIdent(this, NotificationType.Changed, ExtendedChangeTypes);
           // The tag's time is taken on at the end of every handled event; the setter marks it
           // dirty only when it differs.
           ModificationTime = imTag.ModifiedTime;
        }

        protected override IWelratorStorageInternal ToTemp()
        {
            // The copy receives a snapshot of the data and the same ident manager, but not the tag
            // and safety dependencies.
            var ident = new SimpleAccess(GetTempData() as TempSimpleAccessData);
            ident.SetIdentManager(BaseIdentManagerPrivate);
            return ident;
        }

        protected override object GetTempData()
        {
            // Snapshots range, time, modifier and link on top of the base class snapshot.
            return new TempSimpleAccessData(Range, ModificationTime, SimAccModifier, TagRef, base.GetTempData() as TempSimaticStorageData);
        }

        /// <summary>
        /// Gets the determining block section for EAMTZ accesses.
        /// </summary>
        public override Section Section
        {
            get
            {
                EnsureNotInReadOnlyMode();      // to silence the compiler warning
                // Accesses of this kind never belong to a block section.
                return Section.NoSection;
            }
        }

        /// <summary>
        /// Copies the tag's address into the ident, re-checks the peripheral modifier and clears
        /// TagAddressChanged, then settles the range flags.
        /// </summary>
        internal void SetAddress(IecplTagAddress descriptor)
        {
            // Written through TagOffset, which maps to AbsOffset in this class.
            this.TagOffset = descriptor.AbsoluteBitAddressOrIndex;
            this.Range = descriptor.Range;
            

            CheckPeripheryModifier(true);            
            TempIdentState &= ~IdentStates.TagAddressChanged;

            // With a supported range, a pending range modification is cleared; when a type change
            // is also pending, Idel is cleared as well and the method stops.
            if (BaseIdentManagerPrivate.Context.Target.IsOperandRangeSupported(Range, BaseIdentManagerPrivate.MddService))
            {
                if ((IdentModifiedState & IdentModified.Range) == IdentModified.Range)
                {
                    IdentModifiedState &= ~IdentModified.Range;
                    if ((IdentModifiedState & IdentModified.HasTagTypeChanges) == IdentModified.HasTagTypeChanges)
                    {
                        TempIdentState &= ~IdentStates.Idel;
                        return;
                    }
                }
            }
            else
            {
                // An unsupported range is marked modified and out of bounds again.
                IdentModifiedState |= IdentModified.Range;
                TempIdentState |= IdentStates.RangeOutOfBounds;
            }
        }
        
        
        /// <summary>
        /// The calling instance have to ensure to save the XRef Location with a plausible format relative to the caller context.
        /// Implements <see cref="XRefSource.AddLocationToXrefDataBase"/>
        /// </summary>
        /// <param name="xrefLocation"></param>
        public override void AddLocationToXrefDataBase(CrossRefLocation xrefLocation)
        {
            // Only instances of exactly this type write an entry, with the context object as
            // source and the linked tag as destination; subclasses add nothing here.
            if (GetType() == typeof(SimpleAccess))
            {
                XrefSourceObjectDescription source = new XrefSourceObjectDescription(
                IecplXRefSupportUtil.GetSupportedXRefObjectType(this.m_IdentManager.ExternalContext.ContextObject as IBrowsable, null),
                this.m_IdentManager.ExternalContext.ContextObject, xrefLocation);
                // The destination is always described as a generic tag, whatever kind of tag is
                // linked.
                XRefObjectType dest = (XRefObjectType)SPLXRefObjectType.GenericTag;
                ICoreObject coreDest = TagRef;
                XrefObjectDescription destinatation = new XrefObjectDescription(dest, coreDest);

                // The usage kind of the entry follows the access kind of the location.
                UsageKind kind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);

                XRefDataSourceServiceCoordinator.AddLocation(source, destinatation, XRefRelationType.Use, kind);
            }
        }

        /// <summary>
        /// The calling instance have to ensure that the XRef Location with a plausible format relative to the caller context. 
        /// Implements <see cref="XRefSource.DeleteLocationFromXrefDataBase"/>
        /// </summary>
        /// <param name="xrefLocation"></param>
        public override void DeleteLocationFromXrefDataBase(CrossRefLocation xrefLocation)
        {
            // Mirrors AddLocationToXrefDataBase: subclasses return at once and remove nothing.
            if (GetType() != typeof(SimpleAccess))
            {
                return;
            }
            XrefSourceObjectDescription src = new XrefSourceObjectDescription(
            IecplXRefSupportUtil.GetSupportedXRefObjectType(this.m_IdentManager.ExternalContext.ContextObject as IBrowsable, null),
            this.m_IdentManager.ExternalContext.ContextObject, xrefLocation);
            XrefObjectDescription dest = new XrefObjectDescription(
            (XRefObjectType)SPLXRefObjectType.GenericTag, this.TagRef);

            UsageKind kind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);

            XRefDataSourceServiceCoordinator.DeleteLocation(src, dest, XRefRelationType.Use, kind);
        }

        internal virtual bool CheckIfTagAddressHasChanged(uint absOffset, OperandRange tempRange)
        {
            // True when either the offset or the range differs; for example, offset 8 in Eam
            // against 8 in Aam is a change.
            return (absOffset != this.AbsOffset || tempRange != this.Range);
        }

        internal virtual bool CheckIfTagTypeHasChanged(IImType type)
        {
            // Name, type class, bit size and Rid must all match; any single difference counts as a
            // type change.
            return (type.Name != Type.Name || type.TypeClass != Type.TypeClass 
                || type.BitSize != BitSize || type.Rid != Type.Rid);
        }

        /// <summary>
        /// Clears Unresolved, runs the type check or adapt, and reports a change only when the
        /// resulting type's name or class differs from oldType; bit size alone never produces a
        /// change here.
        /// </summary>
        internal virtual OverallChangeType CheckAdaptTagType(IImType type, bool adaptType, IImType oldType, IImTag imTag)
        {
            TempIdentState &= ~IdentStates.Unresolved;
            
            SwTypeCheckAdapt(type, (uint)type.BitSize, false, adaptType);

            if (Type.Name != oldType.Name || Type.TypeClass != oldType.TypeClass)
            {
                // Addtional information needed for ST functions. The caller direct the typechange to the referenced instance.
                // It is important that the calling instance has no nativ connection to this Accessor_NA_Flag.
                return new OverallChangeType(NotificationType.Changed, IdentChangeTypes.Statement, ExtendedIdentChangeTypes.TypeChanged);
            }
            
            return new OverallChangeType(NotificationType.Changed, IdentChangeTypes.UnChanged, ExtendedIdentChangeTypes.UnChanged);
        }

        internal virtual IdentStates GetIdentStateAfterTagDeletion()
        {
            // In this class a deleted tag leaves the ident in the TagRefChanged state.
            return IdentStates.TagRefChanged;
        }

        internal virtual bool CheckForTagCreation(ref IdentChangeTypes ret)
        {
            bool checkForTagChanges = false;
            // Was tag created or deleted?
            if (WasTagCreated())
            {
                // Becoming Valid here lets the rest of AdaptTriggeredByEvent compare the new tag
                // like any linked one.
                IdentState = IdentStates.Valid;
                ret |= IdentChangeTypes.UnitAccessibility | IdentChangeTypes.UnitReference | IdentChangeTypes.StatementAccessibility;
                ExtendedChangeTypes |= ExtendedIdentChangeTypes.TagLinkChanged;

                checkForTagChanges = true;
            }
            return checkForTagChanges;
        }

        public bool WasTagCreated()
        {
            // Exactly TagRefChanged or exactly Unresolved; combined with other bits it does not
            // count.
            return (IdentState == IdentStates.TagRefChanged) || (IdentState == IdentStates.Unresolved);
        }

        protected virtual ParentSpecificStatement GetParentSpecificStatement(IImTag tag, IMember member = null, ITypeOperand udtIdent = null)
        {
            // Here the statement depends only on the tag; the member and udtIdent arguments are
            // not used in this class.
            return IdentManagerInternalHelper.GetParentSpecificStatement(tag);
        }

        private void ReLinkOnUpload()
        {
            // Idents in the PID range are not relinked after an upload.
            if(this.Range == OperandRange.PID)
            {
                return;
            }

            Workflow.IdentManager identManager = (this.BaseIdentManagerPrivate as Workflow.IdentManager);
            if(identManager == null)
            {
                return;
            }

            // Classic PLCs relink by address, others by tag name.
            ICoreObject linkTag = BaseIdentManagerPrivate.Context.Target.IsClassicPLC ? GetTagOnUpload_ClassicPlc() : GetTagOnUpload_PlusPlc(identManager);

            if(linkTag != null)
            {
                TagRef = linkTag;
            }
        }

        private ICoreObject GetTagOnUpload_PlusPlc(Workflow.IdentManager identManager)
        {
            // Without a name there is nothing to search for.
            if (String.IsNullOrEmpty(TagName))
            {
                return null;
            }
            ICoreObject foundTag = null;
            IImTag imtag = m_TagSubsystem.Repository.FindTagByName(TagName);
            if (imtag != null && imtag.BlTag != null)
            {
                foundTag = imtag.StorageObject;
            }

            // A name with no matching tag still gets a link, a TRef created from the tag name.
            return foundTag ?? IdentManagerInternalHelper.CreateTRef(CoreObjectType.Eamtz, string.Empty, TagName, identManager);
        }

        private ICoreObject GetTagOnUpload_ClassicPlc()
        {
            ushort offset;
            ushort bitoffset;
            var typeClass = Type.TypeClass;
            // Word and bit type classes use AbsOffset as the offset itself. Others split it into
            // bytes and bits: 27 becomes offset 3 and bit 3.
            if ((typeClass == TypeClass.DbWordTypeClass) || (typeClass == TypeClass.DbBitTypeClass))
            {
                offset = (ushort) AbsOffset;
                bitoffset = 0;
            }
            else
            {
                offset = (ushort) (AbsOffset/8);
                bitoffset = (ushort) (AbsOffset%8);
            }
                
            IecplTagAddress databaseAddress = new IecplTagAddress(Range, Width, offset, bitoffset);
            return m_TagSubsystem.Repository.FindNonStructuredTag_ByAddress(databaseAddress);
        }

        private string CalcAbsDispString(Automation.DomainModel.Mnemonic mnemonic)
        {
            // The default mnemonic stands for the current mnemonic of the extraction interface.
            var mNemonic = mnemonic == default(Automation.DomainModel.Mnemonic) ? this.BaseIdentManagerPrivate.ExtractionInterface.CurrentMNemonic : mnemonic;
            var typeClass = this.Type.TypeClass;
            // Word and bit type classes in an Eamtz range show AbsOffset as the whole offset, with
            // no width and no bit part.
            if((typeClass == TypeClass.DbWordTypeClass) || (typeClass == TypeClass.DbBitTypeClass))
            {
                if((Range == OperandRange.Eamtz) || (Range == OperandRange.EamtzSByteArea))
                {
                    return DisplayStringUtilities.GetAbsString(0, Range, 0, Convert.ToUInt16(AbsOffset),
                                                               0, true, SimAccModifier, AccessModifier, BaseIdentManagerPrivate.ExtractionInterface.MnemonicConstantsByMnemonic(mNemonic));
                }
            }
            // Every other case shows byte and bit. For example, AbsOffset 13 shows byte 1, bit 5,
            // with the ident's width.
            return DisplayStringUtilities.GetAbsString(0, Range, Width, (ushort) (AbsOffset/8),
                                                       (ushort) (AbsOffset%8), true, SimAccModifier, AccessModifier, BaseIdentManagerPrivate.ExtractionInterface.MnemonicConstantsByMnemonic(mNemonic));
        }

        internal void CheckPeripheryModifier(bool adapt)
        {
            // The check applies only to peripheral accesses; other accesses leave the
            // PeripheryAccess bit as it is.
            if (SimAccModifier != SimpleAccessModifier.Peripheral)
            {
                return;
            }
            // A range and width combination the helper rejects flags PeripheryAccess.
            if(!IdentManagerInternalHelper.CheckForValidPeripheryModifier(BaseIdentManagerPrivate.IsClassicPLC, Range, Width))
            {
                TempIdentState |= IdentStates.PeripheryAccess;
                return;
            }
            // A valid combination clears a stale PeripheryAccess only when adapt is true.
            if(adapt)
            {
                TempIdentState &= ~IdentStates.PeripheryAccess;
            }
            return;
        } 

        protected virtual void SetNewTagNameOnAdapt(string name, IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList)
        {
            // The symbol dictionary is searched by the new name, in global scope, with this
            // ident's modifiers.
            IIdent identFromSymbolicDictionary = GetIdentFromSymbolicDictionary(name);

            // Another ident already holding the new name is adapted, taken out of the dictionary
            // and merged into this one; this ident is removed from the dictionary first.
            if(identFromSymbolicDictionary != null && identFromSymbolicDictionary.RefId != this.RefId)
            {
                IdentDictionaryFacade.Remove(this);

                // Adapt this to found sisterident
                ((Ident)identFromSymbolicDictionary).Adapt(adaptedIdentList, mergedIdentList);

                // Get it from symbolic dict again (sister ident may vanished  => identFromSymbolicDictionary is null)
                identFromSymbolicDictionary = GetIdentFromSymbolicDictionary(name);

                // Adapting the other ident may have removed it, so it is looked up again and
                // merged only if it still exists.
                if (identFromSymbolicDictionary != null)
                {
                    IdentDictionaryFacade.Remove(identFromSymbolicDictionary);
                    this.MergeIdent(identFromSymbolicDictionary, mergedIdentList, false);
                }
            }

            // The rename is applied even when no other ident was found, clearing the pending flag
            // and reporting a Name change.
            TagName = name;
            IdentModifiedState = IdentModifiedState & ~IdentModified.NewTagNameOnAdapt;
            ChangeTypes |= IdentChangeTypes.Name;
        }

        private IIdent GetIdentFromSymbolicDictionary(string name)
        {
            // The key is built from the name with Global scope and both of this ident's modifiers,
            // so idents that differ only in a modifier never match.
            ISymbolicDictionaryKey symKey = BaseIdentManagerPrivate.SymbolKeyFactory.CreateFromRealObjectName(name, OperandScope.Global, AccessModifier, SimAccModifier);
            return BaseIdentManagerPrivate.IdentDictionaryFacade.GetFromSymbolicDictionary(symKey, IdentSearchMode.MarkIt);
        }

        /// <summary>
        /// Implements <see cref="XRefSource.DeleteLocation"/>
        /// </summary>
        /// <param name="netId"></param>
        /// <param name="uId"></param>
        public override void DeleteLocation(int netId, int uId)
        {
            // Locations matching the network and unit ids are picked from this ident's own list.
            IList<CrossRefLocation> locations = XRefDataSourceServiceCoordinator.GetMatchingXrefLocations(netId, uId, this.Locations);
            // As with the other cross-reference methods, only instances of exactly this type
            // remove tag entries; the base removal below runs for every type.
            if(this.GetType() == typeof(SimpleAccess))
            {
                foreach(CrossRefLocation loc in locations)
                {
                    XrefSourceObjectDescription source = new XrefSourceObjectDescription(
                        IecplXRefSupportUtil.GetSupportedXRefObjectType(this.m_IdentManager.ExternalContext.ContextObject as IBrowsable, null),
                        this.m_IdentManager.ExternalContext.ContextObject, loc);
                    XRefObjectType dest = (XRefObjectType)SPLXRefObjectType.GenericTag;
                    ICoreObject coreDest = TagRef;
                    XrefObjectDescription destinatation = new XrefObjectDescription(dest, coreDest);

                    UsageKind kind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(loc.AccessKind);
                    XRefDataSourceServiceCoordinator.DeleteLocation(source, destinatation, XRefRelationType.Use, kind);
                }
            }

            base.DeleteLocation(netId, uId);
        }

        private PathElement[] StructuredTagLookUpResult2PathElementArray(StructuredTagLookUpResult structuredTagLookUpResult)
        {
            // The path starts with the tag name, when a tag is present, and adds the member's
            // access path when the member was found.
            var pathElements = new List<PathElement>();

            if (structuredTagLookUpResult.Tag != null)
            {
                pathElements.Add(new PathElement(structuredTagLookUpResult.Tag.Name));
            }

            if (structuredTagLookUpResult.BlockInterfaceLookUpResult != null)
            {
                // A member lookup in any state other than Found adds nothing.
                if (structuredTagLookUpResult.BlockInterfaceLookUpResult.Value.State == AccessLookupResult.Found)
                {
                    IEnumerable<PathElement> currentList =
                        IdentManagerInternalHelper.CreateStructurePathFromAccessPath(
                            structuredTagLookUpResult.BlockInterfaceLookUpResult.Value.Member.AccessPath,
                            Locations.First(),
                            IdentManagerPrivate.MyIdentFactory.Impl.CreateConstant,
                            IdentManagerPrivate.ExtractionInterface);
                    
                    pathElements.AddRange(currentList);
                }
            }
            return pathElements.ToArray();
        }

        public override void Accept(IIdentVisitor tdv)
        {
             // Visitors get the SimpleAccess callback even for subclasses that do not override
             // Accept.
             tdv.Visit_SimpleAccess(this);
        }
    }
}
