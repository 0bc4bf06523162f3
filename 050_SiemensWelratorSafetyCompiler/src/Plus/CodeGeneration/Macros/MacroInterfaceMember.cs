using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    /// <summary>
    /// This class represents an interface member of the macro.
    /// </summary>
    internal class MacroInterfaceMember : MacroInterface, IInterfaceMember
    {
        /// <summary>
        /// Macro members exist only in generated code, so most interface queries return fixed
        /// "absent" answers; only name, parent, context, section and type data carry real values.
        /// </summary>
        public MacroInterfaceMember(string name, IInterfaceMember parent, DataMemberContext dataMemberContext, Section section, DataType dataType)
        {
            Name = name;
            Parent = parent;
            DataMemberContext = dataMemberContext;
            // The Array flag is added from the data type even when the caller's context lacks it,
            // so AreYouA(DataMemberContext.Array) matches every array-typed member.
            if (dataType.IsArray)
            {
                DataMemberContext |= DataMemberContext.Array;
            }
            Section = section;
            TypeData = new MacroInterfaceMemberTypeData(dataType);
            // HasParent is fixed at construction; Parent is get-only, so the two cannot drift
            // apart.
            HasParent = parent != null;
            // Must run last: the full name is built from this instance, so Name and Parent have to
            // be assigned before this call.
            FullName = InterfaceMemberHelper.GetFullName(this);
        }

        /// <summary>
        /// Gets the name of this interface member.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the full name of this interface member.
        /// </summary>
        public string FullName { get; }

        /// <summary>
        /// Gets the type data of this interface member.
        /// </summary>
        public ITypeData TypeData { get; }

        /// <summary>
        /// Gets the parent of this interface member.
        /// </summary>
        public IInterfaceMember Parent { get; }

        /// <summary>
        /// Gets the data member context of this interface member.
        /// </summary>
        public DataMemberContext DataMemberContext { get; }

        /// <summary>
        /// Gets the section of this interface member.
        /// </summary>
        public Section Section { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is a reference only member.
        /// This means that it is part of an AT overlay and was declared there.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is a reference only member; otherwise, <c>false</c>.
        /// </value>
        public bool IsReferenceOnlyMember
        {
            // Macro members are never declared inside an AT overlay.
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        /// <value>
        /// The comments.
        /// </value>
        public CoreTextAttribute Comments { get; set; }

        /// <summary>
        /// Returns whether this instance has comments.
        /// </summary>
        /// <value>
        /// <c>True</c> if this instance has comments; otherwise, <c>false</c>.
        /// </value>
        public bool HasComments
        {
            // Always false even when Comments has been set, because this check ignores the
            // settable property.
            get { return false; }
        }

        /// <summary>
        /// Tries to get the comments.
        /// </summary>
        /// <param name="coreTextAttribute">The comments.</param>
        /// <returns><c>True</c> if <see cref="Comments" /> has been set otherwise <c>false</c>.</returns>
        public bool TryGetComments(out CoreTextAttribute coreTextAttribute)
        {
            // The out value is null and the result false even if Comments holds a value.
            coreTextAttribute = null;
            return false;
        }

        /// <summary>
        /// Determines whether this instance has errors.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has errors; otherwise, <c>false</c>.
        /// </value>
        public bool HasErrors
        {
            // A generated member carries no feedback, so it never reports errors.
            get { return false; }
        }

        /// <summary>
        /// Determines whether this instance has the error described by the FeedbackMessage.
        /// </summary>
        /// <param name="feedbackMessage">The feedback message.</param>
        /// <returns></returns>
        public bool ContainsError(FeedbackMessage feedbackMessage)
        {
            // No feedback message ever matches, whatever is passed in, including null.
            return false;
        }

        /// <summary>
        /// Returns the parents of this interface member.
        /// </summary>
        /// <value>
        /// The parents.
        /// </value>
        public IEnumerable<IInterfaceMember> Parents
        {
            // Yields the direct parent first, then its ancestors nearest-first, ending at the
            // root; a member with no parent yields an empty sequence.
            get
            {
                if (Parent != null)
                {
                    yield return Parent;
                    // Recurses through each ancestor's own Parents, so nesting depth n costs about
                    // n levels of nested iterators.
                    foreach (IInterfaceMember parentOfParent in Parent.Parents)
                    {
                        yield return parentOfParent;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has parent.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has parent; otherwise, <c>false</c>.
        /// </value>
        public bool HasParent { get; }

        /// <summary>
        /// Returns the block of this interface member.
        /// </summary>
        /// <value>
        /// The faulty block.
        /// </value>
        /// <exception cref="System.InvalidOperationException">There is no Block. Call HasBlock first.</exception>
        public IOfflineBlockBase Block
        {
            // Always throws; callers must check HasBlock, which is always false.
            get { throw new InvalidOperationException("There is no Block. Call HasBlock first."); }
        }

        /// <summary>
        /// Determines whether this member is part of a block or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has a block; otherwise, <c>false</c>.
        /// </value>
        public bool HasBlock
        {
            // Macro members never belong to a block.
            get { return false; }
        }

        /// <summary>
        /// Gets the UDT.
        /// </summary>
        /// <value>
        /// The UDT.
        /// </value>
        /// <exception cref="System.InvalidOperationException">There is no Udt. Call IsUdt first.</exception>
        public IUdt Udt
        {
            // Always throws; IsUdt is always false, so callers checking it first never reach this.
            get { throw new InvalidOperationException("There is no Udt. Call IsUdt first."); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is determined by a UDT.
        /// </summary>
        /// <value><c>true</c> if this instance is a UDT; otherwise, <c>false</c>.</value>
        public bool IsUdt
        {
            // Macro members are never typed by a UDT.
            get { return false; }
        }

        /// <summary>
        /// Gets the related UDT from type interface.
        /// </summary>
        /// <value>
        /// The related UDT from type interface.
        /// </value>
        /// <exception cref="System.InvalidOperationException">There is no RelatedUdtFromTypeInterface. Call IsMemberOfUdtTypeInterface first.</exception>
        public IUdt RelatedUdtFromTypeInterface
        {
            // Always throws; IsMemberOfUdtTypeInterface is always false.
            get { throw new InvalidOperationException("There is no RelatedUdtFromTypeInterface. Call IsMemberOfUdtTypeInterface first."); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a UDT type interface element.
        /// </summary>
        /// <value><c>true</c> if this instance is a UDT type interface element; otherwise, <c>false</c>.</value>
        public bool IsMemberOfUdtTypeInterface
        {
            // Macro members are never part of a UDT type interface.
            get { return false; }
        }

        /// <summary>
        /// Tries to get the UDT from related type interface.
        /// </summary>
        /// <param name="udt">The UDT.</param>
        /// <returns>True if likes type interface members belongs to a udt.</returns>
        public bool TryGetUdtFromRelatedTypeInterface(out IUdt udt)
        {
            // No UDT is ever reported; the out value is null.
            udt = null;
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a multi instance.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is a multi instance; otherwise, <c>false</c>.
        /// </value>
        public bool IsMultiInstance
        {
            // Macro members are never multi instances.
            get { return false; }
        }

        /// <summary>
        /// Gets multi instance block.
        /// </summary>
        /// <value>
        /// The multi instance block.
        /// </value>
        /// <exception cref="System.InvalidOperationException">There is no MultiInstanceBlock. Call HasMutliInstanceBlock first.</exception>
        public IOfflineBlockBase MultiInstanceBlock
        {
            // Always throws; HasMultiInstanceBlock is always false.
            get { throw new InvalidOperationException("There is no MultiInstanceBlock. Call HasMutliInstanceBlock first."); }
        }

        /// <summary>
        /// Determines whether [has multi instance block].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [has multi instance block]; otherwise, <c>false</c>.
        /// </value>
        public bool HasMultiInstanceBlock
        {
            // No multi instance block exists for a macro member.
            get { return false; }
        }

        /// <summary>
        /// Tries to get multi instance block.
        /// </summary>
        /// <param name="multiInstanceBlock">The multi instance block.</param>
        /// <returns></returns>
        public bool TryGetMultiInstanceBlock(out IOfflineBlockBase multiInstanceBlock)
        {
            // The out value is null and the result false in every case.
            multiInstanceBlock = null;
            return false;
        }

        /// <summary>
        /// Gets the multi instance parent.
        /// </summary>
        /// <value>
        /// The multi instance parent.
        /// </value>
        public IInterfaceMember MultiInstanceParent
        {
            // Null here means there is no multi instance parent, which matches IsMultiInstance
            // being false.
            get { return null; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is member of multi instance deep.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is member of multi instance deep; otherwise, <c>false</c>.
        /// </value>
        public bool IsMemberOfMultiInstanceDeep
        {
            // Macro members never sit beneath a multi instance.
            get { return false; }
        }

        /// <summary>
        /// Gets the indices from the declaration. E.g. 0 in "MyArray[0]"
        /// </summary>
        /// <value>
        /// The indices of the array.
        /// </value>
        public Int32[][] ArrayIndices
        {
            // Null even for array members; the bounds are exposed through TypeData.ArrayDimensions
            // instead.
            get { return null; }
        }

        /// <summary>
        /// Gets the name of the array (without indices). E.g. "MyArray" in "MyArray[0]"
        /// </summary>
        /// <value>
        /// The name of the array.
        /// </value>
        public string ArrayName
        {
            // Null even for array members, since the name is stored as given.
            get { return null; }
        }

        /// <summary>
        /// Shall  be true if the member is of the given type.
        /// </summary>
        /// <param name="expected">The expected.</param>
        /// <returns>True if this is a member of context expected, otherwise false.</returns>
        public bool AreYouA(DataMemberContext expected)
        {
            // A subset test on flags: every bit in expected must be set here. An expected value of
            // zero always matches, and Array | Input needs both flags set.
            return (expected & DataMemberContext) == expected;
        }

        /// <summary>
        /// Shall returns true if the member is of type a and not type b.
        /// </summary>
        /// <param name="a">The a.</param>
        /// <param name="b">The b.</param>
        /// <returns>True if this is a member of the given context and not of the context b, otherwise false.</returns>
        public bool AreYouAAndNotB(DataMemberContext a, DataMemberContext b)
        {
            // True only when a is fully contained in the context and b is not fully contained; a
            // partial overlap with b still counts as "not B".
            return AreYouA(a) && AreYouNotA(b);
        }

        /// <summary>
        /// Shall returns true if the member is not of the given type.
        /// </summary>
        /// <param name="expected">The expected.</param>
        /// <returns>Only if this is a Member of type <paramref name="expected"/> this function returns true.</returns>
        public bool AreYouNotA(DataMemberContext expected)
        {
            // True when at least one flag of expected is missing, not when all are missing.
            return !AreYouA(expected);
        }

        /// <summary>
        /// Represents the type data of the interface member. E.g. a bool or struct.
        /// </summary>
        public DataMemberContext GetDataMemberContextAndTypeData(out ITypeData typeData)
        {
            // The context and type data were given at construction.
            typeData = TypeData;
            return DataMemberContext;
        }

        public DataMemberContext GetDataMemberContextAndTypeData(Lazy<ITypeData> lazyParentTypeData, out ITypeData typeData)
        {
            return GetDataMemberContextAndTypeData(out typeData);
        }

        public bool TryGetExplizitIdbValue<T>(out T value)
        {
            // Explicit values stand only in instance data blocks; a macro member has no block.
            value = default(T);
            return false;
        }

        private class MacroInterfaceMemberTypeData : ITypeData
        {
            /// <summary>
            /// Only the operand type, the array flag and the dimensions are filled in; every other
            /// property keeps its default (null, false or zero).
            /// </summary>
            public MacroInterfaceMemberTypeData(DataType dataType)
            {
                OperandType = dataType.OperandType;
                IsArray = dataType.IsArray;
                // ArrayDimensions stays null for non-array types, so callers must check IsArray
                // before reading it.
                if (IsArray)
                {
                    // ToArray takes a snapshot of the bounds at construction, so later changes to
                    // the data type are not reflected.
                    var arrayDims =
                        dataType.ArrayBounds.Select(t => new MacroInterfaceArrayDimensions(t)).ToArray();
                    ArrayDimensions = arrayDims;
                }
            }

            /// <summary>
            /// Gets the display name of the type data object.
            /// Collection types are WelratorArray, OpnArray, OpnPlainArray, OpnVectorArray (time types !)
            /// There are less object based types than type class types, because exactly 2 types CHAR and BYTE are represented by 1 object.
            /// These BYTEs is declared by hand.
            /// That's way we have some more type classes.
            /// </summary>
            /// <value>
            /// The type of the base operand.
            /// </value>
            public string DisplayName { get; }

            /// <summary>
            /// Gets the DataType Class (Kind)
            /// </summary>
            /// <value>
            /// The kind.
            /// </value>
            public TypeDataKind Kind { get; }

            /// <summary>
            /// Gets a value indicating whether this instance is valid.
            /// </summary>
            /// <value>
            /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
            /// </value>
            public bool IsValid { get; }

            /// <summary>
            /// Gets the type of the operand.
            /// </summary>
            /// <value>
            /// The type of the operand.
            /// This is the object interpretated type. E.g. S5Time or Time returns "Time".
            /// In oposite the information type is S5Time or Opns.
            /// </value>
            public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass OperandType { get; }

            /// <summary>
            /// Gets the type of the base operand if this instance represents an array.
            /// </summary>
            /// <value>
            /// The type of the base operand.
            /// </value>
            public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass BaseOperandType { get; }

            /// <summary>
            /// Gets the id in RL3 format.
            /// </summary>
            /// <returns>Returns the id in RL3 format.</returns>
            public Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 RId { get; }

            /// <summary>
            /// Returns the bit size of the type
            /// </summary>
            public uint BitSize { get; }

            /// <summary>
            /// Gets the type default value.
            /// </summary>
            public string TypeDefaultValue { get; }

            /// <summary>
            /// Gets a value indicating whether this instance is a reference.
            /// </summary>
            /// <value><c>true</c> if this instance is a reference; otherwise, <c>false</c>.</value>
            public bool IsReference { get; }

            /// <summary>
            /// If the current object is a reference type (ANY or POINTER), it returns which type, we are referencing.
            /// Otherwise RefToKind.NotSet is returned
            /// </summary>
            /// <value>
            /// The reference to.
            /// </value>
            public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind RefTo { get; }

            /// <summary>
            /// Gets a value indicating whether this instance is an array.
            /// If this flag is true you may get the <see cref="ElementType" />
            /// </summary>
            /// <value><c>true</c> if this instance is an array; otherwise, <c>false</c>.</value>
            public bool IsArray { get; }

            /// <summary>
            /// Gets the array Dimensions.
            /// </summary>
            /// <value>
            /// The array Dimensions list.
            /// </value>
            public IDimension[] ArrayDimensions { get; }

            /// <summary>
            /// Gets the  element type <see cref="ITypeData" /> instance if this is an array.
            /// </summary>
            /// <value>
            /// The element type.
            /// </value>
            public ITypeData ElementType { get; }

            /// <summary>
            /// Gets the size of the element BitSize.
            /// </summary>
            /// <value>
            /// The size of the element.
            /// </value>
            public uint ElementBitSize { get; }

            /// <summary>Gets a value indicating whether this instance is an STRING or WSTRING.</summary>
            /// <value><c>true</c> if this instance is an STRING or WSTRING otherwise, <c>false</c>.</value>
            public bool IsAnyString { get; }

            /// <summary>
            /// Gets the maximum length of the string including a <see cref="F:System.Char.MinValue" /> <see cref="F:System.Char.MinValue" /> terminator.
            /// a string reserves one char for internal use.
            /// From IEC81131: The length value, "n", may be omitted. In this case, the default length value, maximum value of n, shall be 254. The maximum value depends on the configuration of the device.
            /// </summary>
            /// <value>
            /// The maximum length of the string.
            /// </value>
            public int MaxStringLength { get; }

            /// <summary>
            /// Gets a value indicating whether this instance is an external type (UDT or Library block).
            /// </summary>
            /// <value><c>true</c> if this instance is external type; otherwise, <c>false</c>.</value>
            public bool IsExternalType { get; }

            /// <summary>Gets a value indicating whether this instance is symbolic access block (FB or FC is with symbolic access.</summary>
            /// <value><c>true</c> if this instance is symbolic access block; otherwise, <c>false</c>.</value>
            public bool IsSymbolicAccessBlock { get; }

            /// <summary>
            /// Gets a value indicating whether this instance is a library type (System FB within the library branch).
            /// </summary>
            /// <value><c>true</c> if this instance is library type; otherwise, <c>false</c>.</value>
            public bool IsLibraryType { get; }

            /// <summary>
            /// Gets the library block reference which is used to identify a block inside a library.
            /// </summary>
            /// <value>
            /// The library block reference.
            /// </value>
            public LibBlockRef LibBlockRef { get; }

            /// <summary>
            /// Gets the module block reference which is used to identify a block from a module (e.g. Sinamics_S)
            /// </summary>
            /// <value>
            /// The library block reference.
            /// </value>
            public ExtBlockRef ExtBlockRef { get; }

            /// <summary>
            /// Gets a value indicating whether this instance is type of multi instance. Multi instances are normal fb or udt's but declared within static and has been "re-used" via extended call comment.
            /// </summary>
            /// <value><c>true</c> if this instance is multi instance; otherwise, <c>false</c>.</value>
            public bool IsMultiInstance { get; }

            /// <summary>
            /// Gets a value indicating whether this instance is or contains array of named value type.
            /// </summary>
            /// <value><c>true</c> if this instance is or contains array of named value type; otherwise, <c>false</c>.</value>
            public bool ReferencesNamedValueType { get; }

            /// <summary>
            /// To secure performance critical code E.g. using NORM_X the array info is a compressed array of indexers.
            /// </summary>
            /// <seealso cref="IDimension" />
            public Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 GetCurrentRId() => RId;

            public string GetTypeNameWithoutConstants(bool resolveGlobalConstants = false) => DisplayName;

            // A macro member's type is never external (IsExternalType is false) and names no named value type.
            public ICoreObject GetExternalType() => null;

            public Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject GetExternalBlockLogic() => null;

            public ICoreObject GetDirectLinkedExternalTypeForFailsafeCompile() => null;

            public Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects.INamedValueType TryGetNamedValueType() => null;

            public bool IsType(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType) => OperandType == operandType;

            private class MacroInterfaceArrayDimensions : IDimension
            {
                /// <summary>
                /// Gets a value indicating whether this instance is dynamic.
                /// This is the case if either lower or upper bound is not defined,
                /// it will be handled as (-).(-) index
                /// </summary>
                /// <value>
                /// <c>true</c> if this instance is dynamic; otherwise, <c>false</c>.
                /// </value>
                public bool IsDynamic { get; }

                /// <summary>
                /// Gets the lower bound.
                /// </summary>
                /// <value>
                /// The lower bound.
                /// </value>
                public int LowerBound { get; }

                /// <summary>
                /// Gets the upper bound.
                /// </summary>
                /// <value>
                /// The upper bound.
                /// </value>
                public int UpperBound { get; }

                /// <summary>
                /// Gets details about the lower boundary
                /// </summary>
                public IBoundary LowerBoundary { get; }

                /// <summary>
                /// Gets details about the upper boundary
                /// </summary>
                public IBoundary UpperBoundary { get; }

                /// <summary>
                /// Initializes a new instance of the <see cref="MacroInterfaceArrayDimensions"/> class.
                /// </summary>
                /// <param name="bounds">The bounds.</param>
                // The bounds come from a data type the macro generation built, which checked them.
                public DimensionError Check(bool smallArrayLimits) => DimensionError.None;

                public MacroInterfaceArrayDimensions(ArrayBounds bounds)
                {
                    // Only the flag and the numeric bounds are copied; LowerBoundary and
                    // UpperBoundary stay null.
                    IsDynamic = bounds.IsDynamic;
                    LowerBound = bounds.LowerBound;
                    UpperBound = bounds.UpperBound;
                }
            }
        }
    }
}
