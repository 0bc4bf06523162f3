/*
 * Builds the parsing pipeline that turns coded safety blocks into functional-signature calculation
 * entities, and supplies the knowledge-base lookups that pipeline relies on. The factory wires a
 * block parser to an operation parser, a block filter and a parser database, and passes itself in
 * as the entity factory so that parsed elements are created through it. The parser database
 * answers group, identification and call questions. It first checks a fixed table of
 * compiler-created blocks and otherwise asks the caching fetcher, which reads signature info from
 * the library know-how. Results are memoized per block, per interface member and per callable, and
 * none of these caches is thread-safe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.KnowHow.Util;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
    /// <summary>
    /// Creates both parsers and entities; the same instance is handed to the operation parser and
    /// the parser database as their ISystemCodeEntityFactory.
    /// </summary>
    internal class SystemCodeStructureParserFactory : ISystemCodeStructureParserFactory,
                                                        ISystemCodeEntityFactory
    {
        /// <summary>
        /// Argument key under which a constant identifier is read from the knowledge-base
        /// identification arguments; it is also stored as the argument name in every fixed-constant
        /// setup.
        /// </summary>
        private const string ArgumendIdForConstantInKb = "ID";

        private readonly ICodedTree m_CodedTree;

        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        private readonly IEnumerable<IFunctionalSignatureExtensionPlugin> m_ExtensionPlugins;

        public SystemCodeStructureParserFactory( ICodedTree codedTree,
            ILibraryKnowHowPlus libraryKnowHowPlus,
            IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins )
        {
            m_CodedTree = codedTree ?? throw new ArgumentNullException( nameof( codedTree ) );
            m_LibraryKnowHowPlus = libraryKnowHowPlus ?? throw new ArgumentNullException( nameof( libraryKnowHowPlus ) );
            m_ExtensionPlugins = extensionPlugins ?? throw new ArgumentNullException( nameof( extensionPlugins ) );
        }

        /// <summary>
        /// Each call builds a fresh parser graph, including a new parser database and a new caching
        /// fetcher, so caches are never shared between parsers returned by separate calls.
        /// </summary>
        public ISystemCodeBlockStructureParser CreateCodeBlockStructureParser()
        {
            return new SystemCodeBlockStructureParser( CreateCodedOperationStructureParser(), CreateSystemCodeBlockFilter() );
        }

        private ISystemCodeBlockFilter CreateSystemCodeBlockFilter()
        {
            return new SystemCodeBlockFilter( m_ExtensionPlugins, m_CodedTree );
        }

        /// <summary>
        /// Chooses the setup kind from the signature info's identification type. ConstantKbDriven
        /// reads a constant from the KB arguments, and every other type defers the calculation to
        /// IdCalculationSetupKbDriven, which also receives the callable.
        /// </summary>
        public IIdentificatorCalculationSetup CreateIdentificatorCalculationSetup( ICallable callable, ISystemElreViatemSignatureInfo systemElreViatemSignatureInfo )
        {
            if( callable == null )
            {
                throw new ArgumentNullException( nameof( callable ) );
            }

            if( systemElreViatemSignatureInfo == null )
            {
                throw new ArgumentNullException( nameof( systemElreViatemSignatureInfo ) );
            }

            // The identifying block is the callable's code block, not the caller; its name is
            // passed to the argument resolver.
            IOfflineBlockBase relatedCodeBlock = callable.CodeBlock.Block;
            IKbArgumentResolver kbArgumentResolver = CreateKbArgumentResolver( systemElreViatemSignatureInfo.IdentificationArguments, relatedCodeBlock.BlockName );

            // Only ConstantKbDriven is resolved here; any other identification type, including
            // ones added later, falls through to the KB-driven setup.
            if( systemElreViatemSignatureInfo.IdentificationType == SystemElreViatemSignatureIdentificatorType.ConstantKbDriven )
            {
                return GetIdentificatorCalculationSetupAsConstantKbDriven( relatedCodeBlock, kbArgumentResolver );
            }

            return new IdCalculationSetupKbDriven( relatedCodeBlock, systemElreViatemSignatureInfo.IdentificationType, kbArgumentResolver, callable );
        }

        private IIdentificatorCalculationSetup GetIdentificatorCalculationSetupAsConstantKbDriven( IOfflineBlockBase relatedCodeBlock, IKbArgumentResolver kbArgumentResolver )
        {
            // Resolves the "ID" argument as a string at creation time, so the constant is fixed in
            // the setup rather than computed per call.
            string constant = kbArgumentResolver.ResolveStringArgument( ArgumendIdForConstantInKb );
            return new IdCalculationSetupForFixedConstants( relatedCodeBlock, SystemElreViatemSignatureIdentificatorType.ConstantKbDriven, ArgumendIdForConstantInKb, constant );
        }

        /// <summary>
        /// Used for compiler-created blocks that have no knowledge-base entry; the setup is tied to
        /// the called block, and the type is reported as ConstantKbDriven even though no KB is
        /// read.
        /// </summary>
        public IIdentificatorCalculationSetup CreateIdentificatorCalculationSetupForFixedConstants( IGenericInstruction call, uint constant )
        {
            // Invariant culture keeps the formatted number free of culture-specific formatting, so
            // 13 always becomes "13".
            return new IdCalculationSetupForFixedConstants( call.CalledBlock.Block, SystemElreViatemSignatureIdentificatorType.ConstantKbDriven, ArgumendIdForConstantInKb, constant.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
        }

        /// <summary>
        /// A fresh SystemCodeMemberNameConvert is created for each operand info, and it converts
        /// the member's name.
        /// </summary>
        public ISystemCodeOperandCalculationInfo CreateSystemCodeOperandCalculationInfo( ICompileInterfaceMember compileInterfaceMember, IEnumerable<IIdentificatorCalculationSetup> operandPartCalculationlInfos )
        {
            return new SystemCodeOperandCalculationInfo( operandPartCalculationlInfos, compileInterfaceMember, new SystemCodeMemberNameConvert() );
        }

        /// <summary>
        /// Wraps a single setup in a one-element list; no interface member or name converter is
        /// attached.
        /// </summary>
        public ISystemCodeOperandCalculationInfo CreateSystemCodeOperandCalculationInfo( IIdentificatorCalculationSetup identificationSetup )
        {
            return new SystemCodeOperandCalculationInfo( new List<IIdentificatorCalculationSetup>() { identificationSetup } );
        }

        public ISystemCodeOperationCalculationInfo CreateSystemCodeOperationCalculationInfo( SystemElreViatemSignatureCodeGroup elreViatemSignatureCodeGroupOfMove,
                SystemCodeOperationType systemCodeOperationType,
                TypeClass srcType,
                TypeClass destType,
                IEnumerable<ISystemCodeOperandCalculationInfo> codeOperandCalculationInfos,
                IMacroInstruction macroInstruction,
                SafetySystemSignatureCallCardinalityRecognition callCardinalityRecognition,
                IEnumerable<IInterfaceParameter> relatedMacroInterfaceParameters )
        {
            return new SystemCodeOperationCalculationInfo( elreViatemSignatureCodeGroupOfMove,
                systemCodeOperationType,
                srcType,
                destType,
                codeOperandCalculationInfos,
                macroInstruction,
                callCardinalityRecognition,
                relatedMacroInterfaceParameters );
        }

        /// <summary>
        /// Only literal interface values are accepted; the operand carries no identification
        /// setups, and its text is the value's qualifier converted by the user-qualifier converter.
        /// </summary>
        public ISystemCodeOperandCalculationInfo CreateSystemCodeOperandCalculationInfoForConstant( IInterfaceValue interfaceValue )
        {
            if( interfaceValue == null )
            {
                throw new ArgumentNullException( nameof( interfaceValue ) );
            }

            // Non-literal values such as variables are rejected with ArgumentOutOfRangeException
            // rather than silently treated as constants.
            if( interfaceValue.ValueType != InterfaceValueType.Literal )
            {
                throw new ArgumentOutOfRangeException( nameof( interfaceValue ) );
            }

            IQualifiersConvert userQualifiersConvert = new UserQualifierHelper.UserQualifiersConvert();
            return new SystemCodeOperandCalculationInfo(
                Enumerable.Empty<IIdentificatorCalculationSetup>(), userQualifiersConvert.Convert( interfaceValue.Qualifier ) );
        }

        /// <summary>
        /// Represents a constant with no value by the fixed text "empty" and no identification
        /// setups.
        /// </summary>
        public ISystemCodeOperandCalculationInfo CreateSystemCodeOperandCalculationInfoForEmptyConstant()
        {
            return new SystemCodeOperandCalculationInfo( Enumerable.Empty<IIdentificatorCalculationSetup>(), "empty" );
        }

        /// <summary>
        /// Passing this makes the operation parser create its entities through this factory.
        /// </summary>
        private ISystemCodeOperationStructureParser CreateCodedOperationStructureParser()
        {
            return new SystemCodeOperationStructureParser( CreateCodedOperationParserDataBase(), m_CodedTree, m_ExtensionPlugins, this );
        }

        /// <summary>
        /// The parser database gets its own caching fetcher, which makes the fetcher's block cache
        /// private to this database.
        /// </summary>
        private IScsParserDataBase CreateCodedOperationParserDataBase()
        {
            return new ScsParserDataBase( m_CodedTree, CreateNewSystemCodeSignatureKbCachingFetcher(), this );
        }

        private IScsKlbCachingFetcher CreateNewSystemCodeSignatureKbCachingFetcher()
        {
            return new ScsKlbCachingFetcher( m_LibraryKnowHowPlus );
        }

        /// <summary>
        /// The block name is handed to the resolver alongside the arguments.
        /// </summary>
        private IKbArgumentResolver CreateKbArgumentResolver( IDictionary<string, string> identificationArguments, string blockName )
        {
            return new KbArgumentResolver( identificationArguments, blockName );
        }
    }

    /// <summary>
    /// Maps macro lookup ids to the operation type the signature parser assigns to them.
    /// </summary>
    internal class SystemSignatureSupportedMacroTypeProviderPlugin : ISystemSignatureSupportedMacroTypeProviderPlugin
    {
        /// <summary>
        /// The instruction block argument is not consulted. Each call returns a new dictionary with
        /// the same three entries (Move, ComConverter and Reference), so callers may modify it
        /// freely.
        /// </summary>
        public IDictionary<Interface.CodeGeneration.MacroLookupIds, SystemCodeOperationType> TryGetSupportedMacrotypeMapping( IInstructionBlock instructionBlock )
        {
            return new Dictionary<Interface.CodeGeneration.MacroLookupIds, SystemCodeOperationType>()
            {
                { Siemens.Welrator.Safety.Interface.CodeGeneration.MacroLookupIds.Move, SystemCodeOperationType.PlainMove },
                { Siemens.Welrator.Safety.Interface.CodeGeneration.MacroLookupIds.ComConverter, SystemCodeOperationType.PlainComConverter },
                { Siemens.Welrator.Safety.Interface.CodeGeneration.MacroLookupIds.Reference, SystemCodeOperationType.Reference }
            };
        }
    }

    /// <summary>
    /// Reads signature info from the library know-how and memoizes it per block.
    /// </summary>
    internal class ScsKlbCachingFetcher : IScsKlbCachingFetcher
    {
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        /// <summary>
        /// Holds only successful lookups; a block without signature info is not stored and is
        /// queried again on each request.
        /// </summary>
        private readonly IDictionary<IOfflineBlockBase, ISystemElreViatemSignatureInfo> m_ElreViatemSignatureInfosCache;

        public ScsKlbCachingFetcher( ILibraryKnowHowPlus libraryKnowHowPlus )
        {
            m_LibraryKnowHowPlus = libraryKnowHowPlus ?? throw new ArgumentNullException( nameof( libraryKnowHowPlus ) );
            m_ElreViatemSignatureInfosCache = new Dictionary<IOfflineBlockBase, ISystemElreViatemSignatureInfo>();
        }

        /// <summary>
        /// Resolves the block that owns an interface value's member, then looks up that block's
        /// info. Values that belong to an XP dynamic array take a separate path.
        /// </summary>
        public bool TryGetSystemElreViatemSignatureInfo( IInterfaceValue value,
                out ISystemElreViatemSignatureInfo systemElreViatemSignatureInfo )
        {
            if( value == null )
            {
                throw new ArgumentNullException( nameof( value ) );
            }

            systemElreViatemSignatureInfo = null;
            IOfflineBlockBase fCodeBlock;
            // A member whose owning code block cannot be determined yields false with a null info.
            if( !TryGetRelevantCodeBlock( value.CompileIntefaceMember, out fCodeBlock ) )
            {
                return false;
            }

            // XP dynamic-array values are resolved against blocks already in the cache instead of
            // the know-how.
            if( value.IsXpDynamicArrayValue )
            {
                return TryGetXPSystemElreViatemSignatureInfo( value, fCodeBlock, out systemElreViatemSignatureInfo );
            }

            return TryGetSystemElreViatemSignatureInfo( fCodeBlock, out systemElreViatemSignatureInfo );
        }

        /// <summary>
        /// Cache first; on a miss, the know-how is asked with the last argument false. A block
        /// counts as found only if its lib element info exists and reports that it has signature
        /// info.
        /// </summary>
        public bool TryGetSystemElreViatemSignatureInfo( IOfflineBlockBase relatedBlock,
                out ISystemElreViatemSignatureInfo systemElreViatemSignatureInfo )
        {
            if( relatedBlock == null )
            {
                throw new ArgumentNullException( nameof( relatedBlock ) );
            }

            if( m_ElreViatemSignatureInfosCache.TryGetValue( relatedBlock, out systemElreViatemSignatureInfo ) )
            {
                return true;
            }

            ILibElementInfo libElementInfo;
            if( !m_LibraryKnowHowPlus.TryGetLibElementInfo( relatedBlock, out libElementInfo, false )
                || !libElementInfo.HasSystemElreViatemSignatureInfo )
            {
                return false;
            }

            systemElreViatemSignatureInfo = libElementInfo.SystemElreViatemSignatureInfo;
            // The indexer is used instead of Add, so storing the same block twice overwrites
            // rather than throws.
            m_ElreViatemSignatureInfosCache[ relatedBlock ] = systemElreViatemSignatureInfo;
            return true;
        }

        /// <summary>
        /// Finds the code block that defines a member. A multi-instance member, at any depth, maps
        /// to its multi-instance block. A member of a code block maps to that block, and a member
        /// of an instance DB maps to the DB's function block. Any other block type leaves the
        /// result null.
        /// </summary>
        private bool TryGetRelevantCodeBlock( ICompileInterfaceMember compileInterfaceMember, out IOfflineBlockBase fCodeBlock )
        {
            fCodeBlock = null;
            // This check comes first, so nested multi-instance members resolve to the
            // multi-instance block even when they also have a block of their own.
            if( compileInterfaceMember.IsMemberOfMultiInstanceDeep )
            {
                fCodeBlock = compileInterfaceMember.MultiInstanceParent.MultiInstanceBlock;
            }
            else if( compileInterfaceMember.HasBlock )
            {
                var codeBlock = compileInterfaceMember.Block as IFCodeBlock;
                if( codeBlock != null )
                {
                    fCodeBlock = codeBlock;
                }
                else
                {
                    var instanceDataBlock = compileInterfaceMember.Block as IFInstanceDataBlock;
                    if( instanceDataBlock != null )
                    {
                        fCodeBlock = instanceDataBlock.FunctionBlock;
                    }
                }
            }

            return fCodeBlock != null;
        }

        /// <summary>
        /// Picks a cached block by name. A qualifier whose first identifier contains "OUTPUT"
        /// selects the send-side name, and any other qualifier selects the receive-side name.
        /// </summary>
        private bool TryGetXPSystemElreViatemSignatureInfo( IInterfaceValue value,
         IOfflineBlockBase relatedBlock,
         out ISystemElreViatemSignatureInfo systemElreViatemSignatureInfo )
        {
            const string constNameSend = "F_PS_XP_SEND";
            const string constNameRcv = "F_PS_XP_RCV";

            var lookupInstructionBlock = m_ElreViatemSignatureInfosCache.Keys.FirstOrDefault( x => x.Name.Equals( ( value.Qualifier.First().Identifier.Contains( "OUTPUT" ) ? constNameSend : constNameRcv ) ) );
            // If no cached block has the chosen name, the value's own block is tried, still only
            // among cached entries. This path therefore succeeds only for blocks fetched earlier
            // through the non-XP path.
            return m_ElreViatemSignatureInfosCache.TryGetValue( lookupInstructionBlock ?? relatedBlock, out systemElreViatemSignatureInfo );
        }
    }

    /// <summary>
    /// Answers the parser's questions about groups, identification setups and calls, memoizing each
    /// answer.
    /// </summary>
    internal class ScsParserDataBase : IScsParserDataBase
    {
        private readonly IScsKlbCachingFetcher m_KnowledgebaseCachingFetcher;

        private readonly ISystemCodeEntityFactory m_SystemCodeEntityFactory;

        /// <summary>
        /// Blocks the compiler generates per runtime group, each mapped to a code group and a fixed
        /// identifier constant used instead of a knowledge-base entry.
        /// </summary>
        private readonly IDictionary<IOfflineBlockBase, Tuple<SystemElreViatemSignatureCodeGroup, uint>> m_CompilerCreatedBlocksWithNoRepresenationInKb;

        /// <summary>
        /// Caches both hits and misses per interface member, so each member is classified once;
        /// Item1 tells whether a group was found.
        /// </summary>
        private readonly Dictionary<ICompileInterfaceMember, Tuple<bool, SystemElreViatemSignatureCodeGroup>> m_CodeGroupForInterfaceMembersCache;

        /// <summary>
        /// Caches both hits and misses per callable; Item2 is null when Item1 is false.
        /// </summary>
        private readonly Dictionary<ICallable, Tuple<bool, IIdentificatorCalculationSetup>> m_IdentificatorCalulcaltionSetupCallableCache;

        public ScsParserDataBase( ICodedTree codedTree,
            IScsKlbCachingFetcher knowledgebaseCachingFetcher,
            ISystemCodeEntityFactory systemCodeEntityFactory )
        {
            if( codedTree == null )
            {
                throw new ArgumentNullException( nameof( codedTree ) );
            }

            m_KnowledgebaseCachingFetcher = knowledgebaseCachingFetcher ?? throw new ArgumentNullException( nameof( knowledgebaseCachingFetcher ) );
            m_SystemCodeEntityFactory = systemCodeEntityFactory ?? throw new ArgumentNullException( nameof( systemCodeEntityFactory ) );

            m_CompilerCreatedBlocksWithNoRepresenationInKb = new Dictionary<IOfflineBlockBase, Tuple<SystemElreViatemSignatureCodeGroup, uint>>();
            // Registers each runtime group's main safety block with constant 11. Add throws if two
            // runtime groups share a main safety block.
            codedTree.RuntimeGroups.Select( t => t.MainBlocks.MainSafetyBlock ).ForEach( t => m_CompilerCreatedBlocksWithNoRepresenationInKb.Add( t, new Tuple<SystemElreViatemSignatureCodeGroup, uint>( SystemElreViatemSignatureCodeGroup.DynamicCom, 11 ) ) );
            // Registers the coded code block behind each main safety block with constant 13. Add
            // throws if such a block is already present, including one registered on the line
            // above.
            codedTree.RuntimeGroups.Select( t => t.MainBlocks.MainSafetyBlock.GetFBlockExtension<IFPlainBlock>().CodedBlock.GetFBlock<IFCodeBlock>() ).ForEach( t => m_CompilerCreatedBlocksWithNoRepresenationInKb.Add( t, new Tuple<SystemElreViatemSignatureCodeGroup, uint>( SystemElreViatemSignatureCodeGroup.DynamicCom, 13 ) ) );
            m_CodeGroupForInterfaceMembersCache = new Dictionary<ICompileInterfaceMember, Tuple<bool, SystemElreViatemSignatureCodeGroup>>();
            m_IdentificatorCalulcaltionSetupCallableCache = new Dictionary<ICallable, Tuple<bool, IIdentificatorCalculationSetup>>();
        }

        /// <summary>
        /// Returns the cached classification, computing and storing it on the first request for the
        /// member; a miss yields false together with Unknown.
        /// </summary>
        public bool TryGetGroup( IInterfaceValue value, out SystemElreViatemSignatureCodeGroup codeGroupType )
        {
            if( value == null )
            {
                throw new ArgumentNullException( nameof( value ) );
            }

            Tuple<bool, SystemElreViatemSignatureCodeGroup> hasCoded;
            // The key is the compile interface member, not the value, so different values of the
            // same member share one answer.
            if( !m_CodeGroupForInterfaceMembersCache.TryGetValue( value.CompileIntefaceMember, out hasCoded ) )
            {
                hasCoded = GetAndCreateGroupEntry( value );
            }

            codeGroupType = hasCoded.Item2;
            return hasCoded.Item1;
        }

        /// <summary>
        /// Same memoization pattern as TryGetGroup, keyed by callable.
        /// </summary>
        public bool TryGetIdentificationSetup( ICallable callable,
                out IIdentificatorCalculationSetup identificationSetup )
        {
            if( callable == null )
            {
                throw new ArgumentNullException( nameof( callable ) );
            }

            Tuple<bool, IIdentificatorCalculationSetup> hasCoded;
            if( !m_IdentificatorCalulcaltionSetupCallableCache.TryGetValue( callable, out hasCoded ) )
            {
                hasCoded = GetAndCreateIdentificationSetup( callable );
            }

            identificationSetup = hasCoded.Item2;
            return hasCoded.Item1;
        }

        /// <summary>
        /// Describes a call through its called block. Compiler-created blocks are checked before
        /// the knowledge base, so they win even if the knowledge base also knows them.
        /// </summary>
        public bool TryGetCallInformation( IGenericInstruction call,
                out IIdentificatorCalculationSetup identificationSetup,
                out SystemElreViatemSignatureCodeGroup codeGroupType,
                out SafetySystemSignatureCallCardinalityRecognition callCardinalityRecognition )
        {
            if( call == null )
            {
                throw new ArgumentNullException( nameof( call ) );
            }

            Tuple<SystemElreViatemSignatureCodeGroup, uint> hasCoded;
            // For example, a call to a registered coded block yields DynamicCom, a fixed-constant
            // setup holding "13", and Number cardinality.
            if( m_CompilerCreatedBlocksWithNoRepresenationInKb.TryGetValue( call.CalledBlock.Block, out hasCoded ) )
            {
                identificationSetup = m_SystemCodeEntityFactory.CreateIdentificatorCalculationSetupForFixedConstants( call, hasCoded.Item2 );
                codeGroupType = hasCoded.Item1;
                callCardinalityRecognition = SafetySystemSignatureCallCardinalityRecognition.Number;
                return true;
            }

            ISystemElreViatemSignatureInfo systemElreViatemSignatureInfo;
            // The fetcher is given the called block, but the identification setup below is derived
            // from the callable of the call parameter's value.
            if( m_KnowledgebaseCachingFetcher.TryGetSystemElreViatemSignatureInfo( call.CalledBlock.Block, out systemElreViatemSignatureInfo ) )
            {
                // A block known to the knowledge base must yield a setup; if none exists the call
                // is treated as a user-facing failure instead of returning false.
                if( !TryGetIdentificationSetup( call.CallParameter.Value.Callable, out identificationSetup ) )
                {
                    throw new FailsafeUserException( "No identificationSetup present!" );
                }

                codeGroupType = systemElreViatemSignatureInfo.CallGroup;
                callCardinalityRecognition = systemElreViatemSignatureInfo.CallCardinalityRecognition;
                return true;
            }

            // Unknown calls still set every out parameter, with Number as the default cardinality.
            identificationSetup = null;
            codeGroupType = SystemElreViatemSignatureCodeGroup.Unknown;
            callCardinalityRecognition = SafetySystemSignatureCallCardinalityRecognition.Number;
            return false;
        }

        /// <summary>
        /// Finds a group only when the member's block has signature info and that info lists the
        /// member's knowledge-base name among its data member groups. The result, hit or miss, is
        /// then stored.
        /// </summary>
        private Tuple<bool, SystemElreViatemSignatureCodeGroup> GetAndCreateGroupEntry( IInterfaceValue value )
        {
            Tuple<bool, SystemElreViatemSignatureCodeGroup> hasGroup = new Tuple<bool, SystemElreViatemSignatureCodeGroup>( false, SystemElreViatemSignatureCodeGroup.Unknown );
            ISystemElreViatemSignatureInfo systemElreViatemSignatureInfo;
            SystemElreViatemSignatureCodeGroup groupType;
            // The name looked up is produced by GrabNameForKb, so array elements and instances are
            // matched by their container names.
            if( m_KnowledgebaseCachingFetcher.TryGetSystemElreViatemSignatureInfo( value, out systemElreViatemSignatureInfo )
                && systemElreViatemSignatureInfo.DataMemberGroups.TryGetValue( GrabNameForKb( value.CompileIntefaceMember ), out groupType ) )
            {
                hasGroup = new Tuple<bool, SystemElreViatemSignatureCodeGroup>( true, groupType );
            }

            // Add is safe here only because callers reach this method after a cache miss for the
            // same member.
            m_CodeGroupForInterfaceMembersCache.Add( value.CompileIntefaceMember, hasGroup );
            return hasGroup;
        }

        /// <summary>
        /// Builds the name under which the knowledge base lists a member. A multi-instance member
        /// becomes "ArrayName[*]" and a static member "Name[*]". A member whose parent is an array
        /// but not a structure takes the parent's name, and any other member keeps its own name.
        /// </summary>
        private static string GrabNameForKb( ICompileInterfaceMember member )
        {
            if( member.AreYouA( DataMemberContext.MultiInstance ) )
            {
                return $"{member.ArrayName}[*]";
            }

            if( member.AreYouA( DataMemberContext.Static ) )
            {
                return $"{member.Name}[*]";
            }

            // For example, an element of an array named Buf that is not an array of structures
            // returns "Buf", so every element shares one group.
            if( member.HasParent && member.Parent.AreYouAAndNotB( DataMemberContext.Array, DataMemberContext.Structure ) )
            {
                return member.Parent.Name;
            }

            return member.Name;
        }

        /// <summary>
        /// Looks up signature info for the callable's code block and, on success, builds the setup
        /// through the entity factory; failure stores false with a null setup.
        /// </summary>
        private Tuple<bool, IIdentificatorCalculationSetup> GetAndCreateIdentificationSetup( ICallable callable )
        {
            Tuple<bool, IIdentificatorCalculationSetup> hasSetup = new Tuple<bool, IIdentificatorCalculationSetup>( false, null );
            ISystemElreViatemSignatureInfo systemElreViatemSignatureInfo;
            if( m_KnowledgebaseCachingFetcher.TryGetSystemElreViatemSignatureInfo( callable.CodeBlock.Block, out systemElreViatemSignatureInfo ) )
            {
                hasSetup = new Tuple<bool, IIdentificatorCalculationSetup>( true, m_SystemCodeEntityFactory.CreateIdentificatorCalculationSetup( callable, systemElreViatemSignatureInfo ) );
            }

            // Like the group cache, this relies on callers having already missed the cache for
            // this callable, since Add throws on a duplicate key.
            m_IdentificatorCalulcaltionSetupCallableCache.Add( callable, hasSetup );
            return hasSetup;
        }
    }
}
