/*
 * Wraps one block-interface member as a failsafe data member: most properties pass straight
 * through to the wrapped member, while typed value access, classification and navigation are
 * computed here. Value text is parsed by the syntax checker against the member's operand type and
 * converted to the caller's type. Setting a value goes the other way, through the data member
 * converter. The member's kind is a flag combination of its own type and the kind of its nearest
 * structured parent, found by walking up past sections and roots. Parents, children and inserted
 * members come back as new wrappers from the block interface factory. The owning block, the
 * multi-instance block, the section container and the reference-only flag are cached per instance
 * after first use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using TypeDataKind = Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;

namespace Siemens.Welrator.Safety.Interface.BlockInterface
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Each navigation call builds a new wrapper over an existing member, so wrappers are compared
    /// by the member they wrap rather than by reference (see Equals).
    /// </summary>
    [DebuggerDisplay("{DebugString(),nq}")]
    internal class FDataMember : FOM.IFDataMember
    {
        /// <summary>
        /// Every dependency except the interface is required and throws ArgumentNullException when
        /// null. A null interface is accepted; block, UDT and multi-instance queries that depend on
        /// it then report nothing found.
        /// </summary>
        public FDataMember(
            IMember member, 
            IBlockInterfaceFactory blockInterfaceFactory, 
            ISyntaxCheck syntaxChecker,
            IDataMemberConverter dataMemberConverter,
            FOM.IFailsafeObjectFactory failsafeObjectFactory,
            FOM.IInterface @interface)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }
            if (blockInterfaceFactory == null)
            {
                throw new ArgumentNullException("blockInterfaceFactory");
            }
            if (syntaxChecker == null)
            {
                throw new ArgumentNullException("syntaxChecker");
            }

            if (dataMemberConverter == null)
            {
                throw new ArgumentNullException("dataMemberConverter");
            }

            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            m_SyntaxChecker = syntaxChecker;
            m_DataMemberConverter = dataMemberConverter;
            m_Member = member;
            m_BlockInterfaceFactory = blockInterfaceFactory;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            // Interface is stored unchecked and never reassigned; child and parent wrappers
            // receive this same instance.
            Interface = @interface;
        }

        /// <summary>
        /// Parses the current Value text; empty or unparsable text yields default(T) instead of an
        /// exception.
        /// </summary>
        public T GetValue<T>()
        {
            return GetValueInternal<T>(Value);
        }

        /// <summary>
        /// Returns false only when the value text is null or empty. Any non-empty text returns
        /// true, even when parsing then falls back to default(T).
        /// </summary>
        public bool TryGetValue<T>(out T value)
        {
            string stringValue = Value;
            if (string.IsNullOrEmpty(stringValue))
            {
                value = default(T);
                return false;
            }

            value = GetValueInternal<T>(stringValue);
            return true;
        }

        /// <summary>
        /// Lets the syntax checker validate the text against the member's operand type and fill an
        /// init info. The member's data type then picks which raw field is read, and
        /// Convert.ChangeType turns that field into T. For example, a UDInt field converted to T =
        /// int throws OverflowException when the value is above Int32.MaxValue.
        /// </summary>
        private T GetValueInternal<T>(string stringValue)
        {
            IInitInfo initInfo;
            // The empty check comes first, so the syntax checker is never called with empty text.
            if (!string.IsNullOrEmpty(stringValue) && m_SyntaxChecker.InitValue(stringValue, TypeData.OperandType, out initInfo))
            {
                switch (initInfo.DataType)
                {
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.Bool:
                        // A bool target gets the parsed flag directly. Any other target type
                        // converts the integer field instead.
                        if (typeof(T) == typeof(bool))
                        {
                            return (T)(object)initInfo.BoolValue;
                        }
                        return (T)Convert.ChangeType(initInfo.S7IntVal, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.Byte: return (T)Convert.ChangeType(initInfo.ByteValue, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.Char: return (T)Convert.ChangeType(initInfo.ByteValue, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.SInt: return (T)Convert.ChangeType(initInfo.SIntValue, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.UChar: return (T)Convert.ChangeType(initInfo.UIntVal, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.USInt: return (T)Convert.ChangeType(initInfo.UIntVal, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.Int: return (T)Convert.ChangeType(initInfo.S7IntVal, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.UInt: return (T)Convert.ChangeType(initInfo.UIntVal, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.DInt: return (T)Convert.ChangeType(initInfo.DintVal, typeof(T));
                    // Time values are read from the same signed 32-bit field as DInt.
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.Time: return (T)Convert.ChangeType(initInfo.DintVal, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.UDInt: return (T)Convert.ChangeType(initInfo.UDintVal, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.LInt: return (T)Convert.ChangeType(initInfo.LIntVal, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.ULInt: return (T)Convert.ChangeType(initInfo.ULIntVal, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.Word: return (T)Convert.ChangeType(initInfo.WordVal, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.WChar: return (T)Convert.ChangeType(initInfo.WordVal, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.DWord: return (T)Convert.ChangeType(initInfo.DwordVal, typeof(T));
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.LWord: return (T)Convert.ChangeType(initInfo.LWordVal, typeof(T));
                    // A date and time is converted to DateTime ticks first, so T must be able to
                    // hold a long (for example long or decimal).
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.DateAndLTime: return (T)Convert.ChangeType(GetDateTimeAsLong(initInfo.DateAndLTimeVal), typeof(T));
                }
            }

            // Reached when the text is empty, fails the syntax check, or has a data type with no
            // case above (for example Real or String).
            return default(T);
        }

        /// <summary>
        /// The converter produces text for this member's operand type, and the private Value setter
        /// writes it only if it differs from the current text.
        /// </summary>
        public void SetValue(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            Value = m_DataMemberConverter.GetStringValue(TypeData.OperandType, value);
        }

        /// <summary>
        /// Clearing the display value removes the explicit value, so HasExplicitValue turns false
        /// afterwards.
        /// </summary>
        public void ResetValue()
        {
            m_Member.DisplayValue = null;
        }
        
        /// <summary>
        /// Reports a value only when the member belongs to a block that is an instance data block
        /// and has an explicit display value. NVT members are first resolved through
        /// ResolvePossibleNvtExplicitValue.
        /// </summary>
        public bool TryGetExplizitIdbValue<T>(out T value)
        {
            if (HasBlock && Block is FOM.IFInstanceDataBlock && m_Member != null)
            {
                var displayValue = ResolvePossibleNvtExplicitValue<T>(m_Member.DisplayValue);
                if (!string.IsNullOrEmpty(displayValue))
                {
                    value = GetValueInternal<T>(displayValue);
                    return true;
                }
            }

            value = default(T);
            return false;
        }

        /// <summary>
        /// For an NVT member, a non-empty display value is replaced by the relational Value. An
        /// empty display value stays empty unless the current value equals the type default, in
        /// which case the type default text is returned.
        /// </summary>
        private string ResolvePossibleNvtExplicitValue<T>(string displayValue)
        {
            // If this is an NVT the value is stored in Member.Value
            if (IsNvt)
            {
                // If this is an NVT and the display value is empty then the value has been deleted or the value has not been set.
                // If the value has been deleted, then the value is the same as that of the type default value.
                if (string.IsNullOrEmpty(displayValue))
                {
                    // Both sides are parsed as T before comparing, so differently written texts
                    // with the same value count as equal.
                    if (GetValueInternal<T>(Value).Equals(GetValueInternal<T>(m_Member.TypeData.TypeDefaultValue)))
                    {
                        displayValue = m_Member.TypeData.TypeDefaultValue;
                    }
                }
                else
                {
                    // If not delete operation or null/empty pass it as the same.
                    displayValue = Value;
                }
            }

            return displayValue;
        }

        public bool IsNvt => m_Member.TypeData.ReferencesNamedValueType;
        
        /// <summary>
        /// Returns false for operand types that are not multi-instance. For reduced blocks, it
        /// defers to the validity-checked cache. Otherwise it resolves the function block and keeps
        /// a wrapper that is rebuilt only when the resolved core object changes.
        /// </summary>
        public bool TryGetMultiInstanceBlock(out FOM.IOfflineBlockBase multiInstanceBlock)
        {
            multiInstanceBlock = null;
            var typeData = m_Member.TypeData;

            // The out value is still null here, so this returns false.
            if (!CheckIsMultiInstance(typeData.OperandType))
            {
                return multiInstanceBlock != null;
            }

            // IsMultiInstanceBlockCacheAvailable is computed once per wrapper, so the branch
            // chosen here stays the same for the wrapper's lifetime.
            if (IsMultiInstanceBlockCacheAvailable)
            {
                return TryGetMultiInstanceBlockCache(typeData, out multiInstanceBlock);
            }

            if (!TryGetMultiInstanceFunctionBlock(typeData, out var fbViaMultiInstance))
            {
                return multiInstanceBlock != null;
            }

            // Comparing against the cached core object avoids creating a new failsafe wrapper on
            // every call while still following a changed type reference.
            if (m_MultiInstanceBlockCache == null || !m_MultiInstanceBlockCache.Item1.Equals(fbViaMultiInstance))
            {
                m_MultiInstanceBlockCache = new Tuple<ICoreObject, FOM.IOfflineBlockBase>(
                    fbViaMultiInstance,
                    m_FailsafeObjectFactory.Create<FOM.IOfflineBlockBase>(fbViaMultiInstance));
            }

            multiInstanceBlock = m_MultiInstanceBlockCache.Item2;

            return multiInstanceBlock != null;
        }

        /// <summary>
        /// Succeeds only when the owning interface is a type interface that has a UDT.
        /// </summary>
        public bool TryGetUdtFromRelatedTypeInterface(out FOM.IUdt udt)
        {
            udt = null;

            if (Interface is FOM.ITypeInterface typeInterface)
            {
                udt = typeInterface.Udt;
            }

            return udt != null;
        }

        /// <summary>
        /// True only when an explicit display value exists and the effective value text is
        /// identical to the type's default text, i.e. the user explicitly entered the default.
        /// </summary>
        public bool HasUserDefinedDefaultValue => !string.IsNullOrEmpty(m_Member.DisplayValue) && Value == TypeDefaultValue;

        /// <summary>
        /// The null-conditional makes a missing member count as having no explicit value.
        /// </summary>
        public bool HasExplicitValue => !string.IsNullOrEmpty(m_Member?.DisplayValue);

        public bool HasErrors => m_Member.HasErrors;

        public bool ContainsError(FeedbackMessage feedbackMessage)
        {
            // The feedback message is first mapped to its id through the default map, and is then
            // matched against the compile messages of all member properties.
            var feedbackMessageId = FeedbackMessageMap.Default.GetFeedbackMessageId(feedbackMessage);
            var compileMessages = m_Member.GetErrors(MemberProperty.AllProperties);
            // Comparing with true treats a null message list the same as "no match".
            return compileMessages?.Any(t => t.FeedbackMessageId == feedbackMessageId) == true;
        }

        /// <summary>
        /// String and WString members expose no children even though the underlying member may have
        /// some (their characters). Section entries are flattened, so their children appear
        /// directly at this level. The result is lazy: each enumeration creates new wrappers.
        /// </summary>
        public IEnumerable<FOM.IFDataMember> Children
        {
            get
            {
                if (TypeData.OperandType == Lang.Types.DOLExternal.TypeSystem.TypeClass.String || TypeData.OperandType == Lang.Types.DOLExternal.TypeSystem.TypeClass.WString)
                {
                    yield break;
                }

                var children = m_Member.Children;
                if (children == null)
                {
                    yield break;
                }

                // The Lazy ensures Interface is read at most once per enumeration and only if a
                // child is actually produced.
                var @interface = new Lazy<FOM.IInterface>(() => Interface, false);
                foreach (var item in children)
                {
                    // A child that is not a section is wrapped and returned as is. Only sections
                    // are unwrapped one level below.
                    if (!item.IsSection)
                    {
                        yield return m_BlockInterfaceFactory.CreateFDataMember(item, @interface.Value, m_SyntaxChecker);
                        continue;
                    }

                    //Sections are technical levels between DataMembers. We want to avoid sections for navigation.
                    if (item.Children == null)
                    {
                        continue;
                    }

                    foreach (var child in item.Children)
                    {
                        yield return m_BlockInterfaceFactory.CreateFDataMember(child, @interface.Value, m_SyntaxChecker);
                    }
                }
            }
        }

        /// <summary>
        /// The explicit interface implementations forward to the public members so that callers
        /// typed against the base interface see the same navigation.
        /// </summary>
        IEnumerable<FOM.IInterfaceMember> FOM.IInterfaceMember.Children => Children;

        FOM.IInterfaceMember FOM.IInterfaceMember.Parent => Parent;

        IEnumerable<FOM.IInterfaceMember> FOM.IInterfaceMember.Parents => Parents;
        
        /// <summary>
        /// The block is resolved once per wrapper through BlockBaseCache.
        /// </summary>
        public bool HasBlock => TryGetBlock(out FOM.IOfflineBlockBase _);

        /// <summary>
        /// Throws FomException when the interface is not a block interface or has no block; check
        /// HasBlock first.
        /// </summary>
        public FOM.IOfflineBlockBase Block
        {
            get
            {
                if (TryGetBlock(out FOM.IOfflineBlockBase block))
                {
                    return block;
                }

                throw new FOM.FomException("This datamember has no block assigned! Ask HasBlock before.");
            }
        }

        FOM.IInterfaceMember FOM.IInterfaceMember.MultiInstanceParent => MultiInstanceParent;

        /// <summary>
        /// Recursive: true if the direct structured parent is a multi-instance, or if any ancestor
        /// further up is.
        /// </summary>
        public bool IsMemberOfMultiInstanceDeep => ParentIsMultiInstance || (HasParent && Parent.IsMemberOfMultiInstanceDeep);

        public bool IsReferenceOnlyMember
        {
            get
            {
                // Computed once and cached in a nullable field. Because && binds tighter than ||,
                // TimeData and Variant members are reference-only in any section. Other members
                // qualify only in the Static section, when they are a member of a combined type
                // but not of a multi-instance, or a combined type but not a multi-instance.
                return m_IsReferenceOnlyMember ?? (m_IsReferenceOnlyMember =
                    Section == Lang.BlockInterface.DOLExternal.Section.Static
                    && (AreYouAAndNotB(FOM.DataMemberContext.MemberOfCombinedType, FOM.DataMemberContext.MemberOfMultiInstance)
                        || AreYouAAndNotB(FOM.DataMemberContext.CombinedType, FOM.DataMemberContext.MultiInstance))
                    || OperandType == Lang.Types.DOLExternal.TypeSystem.TypeClass.TimeData
                    || OperandType == Lang.Types.DOLExternal.TypeSystem.TypeClass.Variant).Value;
            }
        }

        /// <summary>
        /// Flag test: every bit set in expected must also be set in the member's context. For
        /// example, asking for MemberOfStruct is true for a member of a struct whatever its own
        /// type bits are.
        /// </summary>
        public bool AreYouA(FOM.DataMemberContext expected)
        {
            return (expected & DataMemberContext) == expected;
        }

        public bool AreYouAAndNotB(FOM.DataMemberContext a, FOM.DataMemberContext b)
        {
            return AreYouA(a) && AreYouNotA(b);
        }

        public bool AreYouNotA(FOM.DataMemberContext expected)
        {
            return !AreYouA(expected);
        }

        public bool IsMemberOfUdtTypeInterface => TryGetUdtFromRelatedTypeInterface(out FOM.IUdt _);

        public FOM.IUdt RelatedUdtFromTypeInterface
        {
            get
            {
                if (TryGetUdtFromRelatedTypeInterface(out FOM.IUdt udt))
                {
                    return udt;
                }

                throw new FOM.FomException("This datamember is not a related udt type! Ask IsMemberOfUdtTypeInterface before.");
            }
        }

        public string Comment
        {
            get { return m_Member.Comment; }
            set { m_Member.Comment = value; }
        }

        /// <summary>
        /// The padded size is divided by eight with integer truncation; a padded size of 16 gives 2
        /// bytes.
        /// </summary>
        public int ByteLength => (int)m_Member.MemoryLayout.Member.PaddedSize / 8;

        /// <summary>
        /// The getter throws when no comment exists from any source; check HasComments or use
        /// TryGetComments.
        /// </summary>
        public CoreTextAttribute Comments
        {
            get
            {
                if (!TryGetComments(out var comments))
                {
                    throw new InvalidOperationException("This data member has no comments. Call HasComments before accessing it.");
                }

                return comments;
            }

            set { m_Member.SetComment(value); }
        }

        public string FullName => FOM.InterfaceMemberHelper.GetFullName(this);

        public ITypeData TypeData => m_Member.TypeData;

        public TypeDataKind InsideExternal => m_Member.InsideExternal;

		/// <summary>
        /// Gets or sets the remanence of a datamember.
        /// </summary>
        public ParameterArea Remanence
        {
            get
            {
                return m_Member.Remanence;
            }
            set
            {
                m_Member.Remanence = value;
            }
        }

        public string LibraryGenericDisplayMemberName
        {
            get
            {
                // There is no API for retrieving the GenericName from the PlcLanguages side (PLI through FOM...), so we need to leave the public API :(
                var attributes = (Lang.PLInternal.BlockInterface.IParameterAttributesInternal)m_Member.GetService(typeof(Lang.PLInternal.BlockInterface.IParameterAttributesInternal));

                if (!string.IsNullOrEmpty(attributes.GenericName))
                {
                    return attributes.GenericName;
                }

                return Name;
            }
        }

        public bool IsCommentUserReadOnly => m_Member.IsCommentUserReadOnly;

        public bool IsHmiAccessible
        {
            get { return m_Member.IsHmiAccessible; }
            set { m_Member.IsHmiAccessible = value; }
        }

        public bool SetPoint
        {
            get { return m_Member.SetPoint; }
            set { m_Member.SetPoint = value; }
        }

        public bool IsDeletable => m_Member.IsDeletable;

        public bool IsUserDeletable => m_Member.IsUserDeletable;

        public bool IsUserVisible
        {
            get { return m_Member.IsUserVisible; }
            set { m_Member.IsUserVisible = value; }
        }

        public bool IsUserReadOnly
        {
            get { return m_Member.IsUserReadOnly; }
            set { m_Member.IsUserReadOnly = value; }
        }

        public string Name
        {
            get { return m_Member.Name; }
            set { m_Member.Name = value; }
        }

        public Lang.BlockInterface.DOLExternal.Section Section => m_Member.Section;

        public string TypeDefaultValue => m_Member.TypeData.TypeDefaultValue;

        public bool TryGetComments(out CoreTextAttribute coreTextAttribute)
        {
            coreTextAttribute = m_Member.GetComments(CommentSource.Any);
            return coreTextAttribute != null;
        }

        public bool HasComments => m_Member.GetComments(CommentSource.Any) != null;

        public string TypeName
        {
            get { return m_Member.TypeName; }
            set { m_Member.TypeName = value; }
        }

        public string Value
        {
            get
            {
                // NVT members read the relational value source; all others read the default
                // source.
                var valueSource = IsNvt ? ValueSource.NVTRelational  :  ValueSource.Default;

                // A missing value content becomes an empty string, so Value is never null.
                return m_Member.GetValueContent(valueSource)?.GetStringValue() ?? String.Empty;
            }

            private set
            {
                // Writing only on change avoids an unnecessary member update when the converted
                // text is the same as the current one.
                if (!Value.Equals(value))
                {
                    m_Member.SetValue(value, true);
                }
            }
        }

        public bool IsMultiInstance => CheckIsMultiInstance(OperandType);

        public FOM.IInterface Interface { get; }

        public FOM.IOfflineBlockBase MultiInstanceBlock
        {
            get
            {
                if (TryGetMultiInstanceBlock(out var multiInstanceBlock))
                {
                    return multiInstanceBlock;
                }

                throw new InvalidOperationException(
                    "This instance doesn't represent a multiinstance. Call IsMultiInstance before accessing the MultiInstanceBlock object!");
            }
        }

        /// <summary>
        /// Checks that a function block can be resolved, but does not create or cache the failsafe
        /// wrapper the way TryGetMultiInstanceBlock does.
        /// </summary>
        public bool HasMultiInstanceBlock
        {
            get
            {
                var typeData = m_Member.TypeData;
                return CheckIsMultiInstance(typeData.OperandType) && TryGetMultiInstanceFunctionBlock(typeData, out _);
            }
        }

        public FOM.IUdt Udt
        {
            get
            {
                // Checks IsUdt first, which also requires an external type, so the factory below
                // is only reached when one exists.
                if (!IsUdt || m_Member == null)
                {
                    throw new FOM.FomException("This DataMember is no Udt. Please ask IsUdt before.");
                }


                // Creates a new failsafe UDT object from the external type on every access.
                return m_FailsafeObjectFactory.Create<FOM.IUdt>(m_Member.TypeData.GetExternalType());
            }
        }

        /// <summary>
        /// Requires the Udt flag in the member context and a resolvable external type.
        /// </summary>
        public bool IsUdt
        {
            get
            {
                if (!AreYouA(FOM.DataMemberContext.Udt))
                {
                    return false;
                }

                return m_Member?.TypeData.GetExternalType() != null;
            }
        }

        /// <summary>
        /// Only members whose structured parent is an array have indices; otherwise this throws.
        /// </summary>
        public int[][] ArrayIndices
        {
            get
            {
                if (!AreYouAMemberOfArray())
                {
                    throw new InvalidOperationException("This instance doesn't have array indices! Call IsMemberOfArrayFirst!");
                }

                return m_Member.MemberID.IndicesArray;
            }
        }

        public int AbsoluteOffset
        {
            get
            {
                var memberLayout = m_Member.MemoryLayout;
                // Int32.MinValue marks a member that has no layout entry.
                return memberLayout.Member?.AbsoluteOffset ?? Int32.MinValue;
            }
        }

        public string ArrayName
        {
            get
            {
                if (!AreYouAMemberOfArray())
                {
                    throw new InvalidOperationException("This instance doesn't have an array name! Call IsMemberOfArrayFirst!");
                }

                // Uses the raw parent, which for array elements is the array member itself.
                return ((IMemberBase)m_Member.Parent).Name;
            }
        }

        /// <summary>
        /// Uses the same parent lookup as Parent, so sections and the root are skipped.
        /// </summary>
        private bool AreYouAMemberOfArray()
        {
            return TryGetParentTypeData(out var parentTypeData) && parentTypeData.IsArray;
        }

        /// <summary>
        /// Throws when GetParentMember finds no structured parent; each access returns a new
        /// wrapper.
        /// </summary>
        public FOM.IFDataMember Parent
        {
            get
            {
                var memberContainer = GetParentMember();
                if (memberContainer == null)
                {
                    throw new InvalidOperationException("Call HasParent before accessing it.");
                }

                return m_BlockInterfaceFactory.CreateFDataMember(memberContainer, Interface, m_SyntaxChecker);
            }
        }

        public bool HasParent => GetParentMember() != null;

        /// <summary>
        /// Yields the ancestor chain nearest first by recursing through each parent's own Parents.
        /// </summary>
        public IEnumerable<FOM.IFDataMember> Parents
        {
            get
            {
                if (HasParent)
                {
                    yield return Parent;
                    foreach (var parent in Parent.Parents)
                    {
                        yield return parent;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the type data together with the context so callers do not read TypeData twice.
        /// </summary>
        public FOM.DataMemberContext GetDataMemberContextAndTypeData(out ITypeData typeData)
        {
            typeData = TypeData;
            return GetDataMemberContextFrom(typeData);
        }

        /// <summary>
        /// The caller supplies the parent type data lazily, which lets a known parent be reused
        /// instead of walking up again.
        /// </summary>
        public FOM.DataMemberContext GetDataMemberContextAndTypeData(Lazy<ITypeData> lazyParentTypeData, out ITypeData typeData)
        {
            typeData = TypeData;
            return GetDataMemberContextFrom(typeData, lazyParentTypeData);
        }

        public FOM.DataMemberContext DataMemberContext => GetDataMemberContextFrom(TypeData);
        
        /// <summary>
        /// Converts the definition into creation parameters and inserts them below this member at
        /// the given position; see AddVariable for the checks.
        /// </summary>
        public FOM.IFDataMember InsertVariableAt(FOM.IVariableDefinition variableDefinition, int insertPosition)
        {
            if (variableDefinition == null)
            {
                throw new ArgumentNullException("variableDefinition");
            }

            var creationParameters = variableDefinition.GetCreationParameters();
            return AddVariable(creationParameters, insertPosition, variableDefinition.Settings);
        }

        public void DeleteVariable()
        {
            // Removes this member from its enclosing section container, which may be several
            // member lists above it.
            SectionContainer.Children.Remove(m_Member);
        }
        
        public KnowHow.ModuleAddressMapping.IFailsafeAddress VariableAddress
        {
            get
            {
                Utilities.FailsafeBlock.CalculateOffsets(m_Member, out var byteOffset, out var bitOffset);

                // The sum is treated as a bit offset and split into byte and bit below; for
                // example 19 gives byte 2, bit 3.
                var absoluteBitOffset = byteOffset + bitOffset;

                return m_BlockInterfaceFactory.CreateFailsafeAddress(
                    Lang.IdentManager.DOLExternal.Ident.OperandRange.Invalid,
                    m_Member.Section,
                    (int)absoluteBitOffset / 8,
                    (int)absoluteBitOffset % 8);
            }
        }

        /// <summary>
        /// Compares the first element of the member's id path with InstanceDbIdPathRoot; an empty
        /// path gives 0 and no match.
        /// </summary>
        public bool IsInInheritedDB => m_Member.MemberID.IdPath.FirstOrDefault() == InstanceDbIdPathRoot;

        private IMemberContainer SectionContainer
        {
            get
            {
                if (m_SectionContainer == null)
                {
                    var memberContainer = m_Member.Parent;
                    // Member lists between this member and its section are skipped. The result is
                    // cached, so later moves of the member are not reflected.
                    while (memberContainer is IMemberList)
                    {
                        memberContainer = memberContainer.Parent;
                    }

                    if (memberContainer == null)
                    {
                        throw new InvalidOperationException($"No SectionContainer found for datamember {Name}.");
                    }

                    m_SectionContainer = memberContainer;
                }

                return m_SectionContainer;
            }
        }

        /// <summary>
        /// Nearest multi-instance ancestor; First throws InvalidOperationException when there is
        /// none.
        /// </summary>
        private FOM.IFDataMember MultiInstanceParent => Parents.First(t => t.AreYouA(FOM.DataMemberContext.MultiInstance));

        private FOM.DataMemberContext GetDataMemberContextFrom(ITypeData typeData)
        {
            ITypeData parentTypeData;
            // The parent lookup is deferred, so it runs only when the context part actually needs
            // the parent type data.
            return GetDataMemberContextFrom(typeData, new Lazy<ITypeData>(() => TryGetParentTypeData(out parentTypeData) ? parentTypeData : null));
        }

        private FOM.DataMemberContext GetDataMemberContextFrom(ITypeData typeData, Lazy<ITypeData> lazyParentTypeData)
        {
            // The member's own type bits and the bits for its parent relation are combined with
            // OR. For example, a UDT inside a struct carries both Udt and MemberOfStruct.
            return GetDataMemberType(typeData) | GetDataMemberContext(lazyParentTypeData);
        }

        private static FOM.DataMemberContext GetDataMemberType(ITypeData typeData)
        {
            if (typeData.IsArray)
            {
                // The array check comes before the operand type, so an array of UDTs is classified
                // as an array, not as a Udt.
                return typeData.ArrayDimensions.ContainsDynamicDimensions()
                    ? FOM.DataMemberContext.MultiDimensionalDynamicArray
                    : FOM.DataMemberContext.MultiDimensionalArray;
            }

            switch (typeData.OperandType)
            {
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.Udt:
                    return FOM.DataMemberContext.Udt;

                case Lang.Types.DOLExternal.TypeSystem.TypeClass.MultiInstance:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.InstanceBlock:
                case Lang.Types.DOLExternal.TypeSystem.TypeClass.Typed:
                    return FOM.DataMemberContext.MultiInstance;

                case Lang.Types.DOLExternal.TypeSystem.TypeClass.Struct:
                    return FOM.DataMemberContext.Struct;
            }

            return FOM.DataMemberContext.Normal;
        }

        /// <summary>
        ///     Gets the kind of the data member in a compounded/chained context. 
        /// </summary>
        private static FOM.DataMemberContext GetDataMemberContext(Lazy<ITypeData> lazyParentTypeData)
        {
            // With no structured parent, the context is Normal.
            var type = FOM.DataMemberContext.Normal;
            var parentTypeData = lazyParentTypeData.Value;
            if (parentTypeData == null)
            {
                return type;
            }

            // The checks run in order, multi-instance first, then array, then struct or UDT. A
            // multi-instance parent therefore wins over any other classification.
            if (parentTypeData.Kind == TypeDataKind.MultiInstance)
            {
                type = FOM.DataMemberContext.MemberOfMultiInstance;
            }
            else if (parentTypeData.IsArray)
            {
                type = parentTypeData.ArrayDimensions.ContainsDynamicDimensions()
                    ? FOM.DataMemberContext.MemberOfMultiDimensionalDynamicArray
                    : FOM.DataMemberContext.MemberOfMultiDimensionalArray;
            }
            else
            {
                switch (parentTypeData.OperandType)
                {
                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.Struct:
                        type = FOM.DataMemberContext.MemberOfStruct;
                        break;

                    case Lang.Types.DOLExternal.TypeSystem.TypeClass.Udt:
                        type = FOM.DataMemberContext.MemberOfUdt;
                        break;

                    default:
                        type = FOM.DataMemberContext.Normal;
                        break;
                }
            }

            return type;
        }

        /// <summary>
        /// Parent kinds in this set are skipped as structured parents unless IsStructuredItem's
        /// IsArray check lets an array through.
        /// </summary>
        private static readonly HashSet<TypeDataKind> s_InvisibleParentTypes = new HashSet<TypeDataKind>
        {
            TypeDataKind.Unknown,
            // Arrays are formerly presented in the one member container, so we don't loose information about combination like an array within a struct.
            TypeDataKind.Array,
            TypeDataKind.BasicType,
            // Bit Arrays are not visible members
            TypeDataKind.BitArray
        };

        private static bool IsStructuredItem(IMemberBase memberBase)
        {
            var typeData = memberBase.TypeData;
            // Anything whose kind is not in the invisible set, or any array, counts as a
            // structured parent.
            return !s_InvisibleParentTypes.Contains(typeData.Kind) || typeData.IsArray;
        }

        private IMember GetParentOfType(Func<IMemberBase, bool> isOfType)
        {
            var element = m_Member.Parent;

            while (element != null)
            {
                // Roots and sections are passed over while climbing. The first real member decides
                // the result.
                if (!(element is IMemberRoot) && !element.IsSection)
                {
                    // The search stops at the first real member: if that member fails the
                    // predicate, null is returned rather than continuing further up.
                    if (!isOfType((IMemberBase)element))
                    {
                        return null;
                    }

                    return (IMember)element;
                }

                element = element.Parent;
            }

            return null;
        }

        /// <summary>
        /// True only when the first real member above this one is itself a multi-instance.
        /// </summary>
        private bool ParentIsMultiInstance => GetParentOfType(t => t.TypeData.Kind == TypeDataKind.MultiInstance) != null;

        private bool TryGetBlock(out FOM.IOfflineBlockBase blockBase)
        {
            blockBase = BlockBaseCache.Value;
            return blockBase != null;
        }
        
        /// <summary>
        /// The Lazy is created on first use and then evaluates GetBlockFromBlockInterface once, so
        /// a block attached later is not seen by this wrapper.
        /// </summary>
        private Lazy<FOM.IOfflineBlockBase> BlockBaseCache => m_BlockBaseCache ?? (m_BlockBaseCache = new Lazy<FOM.IOfflineBlockBase>(GetBlockFromBlockInterface));

        /// <summary>
        /// Only block interfaces have a block; type interfaces and a null interface give null.
        /// </summary>
        private FOM.IOfflineBlockBase GetBlockFromBlockInterface()
        {
            FOM.IOfflineBlockBase block = null;
            if (Interface is FOM.IBlockInterface blockInterface)
            {
                block = blockInterface.Block;
            }

            return block;
        }

        private Lang.Types.DOLExternal.TypeSystem.TypeClass OperandType => TypeData.OperandType;

        /// <summary>
        /// Computed once per wrapper and used both to choose the caching strategy and to choose how
        /// the function block is resolved.
        /// </summary>
        private bool IsMultiInstanceBlockCacheAvailable => (m_IsMultiInstanceBlockCacheAvailable ?? (m_IsMultiInstanceBlockCacheAvailable = new Lazy<bool>(IsReducedMultiInstanceBlockAvailable))).Value;

        /// <summary>
        /// Applies only to failsafe blocks that have a block extension.
        /// </summary>
        private bool IsReducedMultiInstanceBlockAvailable()
        {
            if (!TryGetBlock(out var block))
            {
                return false;
            }

            if (!(block is FOM.IFBlock fBlock && fBlock.HasBlockExtension))
            {
                return false;
            }

            var blockExtension = fBlock.FBlockExtension;

            // True for the IO, communication cover, OPC provider and OPC consumer groups, or for
            // blocks of library origin.
            return blockExtension.Group == FOM.FBlockExtensions.BlockGroup.IO
                || blockExtension.Origin == FOM.FBlockExtensions.BlockOrigin.Library
                || blockExtension.Group == FOM.FBlockExtensions.BlockGroup.CommunicationCover
                || blockExtension.Group == FOM.FBlockExtensions.BlockGroup.OpcProvider
                || blockExtension.Group == FOM.FBlockExtensions.BlockGroup.OpcConsumer;
        }

        /// <summary>
        /// Reuses GetParentMember, so the parent type data always comes from the nearest structured
        /// parent.
        /// </summary>
        private bool TryGetParentTypeData(out ITypeData parentTypeData)
        {
            var parent = GetParentMember();
            if (parent == null)
            {
                parentTypeData = null;
                return false;
            }

            parentTypeData = parent.TypeData;
            return true;
        }

        private IMember GetParentMember()
        {
            return GetParentOfType(IsStructuredItem);
        }
        
        /// <summary>
        /// InstanceBlock, MultiInstance and Typed operand types all count as multi-instances.
        /// </summary>
        private static bool CheckIsMultiInstance(Lang.Types.DOLExternal.TypeSystem.TypeClass type)
        {
            return type == Lang.Types.DOLExternal.TypeSystem.TypeClass.InstanceBlock
                || type == Lang.Types.DOLExternal.TypeSystem.TypeClass.MultiInstance
                || type == Lang.Types.DOLExternal.TypeSystem.TypeClass.Typed;
        }

        private bool TryGetMultiInstanceBlockCache(ITypeData typeData, out FOM.IOfflineBlockBase multiInstanceBlock)
        {
            multiInstanceBlock = null;

            // Check if the cached fb block has been reduced and reload it if needed. This is another strange detail about fbs and reduced data.
            if ((m_MultiInstanceBlockCache != null) && !m_MultiInstanceBlockCache.Item2.IsValid)
            {
                // An invalid cached wrapper is dropped so that the branch below rebuilds it from
                // the type data.
                m_MultiInstanceBlockCache = null;
            }

            if (m_MultiInstanceBlockCache != null)
            {
                multiInstanceBlock = m_MultiInstanceBlockCache.Item2;
            }
            else if (TryGetMultiInstanceFunctionBlock(typeData, out var fbViaMultiInstance))
            {
                // Unlike the path in TryGetMultiInstanceBlock, a cache that is still valid here is
                // reused without comparing the core object again.
                m_MultiInstanceBlockCache = new Tuple<ICoreObject, FOM.IOfflineBlockBase>(
                    fbViaMultiInstance,
                    m_FailsafeObjectFactory.Create<FOM.IOfflineBlockBase>(fbViaMultiInstance));
                multiInstanceBlock = m_MultiInstanceBlockCache.Item2;
            }

            return multiInstanceBlock != null;
        }

        private bool TryGetMultiInstanceFunctionBlock(ITypeData typeData, out ICoreObject fbViaMultiInstance)
        {
            // Outside the reduced-block case, the directly linked type for failsafe compile is
            // preferred, with the external type as a fallback. Reduced blocks use the external
            // type only.
            fbViaMultiInstance = !IsMultiInstanceBlockCacheAvailable
                ? typeData.GetDirectLinkedExternalTypeForFailsafeCompile() ?? typeData.GetExternalType()
                : typeData.GetExternalType();
            return fbViaMultiInstance != null;
        }

        private FOM.IFDataMember AddVariable(CreationParameters creationParameters, int insertPosition, FOM.VariableSettings settings)
        {
            // Requires a member with a child list whose value property is changeable; otherwise
            // nothing is inserted.
            if (m_Member.Children == null || !m_Member.IsChangeable(MemberProperty.Value))
            {
                throw new InvalidOperationException("Cannot add variable because section is readonly. Call IsUserDeletable before.");
            }

            // Settings are written into the creation parameters before insertion, so the new
            // member is created with them.
            SetSettings(creationParameters, settings);

            var dataMember = m_Member.Children.Insert(insertPosition, creationParameters);

            // If the container stored the member under a different name than requested, the insert
            // is reported as an error even though the member has already been added.
            if (dataMember.Name != creationParameters.Name)
            {
                throw new InvalidOperationException("The member's name differs from its creation parameter name. " + dataMember.Name + "!=" + creationParameters.Name);
            }

            return m_BlockInterfaceFactory.CreateFDataMember(dataMember, Interface, m_SyntaxChecker);
        }

        /// <summary>
        /// Post-order traversal: all descendants first, then this member last, recursing through
        /// each child's AllMembers.
        /// </summary>
        public IEnumerable<FOM.IFDataMember> AllMembers
        {
            get
            {
                foreach (var child in Children)
                {
                    foreach (var member in child.AllMembers)
                    {
                        yield return member;
                    }
                }

                yield return this;
            }
        }

        /// <summary>
        /// Keeps only members without combined-type bits, i.e. the leaves of the tree.
        /// </summary>
        public IEnumerable<FOM.IFDataMember> AllElementaryMembers => AllMembers.Where(t => t.AreYouNotA(FOM.DataMemberContext.CombinedType));

        public FOM.IFDataMember GetChildByNameOrDefault(string childName)
        {
            var children = m_Member.Children;

            if (children != null)
            {
                // Multi-instance children are looked up one level deeper, in each direct child's
                // own children.
                if (AreYouA(FOM.DataMemberContext.MultiInstance))
                {
                    return GetChildByNameOrDefaultFromSubChildren(childName, children);
                }

                return GetChildByNameOrDefault(childName, children);
            }

            return null;
        }

        /// <summary>
        /// Throws when no usable child with that name exists, including a child whose type kind is
        /// Unknown.
        /// </summary>
        public FOM.IFDataMember GetChildByName(string childName)
        {
            var childByName = GetChildByNameOrDefault(childName);
            if (childByName != null)
            {
                return childByName;
            }

            throw new InvalidOperationException("The collection does not contain exactly one member.");
        }

        public FOM.IFDataMember GetChildByArrayIndexOrDefault(int[] index)
        {
            // The id is built from the parent's member id, this member's id and the requested
            // index, and is then looked up in the child list.
            var memberId = new MemberID(((IMemberBase)m_Member.Parent).MemberID, m_Member.Id, index);
            
            var children = m_Member.Children;
            if (children == null)
            {
                return null;
            }

            var indexOf = children.IndexOf(memberId);
            if (indexOf < 0)
            {
                return null;
            }

            var member = children[indexOf];
            // Children of unknown type kind are treated as absent, as in the name lookup.
            if (member == null || member.TypeData.Kind == TypeDataKind.Unknown)
            {
                return null;
            }

            return m_BlockInterfaceFactory.CreateFDataMember(member, Interface, m_SyntaxChecker);
        }

        /// <summary>
        /// Every flag is copied, so a flag missing from settings sets the matching property to
        /// false and overwrites any earlier value.
        /// </summary>
        public static void SetSettings(CreationParameters creationParameters, FOM.VariableSettings settings)
        {
            creationParameters.IsUserVisible = settings.HasFlag(FOM.VariableSettings.UserVisible);
            creationParameters.IsHMIRelevant = settings.HasFlag(FOM.VariableSettings.HmiAccessible);
            creationParameters.IsHMIVisible = settings.HasFlag(FOM.VariableSettings.HmiVisible);
            creationParameters.IsUserReadOnly = settings.HasFlag(FOM.VariableSettings.UserReadOnly);
            creationParameters.IsCommentUserReadOnly = settings.HasFlag(FOM.VariableSettings.CommentReadOnly);
            creationParameters.IsHMIReadOnly = settings.HasFlag(FOM.VariableSettings.HmiReadOnly);
            creationParameters.IsUserDeletable = settings.HasFlag(FOM.VariableSettings.UserDeletable);
        }

        public override string ToString()
        {
            // base.ToString gives the runtime type name, for example "Start - " followed by the
            // class name.
            return Name + " - " + base.ToString();
        }

        public override bool Equals(object obj)
        {
            var other = obj as FDataMember;
            if (other == null)
            {
                return false;
            }

            // Equality follows the wrapped member, so two wrappers built separately for the same
            // member compare equal.
            return m_Member.Equals(other.m_Member);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals: the hash comes from the wrapped member.
            return m_Member.GetHashCode();
        }

        private FOM.IFDataMember GetChildByNameOrDefaultFromSubChildren(string childName, IMemberList children)
        {
            foreach (var child in children)
            {
                // Children without a child list are skipped by the null-conditional. The first
                // match in child order is returned.
                var subChild = child.Children?[childName];
                if (subChild != null)
                {
                    return m_BlockInterfaceFactory.CreateFDataMember(subChild, Interface, m_SyntaxChecker);
                }
            }

            return null;
        }

        private FOM.IFDataMember GetChildByNameOrDefault(string childName, IMemberList children)
        {
            var memberByName = children[childName];

            // A name hit whose type kind is Unknown counts as not found.
            if (memberByName != null && memberByName.TypeData.Kind != TypeDataKind.Unknown)
            {
                return m_BlockInterfaceFactory.CreateFDataMember(memberByName, Interface, m_SyntaxChecker);
            }

            return null;
        }

        private long GetDateTimeAsLong(Lang.Types.DOLExternal.TypeSystem.S7DateLTime s7DateLTime)
        {
            // Sub-second parts are left out here and added below. Out-of-range components, such as
            // month 0, make the DateTime constructor throw.
            DateTime baseDate = new DateTime(
                 (int)s7DateLTime.year,
                 (int)s7DateLTime.month,
                 (int)s7DateLTime.day,
                 (int)s7DateLTime.hours,
                 (int)s7DateLTime.minutes,
                 (int)s7DateLTime.seconds, 0);

            // One tick is 100 ns, so 1,500 ns add 15 ticks; remainders below 100 ns are truncated.
            return baseDate.Ticks + (s7DateLTime.nanoseconds / 100);
        }

        /// <summary>
        /// Compared with the first id path element in IsInInheritedDB.
        /// </summary>
        private const uint InstanceDbIdPathRoot = 49;

        private readonly ISyntaxCheck m_SyntaxChecker;
        private readonly IDataMemberConverter m_DataMemberConverter;
        /// <summary>
        /// The wrapped member: nearly every property reads or writes it, and equality is based on
        /// it.
        /// </summary>
        private readonly IMember m_Member;
        private readonly IBlockInterfaceFactory m_BlockInterfaceFactory;
        private readonly FOM.IFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        /// Created on first access to BlockBaseCache.
        /// </summary>
        private Lazy<FOM.IOfflineBlockBase> m_BlockBaseCache;
        /// <summary>
        /// Holds the once-computed result of IsReducedMultiInstanceBlockAvailable.
        /// </summary>
        private Lazy<bool> m_IsMultiInstanceBlockCacheAvailable;
        /// <summary>
        /// Filled by the SectionContainer getter and never cleared.
        /// </summary>
        private IMemberContainer m_SectionContainer;
        /// <summary>
        /// Null until IsReferenceOnlyMember is first read.
        /// </summary>
        private bool? m_IsReferenceOnlyMember;
        /// <summary>
        /// Pairs the resolved function block core object with its failsafe wrapper; it is replaced
        /// when the core object changes or the wrapper becomes invalid.
        /// </summary>
        private Tuple<ICoreObject, FOM.IOfflineBlockBase> m_MultiInstanceBlockCache;

        [UsedImplicitly]
        protected virtual string DebugString()
        {
            // Shown by the debugger through the DebuggerDisplay attribute as the compact type name
            // followed by Name.
            return $"{GetType().GetCompactName()} {nameof(Name)}={Name}";
        }
    }
}
