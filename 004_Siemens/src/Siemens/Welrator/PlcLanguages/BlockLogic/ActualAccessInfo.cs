/*
 * Classifies one operand used as an actual parameter and derives the values code generation needs
 * about the access: bit offset, bit and byte sizes, type class, parameter area, native range,
 * penalty bytes, array move data and an ActualParameterType. Operand must be set first; its setter
 * also hands the member's memory layout to the base class, and several members read that layout
 * back through GetMemoryLayout. Nearly every value is computed on first read and cached in a field
 * that starts at Undefined (or 0 for ActualMatrixType). Setting Operand again resets none of these
 * caches. The members call each other: GetOffset reads IsIECTIMER, ParameterArea, IsInNative and
 * VariableType; ParameterArea reads NativeRange; the size members read ParameterArea and Type;
 * Type, SliceSize and AccessedBitNumber fill the same three fields from one slice call.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ParameterManager;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using AccessModifiers = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;
using BlockAttribute = Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    ///  Retrieves the actual access information to an operand.
    /// </summary>
    public class ActualAccessInfo : AccessInfoBase, IActualAccessInfo
    {
        /// <summary>
        /// Marker for a value that has not been calculated yet.
        /// </summary>
        private const int Undefined = -1;

        /// <summary>
        /// The type of actual-parameter.
        /// </summary>
        private ActualParameterType m_ActualMatrixType;

        /// <summary>
        /// The ident.
        /// </summary>
        private IOperand m_Operand;

        /// <summary>
        /// The native location.
        /// </summary>
        private Location m_NativeRange;

        /// <summary>
        /// The Parameter area
        /// </summary>
        private ParameterArea m_ParameterArea;

        /// <summary>
        /// Access ident
        /// </summary>
        private IIdent m_AccessIdent;

        /// <summary>
        /// If true IEC_TIMER is treated as a normal STRING
        /// </summary>
        private bool m_IgnoreIEC_Timer;

        /// <summary>
        /// Cached bit offset without RelSliceBitOffset, filled by GetOffset. The
        /// array-access-sequence case leaves it at Undefined, so every GetOffset call for such an
        /// operand computes it again.
        /// </summary>
        private int m_Offset = Undefined;

        /// <summary>
        /// Cached result of SizeInBitsActual, in bits.
        /// </summary>
        private int m_SizeActual = Undefined;

        /// <summary>
        /// Cached result of AreaGrantLenFromOffset, in bits.
        /// </summary>
        private int m_GrantLen = Undefined;

        /// <summary>
        /// InitArrayInfos fills this together with m_ArrayMemberType and m_ArrayMoveCount. Each
        /// property checks only its own field, so a field InitArrayInfos leaves at Undefined makes
        /// every read of that property run InitArrayInfos again.
        /// </summary>
        private TypeClass m_ArrayMoveType = TypeClass.Undefined;

        /// <summary>
        /// Element type class captured before InitArrayInfos refines m_ArrayMoveType into a move
        /// unit. It therefore keeps the original element type when the move type becomes Dwords,
        /// Bytes and so on.
        /// </summary>
        private TypeClass m_ArrayMemberType = TypeClass.Undefined;

        /// <summary>
        /// Element or move-unit count for array moves. InitArrayInfos also relies on this field
        /// still being Undefined (-1) on entry, because it uses that value to find the first array
        /// dimension.
        /// </summary>
        private int m_ArrayMoveCount = Undefined;

        /// <summary>
        /// Backing field of Type. GetSliceWidthAndNumber also writes it through an out parameter
        /// when AccessedBitNumber or SliceSize is read, so those reads can fill or overwrite Type.
        /// </summary>
        private TypeClass m_AccessType = TypeClass.Undefined;

        /// <summary>
        /// Cached result of VariableType. It stays Undefined for a tag access without a modifier.
        /// </summary>
        private TypeClass m_VariableType = TypeClass.Undefined;

        /// <summary>
        /// Cached byte size from GetModifiedVariableSize.
        /// </summary>
        private int m_VariableSize = Undefined;

        /// <summary>
        /// Cached runtime id for TypeId. For open data blocks it is written again on every read.
        /// </summary>
        private int m_TypeId = Undefined;

        /// <summary>
        /// Filled together with m_SliceSize and m_AccessType by one GetSliceWidthAndNumber call.
        /// This happens only for operands that need a slice sequence, except for the adjustment
        /// inside GetOffset, which uses locals.
        /// </summary>
        private int m_AccessedBitNumber = Undefined;

        /// <summary>
        /// Slice width in bits, filled in the same call as m_AccessedBitNumber.
        /// </summary>
        private int m_SliceSize = Undefined;

        /// <summary>
        /// Cached result of GetPenaltyBytes.
        /// </summary>
        private int m_PenaltyBytes = Undefined;

        /// <summary>
        /// Initializes a new instance of the ActualAccessInfo class.
        /// </summary>
        public ActualAccessInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ActualAccessInfo class.
        /// </summary>
        /// <param name="copyInfo">The ActualAccessInfo to copy.</param>
        public ActualAccessInfo(ActualAccessInfo copyInfo)
        {
            // Copying takes only the operand. Because it goes through the Operand setter, the
            // memory layout is taken from the operand again. All cached values start at Undefined,
            // and IgnoreIEC_Timer, AccessIdent and RelSliceBitOffset keep their defaults.
            if (copyInfo == null)
            {
                throw new ArgumentNullException(nameof(copyInfo));
            }

            // Assigning through the property rather than the field makes sure SetMemoryLayout runs
            // for storage operands.
            Operand = copyInfo.Operand;
        }

        /// <summary>
        /// Gets or Sets the offset of the accessed bit relative to the start of the Any_pointer-referenced memory area.
        /// </summary>
        public int RelSliceBitOffset { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IEC timer types shall not be used as special types.
        /// </summary>
        public bool IgnoreIEC_Timer
        {
            get
            {
                // When this is true, IsIECTIMER always returns false. GetOffset, SizeInBitsActual,
                // SizeInBytesCl and SizeInBytesTs then skip their timer branches and treat the
                // access like any other storage.
                return this.m_IgnoreIEC_Timer;
            }

            set
            {
                this.m_IgnoreIEC_Timer = value;
            }
        }

        /// <summary>
        /// Sets the access ident.
        /// </summary>
        /// <value>
        /// The access ident.
        /// </value>
        public IIdent AccessIdent
        {
            get
            {
                return this.m_AccessIdent;
            }

            set
            {
                this.m_AccessIdent = value;
            }
        }

        /// <summary>
        /// Gets the section the access refers to.
        /// </summary>
        /// <returns>The section.</returns>
        public Section Section
        {
            get
            {
                // Only interface accesses carry a section. Every other operand kind reports
                // NotSpecified.
                if (this.Operand is IInterfaceAccess access)
                {
                    return access.Section;
                }

                return Section.NotSpecified;
            }
        }

        /// <summary>
        /// Returns the penalty bytes for relative addressing only
        /// </summary>
        /// <returns>Penalty bytes</returns>
        public int GetPenaltyBytes()
        {
            // The branches are tested in order and the first match wins, so an operand that fits
            // several kinds gets the value of the earliest branch. The result is cached.
            if (this.m_PenaltyBytes == Undefined)
            {
                // An absolute global access carries its own penalty value, which is used as is.
                if (this.Operand is IAbsoluteGlobalAccess access)
                {
                    this.m_PenaltyBytes = (int)access.PenaltyBytes;
                }
                else if (this.Operand is IConstant)
                {
                    // Constants need no penalty bytes.
                    this.m_PenaltyBytes = 0;
                }
                else if (this.Operand is ISimpleAccess && (this.Type == TypeClass.Struct ||
                         this.Type == TypeClass.Paramstruct))
                {
                    // A tag access to a structured type takes the penalty from the layout of the
                    // tag's data type. It must come before the next branch, which excludes struct
                    // types.
                    this.m_PenaltyBytes = this.GetPenaltyBytesForStructuredSimpleAccess();
                }
                else if (
                    (this.Operand is ISimpleAccess && !this.Type.IsStruct()) ||
                    this.Operand is IConstant ||
                    this.Operand is IVirtualResource && !this.Type.IsStruct() ||
                    this.Operand is ISimaticStorage && ((ISimaticStorage)this.Operand).BaseAccessObjects == null)
                {
                    // Non-structured tag accesses, non-structured virtual resources and storage
                    // without base access objects get a fixed 8.
                    this.m_PenaltyBytes = 8;
                }
                else if (this.Operand is IDBBlock && (this.Operand.IdentState & IdentStates.DBOpen) == IdentStates.DBOpen)
                {
                    // An open data block is checked by its DBOpen state flag and needs no penalty
                    // bytes.
                    this.m_PenaltyBytes = 0;
                }
                else if (this.Operand is ISimaticStorage)
                {
                    // Other storage operands read the penalty from the member memory layout set
                    // through the Operand setter.
                    this.m_PenaltyBytes = (int)(this.GetMemoryLayout().Member.PenaltyBytes);
                }
                else if (this.Operand is IDBBlock)
                {
                    // A data block that is not open takes the penalty from the memory layout of
                    // its member data view.
                    this.m_PenaltyBytes = (int)(((ITypeOperand)this.Operand).GetMemberDataView().BlockMemoryLayout.PenaltyBytes);
                }
                else
                {
                    // Any operand kind that matches no branch stops expansion with this exception.
                    throw new PlusExpandException("We need the penalty bytes. How???");
                }
            }

            return this.m_PenaltyBytes;
        }

        /// <summary>
        /// Gets a value indicating whether the operand is made of byteBool.
        /// </summary>
        public bool IsByteBool
        {
            get
            {
                // Only Bool and array types are checked, and only storage operands can report the
                // byte-bool flag. Everything else is false.
                if (this.Type == TypeClass.Bool || this.Type == TypeClass.Array)
                {
                    if (this.Operand is ISimaticStorage sim)
                    {
                        return sim.IsByteBool;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the type of the variable that access the operand
        /// </summary>
        /// <example>
        /// <ol>
        ///     <li> A : array [1..10] of global_type. VariableType for evtaLin [6] is Word (real global type).</li>
        ///     <li>  paramStructure.myMember is of type global_type. general Type is paramstruct. VariableType for accessing myMember is Word (real global type).</li>
        ///     <li>  A : array [0..20] of global_type. general Type of evtaLin is array. VariableType for evtaLin[2] is Word (real global type).</li>
        /// </ol>
        /// </example>
        public TypeClass VariableType
        {
            get
            {
                // The value is cached once it is defined. If it stays Undefined, every read
                // repeats the lookup.
                if (this.m_VariableType == TypeClass.Undefined)
                {
                    // A tag access (ISimpleAccess) is resolved from the tag itself. Any other
                    // operand is treated as an interface element below.
                    if (this.Operand is ISimpleAccess access)
                    {
                        // The access refers to a tag
                        if (access.AccessModifier != AccessModifiers.ACCESS_MODIFIER_ILLEGAL)
                        {
                            if (access is IStructuredTagAccess iStructuredTagAccess)
                            {
                                // For a structured tag path, the last access object is the
                                // accessed element. For example, a path ending in a member of
                                // array type yields that array's element type on the next line.
                                this.m_VariableType = iStructuredTagAccess.AccessObjects[iStructuredTagAccess.AccessObjects.Length - 1].Type.TypeClass;

                                if (this.m_VariableType == TypeClass.Array)
                                {
                                    this.m_VariableType = iStructuredTagAccess.AccessObjects[iStructuredTagAccess.AccessObjects.Length - 1].ArrayType.TypeClass;
                                }
                            }
                            else
                            {
                                // A plain tag takes its type class from the data type of its
                                // business-logic tag, converted by
                                // IdentManagerStaticHelper.GetDataType.
                                IBLTag tag = ((ISimpleAccess)access).TagBL;

                                this.m_VariableType = Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IdentManagerStaticHelper.GetDataType(tag.DataType);
                            }
                        }
                    }
                    else
                    {
                        // The access refers to an interface element
                        ISimaticStorage access2 = (ISimaticStorage)this.Operand;
                        // The cast above throws InvalidCastException for any operand that is
                        // neither ISimpleAccess nor ISimaticStorage. For storage, the member's
                        // TypeData supplies the operand type.
                        this.m_VariableType = access2.GetMember().TypeData.OperandType;
                    }


                }

                return this.m_VariableType;
            }
        }

        /// <summary>
        /// Gets the size of the modified variable in byte e.g. for byte, word, dword, char access.
        /// In slice sequence case the word count for string[] has to be considered!
        /// </summary>
        /// <returns>The variable size in byte.</returns>
        public int GetModifiedVariableSize()
        {
            // we need this recalculation for word, dword, byte and char
            if (!(this.Operand is ISimaticStorage))
            {
                // Only storage operands can carry an access modifier, so other kinds are rejected
                // before anything is cached.
                throw new PlusExpandException("Idents does not have modifier. This Property should not be used.");
            }

            if (((ISimaticStorage)this.Operand).AccessModifier == AccessModifiers.ACCESS_MODIFIER_ILLEGAL)
            {
                // A storage operand whose modifier is illegal has no modified variable, so this
                // also throws.
                throw new PlusExpandException("Idents does not have modifier. This Property should not be used.");
            }

            if (this.m_VariableSize == Undefined)
            {
                // The bit size of VariableType divided by 8. For example, if TypeToBitSize returns
                // 32 the result is 4 bytes.
                this.m_VariableSize = (int)(ParserUtilities.TypeToBitSize(this.VariableType) / 8);
            }

            return this.m_VariableSize;
        }

        /// <summary>
        ///  Gets a number of the bits modified by a slice access.
        ///  Any_pointer to array of word, access -> A[8].BIT[4], accessed bit number 8
        /// </summary>
        /// <returns>The number of the accessed ("modified" by bit-access sequences) bits.</returns>
        public int AccessedBitNumber
        {
            get
            {
                // Computed only for operands that need a slice sequence. Otherwise the property
                // returns Undefined (-1). The call also sets m_AccessType and m_SliceSize.
                if (PlusExpandUtilities.IsSliceSequenceNeeded(this.Operand) && this.m_AccessedBitNumber == Undefined)
                {
                    PlusExpandUtilities.GetSliceWidthAndNumber(this.Operand, out this.m_AccessType, out this.m_SliceSize, out this.m_AccessedBitNumber);
                }

                return this.m_AccessedBitNumber;
            }
        }

        /// <summary>
        ///  Gets the slice width (bit count) in a slice access sequence.
        /// </summary>
        /// <example> The slice width for an access '#IW122.%D[3]' is 20 (3 words + 2 bits).</example>
        /// <returns>The slice width.</returns>
        public int SliceSize
        {
            get
            {
                // Same lazy call as AccessedBitNumber. Without a slice sequence the result is
                // Undefined (-1).
                if (PlusExpandUtilities.IsSliceSequenceNeeded(this.Operand) && this.m_SliceSize == Undefined)
                {
                    PlusExpandUtilities.GetSliceWidthAndNumber(this.Operand, out this.m_AccessType, out this.m_SliceSize, out this.m_AccessedBitNumber);
                }

                return this.m_SliceSize;
            }
        }

        /// <summary>
        ///  Returns the type class (genType) of required move memory commands. In case of a simple element the simple type is returned.
        /// </summary>
        /// Arrays are handled depending upon the base type (2, 4, or 6 bytes). Struct arrays are moved byte wise.
        public TypeClass ArrayMoveType
        {
            get
            {
                // InitArrayInfos throws for non-storage operands and leaves this Undefined when
                // Type is not Array.
                if (this.m_ArrayMoveType == TypeClass.Undefined)
                {
                    this.InitArrayInfos();
                }

                return this.m_ArrayMoveType;
            }
        }

        /// <summary>
        ///  Returns the type class (genType) of array member access.
        /// </summary>
        /// Arrays are handled depending upon the base type (2, 4, or 6 bytes). Structure arrays are moved byte wise (genType 59).
        public TypeClass ArrayMemberType
        {
            get
            {
                if (this.m_ArrayMemberType == TypeClass.Undefined)
                {
                    // Comes from the same InitArrayInfos pass as ArrayMoveType, before the move
                    // type is refined.
                    this.InitArrayInfos();
                }

                return this.m_ArrayMemberType;
            }
        }

        /// <summary>
        ///   Returns the number of array member. In case of a struct-array the neighboring byte array dimension is returned.
        /// </summary>
        public int ArrayMoveCount
        {
            get
            {
                if (this.m_ArrayMoveCount == Undefined)
                {
                    // For a non-array storage operand this stays Undefined, so every read runs
                    // InitArrayInfos again and returns -1.
                    this.InitArrayInfos();
                }

                return this.m_ArrayMoveCount;
            }
        }

        /// <summary>
        ///  Gets a value indicating whether the operand is referred by the high three bits of a ANY pointer"       
        /// </summary>
        public bool IsStringChar
        {
            get
            {
                // False for any operand that is not ISimaticStorage. Otherwise the storage's own
                // flag is returned.
                return this.Operand is ISimaticStorage && ((ISimaticStorage)this.Operand).IsStringChar;
            }
        }

        /// <summary>
        ///  Gets a value indicating if access is in a IEC timer.
        /// </summary>
        public bool IsIECTIMER
        {
            get
            {
                // The override flag wins over everything else.
                if (this.IgnoreIEC_Timer)
                {
                    return false;
                }

                if (this.Operand is ISimaticStorage)
                {
                    // Only members whose parent is an IEC SFB timer or counter can qualify.
                    // SizeInBytesCl and SizeInBytesTs rely on this when they return a size for
                    // exactly these two parent types.
                    if (((ISimaticStorage)this.Operand).ParentOperandType == TypeClass.IECSFBTimer ||
                        ((ISimaticStorage)this.Operand).ParentOperandType == TypeClass.IECSFBCounter)
                    {
                        // A faster acces for parent specific statement
                        ISimaticStorage storage = this.Operand as ISimaticStorage;
                        // The parent must also be marked with the IEC_TIMER parent-specific
                        // statement. Otherwise the access is treated as ordinary storage.
                        return storage.ParentSpecificStatement == ParentSpecificStatement.IEC_TIMER;
                    }
                }

                return false;
            }
        }

        /// <summary>
        ///  Gets the type ID.
        /// </summary>
        /// <exception cref="PlusExpandException">The ident is not valid.</exception>
        internal int TypeId
        {
            get
            {
                // Both a missing operand and a missing operand type throw the same exception.
                if (this.m_Operand == null)
                {
                    throw new PlusExpandException("The ident is not valid.");
                }

                if (this.m_Operand is IDBBlock)
                {
                    IDBBlockInternal block = this.m_Operand as IDBBlockInternal;
                    // An open data block always gets the runtime id of Bytes. This is not guarded
                    // by the cache, so it is set again on each read before the cache check below.
                    if ((block.IdentState & IdentStates.DBOpen) == IdentStates.DBOpen)
                    {
                        // Open DB
                        this.m_TypeId = PlusExpandUtilities.SimpleTypeToRid(TypeClass.Bytes, true);
                    }
                }

                // All other operands use the Rid of their own type, cached on first read.
                if (this.m_TypeId == Undefined)
                {
                    if (this.m_Operand.Type == null)
                    {
                        throw new PlusExpandException("The ident is not valid.");
                    }

                    this.m_TypeId = (int)this.m_Operand.Type.Rid;
                }

                return this.m_TypeId;
            }
        }

        /// <summary>
        ///  Gets the Parameter area (interface, static or temp).
        /// </summary>
        internal override ParameterArea ParameterArea
        {
            get
            {
                // The field is cached, but Undefined is also a possible result. Operands that
                // resolve to Undefined are evaluated again on every read.
                if (this.m_ParameterArea == ParameterArea.Undefined)
                {
                    if (this.Operand is ISimaticStorageExtended)
                    {
                        // Extended storage first reports the area it actually accesses. The
                        // fallbacks below run only when that is still Undefined.
                        this.m_ParameterArea = ((ISimaticStorageExtended)this.Operand).AccessedArea;
                        if (this.m_ParameterArea == ParameterArea.Undefined)
                        {
                            // This is either a simple access like var1 or a global access like datablock.var2. For
                            // such an operand we must utilize the AccessedArea Property instead of the Area property
                            // since Area is NOT INITIALIZED!!!
                            if (this.Operand is ISimpleAccess)
                            {
                                // A tag access has no parameter area of its own and stays
                                // Undefined.
                                this.m_ParameterArea = ParameterArea.Undefined;
                            }
                            else
                            {
                                // MemoryLayout determines if these are static or temporaries
                                if (this.NativeRange != Location.Undefined)
                                {
                                    IBlock block = (IBlock)this.Operand.IdentManager.ExternalContext.ContextObject;
                                    // any_var1 = &(Datenbaustein.globalstructT)
                                    bool usedFromThisOf = block.GetBlockAttribute(BlockAttribute.This);
                                    // If that block has the This attribute, the access counts as
                                    // Temp; otherwise it stays Undefined.
                                    this.m_ParameterArea = usedFromThisOf
                                        ? ParameterArea.Temp
                                        : ParameterArea.Undefined;
                                }
                            }
                        }
                    }
                    else if (this.Operand is IDBBlock)
                    {
                        IDBBlock dbBlock = this.Operand as IDBBlock;
                        // Only data blocks that are neither absolute nor open get an area from
                        // their layout.
                        if (!this.m_Operand.IdentState.HasAny(IdentStates.Absolute | IdentStates.DBOpen))
                        {
                            // memory Size depending on parameter area
                            IDataBlock datablock = (IDataBlock)dbBlock.GetBlockBL();
                            bool onlySym = datablock.OnlySymbolicAccess;
                            // Only symbolically accessed data blocks have a split layout. Others
                            // stay Undefined.
                            if (onlySym)
                            {
                                // FB-Instance is symbolically accessed. 
                                // 1) It has always a volatile part 
                                // 2) It has only a retain part if the FB has static instance parameters

                                var tBlockMemoryData = dbBlock.GetMemberDataView();
                                var memSize = tBlockMemoryData.BlockMemoryLayout.Block;
                                if (memSize == null)
                                {
                                    throw new PlusExpandException("No offset BlockMemoryLayout available");
                                }

                                // A non-zero retain area means Static; otherwise Temp. For
                                // example, RetainAreaSize 0 gives Temp.
                                this.m_ParameterArea = memSize.RetainAreaSize != 0
                                    ? ParameterArea.Static
                                    : ParameterArea.Temp;
                            }
                            else
                            {
                                this.m_ParameterArea = ParameterArea.Undefined;
                            }
                        }
                        else if (this.Type != TypeClass.DB_ANY)
                        {
                            // An absolute or open block of any type other than DB_ANY is set to
                            // Undefined. DB_ANY keeps the field's current value, which is also
                            // Undefined here.
                            this.m_ParameterArea = ParameterArea.Undefined;
                        }
                    }
                    else if (this.Operand is IVirtualResource)
                    {
                        // Virtual resources carry their own area.
                        this.m_ParameterArea = ((IVirtualResource)this.Operand).Area;
                    }
                    else if (this.Operand is IConstant)
                    {
                        // Constants and all remaining operand kinds have no parameter area.
                        this.m_ParameterArea = ParameterArea.Undefined;
                    }
                    else
                    {
                        this.m_ParameterArea = ParameterArea.Undefined;
                    }
                }

                return this.m_ParameterArea;
            }
        }

        /// <summary>
        ///  Gets a value indicating whether the operand is in MC7.
        /// </summary>
        /// <returns> Flag. </returns>
        internal bool IsInNative
        {
            get
            {
                // Only interface accesses and native idents can be served by native code. Every
                // other operand ends in false.
                if (this.m_Operand is IInterfaceAccess access)
                {
                    Section section = Section.NotSpecified;
                    IInterfaceAccess intf = access;
                    // The top type of the access path decides the multi-instance case. For an
                    // array at the top, the element type of the first base access object is used
                    // instead.
                    TypeClass topType = PlusExpandUtilities.GetTopType(intf);
                    if (topType == TypeClass.Array)
                    {
                        IBaseAccessObject baseObject = intf.BaseAccessObjects[0];
                        topType = baseObject.ArrayType.TypeClass;
                    }

                    if (topType == TypeClass.FB || topType == TypeClass.SFB)
                    {
                        // Inside a multi-instance, an access that does not lie in the static
                        // section is native, even when later checks would say otherwise.
                        if (PlusExpandUtilities.IsInsideMultiInstance(((ISimaticStorage)access).GetMember(), out section))
                        {
                            // Access in static part is INSIDE a MI is not call from native, although Instance itself
                            // is in Native.
                            if (section != Section.Static)
                            {
                                return true;
                            }
                        }
                    }

                    // This check comes before the FB/SFB/SFC check, so a static member is never
                    // native even when its own type is an instance type.
                    if (((ISimaticStorage)access).Section == Section.Static)
                    {
                        return false;
                    }

                    // Accesses whose own type is an FB, SFB or SFC instance are native.
                    if (this.Operand.Type.TypeClass == TypeClass.FB ||
                        this.Operand.Type.TypeClass == TypeClass.SFB ||
                        this.Operand.Type.TypeClass == TypeClass.SFC)
                    {
                        return true;
                    }

                    // Synhetic variable for option states (e.g. ENO) must not be used by native
                    if (((IIdent)access).IdentState == IdentStates.DBOpen ||
                        ((IIdent)access).IdentState == IdentStates.Dynamic)
                    {
                        return false;
                    }

                    // Temporaries are never native.
                    if (((ISimaticStorage)access).Section == Section.Temps)
                    {
                        return false;
                    }

                    // for mixed blocks we have to go a different way ...
                    if (this.GetMemoryLayout().Member.ParameterAccess == ParameterAccess.Physical)
                    {
                        return false;
                    }

                    // Any interface access that passes all the checks above is native.
                    return true;
                }

                // All "standart" Structures are handled by native
                if (this.m_Operand is INativeIdent)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        ///  Gets the memory Offset in bits
        /// </summary>
        /// <returns>Bit Offset</returns>
        public int GetOffset()
        {
            // Returns a bit offset. The computed part is cached, while RelSliceBitOffset is added
            // on every call. For block operands (FB, FC) the cached value is a block number rather
            // than an offset.
            if (this.m_Offset == Undefined)
            {
                // Variable-index array accesses get a new base reference per element, so no fixed
                // offset is stored.
                if (this.Operand is ISimaticStorage && this.Operand.NeedsArrayAccessSequence())
                {
                    // exception for variable index. these operands need a new base reference for each array access
                    this.m_Offset = Undefined;
                }
                else if (this.Operand is IIndirectDBAccess)
                {
                    IIndirectDBAccess access = this.Operand as IIndirectDBAccess;
                    // Indirect DB accesses use their absolute offset directly.
                    this.m_Offset = (int)access.AbsOffset;
                }
                else if (this.Operand is ISimpleAccess)
                {
                    ISimpleAccess access = this.Operand as ISimpleAccess;
                    // Tag accesses also use their absolute offset.
                    this.m_Offset = (int)access.AbsOffset;
                }
                else if (this.Operand is IGlobalAccess)
                {
                    IGlobalAccess access = this.Operand as IGlobalAccess;

                    // An IEC timer member is addressed through its parent, so the offset is the
                    // parent's offset rather than the member's.
                    if (this.IsIECTIMER)
                    {
                        // IEC_TMMER is handled as string[16]
                        ISimaticStorageExtended storage = this.Operand as ISimaticStorageExtended;
                        this.m_Offset = (int)storage.GetParentOffset(this.Operand.IdentManager as IIdentManager);
                    }
                    else if (access.HasIndex == HasIndex.NoIndex ||
                     access.HasIndex == HasIndex.OneIndex)
                    {
                        // With no index or one index, the access already holds a usable absolute
                        // offset. With more indices, only the constant index parts are summed.
                        this.m_Offset = (int)access.AbsOffset;
                    }
                    else
                    {
                        // global accessing such as dbx1.byteArr[1,x]. Fixed values ares summed and returned.
                        this.m_Offset = (int)PlusExpandStaticUtilities.GetFixedTotalOffset(access);
                    }
                }
                else if (this.Operand is ITriggerGlobalBytes)
                {
                    // AnyToBit moves byte wise, only relative offset is set
                    var trigger = this.Operand as ITriggerGlobalBytes;
                    // Only the relative offset of the trigger is used.
                    this.m_Offset = (int)trigger.Offset;
                }
                else if (this.Operand is IDBBlock)
                {
                    IDBBlockInternal datablock = this.Operand as IDBBlockInternal;
                    TypeClass type = TypeClass.Undefined;
                    if (datablock.Type is not null)
                    {
                        type = datablock.Type.TypeClass;
                    }

                    // Data blocks start at offset 0. DB_ANY and blocks that are neither This nor
                    // in the Temp area keep that 0.
                    this.m_Offset = 0;
                    if (type != TypeClass.DB_ANY)
                    {
                        if (datablock.TypeOfDB == DatablockType.This)
                        {
                            // This is specified by Staticvar database
                            IMember member = PlusExpandUtilities.GetThisNavItem(datablock);
                            // A This block uses the relative offset of the This navigation member
                            // from its memory layout.
                            this.m_Offset = member.MemoryLayout.Member.Relative;
                        }
                        else if (this.ParameterArea == ParameterArea.Temp)
                        {
                            IMemberDataView memberData = ((ITypeOperand)datablock).GetMemberDataView();
                            if (memberData == null)
                            {
                                throw new PlusExpandException("GetMemberDataView returned null for ident RefId: " + this.m_Operand.RefId.ToString());
                            }

                            IBlockMemorySizes memSize = memberData.BlockMemoryLayout.Block;
                            // In the Temp area the offset is the bit position where volatile data
                            // starts. SizeInBitsActual subtracts the same value from the area
                            // size.
                            this.m_Offset = memSize.VolatileRealmStartOfDataBitoffset;
                        }
                    }
                }
                else if (this.Operand is IFBBlock)
                {
                    IFBBlock fbBlock = this.Operand as IFBBlock;

                    // Use the block number
                    this.m_Offset = fbBlock.Number;
                }
                else if (this.Operand is IFCBlock)
                {
                    // Use the block number)
                    IFCBlock fcBlock = this.Operand as IFCBlock;
                    this.m_Offset = fcBlock.Number;
                }
                else if (this.Operand is IInterfaceAccess)
                {
                    IInterfaceAccess access = this.Operand as IInterfaceAccess;

                    // An IEC timer is replaced by its temporary parent ident, so the offset below
                    // is computed for the parent.
                    if (this.IsIECTIMER)
                    {
                        // IEC TIMER is given as STRING to LIR proxy, so U(...) etc. can sitll be used in native
                        var identFactory = ((IIdentManager)this.Operand.IdentManager).IdentFactory;
                        access = identFactory.GetTempParentIdent(access) as IInterfaceAccess;
                    }

                    // Field accesses into FB static parameters are handled here; FC parameters and
                    // everything else follow in later branches.
                    if (access.IsFBParaStatAccess() && access.IsFieldAccess())
                    {
                        IInterfaceAccess intfAccess = access;
                        Section section = intfAccess.Section;

                        // Standard timer are P-Access
                        // B¸stelzeiten have to be separated to enable partial P-Access
                        Section realSection = Section.NotSpecified;
                        // Multi-instance members are reclassified: a real static section stays
                        // Static, and any other section is handled like InOut.
                        TypeClass fbType = intfAccess.GetTopType();
                        if (fbType == TypeClass.FB || fbType == TypeClass.SFB)
                        {
                            // Static of MI is actually in static and not in FB-section :-()
                            if (PlusExpandUtilities.IsInsideMultiInstance(intfAccess.GetMember(), out realSection))
                            {
                                if (realSection == Section.Static)
                                {
                                    section = Section.Static;
                                }
                                else
                                {
                                    section = Section.InOut;
                                }
                            }
                        }

                        // Outside InOut the offset counts from the start of the interface:
                        // absolute plus relative. For example, AbsOffset 80 and RelOffset 16 give
                        // 96.
                        if (section != Section.InOut)
                        {
                            // The access offset is relative to beginning of interface (i.e. Not the structure alone)
                            if (intfAccess.HasIndex == HasIndex.NoIndex ||
                                 intfAccess.HasIndex == HasIndex.OneIndex)
                            {
                                this.m_Offset = (int)(intfAccess.AbsOffset + intfAccess.RelOffset);
                            }
                            else
                            {
                                this.m_Offset = (int)PlusExpandStaticUtilities.GetFixedTotalOffset(intfAccess);
                            }
                        }
                        else
                        {
                            // only element itself
                            if (intfAccess.HasIndex == HasIndex.NoIndex ||
                                intfAccess.HasIndex == HasIndex.OneIndex)
                            {
                                this.m_Offset = (int)intfAccess.RelOffset;
                            }
                            else
                            {
                                // For InOut only the element's own offset is kept. For example, a
                                // fixed total of 120 with AbsOffset 80 gives 40.
                                this.m_Offset = (int)(PlusExpandStaticUtilities.GetFixedTotalOffset(intfAccess) - intfAccess.AbsOffset);
                            }
                        }
                    }
                    else if (access.IsFCParaAccess())
                    {
                        // exception: the absolute address will not be calculated in LIR managed paradigm --> we have to use rel.offset
                        IInterfaceAccess intfAccess = access;
                        // FC parameters always use offsets relative to the parameter. Multi-index
                        // field accesses use the fixed index sum instead.
                        if (intfAccess.IsFieldAccess())
                        {
                            if (intfAccess.HasIndex == HasIndex.NoIndex ||
                                intfAccess.HasIndex == HasIndex.OneIndex)
                            {
                                this.m_Offset = (int)intfAccess.RelOffset;
                            }
                            else
                            {
                                this.m_Offset = (int)PlusExpandStaticUtilities.GetFixedTotalOffset(intfAccess);
                            }
                        }
                        else
                        {
                            this.m_Offset = (int)intfAccess.RelOffset;
                        }
                    }
                    else if (access != null)
                    {
                        IInterfaceAccess intfAccess = access;
                        // The remaining interface accesses are chosen by IsInNative: non-native
                        // ones get absolute plus relative (or the fixed sum), and native ones only
                        // the relative offset.
                        if (this.IsInNative == false)
                        {
                            if (intfAccess.HasIndex == HasIndex.NoIndex ||
                                intfAccess.HasIndex == HasIndex.OneIndex)
                            {
                                this.m_Offset = (int)(intfAccess.AbsOffset + intfAccess.RelOffset);
                            }
                            else
                            {
                                this.m_Offset = (int)PlusExpandStaticUtilities.GetFixedTotalOffset(intfAccess);
                            }
                        }
                        else
                        {
                            // all paras but fc output are NOT absolute
                            this.m_Offset = (int)intfAccess.RelOffset;
                        }
                    }
                }

                // Accesses with a modifier but no slice sequence get a correction. The offset is
                // increased by the bit size of VariableType minus (slice size plus accessed bit
                // number).
                if (this.Operand is ISimaticStorage && ((ISimaticStorage)this.Operand).AccessModifier != AccessModifiers.ACCESS_MODIFIER_ILLEGAL &&
                    !PlusExpandUtilities.IsSliceSequenceNeeded(this.Operand))
                {
                    PlusExpandUtilities.GetSliceWidthAndNumber(this.Operand, out _, out int sliceSize, out int bitAccessedNumber);

                    // For example, with a cached offset of 0, a 16-bit variable type, slice size 8
                    // and accessed bit number 0, the stored offset becomes 8.
                    this.m_Offset = this.m_Offset + ((int)ParserUtilities.TypeToBitSize(this.VariableType)) - (sliceSize + bitAccessedNumber);
                }
            }

            // RelSliceBitOffset is not cached, so a change to it shows up on the next call. For
            // example, a stored 96 plus a RelSliceBitOffset of 3 returns 99.
            return this.m_Offset + this.RelSliceBitOffset;
        }

        /// <summary>
        ///  Gets the native location number.
        /// </summary>
        public override int NativeLocation
        {
            get
            {
                // Native idents report their own number. All other operands use the base class
                // value.
                if (this.Operand is INativeIdent)
                {
                    INativeIdent ident = this.Operand as INativeIdent;
                    return (int)ident.Number;
                }

                return base.NativeLocation;
            }
        }

        /// <summary>
        ///  Gets the type of actual-parameter.
        /// </summary>
        internal ActualParameterType ActualMatrixType
        {
            get
            {
                // 0 means not yet classified. Any non-zero result is cached, including
                // ActParaNull.
                if (this.m_ActualMatrixType == 0)
                {
                    // check for invalid
                    if (this.Operand == null)
                    {
                        // A missing operand is classified as a null actual parameter.
                        this.m_ActualMatrixType = ActualParameterType.ActParaNull;
                        return this.m_ActualMatrixType;
                    }

                    // Reference-typed operands are REF_TO before any other check.
                    if (this.Operand.Type.TypeClass == TypeClass.Reference)
                    {
                        this.m_ActualMatrixType = ActualParameterType.REF_TO;
                        return this.m_ActualMatrixType;
                    }

                    // global access. Operand is no native and the address is in the MC7 range.
                    if (this.Operand is INativeIdent)
                    {
                        INativeIdent ident = this.Operand as INativeIdent;
                        // A native ident in the global range is passed as a typed pointer; any
                        // other native range counts as a direct temporary.
                        if (ident.Location == Location.Global)
                        {
                            this.m_ActualMatrixType = ActualParameterType.Typed_Pointer;
                        }
                        else
                        {
                            this.m_ActualMatrixType = ActualParameterType.SimpleTlDirect;
                        }
                    }
                    else if (this.Operand is IConstant)
                    {
                        IConstant ident = this.Operand as IConstant;
                        // An address constant whose storage reference id is 0 points at nothing
                        // and counts as null. All other constants are Constant.
                        if (ident is IAddress && ((IAddress)ident).SimaticStorageRefID == 0)
                        {
                            this.m_ActualMatrixType = ActualParameterType.ActParaNull;
                        }
                        else
                        {
                            this.m_ActualMatrixType = ActualParameterType.Constant;
                        }
                    }
                    else if (this.Operand is ISimpleAccess || this.Operand is IGlobalAccess)
                    {
                        // Tag and global accesses are split by type: instance types first, then
                        // structs, then non-indexed tag accesses, and the rest become DB values.
                        if (this.Type == TypeClass.FB || this.Type == TypeClass.SFB || this.Type == TypeClass.SFC)
                        {
                            this.m_ActualMatrixType = ActualParameterType.GlobalInstance_Of;
                        }
                        else
                        {
                            ISimaticStorage sa = this.Operand as ISimaticStorage;
                            if (sa.Type.TypeClass.IsStruct())
                            {
                                this.m_ActualMatrixType = ActualParameterType.StructGlobal;
                            }
                            else if (sa is ISimpleAccess && !sa.IsVariableIndexedAccess())
                            {
                                // ISpecialStructAccess extends ISimpleAccess. This is used when PROFIBUS or other Diagnostics access are accessed symbolLaly.
                                this.m_ActualMatrixType = ActualParameterType.SimpleOperand;
                            }
                            else
                            {
                                this.m_ActualMatrixType = ActualParameterType.DB_Value;
                            }
                        }
                    }
                    else if (this.Operand is IDBBlock)
                    {
                        IDBBlock operand = this.Operand as IDBBlock;
                        // Data block, FB and FC operands are all passed as simple operands.
                        this.m_ActualMatrixType = ActualParameterType.SimpleOperand;
                    }
                    else if (this.Operand is IFBBlock)
                    {
                        this.m_ActualMatrixType = ActualParameterType.SimpleOperand;
                    }
                    else if (this.Operand is IFCBlock)
                    {
                        this.m_ActualMatrixType = ActualParameterType.SimpleOperand;
                    }
                    else if (this.Operand is IReferenceOperand)
                    {
                        this.m_ActualMatrixType = ActualParameterType.REF_TO;
                    }

                    // we did not detect the actual parameter type yet ..
                    if (this.m_ActualMatrixType == 0)
                    {
                        if (this.Type == TypeClass.Variant)
                        {
                            this.m_ActualMatrixType = ActualParameterType.Typed_Pointer;
                        }
                        else if (this.Operand is IThisBlock || this.Type == TypeClass.FB ||
                                    this.Type == TypeClass.SFB || this.Type == TypeClass.SFC)
                        {
                            // A This block is always an interface instance. Other instance types
                            // are local instances only when they lie in the static section.
                            if (this.Operand is IThisBlock)
                            {
                                this.m_ActualMatrixType = ActualParameterType.InterfaceInstance_Of;
                            }
                            else if (((ISimaticStorage)this.Operand).Section == Section.Static)
                            {
                                this.m_ActualMatrixType = ActualParameterType.LocalInstance_Of;
                            }
                            else
                            {
                                this.m_ActualMatrixType = ActualParameterType.InterfaceInstance_Of;
                            }
                        }
                        else
                        {
                            // A plain element is accessed directly. Field accesses (components of
                            // a structure) clear this below and choose the Component variants.
                            bool directAccess = true;
                            Section sectionMode = ((ISimaticStorage)this.Operand).Section;
                            if (this.Operand is IIndirectDBAccess)
                            {
                                IIndirectDBAccess indirect = this.Operand as IIndirectDBAccess;
                                // An indirect DB access takes its section from the interface ident
                                // behind it.
                                sectionMode = ((ISimaticStorage)indirect.GetInterfaceAccessIdent()).Section;
                            }

                            if (this.Operand is IInterfaceAccess && this.Operand.IsFieldAccess())
                            {
                                Section multiSecMode = Section.NotSpecified;
                                IInterfaceAccess intfAccess = (IInterfaceAccess)this.Operand;
                                TypeClass fbType = intfAccess.GetTopType();
                                if (fbType == TypeClass.FB || fbType == TypeClass.SFB)
                                {
                                    // The same multi-instance rule as in GetOffset applies: a real
                                    // static section stays Static, and any other section is
                                    // treated as InOut.
                                    if (PlusExpandUtilities.IsInsideMultiInstance(((ISimaticStorage)this.Operand).GetMember(), out multiSecMode))
                                    {
                                        if (multiSecMode == Section.Static)
                                        {
                                            sectionMode = Section.Static;  // MI is actually in static and not in FB-section :-()
                                        }
                                        else
                                        {
                                            sectionMode = Section.InOut;
                                        }
                                    }
                                }

                                directAccess = false;
                            }

                            switch (sectionMode)
                            {
                                // Input section: struct, pointer and ANY first, then direct
                                // elements by type. For example, a directly accessed Real input
                                // becomes NumberIn and a Timer input becomes InterfaceInstance_Of.
                                case Section.In:
                                    if (this.Type.IsStruct())
                                    {
                                        if (directAccess == false)
                                        {
                                            this.m_ActualMatrixType = ActualParameterType.StructInComponent;
                                        }
                                        else
                                        {
                                            this.m_ActualMatrixType = ActualParameterType.StructIn;
                                        }
                                    }
                                    else if (this.Type == TypeClass.Pointer)
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.PointerIn;
                                    }
                                    else if (this.Type == TypeClass.ANY || this.Type == TypeClass.Paramany)
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.AnyIn;
                                    }
                                    else if (directAccess)
                                    {
                                        if (this.Type == TypeClass.Char || this.Type == TypeClass.DB_ANY ||
                                            this.Type == TypeClass.Time ||
                                            this.Type == TypeClass.LTime ||
                                            this.Type == TypeClass.LReal ||
                                            this.Type == TypeClass.Real)
                                        {
                                            this.m_ActualMatrixType = ActualParameterType.NumberIn;
                                        }
                                        else if (this.Type == TypeClass.Timer)
                                        {
                                            this.m_ActualMatrixType = ActualParameterType.InterfaceInstance_Of;
                                        }
                                        else
                                        {
                                            this.m_ActualMatrixType = ActualParameterType.SimpleInDirect;
                                        }
                                    }
                                    else
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.SimpleInComponent;
                                    }

                                    break;

                                // Outputs and return values share one mapping, with no separate
                                // number category.
                                case Section.Out:
                                case Section.Returns:
                                    if (this.Type.IsStruct())
                                    {
                                        if (directAccess == false)
                                        {
                                            this.m_ActualMatrixType = ActualParameterType.StructOutComponent;
                                        }
                                        else
                                        {
                                            this.m_ActualMatrixType = ActualParameterType.StructOut;
                                        }
                                    }
                                    else if (this.Type == TypeClass.Pointer)
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.PointerOut;
                                    }
                                    else if (this.Type == TypeClass.ANY || this.Type == TypeClass.Paramany)
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.AnyOut;
                                    }
                                    else if (directAccess)
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.SimpleOutDirect;
                                    }
                                    else
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.SimpleOutComponent;
                                    }

                                    break;

                                // InOut follows the same pattern as outputs with InOut variants.
                                case Section.InOut:
                                    if (this.Type.IsStruct())
                                    {
                                        if (directAccess == false)
                                        {
                                            this.m_ActualMatrixType = ActualParameterType.StructInOutComponent;
                                        }
                                        else
                                        {
                                            this.m_ActualMatrixType = ActualParameterType.StructInOut;
                                        }
                                    }
                                    else if (this.Type == TypeClass.Pointer)
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.PointerInOut;
                                    }
                                    else if (this.Type == TypeClass.ANY || this.Type == TypeClass.Paramany)
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.AnyInOut;
                                    }
                                    else if (directAccess)
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.SimpleInOutDirect;
                                    }
                                    else
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.SimpleInOutComponent;
                                    }

                                    break;

                                // Temporaries have no pointer case. The DB_ANY test reads the
                                // operand's own type class, not the mapped Type.
                                case Section.Temps:
                                    if (this.Type.IsStruct())
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.StructTl;
                                    }
                                    else if (this.Type == TypeClass.Variant)
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.Typed_Pointer;
                                    }
                                    else if (this.Type == TypeClass.ANY || this.Type == TypeClass.Paramany)
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.AnyTl;
                                    }
                                    else if (directAccess)
                                    {
                                        if (this.Operand.Type.TypeClass.IsDBAny())
                                        {
                                            this.m_ActualMatrixType = ActualParameterType.DB_ANY_Temp;
                                        }
                                        else if (this.Type == TypeClass.Timer)
                                        {
                                            this.m_ActualMatrixType = ActualParameterType.InterfaceInstance_Of;
                                        }
                                        else
                                        {
                                            this.m_ActualMatrixType = ActualParameterType.SimpleTlDirect;
                                        }
                                    }
                                    else
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.SimpleTlComponent;
                                    }

                                    break;

                                // In the static section only struct, direct and component are told
                                // apart, so pointer or ANY statics get the SimpleSl variants.
                                case Section.Static:
                                    if (this.Type.IsStruct())
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.StructSl;
                                    }
                                    else if (directAccess)
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.SimpleSlDirect;
                                    }
                                    else
                                    {
                                        this.m_ActualMatrixType = ActualParameterType.SimpleSlComponent;
                                    }

                                    break;
                                default:
                                    // Any other section, for example NotSpecified, stops
                                    // expansion.
                                    throw new PlusExpandException("Section not handled: " + sectionMode.ToString());
                            }
                        }
                    }
                }

                return this.m_ActualMatrixType;
            }
        }

        /// <summary>
        ///  Gets or sets the ident.
        /// </summary>
        internal IOperand Operand
        {
            get
            {
                return this.m_Operand;
            }

            set
            {
                // Setting the operand resets none of the cached values, so an instance is meant to
                // be used for one operand.
                this.m_Operand = value;
                // The memory layout is taken over only when the storage has base access objects
                // and a member. Otherwise the base class keeps whatever layout it had.
                if (this.m_Operand is ISimaticStorage && ((ISimaticStorage)this.m_Operand).BaseAccessObjects != null
                  && ((ISimaticStorage)this.m_Operand).GetMember() != null)
                {
                    this.SetMemoryLayout(((ISimaticStorage)this.m_Operand).GetMember().MemoryLayout);
                }
            }
        }

        /// <summary>
        ///  Gets the native range.
        /// </summary>
        internal Location NativeRange
        {
            get
            {
                // The value is cached once defined. Operands that are not interface accesses, and
                // temporaries outside the cases below, stay Undefined and are checked again on
                // each read.
                if (this.m_NativeRange == Location.Undefined)
                {
                    // DB-Absolute accesses are always a ONE-WORD-Global-Address (NOT an DB-number)
                    if (this.Operand is IInterfaceAccess access)
                    {
                        // && binds tighter than ||, so this reads as: FB static parameter access,
                        // or (ActualInstanceOfAccessInfo and a Temps section). Either case is
                        // global.
                        if (access.IsFBParaStatAccess() || this is ActualInstanceOfAccessInfo && ((ISimaticStorage)access).Section == Section.Temps)
                        {
                            this.m_NativeRange = Location.Global;
                        }
                        else if (((ISimaticStorage)access).Section != Section.Temps)
                        {
                            // Outside temporaries, a block slot pointer in the layout means
                            // global. Otherwise the slot type of the member layout is used.
                            if (this.GetMemoryLayout().BlockSlotPointer != null)
                            {
                                this.m_NativeRange = Location.Global;
                            }
                            else
                            {
                                this.m_NativeRange = this.GetMemoryLayout().Member.SlotType;
                            }
                        }
                    }
                }

                return this.m_NativeRange;
            }
        }

        /// <summary>
        ///  Gets the genType of the operand.
        /// </summary>
        internal override TypeClass Type
        {
            get
            {
                // Computed once an operand is set. If the operand has no type, the value stays
                // Undefined and is tried again on the next read.
                if (this.m_AccessType == TypeClass.Undefined && this.m_Operand != null)
                {
                    if (PlusExpandUtilities.IsSliceSequenceNeeded(this.Operand))
                    {
                        // Slice-sequence operands take their access type from the slice
                        // calculation, which also fills SliceSize and AccessedBitNumber.
                        PlusExpandUtilities.GetSliceWidthAndNumber(this.Operand, out this.m_AccessType, out this.m_SliceSize, out this.m_AccessedBitNumber);
                    }
                    else if (this.Operand.Type != null)
                    {
                        // Otherwise the operand's type class is mapped from the hardware type to
                        // its base type.
                        this.m_AccessType = HWOperandTypeMapping.HWTypeToBaseType(this.Operand.Type.TypeClass);
                    }
                }

                return this.m_AccessType;
            }

            set
            {
                // A set value replaces the computed one. Setting Undefined again lets the next
                // read recompute it.
                this.m_AccessType = value;
            }
        }

        /// <summary>
        /// Gets the type of the sw.
        /// </summary>
        /// <value>
        /// The type of the sw.
        /// </value>
        internal ISplSwType SwType
        {
            get
            {
                // Passes the operand's type straight through. A null operand throws
                // NullReferenceException.
                return this.Operand.Type;
            }
        }

        /// <summary>
        ///  Gets the needed access length for this actual instance in bits.
        /// </summary>
        internal int AreaGrantLenFromOffset
        {
            get
            {
                // Cached in bits. The starting value is the variable size or actual size, which
                // may then be extended to the end of the data block area.
                if (this.m_GrantLen == Undefined)
                {
                    if (PlusExpandUtilities.IsSliceSequenceNeeded(this.Operand))
                    {
                        // Slice accesses grant the modified variable: its byte size times 8, for
                        // example 2 bytes gives 16. GetModifiedVariableSize throws unless the
                        // operand is storage with a modifier.
                        this.m_GrantLen = this.GetModifiedVariableSize() * 8;
                    }
                    else
                    {
                        // All other accesses grant their actual bit size.
                        this.m_GrantLen = this.SizeInBitsActual;
                    }

                    IGlobalAccess access = this.Operand as IGlobalAccess;
                    IDataBlock db = access?.GetBlockBL();
                    // Only global accesses into a data block that is not open are extended.
                    if (db != null && access.IdentState.HasAny(IdentStates.DBOpen) == false)
                    {
                        // instances have template and offset can be 0
                        var layout = ((IIECPLObject)db).BlockInterface.BlockMemoryLayout;
                        if (layout.Block is not null)
                        {
                            // The grant becomes the larger of the size and the remaining area from
                            // the offset onward. For example, an area of 800 bits with offset 96
                            // leaves 704, which replaces a size of 16.
                            int len = layout.Block.GetAreaSize(this.ParameterArea);
                            // GetOffset includes the RelSliceBitOffset in effect at the first
                            // read. The grant is cached and does not follow later changes.
                            len -= this.GetOffset();
                            if (len > this.m_GrantLen)
                            {
                                this.m_GrantLen = len;
                            }
                        }
                    }
                }

                return this.m_GrantLen;
            }
        }

        /// <summary>
        ///  Gets the actual size of operand.
        /// </summary>
        /// <returns>The actual size in bits.</returns>
        internal int SizeInBitsActual
        {
            get
            {
                // Starts from the operand's BitSize. Data blocks, classic char/byte arrays and IEC
                // timers then replace it.
                if (this.m_SizeActual == Undefined)
                {
                    this.m_SizeActual = (int)this.Operand.BitSize;
                    if (this.Operand is IDBBlock)
                    {
                        IDBBlockInternal block = this.Operand as IDBBlockInternal;
                        TypeClass type = block.Type.TypeClass;
                        DatablockType dbType = ((IDBBlock)block).TypeOfDB;
                        if (dbType == DatablockType.This)
                        {
                            IMember member = PlusExpandUtilities.GetThisNavItem(block);
                            // A This block has the padded size of its This navigation member.
                            this.m_SizeActual = member.MemoryLayout.Member.PaddedSize;
                        }
                        else if (type != TypeClass.DB_ANY && (((IIdent)block).IdentState & IdentStates.DBOpen) != IdentStates.DBOpen
                            && (dbType == DatablockType.Instance || dbType == DatablockType.Strukt || dbType == DatablockType.Shared))
                        {
                            // only complete block lenght can be addressed
                            var paraArea = this.ParameterArea;
                            IMemberDataView memberData = ((ITypeOperand)block).GetMemberDataView();
                            var dbMemSize = memberData.BlockMemoryLayout.Block;
                            // Instance, struct and shared blocks that are neither DB_ANY nor open
                            // can only be addressed as a whole parameter area.
                            this.m_SizeActual = dbMemSize.GetAreaSize(paraArea);
                            if (paraArea == ParameterArea.Temp)
                            {
                                // In the Temp area the data begins at the volatile-realm start,
                                // matching GetOffset. For example, an area of 1000 bits with start
                                // 200 gives 800.
                                this.m_SizeActual -= dbMemSize.VolatileRealmStartOfDataBitoffset;
                            }
                        }
                    }
                    else if (PlusExpandUtilities.isClassicCharOrByteArray(this))
                    {
                        int size = PlusExpandUtilities.GetClassicCharOrByteArraySizeInBits((this.Operand as ISimaticStorage));
                        // A result of -1 from the classic array helper keeps the operand's
                        // BitSize.
                        if (size != -1)
                        {
                            this.m_SizeActual = size;
                        }
                    }

                    // This check runs last, so an IEC timer always reports its parent's size,
                    // whatever the branches above set.
                    if (this.IsIECTIMER)
                    {
                        // IEC TIMER is handled as a string in native
                        this.m_SizeActual = (this.Operand as ISimaticStorageExtended).GetParentSize();
                    }
                }

                return this.m_SizeActual;
            }
        }

        /// <summary>
        ///  Gets the actual size of the operand in bytes.
        /// </summary>
        /// <returns>The actual size in bytes.</returns>
        public int SizeInBytesActual
        {
            get
            {
                // Converts the cached bit size with CalcSizeInBytes on every read.
                return this.SizeInBitsActual.CalcSizeInBytes();
            }
        }

        /// <summary>
        /// Gets the size of the classic operand in bytes.
        /// </summary>
        /// <returns>The size in bytes.</returns>
        /// <exception cref="PlusExpandException">The ident is not valid.</exception>
        internal virtual int SizeInBytesCl
        {
            get
            {
                // Not cached; every read evaluates the whole chain again.
                if (this.m_Operand == null)
                {
                    throw new PlusExpandException("The ident is not valid.");
                }

                // AccessType = UNDEFINED causes exception in PlusExpandUtilities.GetMultiInstAreaByteSizeTS()
                if (this.m_Operand is ISimaticStorage access)
                {
                    if (this.IsIECTIMER)
                    {
                        // IsIECTIMER is true only for these two parent types, so one of the two
                        // fixed returns always applies: 16 for a timer parent, 28 for a counter
                        // parent.
                        if (access.ParentOperandType == TypeClass.IECSFBTimer)
                        {
                            return 16;
                        }

                        if (access.ParentOperandType == TypeClass.IECSFBCounter)
                        {
                            return 28;
                        }
                    }

                    if (this.Type != TypeClass.FB && this.Type != TypeClass.SFB)
                    {
                        // Non-instance accesses without a parameter area, and String and WString
                        // accesses, use the actual size.
                        if (this.ParameterArea == ParameterArea.Undefined || this.Type == TypeClass.String || this.Type == TypeClass.WString)
                        {
                            return this.SizeInBytesActual;
                        }
                    }

                    IMember member = access.GetMember();
                    ITypeData typeData = member.TypeData;
                    // Arrays of elementary, non-byte-bool elements and elementary members also use
                    // the actual size.
                    if (typeData.IsArray)
                    {
                        if (typeData.ElementType.Kind == TypeDataKind.Elementary && !access.IsByteBool)
                        {
                            return this.SizeInBytesActual;
                        }
                    }
                    else if (member.TypeData.Kind == TypeDataKind.Elementary)
                    {
                        return this.SizeInBytesActual;
                    }

                    // All other storage, including FB/SFB instances, uses the byte size of the
                    // classic multi-instance area.
                    return PlusExpandUtilities.GetMultiInstAreaByteSize(access, MemoryArea.Classic);
                }

                if (this.m_Operand is IDBBlock dbLock)
                {
                    IBlockMemoryLayout memSizeData = ((ITypeOperand)dbLock).GetMemberDataView().BlockMemoryLayout;
                    // A data block reports the size of its classic area.
                    return memSizeData.Block.ClassicAreaSize.CalcSizeInBytes();
                }

                // Any other operand converts its BitSize.
                return ((int)this.m_Operand.BitSize).CalcSizeInBytes();
            }

            set
            {
                // The property is read-only in practice: any assignment throws.
                throw new PlusExpandException("Not allowed to to set value.");
            }
        }

        /// <summary>
        /// Gets the size of the typesafe operand in bytes.
        /// </summary>
        /// <returns>The size in bytes.</returns>
        /// <exception cref="PlusExpandException">The ident is not valid.</exception>
        internal virtual int SizeInBytesTs
        {
            get
            {
                // Not cached; same structure as SizeInBytesCl but for the type-safe layout.
                if (this.m_Operand == null)
                {
                    throw new PlusExpandException("The ident is not valid.");
                }

                if (this.m_Operand is ISimaticStorage access)
                {
                    // The same fixed sizes as SizeInBytesCl: 16 for a timer parent and 28 for a
                    // counter parent.
                    if (this.IsIECTIMER)
                    {
                        if (access.ParentOperandType == TypeClass.IECSFBTimer)
                        {
                            return 16;
                        }

                        if (access.ParentOperandType == TypeClass.IECSFBCounter)
                        {
                            return 28;
                        }
                    }

                    // Here Static and Temp areas, not Undefined as in SizeInBytesCl, choose the
                    // actual size. Strings do as well.
                    if (this.ParameterArea == ParameterArea.Static || this.ParameterArea == ParameterArea.Temp
                     || this.Type == TypeClass.String || this.Type == TypeClass.WString)
                    {
                        return this.SizeInBytesActual;
                    }

                    if (this.Operand is IAbsoluteGlobalAccess)
                    {
                        // An absolute global access has no type-safe layout, so its size cannot be
                        // taken from a member.
                        throw new PlusExpandException("Cannot determine typesafe size of non typesafe access.");
                    }

                    IMember member = access.GetMember();
                    if (member.TypeData.IsArray)
                    {
                        // Arrays qualify for the actual size only when their operand type is not
                        // Bool and the element is elementary.
                        if (member.TypeData.OperandType != TypeClass.Bool && member.TypeData.ElementType.Kind == TypeDataKind.Elementary)
                        {
                            return this.SizeInBytesActual;
                        }
                    }
                    else if (member.TypeData.Kind == TypeDataKind.Elementary)
                    {
                        return this.SizeInBytesActual;
                    }

                    IMemoryLayout memSizeData = access.GetMember().MemoryLayout;
                    // Everything else uses the member's padded size in the native layout.
                    int size = memSizeData.Member.GetPaddedSize(MemoryLayoutKind.Native);
                    return size.CalcSizeInBytes();
                }

                if (this.m_Operand is IDBBlock dbBlock)
                {
                    // Only data blocks that are neither DB_ANY nor open have a known type-safe
                    // size. Other blocks throw.
                    if ((dbBlock.Type.TypeClass != TypeClass.DB_ANY) && (((IIdent)dbBlock).IdentState & IdentStates.DBOpen) != IdentStates.DBOpen)
                    {
                        var paraArea = this.ParameterArea;
                        IBLBlockInterface blInterface = dbBlock.GetBlock().GetLinkedObject(DataBlockData.GeneratedFromMaster)
                            .GetIECPLObject().BlockInterface;
                        IDatatypeLayout dbMemData = blInterface.BlockMemoryLayout.Datatype;
                        // The size comes from the datatype layout of the block interface linked as
                        // GeneratedFromMaster, using its native padded bit size.
                        return dbMemData.GetSize(MemoryLayoutKind.Native).PaddedBitSize.CalcSizeInBytes();
                    }
                    else
                    {
                        throw new PlusExpandException("Size not determined yet. ");
                    }
                }

                // Any other operand converts its BitSize.
                return ((int)this.m_Operand.BitSize).CalcSizeInBytes();
            }

            set
            {
                throw new PlusExpandException("Not allowed to to set value.");
            }
        }

        /// <summary>
        ///  Returns true if move memory (Move_BA_16..., Move_D_A...) is allowed for this operand
        /// </summary>
        internal bool IsMoveMemAllowed()
        {
            // A missing operand never allows move memory. Otherwise the operand decides.
            if (this.Operand == null)
            {
                return false;
            }
            else
            {
                return this.Operand.IsMoveMemAllowed();
            }
        }

        /// <summary>
        ///  Initializes the array move information of the operand.
        /// </summary>
        private void InitArrayInfos()
        {
            // Only storage operands have array information, so reading ArrayMoveType,
            // ArrayMemberType or ArrayMoveCount on any other operand throws.
            if (!(this.Operand is ISimaticStorage))
            {
                throw new PlusExpandException("Ident must be simatic storage");
            }

            // Non-array types leave all three fields Undefined.
            if (this.Type == TypeClass.Array)
            {
                ISimaticStorage access = this.Operand as ISimaticStorage;
                if (this.Operand is IAbsoluteGlobalAccess)
                {
                    RId2 id2 = new RId2((uint)this.TypeId);
                    // An absolute access has no access objects, so the element type is taken from
                    // the extended operand type of its runtime id.
                    this.m_ArrayMoveType = id2.GetExtendedOperandType();
                }
                else
                {
                    // The last base access object is the accessed array; its element type is
                    // mapped to a base type.
                    this.m_ArrayMoveType = HWOperandTypeMapping.HWTypeToBaseType(access.BaseAccessObjects[access.BaseAccessObjects.Length - 1].ArrayType.TypeClass);
                }

                // The element type is recorded here before the branches below turn the move type
                // into a basic type or a move unit.
                this.m_ArrayMemberType = this.m_ArrayMoveType;
                if (this.m_ArrayMemberType == TypeClass.Bool)
                {
                    if (this.Operand is IAbsoluteGlobalAccess)
                    {
                        // bool array of db_absolute access is stored as moveB count
                        if (access.IsByteBool)
                        {
                            // Absolute bool arrays move in bytes. A byte-bool array takes its byte
                            // count from the bit size; otherwise the bit size is padded with
                            // GetPaddedSize.
                            this.m_ArrayMoveCount = ((int)access.BitSize).CalcSizeInBytes();
                        }
                        else
                        {
                            this.m_ArrayMoveCount = ((int)access.BitSize).GetPaddedSize();
                        }
                    }
                    else
                    {
                        // The element count is the product of all dimension lengths (upper minus
                        // lower plus 1). Only the last dimension is padded, whether there is one
                        // dimension or several.
                        int arrayDims = 0;
                        IDimension[] dimensions = access.BaseAccessObjects[access.BaseAccessObjects.Length - 1].GetMember().TypeData.ArrayDimensions;
                        bool multiDims = dimensions.Length > 1;

                        foreach (var item in dimensions)
                        {
                            int dim = item.UpperBound - item.LowerBound + 1;

                            // only check last bounds for even byte count
                            if (dimensions.Length == 1)
                            {
                                dim = dim.GetPaddedSize();
                            }

                            // The first dimension is recognised by the count still being Undefined
                            // (-1), which depends on the field's initial value.
                            if (this.m_ArrayMoveCount == -1)
                            {
                                this.m_ArrayMoveCount = dim;
                            }
                            else
                            {
                                // For example, with dimensions [0..2, 1..5]: the first pass sets 3
                                // and arrayDims becomes 1; the second pass sees 2 == 1 + 1, pads 5
                                // and multiplies 3 by the padded value.
                                if (multiDims && dimensions.Length == arrayDims + 1)
                                {
                                    dim = dim.GetPaddedSize();
                                }

                                this.m_ArrayMoveCount *= dim;
                            }

                            arrayDims++;
                        }
                    }
                }
                else if (this.m_ArrayMoveType.IsStruct() == false)
                {
                    // simple type element
                    this.m_ArrayMoveType = this.m_ArrayMoveType.GetBasicType();

                    // char array length calculation error in DB Absolut --> see change number 192189
                    if (this.Operand is IAbsoluteGlobalAccess)
                    {
                        // Simple elements are counted as total bits divided by the element bits.
                        // For example, 160 bits of 16-bit elements give 10. Absolute accesses use
                        // the access's bit size, others the member layout.
                        this.m_ArrayMoveCount = (int)(access.BitSize / ParserUtilities.TypeToBitSize(this.m_ArrayMoveType));
                    }
                    else
                    {
                        // Typsicherer Zugriff
                        this.m_ArrayMoveCount = this.GetMemoryLayout().Member.BitSize / ParserUtilities.TypeToBitSize(this.m_ArrayMoveType);
                    }
                }
                else
                {
                    // byte array
                    uint len = access.BitSize;
                    // Struct arrays use the widest unit that divides the bit size evenly: 64 bits
                    // gives Dblockdbx, 32 gives Dwords, 16 gives Sixteens, and anything else gives
                    // Bytes. String is excluded from all three wider units, WString only from the
                    // 64- and 32-bit ones.
                    if (this.m_ArrayMemberType != TypeClass.String && this.m_ArrayMemberType != TypeClass.WString && len % 64 == 0)
                    {
                        this.m_ArrayMoveType = TypeClass.Dblockdbx;
                        this.m_ArrayMoveCount = ((int)access.BitSize).CalcSizeInBytes() / 8;
                    }
                    else if (this.m_ArrayMemberType != TypeClass.String && this.m_ArrayMemberType != TypeClass.WString && len % 32 == 0)
                    {
                        this.m_ArrayMoveType = TypeClass.Dwords;
                        // For example, 96 bits is not a multiple of 64 but is a multiple of 32, so
                        // the move type is Dwords and the count is the byte size divided by 4,
                        // i.e. 3 when the size is 12 bytes.
                        this.m_ArrayMoveCount = ((int)access.BitSize).CalcSizeInBytes() / 4;
                    }
                    else if (this.m_ArrayMemberType != TypeClass.String && len % 16 == 0)
                    {
                        this.m_ArrayMoveType = TypeClass.Sixteens;
                        this.m_ArrayMoveCount = ((int)access.BitSize).CalcSizeInBytes() / 2;
                    }
                    else
                    {
                        this.m_ArrayMoveType = TypeClass.Bytes;
                        this.m_ArrayMoveCount = ((int)access.BitSize).CalcSizeInBytes();
                    }
                }

                // A zero or negative count stops expansion. This covers, for example, a
                // non-absolute bool array whose dimension list is empty, where the count stays -1.
                if (this.m_ArrayMoveCount <= 0)
                {
                    throw new PlusExpandException("Element-Count can not be 0 for arrays.");
                }
            }
        }

        /// <summary>
        ///  Calculates the penalty bytes for a structured simple access. (At the moment this means a UDT with tag-Access)
        /// </summary>
        /// <returns>Penalty bytes</returns>
        private int GetPenaltyBytesForStructuredSimpleAccess()
        {
            // The operand must be a tag access; the cast throws InvalidCastException otherwise.
            // GetPenaltyBytes only calls this for tag accesses of Struct or Paramstruct type.
            ISimpleAccess access = (ISimpleAccess)this.Operand;

            // Goes from the tag's data type to its core object's IEC PL object. The penalty bytes
            // come from that object's block memory layout.
            var iecal = ((IBusinessLogicObject)access.TagBL.DataType).CoreObject.GetIECPLObject();
            var memLayout = iecal.BlockInterface.BlockMemoryLayout;

            return (int)(memLayout.PenaltyBytes);
        }
    }
}
