using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    /// <summary>
    /// Fills the default values of coded data blocks from their plain counterparts, recursing into
    /// multi-instances and nested structures. One instance is meant for one Init run per tree; the
    /// extension is released after each run.
    /// </summary>
    internal class CodedDbInitializer : ICodedDbInitializer
    {
        private readonly IPlainCodedVariableConventions m_CodedVariableConventions;
        private readonly IDataMemberResolver m_DataMemberResolver;
        private readonly IEnumerable<ICodedInterfaceGuidelineFactoryExtension> m_CodedInterfaceGuidelineFactoryExtensions;
        private readonly ICodedDbInitializerExtension m_CodedDbInitializerExtension;

        public CodedDbInitializer(IPlainCodedVariableConventions codedVariableConventions, 
            IDataMemberResolver dataMemberResolver, 
            IEnumerable<ICodedInterfaceGuidelineFactoryExtension> codedInterfaceGuidelineFactoryExtensions,
            ICodedDbInitializerExtension codedDbInitializerExtension)
        {
            if (codedVariableConventions == null)
            {
                throw new ArgumentNullException("codedVariableConventions");
            }

            if (dataMemberResolver == null)
            {
                throw new ArgumentNullException("dataMemberResolver");
            }

            if(codedInterfaceGuidelineFactoryExtensions == null)
            {
                throw new ArgumentNullException("codedInterfaceGuidelineFactoryExtensions");
            }

            m_CodedVariableConventions = codedVariableConventions;
            m_DataMemberResolver = dataMemberResolver;
            m_CodedInterfaceGuidelineFactoryExtensions = codedInterfaceGuidelineFactoryExtensions;
            m_CodedDbInitializerExtension = codedDbInitializerExtension;
        }

        public void Init(ICodedTree codedTree)
        {
            try
            {
                // A fresh table set per Init keeps cached preinitializations and name maps from
                // leaking into another coded tree's run.
                ICodedDbInitializerLookupTables tables = new CodedDbInitializerLookupTables();

                // CodedInstanceDbs are also iterated in InitializeEvtalinble
                foreach (IBlockEvtalinble evtalinble in codedTree.SharedDbEvtalinbles.Concat(codedTree.InstanceBlockCallables).Where(x => x.IsCoded))
                {
                    IValueDatabase valueDatabase = evtalinble.ValueDatabase;

                    InitializeEvtalinble(evtalinble, GetPlainMembersOfRootAccesable(evtalinble), valueDatabase, codedTree, tables);
                }
            }
            finally
            {
                // Runs even when initialization throws, so the extension is released on every path
                // out of Init.
                m_CodedDbInitializerExtension.Release();
            }
        }

        /// <summary>
        /// For instance dbs (that are not multiinstances themselves), the plain member is on this level.
        /// For multiinstances the plain member is on the level of the parent instance block.
        /// 
        /// Get it.
        /// </summary>
        /// <param name="evtalinble">The evtalinble to find the plain member root for</param>
        /// <returns>the plain member root for this evtalinble</returns>
        private MemberRoot GetPlainMembersOfRootAccesable(IBlockEvtalinble evtalinble)
        {
            var dataBlock = evtalinble.DataBlock.FBlockExtension as IFCodedBlock;

            // A block without a coded extension yields an empty root, which sends
            // InitializeEvtalinble down the preinitialized path instead of the plain mapping.
            if (dataBlock == null)
            {
                return MemberRoot.CreateEmptyMemberRoot();
            }

            IContainedMembersBase<IFDataMember> plainMemberRoot;

            if (dataBlock.HasPlainBlock)
            {
                plainMemberRoot = dataBlock.PlainBlock.FBlock.BlockInterface;
            }
            else
            {
                // Falls back to the coded block of the evtalinble's code block; the result of
                // TryGetCodedBlock is not checked, so a missing code block or coded block fails on
                // the next line.
                GetCodeBlock(evtalinble).TryGetCodedBlock(out dataBlock);
                plainMemberRoot = dataBlock.PlainBlock.FBlock.BlockInterface;
            }

            return MemberRoot.CreateMemberRoot(plainMemberRoot);
        }

        private void InitializeEvtalinble(IBlockEvtalinble evtalinble, MemberRoot memberRoot, IValueDatabase valueDatabase, ICodedTree codedTree, ICodedDbInitializerLookupTables tables)
        {
            // FC multi-instances are initialized before this evtalinble's own members, and they
            // receive the same member root so an empty root propagates down to them.
            InitializeFcMultiInstanceEvtalinbles(evtalinble, memberRoot, valueDatabase, codedTree, tables);

            if (memberRoot.HasMemberRoot)
            {
                var libraryPlainsWithoutCoded = new HashSet<IFDataMember>();
                InitializeFromPlainMembers(MapPlainToCodedDatamembers(evtalinble.CompileInterfaceMembers, memberRoot.Members, tables, libraryPlainsWithoutCoded),
                    valueDatabase, codedTree, tables, libraryPlainsWithoutCoded);
            }
            else
            {
                IInstructionBlock codeBlock = GetCodeBlock(evtalinble);
                
                // Without a plain root, defaults come from the code block's compile interface and
                // its cached preinitialization table.
                InitializeFromPreinitializedMembers(evtalinble.CompileInterfaceMembers, codeBlock.Block.CompileInterface, valueDatabase, codedTree, tables);

                m_CodedDbInitializerExtension.ExtendInitializeFromPreinitializedMembers(evtalinble, codeBlock, valueDatabase);
            }
        }

        /// <summary>
        /// Recursively initializes the evtalinbles in the specified codedTree that refer to a plain fc. 
        /// When the parent instance db has not been created from a plain block, then the member root is removed. 
        /// In this case, the defaults from the current evtalinble are not written. This is intended, these defaults
        /// refer to a CFC instance and will be overwritten while generating the instance db for the CFC anyway.
        /// </summary>
        /// <param name="evtalinble">the parent instance db evtalinble</param>
        /// <param name="plainMemberRoot">the plain member root of the parent instance db evtalinble</param>
        /// <param name="valueDatabase">the value database to write to</param>
        /// <param name="codedTree">the tree containing the datamembers' defaults</param>
        /// <param name="tables">the tables to use for preinitializations</param>
        private void InitializeFcMultiInstanceEvtalinbles(IBlockEvtalinble evtalinble, MemberRoot plainMemberRoot, IValueDatabase valueDatabase, ICodedTree codedTree, ICodedDbInitializerLookupTables tables)
        {
            foreach (IBlockEvtalinble fcInstance in evtalinble.BlockEvtalinbles.Where(x => x.HasCodeBlock && CodeBlockDerivesFromPlainFc(x.CodeBlock)))
            {
                MemberRoot subMemberList;
                // An empty parent root is passed on unchanged, so FC instances under a block not
                // built from a plain block are not given plain defaults.
                if (!plainMemberRoot.HasMemberRoot)
                {
                    subMemberList = plainMemberRoot;
                }
                else
                {
                    IInstructionBlock codeBlock = GetCodeBlock(fcInstance);
                    IFCodedBlock codedBlock;
                    codeBlock.TryGetCodedBlock(out codedBlock);
                    subMemberList = MemberRoot.CreateMemberRoot(codedBlock.PlainBlock.FBlock.BlockInterface);
                }

                InitializeEvtalinble(fcInstance, subMemberList, valueDatabase, codedTree, tables);
            }
        }

        private bool CodeBlockDerivesFromPlainFc(IInstructionBlock codeBlock)
        {
            IFCodedBlock codedBlock;

            // Only coded blocks whose plain block is an SFC conversion block count as plain FC
            // derivations.
            return (codeBlock.TryGetCodedBlock(out codedBlock) && 
                   codedBlock.HasPlainBlock && codedBlock.PlainBlock.FBlock.BlockType == BlockClass.SFC_CONVERSION_BLOCK);
        }

        private void InitializeFromPreinitializedMembers(IContainedMembersBase<ICompileInterfaceMember> targetMembers, IContainedMembersBase<ICompileInterfaceMember> sourceMembers, IValueDatabase valueDatabase, ICodedTree codedTree, ICodedDbInitializerLookupTables tables)
        {
            IDictionary<string, long> dataBlockPreinitializations = null;
            IContainedMembersBase<IFDataMember> sourceDataBlockInterface = null;

            foreach (ICompileInterfaceMember cim in targetMembers.Children)
            {
                // VOID members carry no value and are skipped.
                if (cim.TypeData.OperandType == TypeClass.VOID)
                {
                    continue;
                }

                if (cim.AreYouA(DataMemberContext.SHARED_DB))
                {
                    // Shared DB members are initialized as their own evtalinbles with an empty
                    // root, that is, from their preinitialized members.
                    InitializeEvtalinble(codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(cim), MemberRoot.CreateEmptyMemberRoot(), valueDatabase, codedTree, tables);
                }
                else if (cim.AreYouA(DataMemberContext.UDT))
                {
                    // The source UDT member is looked up by the same name; the recursion relies on
                    // it existing.
                    ICompileInterfaceMember sourceMember = sourceMembers.GetChildByName(cim.Name);
                    InitializeFromPreinitializedMembers(cim, sourceMember, valueDatabase, codedTree, tables);
                }
                else
                {
                    // The source interface and its table are resolved lazily, once per call and
                    // only when a scalar member is met.
                    if (dataBlockPreinitializations == null)
                    {
                        sourceDataBlockInterface = m_DataMemberResolver.ResolveDataMemberSource(sourceMembers);
                        dataBlockPreinitializations = tables.GetOrCreatePreinitTableFor(sourceDataBlockInterface);
                    }

                    long codedValue;

                    // Values read once are cached by name in the table shared across the run, so
                    // repeated sources are not read again.
                    if (!dataBlockPreinitializations.TryGetValue(cim.Name, out codedValue))
                    {
                        codedValue = sourceDataBlockInterface.GetChildByName(cim.Name).GetValue<long>();
                        dataBlockPreinitializations[cim.Name] = codedValue;
                    }

                    // Preinitialized values are written as INITIAL, while values mapped from plain
                    // members are written as MODULATED.
                    valueDatabase.GetTypeInstance<long>().SetDefaultValue(cim, codedValue, ValueDatabaseType.INITIAL);
                }
            }
        }

        private void InitializeMultiInstance(IValueDatabase valueDatabase, MemberRoot plainMemberRoot, ICodedTree codedTree, 
            PlainCodedPair plainCodedPair, ICodedDbInitializerLookupTables tables, HashSet<IFDataMember> libraryPlainsWithoutCoded)
        {
            var instanceDataBlock = codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(plainCodedPair.CodedDataMember);
            // The multi-instance may itself contain FC multi-instances, so those are initialized
            // first with the same plain root.
            InitializeFcMultiInstanceEvtalinbles(instanceDataBlock, plainMemberRoot, valueDatabase, codedTree, tables); //The multiinstance could be a FC multiinstance in it's turn.

            InitializeFromPlainMembers(MapPlainToCodedDatamembers(instanceDataBlock.CompileInterfaceMembers, plainCodedPair.PlainDataMember, tables, libraryPlainsWithoutCoded),
                valueDatabase, codedTree, tables, libraryPlainsWithoutCoded);
        }

        private void InitializeFromPlainMembers(IEnumerable<PlainCodedPair> plainCodedPairs, IValueDatabase valueDatabase, ICodedTree codedTree, ICodedDbInitializerLookupTables tables, HashSet<IFDataMember> libraryPlainsWithoutCoded)
        {
            // Plain members of VOID type are skipped because they have no usable value.
            foreach (PlainCodedPair plainCodedPair in plainCodedPairs.Where(t => t.PlainDataMember.TypeData.OperandType != TypeClass.VOID)) //OIS-937 types that are unknown (newly used external types) need to be treated
            {
                if (plainCodedPair.PlainDataMember.AreYouA(DataMemberContext.SHARED_DB))
                {
                    // A shared DB member is a multi-instance; its resolved plain source becomes
                    // the root for the nested instance.
                    MemberRoot plainMemberRoot = MemberRoot.CreateMemberRoot(m_DataMemberResolver.ResolveDataMemberSource(plainCodedPair.PlainDataMember));
                    InitializeMultiInstance(valueDatabase, plainMemberRoot, codedTree, plainCodedPair, tables, libraryPlainsWithoutCoded);
                }
                else if (plainCodedPair.PlainDataMember.AreYouA(DataMemberContext.UDT))
                {
                    IContainedMembersBase<IFDataMember> plainMembers = m_DataMemberResolver.ResolveDataMemberSource(plainCodedPair.PlainDataMember);

                    //Recursion and plain members. We need to initialize the members of the nested parameter datastructure with the values of the plain members of the parametercontainer.
                    InitializeFromPlainMembers(MapPlainToCodedDatamembers(plainCodedPair.CodedDataMember, plainMembers, tables, libraryPlainsWithoutCoded), valueDatabase, codedTree, tables, libraryPlainsWithoutCoded);
                }
                else
                {
                    // Scalar members get the plain value from the name map; SHARED_DB and UDT
                    // entries carry long.MaxValue there and never reach this line.
                    valueDatabase.GetTypeInstance<long>().SetDefaultValue(plainCodedPair.CodedDataMember, plainCodedPair.PlainValue, ValueDatabaseType.MODULATED);
                }
            }
        }

        /// <summary>
        /// Recursively maps the coded parameter datamembers to the plain ones and gets their defaults
        /// </summary>
        /// <param name="codedDataMembers"></param>
        /// <param name="plainSource"></param>
        /// <param name="tables"></param>
        /// <param name="libraryPlainsWithoutCoded"></param>
        /// <returns></returns>
        private IEnumerable<PlainCodedPair> MapPlainToCodedDatamembers(IContainedMembersBase<ICompileInterfaceMember> codedDataMembers, IContainedMembersBase<IFDataMember> plainSource, 
            ICodedDbInitializerLookupTables tables, HashSet<IFDataMember> libraryPlainsWithoutCoded)
        {
            bool created;
            // The name map is cached per plain source; it is filled only when first created, so
            // later callers reuse the same entries.
            var plainCodedNameMap = tables.GetOrCreatePlainCodedNameMapFor(plainSource, out created);

            if (created)
            {
                FillPlainTable(plainSource, plainCodedNameMap);
            }

            // Ordinal matching by name; duplicate coded names would make ToDictionary throw.
            var codedDataMembersDictionary = codedDataMembers.Children.ToDictionary(z => z.Name, StringComparer.Ordinal);

            foreach(var codedPlainMap in plainCodedNameMap)
            {
                ICompileInterfaceMember matchingCodedDataMember;

                if (codedDataMembersDictionary.TryGetValue(codedPlainMap.Value.Item1, out matchingCodedDataMember))
                {
                    yield return new PlainCodedPair { PlainDataMember = codedPlainMap.Key, CodedDataMember = matchingCodedDataMember, PlainValue = codedPlainMap.Value.Item2 };
                }
                else
                { 
                    // The libraryPlainsWithoutCoded are all members that either don't exist in the coded interface, but exist in the plain interface or are members of a MessageBlock. 
                    // If the Block does not match to one of the founded member in the coded interface and the member is not a member of a MessageBlock, 
                    // it should throw an exception but only if the plainmember is not from a library block,iOtherwise it is just created for the RT block and has no counterpart in the plain interface.
                    if (!libraryPlainsWithoutCoded.Contains(codedPlainMap.Key))
                    {
                        var block = (IFBlock)m_DataMemberResolver.UnResolve(codedPlainMap.Key).Block; //no branch or null possible

                        // Library-origin members, or those reported by an extension, are recorded
                        // so later lookups skip them instead of throwing.
                        if (IsPlainMemberWithoutCodedRepresentation(codedPlainMap.Key, block))
                        {
                            // In case of MessageBlocks and for dynamic member types the datamembers are normally not representated in the coded interface 
                            // because they do not exist in a Plain-Source and are added in the InterfaceGenerator.
                            libraryPlainsWithoutCoded.Add(codedPlainMap.Key);
                        }
                        else
                        {
                            // Any other plain member without a coded counterpart stops the
                            // compile.
                            throw new FCompilerException("PlainDatamember " + codedPlainMap.Key.Name + " has no corresponding coded.");
                        }
                    }
                }
            }
        }

        private bool IsPlainMemberWithoutCodedRepresentation(IFDataMember plainDataMember, IFBlock fBlock)
        {
            var blockExtension = fBlock.FBlockExtension;
            var plainBlock = blockExtension as IFPlainBlock;  // Could be null

            // The library check comes first; the extension check runs only for plain blocks.
            return blockExtension.Origin == BlockOrigin.LIB || 
                plainBlock != null && 
                m_CodedInterfaceGuidelineFactoryExtensions.Any(t => t.IsPlainMemberWithoutCodedRepresentation(plainDataMember, plainBlock));
        }

        private void FillPlainTable(IContainedMembersBase<IFDataMember> plainSource, Dictionary<IFDataMember, Tuple<string, long>> table)
        {
            // The conversion-block flag changes the coded name produced by the naming conventions.
            var isConvBlock = (plainSource as IInterfaceMember)?.AreYouA(DataMemberContext.SFC_CONVERSION_BLOCK) ?? false;
            
            // Top-level members in INVALID, OUT or IN_OUT_FIRST sections are left out; members
            // with a parent are always kept.
            foreach (var plainMember in plainSource.Children.Where(pm => pm.HasParent || !SectionsToIgnore.Contains(pm.Section)))
            {
                table.Add(plainMember, new Tuple<string, long>(
                                            m_CodedVariableConventions.GetCodedVariableName(plainMember.Name, isConvBlock),
                                            plainMember.AreYouA(DataMemberContext.SHARED_DB) || plainMember.AreYouA(DataMemberContext.UDT) ? long.MaxValue : plainMember.GetValue<long>()));
            }
        }

        private IEnumerable<Section> SectionsToIgnore
        {
            get
            {
                yield return Section.INVALID;
                yield return Section.OUT;
                yield return Section.IN_OUT_FIRST;
            }
        }

        private IInstructionBlock GetCodeBlock(IBlockEvtalinble evtalinble)
        {
            if (!evtalinble.HasCodeBlock)
            {
                // Returns null when there is no code block; callers dereference the result without
                // checking.
                return null;
            }

            return evtalinble.CodeBlock;
        }

        /// <summary>
        /// Wraps an optional plain member root; reading Members on an empty root throws.
        /// </summary>
        private class MemberRoot
        {
            private readonly IContainedMembersBase<IFDataMember> m_Members;

            private MemberRoot(IContainedMembersBase<IFDataMember> members)
            {
                if (members == null)
                {
                    throw new ArgumentNullException("members");
                }

                m_Members = members;
                HasMemberRoot = true;
            }

            private MemberRoot()
            {
                m_Members = null;
                HasMemberRoot = false;
            }

            public IContainedMembersBase<IFDataMember> Members
            {
                get
                {
                    if (!HasMemberRoot)
                    {
                        throw new InvalidOperationException("This member root has no members.");
                    }

                    return m_Members;
                }
            }

            public bool HasMemberRoot { get; }

            public static MemberRoot CreateEmptyMemberRoot()
            {
                return new MemberRoot();
            }

            public static MemberRoot CreateMemberRoot(IContainedMembersBase<IFDataMember> members)
            {
                return new MemberRoot(members);
            }
        }

        private struct PlainCodedPair
        {
            public IFDataMember PlainDataMember { get; set; }

            public ICompileInterfaceMember CodedDataMember { get; set; }

            public long PlainValue { get; set; }
        }
    }
}
