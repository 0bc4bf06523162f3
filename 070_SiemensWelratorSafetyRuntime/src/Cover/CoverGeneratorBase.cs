/*
 * Generates the user-visible interface of a cover block from a list of member descriptions, and
 * initializes coded variables on that interface. A subclass supplies the schema block and disposal
 * hook. The edit session is created lazily from that schema and cached until Dispose.
 * GenerateUserInterface selects the members that are plain for the user and passes them to
 * AddMembersFor. AddMembersFor either dispatches each member to an algorithm handler keyed by its
 * algorithm attribute or creates a default member. InitializeCodeds is a separate step that writes
 * start values into coded members that exist in real memory.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Runtime.Cover
{
    internal abstract class CoverGeneratorBase
        : ICoverGenerator
    {
        /// <summary>
        /// Resolves interface members to data members so that their values can be read or written.
        /// </summary>
        private readonly IDataMemberResolver m_DataMemberResolver;
        private readonly ICoverVariableInitialize m_CoverVariableInitialize;
        /// <summary>
        /// Caches schema members by name for GetBlockMember; Dispose clears it only when an edit
        /// session had been created.
        /// </summary>
        private readonly Dictionary<string, ICompileInterfaceMember> m_CompileInterfaceMemberCache = new Dictionary<string, ICompileInterfaceMember>();
        /// <summary>
        /// Holds the lazily created edit session; null means none exists yet or Dispose has
        /// released it.
        /// </summary>
        private ICompileInterfaceEditSession m_CachedEditSession;

        private readonly IFailsafeLibraryService m_LibraryService;
        private readonly ICompileBlockNumbersFinder m_CompileBlockNumbersFinder;

        /// <summary>
        /// Supplies the block whose compile interface is edited and queried; it is called again for
        /// each session creation, member lookup and system block request.
        /// </summary>
        protected abstract IFFunctionBlock GetOrCreateCoverSchemaInternal();
        /// <summary>
        /// Receives true only when Dispose actually disposed a cached edit session.
        /// </summary>
        protected abstract void OnDispose(bool editsessionDisposed);

        protected IEnumerable<IMemberInfo> MemberInfos { get; }
        protected IMemberSectionToBlockSectionMap MemberSectionToBlockSectionMap { get; }
        protected IPlainCodedVariableConventions PlainCodedVariableConventions { get; }
        /// <summary>
        /// Maps an algorithm attribute type to the handler that builds that member; types that are
        /// not keys here fall back to GenerateDefaultMember.
        /// </summary>
        protected Dictionary<AlgorithmAttributeType, Action<IMemberInfo, ICompileInterfaceEditSession>> Algorithms { get; }

        protected ICompileInterfaceEditSession CompileInterfaceEditSession
        {
            get
            {
                // The session is opened on first access, so the schema block is fetched or created
                // only when something is actually edited.
                if (m_CachedEditSession == null)
                {
                    var block = GetOrCreateCoverSchemaInternal();
                    m_CachedEditSession = block.CompileInterface.CreateEditSession();
                }

                return m_CachedEditSession;
            }
        }

        protected CoverGeneratorBase(IEnumerable<IMemberInfo> memberInfos, IMemberSectionToBlockSectionMap memberSectionToBlockSectionMap, IDataMemberResolver dataMemberResolver, ICoverVariableInitialize coverVariableInitialize, IFailsafeLibraryService libraryService, ICompileBlockNumbersFinder blockNumbersFinder)
        {
            MemberInfos = memberInfos ?? throw new ArgumentNullException(nameof(memberInfos));
            MemberSectionToBlockSectionMap = memberSectionToBlockSectionMap ?? throw new ArgumentNullException(nameof(memberSectionToBlockSectionMap));
            m_DataMemberResolver = dataMemberResolver ?? throw new ArgumentNullException(nameof(dataMemberResolver));
            m_LibraryService = libraryService ?? throw new ArgumentNullException(nameof(libraryService));
            m_CompileBlockNumbersFinder = blockNumbersFinder ?? throw new ArgumentNullException(nameof(blockNumbersFinder));
            m_CoverVariableInitialize = coverVariableInitialize ?? throw new ArgumentNullException(nameof(coverVariableInitialize));

            // Builds the naming and operand-type conventions used to derive coded and correction
            // variable names from plain ones.
            PlainCodedVariableConventions = new PlainCodedVariableConventions("\"");

            // Four attribute types are mapped here; AlgorithmAttributeType.None has no entry, so
            // members without an attribute take the default path.
            Algorithms = new Dictionary<AlgorithmAttributeType, Action<IMemberInfo, ICompileInterfaceEditSession>>
            {
                {
                    AlgorithmAttributeType.CreateCodedByUdt,
                    CreateCodedStructForUdt
                },
                {
                    AlgorithmAttributeType.CreateCorrectionByUdt,
                    CreateCCorrStructForUdt
                },
                {
                    AlgorithmAttributeType.CreateCorrectionByStructOfSameTypes,
                    CreateCCorrStructForStruct
                },
                {
                    AlgorithmAttributeType.CreateMultiinstanceFromSystemblockFromID,
                    CreateMultiinstanceFromSystemBlockFromId
                }
            };
        }

        /// <summary>
        /// Safe to call repeatedly: after the first call the session is null and only
        /// OnDispose(false) runs again.
        /// </summary>
        public void Dispose()
        {
            if (m_CachedEditSession != null)
            {
                m_CachedEditSession.Dispose();
                m_CachedEditSession = null;

                // The cached members belong to the released session's schema, so they are dropped
                // along with it.
                m_CompileInterfaceMemberCache.Clear();

                OnDispose(editsessionDisposed: true);
            }
            else
            {
                OnDispose(editsessionDisposed: false);
            }
        }

        public void GenerateUserInterface()
        {
            GeneratePlainInterface();
        }

        #region Protected functions

        /// <summary>
        /// Every member must pass CreateConditionFulfilled, and the base version throws for any
        /// condition other than Always, so one unsupported member stops the whole loop.
        /// </summary>
        protected void AddMembersFor(IEnumerable<IMemberInfo> dataMembers)
        {
            foreach (var memberInfo in dataMembers)
            {
                if (CreateConditionFulfilled(memberInfo.CreationCondition))
                {
                    Action<IMemberInfo, ICompileInterfaceEditSession> createFunction;
                    // A null attribute is treated as None, which falls back to the default member.
                    // Each handler receives the lazily created session, so the first member added
                    // triggers its creation.
                    if (Algorithms.TryGetValue(memberInfo.AlgorithmAttribute?.Type ?? AlgorithmAttributeType.None, out createFunction))
                        createFunction(memberInfo, CompileInterfaceEditSession);
                    else
                        GenerateDefaultMember(memberInfo, CompileInterfaceEditSession);
                }
            }
        }

        /// <summary>
        /// Writes start values into every coded member that has real memory. The value comes from
        /// the non-plain member description with the same name, or is 0 when there is no such
        /// description or it has no default.
        /// </summary>
        protected void InitializeCodeds(IEnumerable<ICompileInterfaceMember> codedInterface)
        {
            var nonPlainMemberInfo = MemberInfos.Where(t => !IsPlainForUser(t)).ToList();

            foreach (var codedMember in codedInterface.Where(IsCodedRealMemoryMember))
            {
                // SingleOrDefault throws if two non-plain descriptions share the coded member's
                // name.
                var memberInfo =
                    nonPlainMemberInfo.SingleOrDefault(t => t.Name.Equals(codedMember.Name));

                // The default value string must parse as an int; otherwise int.Parse throws a
                // FormatException or OverflowException.
                int defaultValue = memberInfo != null && memberInfo.HasDefaultValue
                    ? int.Parse(memberInfo.DefaultValue)
                    : 0;

                InitializeCodeds(codedMember, defaultValue);
            }
        }

        /// <summary>
        /// Creates the correction member and then adds one correction child for each member of the
        /// UDT that the attribute value names on the schema interface.
        /// </summary>
        protected void CreateCCorrStructForUdt(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            var created = GenerateDefaultMember(memberInfo, compileInterfaceEditSession);

            // The member just created must be recognized as a coded correction by the parameter
            // name conventions, or the operation is aborted.
            if (!ParameternameConventions.IsCodedCorrectionOnBlockInterface(created))
            {
                throw new InvalidOperationException($"The member {memberInfo.Name} is no CCORR variable.");
            }

            foreach (var udtMember in GetBlockMember(memberInfo.AlgorithmAttribute.Value).Udt.UdtCompileInterface.Children)
            {
                // Each child is created in the parent's section under the parent, with the
                // correction name and coded operand type derived from the UDT member.
                var variableDefinition = VariableDefinition.CreateWithParent(
                    PlainCodedVariableConventions.GetCodedCorrectionVariableName(udtMember.Name),
                    PlainCodedVariableConventions.GetCodedOperandType(udtMember.TypeData.OperandType),
                    created.Section,
                    created,
                    memberInfo.VariableSettings);

                // The child is created through the property session, not through the session
                // passed in as a parameter.
                CompileInterfaceEditSession.GetOrCreate(variableDefinition);
            }
        }

        /// <summary>
        /// Works like CreateCCorrStructForUdt, except that the corrections come from the direct
        /// children of a struct member on the schema, not from a UDT's interface.
        /// </summary>
        protected void CreateCCorrStructForStruct(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            var created = GenerateDefaultMember(memberInfo, compileInterfaceEditSession);

            if (!ParameternameConventions.IsCodedCorrectionOnBlockInterface(created))
            {
                throw new InvalidOperationException($"The member {memberInfo.Name} is no CCORR variable.");
            }

            foreach (var udtMember in GetBlockMember(memberInfo.AlgorithmAttribute.Value).Children)
            {
                var variableDefinition = VariableDefinition.CreateWithParent(
                    PlainCodedVariableConventions.GetCodedCorrectionVariableName(udtMember.Name),
                    PlainCodedVariableConventions.GetCodedOperandType(udtMember.TypeData.OperandType),
                    created.Section,
                    created,
                    memberInfo.VariableSettings);

                CompileInterfaceEditSession.GetOrCreate(variableDefinition);
            }
        }

        /// <summary>
        /// Builds the coded counterpart of a UDT member: one coded child for each UDT member, each
        /// seeded from the plain member's current value.
        /// </summary>
        protected void CreateCodedStructForUdt(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            var created = GenerateDefaultMember(memberInfo, compileInterfaceEditSession);
            var udtMember = GetBlockMember(memberInfo.AlgorithmAttribute.Value);

            // Pairs each plain UDT member with its coded child, so that all children exist before
            // any start value is written.
            var stuff = new List<KeyValuePair<ICompileInterfaceMember, ICompileInterfaceMember>>();
            foreach (var plainBlockMember in udtMember.Udt.UdtCompileInterface.Children)
            {
                // The coded child name is derived from the plain name with the second convention
                // argument set to false.
                var variableDefinition = VariableDefinition.CreateWithParent(
                    PlainCodedVariableConventions.GetCodedVariableName(plainBlockMember.Name, false),
                    PlainCodedVariableConventions.GetCodedOperandType(plainBlockMember.TypeData.OperandType),
                    created.Section,
                    created,
                    memberInfo.VariableSettings);
                stuff.Add(new KeyValuePair<ICompileInterfaceMember, ICompileInterfaceMember>(plainBlockMember, CompileInterfaceEditSession.GetOrCreate(variableDefinition)));
            }

            foreach (var pair in stuff)
            {
                InitCodedStartValueFromPlain(pair.Value, pair.Key);
            }
        }

        /// <summary>
        /// Adds a multi-instance of a library system block. It does not use GenerateDefaultMember,
        /// which rejects FB members.
        /// </summary>
        protected void CreateMultiinstanceFromSystemBlockFromId(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            if (memberInfo.DataType != TypeClass.FB)
                throw new ArgumentOutOfRangeException(nameof(memberInfo));

            if (memberInfo.MemberType != MemberTypeEnum.MultiInstanceFromSystemBlockFromID)
                throw new ArgumentOutOfRangeException(nameof(memberInfo));

            // The system block is identified by the schema's F-CPU, the attribute value and the
            // next free SFB number found for this member's name.
            var systemBlockInformationForUserInterface = SystemBlockInformation.CreateSystemBlockInformation(
                GetOrCreateCoverSchemaInternal().FCpu, memberInfo.AlgorithmAttribute.Value, GetNextFreeSystemBlockNumer(memberInfo.Name), typeOfCompiler: "Siemens.Welrator.FPlus.FEngine");
            // The cast throws InvalidCastException if the library returns a block that is not an F
            // function block.
            var systemBlock = (IFFunctionBlock)m_LibraryService.SystemBlocks.GetSystemBlock(systemBlockInformationForUserInterface);

            // The instance is named after the library block's display name, not after
            // memberInfo.Name, and is always placed in the InOut section.
            var definition = VariableDefinition.CreateMultiInstance(systemBlock.GetFBlockExtension<IFLibraryBlock>().LibraryPartDisplayName, systemBlock, TypeClass.FB, Section.InOut, memberInfo.VariableSettings);
            CompileInterfaceEditSession.GetOrCreate(definition);
        }

        protected int GetNextFreeSystemBlockNumer(string blockName)
        {
            return m_CompileBlockNumbersFinder.FindNextFreeSystemBlockNumberWithCompileFeedback(BlockClass.SFB, blockName);
        }

        /// <summary>
        /// Looks up a schema member by name and remembers the result, so repeated attribute
        /// references skip the interface search until Dispose clears the cache.
        /// </summary>
        protected ICompileInterfaceMember GetBlockMember(string memberName)
        {
            if (!m_CompileInterfaceMemberCache.TryGetValue(memberName, out var compileInterfaceMember))
            {
                compileInterfaceMember = GetOrCreateCoverSchemaInternal().CompileInterface.GetChildByName(memberName);
                m_CompileInterfaceMemberCache.Add(memberName, compileInterfaceMember);
            }

            return compileInterfaceMember;
        }

        /// <summary>
        /// Create a member and initialize the default value.
        /// </summary>
        protected ICompileInterfaceMember GenerateDefaultMember(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession)
        {
            // UDT and FB members need dedicated handlers, so the generic path refuses them.
            if (memberInfo.DataType == TypeClass.UDT
                || memberInfo.DataType == TypeClass.FB)
            {
                throw new InvalidOperationException($"Member data type {memberInfo.DataType} is not supported.");
            }

            var variableDefinition = GetVariableDefinition(memberInfo);

            // The comment is set on the definition before creation, so it is applied when the
            // member is created.
            UpdateComment(memberInfo, variableDefinition);

            var generated = interfaceEditSession.GetOrCreate(variableDefinition);

            // The default is written after GetOrCreate, so it also applies to a member that
            // already existed.
            InitDefaultValue(memberInfo, generated);
            return generated;
        }

        protected void UpdateComment(IMemberInfo memberInfo, IVariableDefinition variableDefinition)
        {
            if (memberInfo.HasCommentText)
                variableDefinition.CommentText = memberInfo.CommentText;
        }
        /// <summary>
        /// Writes the description's default string to every elementary member of a non-combined
        /// member or an array. For example, an array 0..3 with default "5" sets all four elements
        /// to "5". Coded members with real memory are skipped because InitializeCodeds handles
        /// them.
        /// </summary>
        protected void InitDefaultValue(IMemberInfo memberInfo, ICompileInterfaceMember createdCompileMember)
        {
            if (memberInfo.HasDefaultValue && !IsCodedRealMemoryMember(createdCompileMember))
            {
                if (createdCompileMember.AreYouNotA(DataMemberContext.CombinedType) || createdCompileMember.AreYouA(DataMemberContext.Array))
                {
                    foreach (var member in createdCompileMember.AllElementaryMembers)
                    {
                        var data = GetDataMember(member);
                        data.SetValue(memberInfo.DefaultValue);
                    }
                }
            }
        }

        protected bool IsCodedRealMemoryMember(ICompileInterfaceMember codedMember)
        {
            // A member counts as coded real memory when its name marks it as coded and it is not
            // in the Constant section.
            return ParameternameConventions.IsCodedOnBlockInterface(codedMember) && codedMember.Section != Section.Constant;
        }

        /// <summary>
        /// Only external inputs and outputs in the dynamic, static or temporaries sections are
        /// plain for the user; GenerateUserInterface builds only these, and InitializeCodeds uses
        /// only the other descriptions.
        /// </summary>
        protected virtual bool IsPlainForUser(IMemberInfo memberInfo)
        {
            return (memberInfo.MemberType == MemberTypeEnum.ExternalInput
                    || memberInfo.MemberType == MemberTypeEnum.ExternalOutput)
                   && (memberInfo.Section == MemberSection.Dynamic ||
                       memberInfo.Section == MemberSection.Static ||
                       memberInfo.Section == MemberSection.Temporaries);
        }

        /// <summary>
        /// Virtual, so a subclass can accept more conditions than Always.
        /// </summary>
        protected virtual bool CreateConditionFulfilled(CreationConditionEnum creationCondition)
        {
            if (creationCondition == CreationConditionEnum.Always)
            {
                return true;
            }

            throw new InvalidOperationException($"The creation condition {creationCondition} is not supported.");
        }

        /// <summary>
        /// Creates a GUID member in the mapped section, with the same comment and default handling
        /// as a default member.
        /// </summary>
        protected void CreateGuidParameter(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            var variableDefinition = VariableDefinition.CreateGuid(
                memberInfo.Name,
                MemberSectionToBlockSectionMap.MapForCreation(memberInfo.Section, memberInfo.MemberType),
                memberInfo.VariableSettings);

            UpdateComment(memberInfo, variableDefinition);

            InitDefaultValue(memberInfo, compileInterfaceEditSession.GetOrCreate(variableDefinition));
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Recurses through arrays down to non-combined members. A non-combined member receives the
        /// default integer-divided by 0x7B35, so any default smaller in magnitude than that
        /// constant becomes 0.
        /// </summary>
        private void InitializeCodeds(ICompileInterfaceMember codedMember, int defaultValue)
        {
            if (codedMember.AreYouA(DataMemberContext.Array))
            {
                // An array may contain nested arrays but no combined type that is not itself an
                // array.
                if (codedMember.Children.Any(t => t.AreYouAAndNotB(DataMemberContext.CombinedType, DataMemberContext.Array)))
                {
                    throw new NotSupportedException("A combined type is not supported as child of an array type.");
                }

                foreach (var codedMemberChild in codedMember.Children)
                {
                    InitializeCodeds(codedMemberChild, defaultValue);
                }
            }
            else
            {
                if (codedMember.AreYouNotA(DataMemberContext.CombinedType))
                {
                    m_CoverVariableInitialize.InitializePreCodedVariable(defaultValue / 0x7B35, codedMember);
                }
                else if (codedMember.Children.Any(t => t.AreYouA(DataMemberContext.CombinedType)))
                {
                    throw new NotSupportedException("A combined type is not supported as child of a combined type.");
                }
            }
        }

        private void GeneratePlainInterface()
        {
            var exportdInputsAndOutputs = MemberInfos.Where(IsPlainForUser);
            AddMembersFor(exportdInputsAndOutputs);
        }

        private IVariableDefinition GetVariableDefinition(IMemberInfo memberInfo)
        {
            // Equal bounds mean a scalar: bounds 0..0, or even 5..5, create a plain variable,
            // while 0..3 creates a one-dimensional array [0..3].
            if (memberInfo.LowerBound != memberInfo.UpperBound) // Is Array
            {
                return VariableDefinition.CreateArray(memberInfo.Name, memberInfo.DataType,
                    new List<ArrayBounds> { new ArrayBounds(memberInfo.LowerBound, memberInfo.UpperBound) },
                    MemberSectionToBlockSectionMap.MapForCreation(memberInfo.Section, memberInfo.MemberType), memberInfo.VariableSettings);
            }

            return VariableDefinition.Create(memberInfo.Name, memberInfo.DataType, MemberSectionToBlockSectionMap.MapForCreation(memberInfo.Section, memberInfo.MemberType), memberInfo.VariableSettings);
        }

        protected IFDataMember GetDataMember(ICompileInterfaceMember compileMember)
        {
            return m_DataMemberResolver.ResolveDataMember(compileMember);
        }

        /// <summary>
        /// Copies the plain member's current value, read as long, into the coded member as its
        /// pre-coded start value.
        /// </summary>
        protected void InitCodedStartValueFromPlain(ICompileInterfaceMember codedMember, ICompileInterfaceMember plainMember)
        {
            IFDataMember plainDataMember = GetDataMember(plainMember);

            m_CoverVariableInitialize.InitializePreCodedVariable(plainDataMember.GetValue<long>(), codedMember);
        }
        #endregion
    }
}
