/*
 * This file holds small lookup and link helper types, and the MultInstAccess ident, which mirrors
 * a multi-instance member's memory layout. The layout is kept as six offset and size values inside
 * its TempMultInstAccessData. Each setter writes only when the value changes, marks that attribute
 * dirty and records a change type. CheckOffsetsAndBitSize compares the stored values with the
 * member's MultiFB layout and computed absolute offsets, and sets state flags on a mismatch. When
 * the invalid-member flag is set, AdaptInternal calls UpdateOffsets after the base adaption, which
 * rewrites all six values through those setters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.DataFoundation.Ident.IdentModel;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Basics;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentMain;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentState;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Check;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using interfaceData = Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.TempInterfaceAccessData;
using section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using tempData = Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.TempIdentData;
using tempExpData = Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.TempExpressionData;
using tempinstrData = Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction.TempInstructionData;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal struct LinkTagResult {
        internal bool GotNewLink { get; set; }
        internal int MergedIdentRefId { get; set; }
    }

    internal struct MemberIDLookupInformation {
        internal int[][] Indices { get; set; }

        // this element is related to the member at the index position. But after the access path creation,
        // Indices doesn't contain information about the index positions anymore. So we write this element
        // to be able to remove access path with independent member attachments
        internal IList<Tuple<int, int>> IndicesToCheck { get; set; }

        /// <summary>
        /// Keeps only the IndicesToCheck entries whose first item is below length, and sets the
        /// list to null when none remain, so a null list means there is nothing to check. For
        /// example, with length 2 the entries (0,a), (1,b) and (3,c) leave (0,a) and (1,b). Because
        /// this is a struct method, the change applies only to the instance it is called on, not to
        /// copies held elsewhere.
        /// </summary>
        internal void RemoveDepth(int length)
        {
            if (this.IndicesToCheck == null)
            {
                return;
            }

            PEList<Tuple<int, int>> checkedIndices = new PEList<Tuple<int, int>>();
            foreach (var checkedIndex in this.IndicesToCheck)
            {
                if (checkedIndex.Item1 < length)
                {
                    checkedIndices.Add(checkedIndex);
                }
            }

            this.IndicesToCheck = checkedIndices.Count > 0 ? checkedIndices : null;
        }
    }

    internal sealed class MemberNameLookUpInformation {
        public MemberNameLookUpInformation() {
            this.PathElements = null;
            this.AccessModifier = AccessModifier.NoModifier;
            this.ModifierIsValid = false;
            this.Member = null;
            this.IsAdaptOfAccessObjectsNecessary = false;
        }
        public PathElement[] PathElements { get; set; }
        public AccessModifier AccessModifier { get; set; }
        public bool ModifierIsValid { get; set; }
        public Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember Member { get; set; }
        public bool IsAdaptOfAccessObjectsNecessary { get; set; }
    }

    /// <summary>
    /// This class represents multiple instance.
    /// </summary>
    [DebuggerDisplay ("[MultInstAccess] {Name}  refId={RefId}  state={IdentState}")]
    internal sealed class MultInstAccess : InterfaceAccess, Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IMultInstAccessInternal
    {
        /// <summary>
        /// Sets the business logic to MultInstAccess before calling
        /// SetSimaticStorageIdentAtAccessObjects. The data passed in must be a
        /// TempMultInstAccessData, because every property below reaches its values through the
        /// MultInstAccessData cast.
        /// </summary>
        internal MultInstAccess (TempMultInstAccessData tempMultInstAccessData) : base (tempMultInstAccessData) {
            IdentBl = IdentBusinessLogics.MultInstAccess;
            SetSimaticStorageIdentAtAccessObjects ();
        }

        /// <summary>
        /// A direct cast, so base data of any other type throws InvalidCastException on first
        /// property access.
        /// </summary>
        private TempMultInstAccessData MultInstAccessData {
            get {
                return (TempMultInstAccessData)this.InterfaceAccessData;
            }
        }

        public int MfbUDTRefId {
            get {
                return MultInstAccessData.MfbUDTRefId;
            }
        }

        public UInt32 ClassicAbsOffset {
            get {
                return MultInstAccessData.ClassicAbsOffset;
            }
            // Writes only on a real change, so assigning the same value leaves the dirty flags and
            // change types untouched. The three offset setters report AttributeChanged, while the
            // three size setters below report BitOffsetOrBitSizeChanged.
            set {
                if (MultInstAccessData.ClassicAbsOffset != value) {
                    MultInstAccessData.ClassicAbsOffset = value;
                    DirtyAttributes.SetDirty (MultiInstAttributes.ClassicAbsOffset);
                    ExtendedChangeTypes = ExtendedChangeTypes | ExtendedIdentChangeTypes.AttributeChanged;
                }
            }
        }

        public UInt32 RetainAbsOffset {
            get {
                return MultInstAccessData.RetainAbsOffset;
            }
            set {
                if (MultInstAccessData.RetainAbsOffset != value) {
                    MultInstAccessData.RetainAbsOffset = value;
                    DirtyAttributes.SetDirty (MultiInstAttributes.RetainAbsOffset);
                    ExtendedChangeTypes = ExtendedChangeTypes | ExtendedIdentChangeTypes.AttributeChanged;
                }
            }
        }

        public UInt32 VolatileAbsOffset {
            get {
                return MultInstAccessData.VolatileAbsOffset;
            }
            set {
                if (MultInstAccessData.VolatileAbsOffset != value) {
                    MultInstAccessData.VolatileAbsOffset = value;
                    DirtyAttributes.SetDirty (MultiInstAttributes.VolatileAbsOffset);
                    ExtendedChangeTypes = ExtendedChangeTypes | ExtendedIdentChangeTypes.AttributeChanged;
                }
            }
        }

        public UInt32 ClassicBitSize {
            get {
                return MultInstAccessData.ClassicBitSize;
            }
            set {
                if (MultInstAccessData.ClassicBitSize != value) {
                    MultInstAccessData.ClassicBitSize = value;
                    DirtyAttributes.SetDirty (MultiInstAttributes.ClassicBitSize);
                    ExtendedChangeTypes = ExtendedChangeTypes | ExtendedIdentChangeTypes.BitOffsetOrBitSizeChanged;
                }
            }
        }

        public UInt32 RetainBitSize {
            get {
                return MultInstAccessData.RetainBitSize;
            }
            set {
                if (MultInstAccessData.RetainBitSize != value) {
                    MultInstAccessData.RetainBitSize = value;
                    DirtyAttributes.SetDirty (MultiInstAttributes.RetainBitSize);
                    ExtendedChangeTypes = ExtendedChangeTypes | ExtendedIdentChangeTypes.BitOffsetOrBitSizeChanged;
                }
            }
        }

        public UInt32 VolatileBitSize {
            get {
                return MultInstAccessData.VolatileBitSize;
            }
            set {
                if (MultInstAccessData.VolatileBitSize != value) {
                    MultInstAccessData.VolatileBitSize = value;
                    DirtyAttributes.SetDirty (MultiInstAttributes.VolatileBitSize);
                    ExtendedChangeTypes = ExtendedChangeTypes | ExtendedIdentChangeTypes.BitOffsetOrBitSizeChanged;
                }
            }
        }

        /// <summary>
        /// Looks the member up through GetMember first and falls back to GetMemberByName. It
        /// returns null when neither lookup finds a member; the read-only check runs before either
        /// lookup.
        /// </summary>
        public Siemens.Automation.ObjectFrame.ICoreObject GetExternalBlock () {
            EnsureNotInReadOnlyMode ();
            var member = GetMember () ?? GetMemberByName ();
            return member != null ? member.TypeData.GetExternalType () : null;
        }

        /// <summary>
        /// A member without a MultiFB layout is marked invalid in TempIdentState, and the offset
        /// and size comparisons are skipped.
        /// </summary>
        internal override void CheckOffsetsAndBitSize (Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member) {
            var layout = member.MemoryLayout.MultiFB;
            if (layout == null) {
                TempIdentState |= IdentStates.InvalidMultInstAccessMember;
                return;
            }

            // check offset
            var correctOffsets = AbsoluteMultiInstanceOffsets.Calculate (member);
            // Values are compared as int. A mismatch in any of the three start offsets only adds
            // AttributeChanged. A mismatch in any of the three area sizes adds
            // InvalidMultInstAccessMember, which AdaptInternal later uses to trigger
            // UpdateOffsets.
            if ((int)this.ClassicAbsOffset != correctOffsets.StartOfClassicRealm || (int)this.RetainAbsOffset != correctOffsets.StartOfRetainRealm || (int)this.VolatileAbsOffset != correctOffsets.StartOfVolatileRealm) {
                IdentModifiedState |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentModified.AttributeChanged;
            }

            // check size
            if ((int)this.ClassicBitSize != layout.ClassicAreaSize ||
                (int)this.RetainBitSize != layout.RetainAreaSize ||
                (int)this.VolatileBitSize != layout.VolatileAreaSize) {
                IdentModifiedState |= Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentModified.InvalidMultInstAccessMember;
            }

        }

        /// <summary>
        /// The base update must succeed first; when it returns false, the six multi-instance values
        /// stay as they were.
        /// </summary>
        internal override bool UpdateOffsets (Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member) {
            if (!base.UpdateOffsets (member))
                return false;
            return UpdateAllOffsets (member);
        }

        /// <summary>
        /// A member without a MultiFB layout counts as success and leaves the values unchanged. All
        /// values go through the property setters, so only the ones that really differ are marked
        /// dirty.
        /// </summary>
        private bool UpdateAllOffsets (Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member) {
            var layout = member.MemoryLayout.MultiFB;
            if (layout == null)
                return true;

            VolatileBitSize = (UInt32)layout.VolatileAreaSize;
            ClassicBitSize = (UInt32)layout.ClassicAreaSize;
            RetainBitSize = (UInt32)layout.RetainAreaSize;

            var absOffsets = AbsoluteMultiInstanceOffsets.Calculate (member);
            VolatileAbsOffset = (UInt32)absOffsets.StartOfVolatileRealm;
            ClassicAbsOffset = (UInt32)absOffsets.StartOfClassicRealm;
            RetainAbsOffset = (UInt32)absOffsets.StartOfRetainRealm;
            return true;
        }

        /// <summary>
        /// A null member is accepted. Otherwise the member's type must be Fb or Instance and its
        /// first-level member must lie in the Static section, so, for example, an Fb member whose
        /// first-level member is outside Static returns false.
        /// </summary>
        protected override bool CheckIdentType (Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member) {
            if (member == null)
                return true;

            var type = member.TypeData.OperandType;

            return (type == TypeClass.Fb || type == TypeClass.Instance) &&
                   member.GetSectionOfFirstLevelMember () == section.Static;
        }

        /// <summary>
        /// InvalidElementAdapting is cleared before the base adaption, so any value it has
        /// afterwards comes from this adaption.
        /// </summary>
        internal override void AdaptInternal (IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false) {
            // remove internal flags
            IdentModifiedState &= ~Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentModified.InvalidElementAdapting;

            base.AdaptInternal (adaptedIdentList, mergedIdentList, adaptDeep);
            // Tests the InvalidMultInstAccessMember bit set by CheckOffsetsAndBitSize and
            // recomputes offsets and sizes from the current member. The bit is not cleared here,
            // and nothing happens when GetMember returns null.
            if (((long)IdentModifiedState & (long)Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentModified.InvalidMultInstAccessMember) ==
                (long)Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentModified.InvalidMultInstAccessMember) {
                var member = GetMember ();
                if (member != null)
                    UpdateOffsets (member);
            }
        }

        /// <summary>
        /// Builds a new MultInstAccess from the data GetTempData creates and attaches the same
        /// ident manager, so the result resolves refs through the same manager.
        /// </summary>
        protected override IWelratorStorageInternal ToTemp () {
            var create = new MultInstAccess (GetTempData () as TempMultInstAccessData);
            create.SetIdentManager (BaseIdentManagerPrivate);
            return create;
        }

        /// <summary>
        /// The base data is converted with as, so a base result that is not TempInterfaceAccessData
        /// reaches the constructor as null. The argument order must match the
        /// TempMultInstAccessData constructor.
        /// </summary>
        protected override object GetTempData () {
            return new TempMultInstAccessData (MfbUDTRefId, ClassicAbsOffset, RetainAbsOffset, VolatileAbsOffset, ClassicBitSize, RetainBitSize, VolatileBitSize, base.GetTempData () as interfaceData);
        }

        public override void Accept (IIdentVisitor tdv) {
            tdv.Visit_MultInstAccess (this);
        }
    }
}
