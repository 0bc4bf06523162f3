/*
 * Tracks, per runtime group, the F_ACK_GL and F_ACK_OP library blocks found among coded block
 * evtalinbles, and pairs each one with its plain counterpart. AddCodedSystemBlockForRuntimegroup
 * searches an evtalinble tree recursively, stores matches in the per-group dictionaries and builds
 * plain evtalinbles through the coded tree. The TryGet methods read those dictionaries back. The
 * system F_ACK_OP pair is not stored; it is built on request from the group's frame logic blocks.
 * CodedTree must be assigned once before any of these paths runs.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class UsedSystemBlocks : IUsedSystemBlocks
    {
        /// <summary>
        /// Used with the naming conventions below only for multi-instances, to find the plain
        /// member that matches a coded one.
        /// </summary>
        private readonly IDataMemberResolverInternal m_DataMemberResolverInternal;
        private readonly IPlainCodedVariableConventions m_CodedVariableConventions;

        //ackgl and ackop initialised per rtg
        private readonly Dictionary<IFRuntimegroup, IBlockEvtalinble> m_CodedAckGlInstances;
        private readonly Dictionary<IFRuntimegroup, IBlockEvtalinble> m_PlainAckGlInstances;
        /// <summary>
        /// For each runtime group, maps the plain F_ACK_OP instance to its coded instance, so the
        /// plain evtalinble is the key.
        /// </summary>
        private readonly Dictionary<IFRuntimegroup, IDictionary<IBlockEvtalinble, IBlockEvtalinble>>  m_PlainCodedUserAckOpInstances;

        private ICodedTree m_CodedTree;

        public UsedSystemBlocks(IDataMemberResolverInternal dataMemberResolverInternal, IPlainCodedVariableConventions codedVariableConventions)
        {
            m_DataMemberResolverInternal = dataMemberResolverInternal;
            m_CodedVariableConventions = codedVariableConventions;
            m_CodedAckGlInstances = new Dictionary<IFRuntimegroup, IBlockEvtalinble>();
            m_PlainAckGlInstances = new Dictionary<IFRuntimegroup, IBlockEvtalinble>();
            m_PlainCodedUserAckOpInstances = new Dictionary<IFRuntimegroup, IDictionary<IBlockEvtalinble, IBlockEvtalinble>>();
        }

        public void AddCodedSystemBlockForRuntimegroup(IBlockEvtalinble evtalinble, IFRuntimegroup runtimeGroup)
        {
            if (evtalinble == null) throw new ArgumentNullException("evtalinble");
            if (runtimeGroup == null) throw new ArgumentNullException("runtimeGroup");

            IFCodedBlock codedBlock;

            // Evtalinbles without a code block, or whose code block is not coded, are skipped
            // without error, and so are their nested evtalinbles.
            if ((evtalinble.HasCodeBlock) && (evtalinble.CodeBlock.TryGetCodedBlock(out codedBlock)))
            {
                IFBlock fBlock = codedBlock.PlainBlock.FBlock;

                if (this.IsLibraryBlockMatchingBlockName(fBlock, "F_ACK_GL"))
                {
                    // Both dictionaries are filled together, so a second F_ACK_GL in the same
                    // group is rejected with FCompilerException.
                    if (m_CodedAckGlInstances.ContainsKey(runtimeGroup) || m_PlainAckGlInstances.ContainsKey(runtimeGroup))
                    {
                        //this is something, that will never happen by design, unless F_ACK_GL.awl contains something wrong
                        throw new FCompilerException("There are more than one ACK_GL for runtimegroup " + runtimeGroup.RuntimegroupID);
                    }
                    m_CodedAckGlInstances.Add(runtimeGroup, evtalinble);
                    // CodedTree must already be set here, or its getter throws.
                    var plainEvtalinble = this.GetPlainEvtalinbleFrom(runtimeGroup, evtalinble);
                    m_PlainAckGlInstances.Add(runtimeGroup, plainEvtalinble);
                }
                else if (this.IsLibraryBlockMatchingBlockName(fBlock, "F_ACK_OP"))
                {
                    IDictionary<IBlockEvtalinble, IBlockEvtalinble> plainCodedAckOp;

                    // A group's user F_ACK_OP map is created with its first instance; later
                    // instances in that group join the same map.
                    if (m_PlainCodedUserAckOpInstances.ContainsKey(runtimeGroup))
                        plainCodedAckOp = m_PlainCodedUserAckOpInstances[runtimeGroup];
                    else
                        plainCodedAckOp = new Dictionary<IBlockEvtalinble, IBlockEvtalinble>();

                    // Dictionary.Add throws if two coded instances resolve to the same plain
                    // evtalinble in one group.
                    plainCodedAckOp.Add(this.GetPlainEvtalinbleFrom(runtimeGroup, evtalinble), evtalinble);
                    m_PlainCodedUserAckOpInstances[runtimeGroup] = plainCodedAckOp;
                }
                else
                {
                    // Only blocks that are not acknowledgement blocks are descended into, so
                    // evtalinbles nested inside an F_ACK_GL or F_ACK_OP instance are never
                    // searched.
                    foreach (IBlockEvtalinble blockEvtalinble in evtalinble.BlockEvtalinbles)
                    {
                        this.AddCodedSystemBlockForRuntimegroup(blockEvtalinble, runtimeGroup);
                    }
                }
            }
        }

        private bool IsLibraryBlockMatchingBlockName(IFBlock fBlock, string blockName)
        {
            // A block whose extension is not an IFLibraryBlock yields false. For library blocks
            // the display name must match exactly, case included.
            IFLibraryBlock libraryBlock = fBlock.FBlockExtension as IFLibraryBlock;

            return ((libraryBlock != null) && (libraryBlock.LibraryPartDisplayName == blockName));
        }

        /// <summary>
        /// Both paths request the plain instruction block before the evtalinble is built, so the
        /// plain counterpart has code to refer to.
        /// </summary>
        private IBlockEvtalinble GetPlainEvtalinbleFrom(IFRuntimegroup runtimegroup, IBlockEvtalinble codedInstance)
        {
            // For a multi-instance, the plain data block is reached through the coded extension of
            // the multi-instance's block. The plain member is then resolved in that block's
            // compile interface.
            if (codedInstance.HasMultiInstance)
            {
                if (!codedInstance.HasDataBlock)
                {
                    throw new FCompilerException("An instanciated multiinstance is only allowed for registration with a runtimegroup!");
                }

                var plainDataBlk = ((IFBlock)codedInstance.MultiInstance.Block).GetFBlockExtension<IFCodedBlock>().PlainBlock.GetFBlock<IFInstanceDataBlock>();

                // The resolver maps names with GetPlainVariableName, so the coded multi-instance
                // is found under its plain variable name.
                ICompileInterfaceMember plainMemberInstance = m_DataMemberResolverInternal.Resolve<ICompileInterfaceMember>(plainDataBlk.CompileInterface, codedInstance.MultiInstance, (t) => m_CodedVariableConventions.GetPlainVariableName(t, false, false), 0);

                this.RegisterPlainInstructionBlocksAndCallables(runtimegroup, plainMemberInstance);
                return this.CodedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(plainMemberInstance);
            }
            else
            {
                // A single instance uses its own data block. The plain counterpart of the coded
                // data block is taken as an instance data block, and the evtalinble is created for
                // the runtime group and that block.
                IFInstanceDataBlock instanceDataBlock = codedInstance.DataBlock.GetFBlockExtension<IFCodedBlock>().PlainBlock.GetFBlock<IFInstanceDataBlock>();
                this.CodedTree.RequestIntructionBlockFor(instanceDataBlock.FunctionBlock, false);
                return this.CodedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(runtimegroup, instanceDataBlock);
            }
        }

        public bool TryGetCodedAckGlForRuntimegroup(IFRuntimegroup runtimegroup, out IBlockEvtalinble blockEvtalinble)
        {
            return m_CodedAckGlInstances.TryGetValue(runtimegroup, out blockEvtalinble);
        }

        public bool TryGetPlainAckGlForRuntimegroup(IFRuntimegroup runtimegroup, out IBlockEvtalinble plainAckGl)
        {
            return m_PlainAckGlInstances.TryGetValue(runtimegroup, out plainAckGl);
        }

        public ICodedTree CodedTree
        {
            get 
            {
                // Reading before assignment throws FCompilerException, so a missing setup step
                // surfaces at first use.
                if (m_CodedTree == null) throw new FCompilerException("The coded tree has never been set!");
                return m_CodedTree;
            }
            set 
            {
                // A second assignment throws. Assigning null while the tree is unset leaves it
                // unset, so a later assignment is still accepted.
                if (m_CodedTree != null) throw new FCompilerException("The Coded tree can only be set once!");
                m_CodedTree = value; 
            }
        }

        public bool TryGetPlainCodedUserAckOpsForRuntimegroup(IFRuntimegroup fRuntimegroup, out IDictionary<IBlockEvtalinble, IBlockEvtalinble> plainCodedAckOps)
        {
            plainCodedAckOps = null;
            // The stored map itself is returned, so the caller's changes show up in later lookups.
            // A group without user F_ACK_OP instances gives false and null.
            if (m_PlainCodedUserAckOpInstances.ContainsKey(fRuntimegroup))
            {
                plainCodedAckOps = m_PlainCodedUserAckOpInstances[fRuntimegroup];
            }
            return plainCodedAckOps != null;
        }

        public bool TryGetPlainCodedSystemAckOpsForRuntimegroup(IFRuntimegroup fRuntimegroup, out KeyValuePair<IBlockEvtalinble, IBlockEvtalinble> plainCodedAckOp)
        {
            if (fRuntimegroup == null)
            {
                throw new ArgumentNullException("fRuntimegroup");
            }

            // The system F_ACK_OP is never collected by AddCodedSystemBlockForRuntimegroup; it is
            // looked up here on every call from the group's SystemAckOpInstance.
            if (fRuntimegroup.FrameLogicBlocks.HasSystemAckOpInstance)
            {
                IBlockEvtalinble systemAckOpCodedEvtalinble = this.GetSysAckOpInstanceEvtalinble(fRuntimegroup);
                IBlockEvtalinble systemAckOpPlainEvtalinble = this.GetSysAckOpCodedInstanceEvtalinble(fRuntimegroup);
                // The key comes from SystemAckOpInstance itself and the value from its coded
                // instance data block. This is the same plain-to-coded order as the user F_ACK_OP
                // map.
                plainCodedAckOp = new KeyValuePair<IBlockEvtalinble, IBlockEvtalinble>(systemAckOpCodedEvtalinble, systemAckOpPlainEvtalinble);
                return true;
            }

            // Without a system instance, the out value is a default pair with both entries null.
            plainCodedAckOp = default(KeyValuePair<IBlockEvtalinble, IBlockEvtalinble>);
            return false;
        }

        private IBlockEvtalinble GetSysAckOpCodedInstanceEvtalinble(IFRuntimegroup fRuntimegroup)
        {
            return this.CodedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(fRuntimegroup.FrameLogicBlocks.SystemAckOpInstance.GetFBlockExtension<IFPlainBlock>().CodedBlock.FBlock as IFInstanceDataBlock);
        }

        private IBlockEvtalinble GetSysAckOpInstanceEvtalinble(IFRuntimegroup fRuntimegroup)
        {
            return this.CodedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(fRuntimegroup.FrameLogicBlocks.SystemAckOpInstance);
        }

        private void RegisterPlainInstructionBlocksAndCallables(IFRuntimegroup runtimegroup, ICompileInterfaceMember plainMultiInstance)
        {
            // Both the multi-instance's block and the function block of its instance data block
            // get instruction blocks requested, and a callable is registered for the runtime
            // group.
            this.CodedTree.RequestIntructionBlockFor(plainMultiInstance.MultiInstanceBlock, false);

            // The cast requires the member's Block to be an instance data block; anything else
            // throws InvalidCastException.
            IFInstanceDataBlock instanceDataBlock = (IFInstanceDataBlock)plainMultiInstance.Block;
            this.CodedTree.RequestIntructionBlockFor(instanceDataBlock.FunctionBlock, false);

            this.CodedTree.GetOrCreateCallable(runtimegroup, instanceDataBlock);
        }
    }
}
