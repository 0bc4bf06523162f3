/*
 * Holds the wiring state for one Block value while the block is generated: its call info, parent
 * instruction block, call instruction, module driver call infos, and the currently selected module
 * driver and time-consuming block. Several constructors chain so that each required argument is
 * null-checked once. Equality and hash code use only Block, so two containers with the same Block
 * count as equal in sets and dictionaries regardless of their other state. The time-consuming
 * helpers read either a multi instance or an instance data block, and they need
 * CurrentTimeConsumingBlock to be set first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Finder;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Safety.Diagnostics.InOutMapping;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Constants;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using DslEnumUtil = global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.DslEnumUtil;

namespace Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{

    /// <summary>
    /// The debugger calls DebugString; nq shows the text without surrounding quotes.
    /// </summary>
    [DebuggerDisplay("{DebugString(),nq}")]
    internal class WiringStateElementContainer
    {
        /// <summary>
        /// Set only by the constructors that take a multi-instance interface; null otherwise and
        /// returned as is by GetCommMultiInstanceInterface.
        /// </summary>
        private readonly IContainedMembersBase<ICompileInterfaceMember> m_CommMultiInstanceInterface;

        private IEnumerable<ICallable> m_ModuleDriverCallInfos;
        private IBlockEvtalinble m_CurrentModuleDriverEvtalinble;
        private IHasInstance m_CurrentTimeConsumingBlock;

        private IGenericInstruction m_CallInstruction;

        public Block Block { get; }

        public IInstructionBlock ParentBlock { get; set; }

        public ICallable CallInfo { get; }

        public bool IsCalled { get; set; }

        public ICompileInterface CoverInOutCounterPartInterface { get; }

        /// <summary>
        /// Minimal constructor; CallInfo stays null, so FindCoverDriver throws
        /// NullReferenceException on such an instance.
        /// </summary>
        public WiringStateElementContainer(Block block)
        {
            Block = block;
        }

        public WiringStateElementContainer(Block block, IInstructionBlock parentBlock, IContainedMembersBase<ICompileInterfaceMember> multiInstanceInterface)
        {
            m_CommMultiInstanceInterface = multiInstanceInterface;

            Block = block;
            ParentBlock = parentBlock;
        }

        /// <summary>
        /// Chains to the minimal constructor, then requires a non-null callInfo.
        /// </summary>
        public WiringStateElementContainer(Block block, ICallable callInfo) : this(block)
        {
            if (callInfo == null)
            {
                throw new ArgumentNullException(nameof(callInfo));
            }

            CallInfo = callInfo;
        }

        public WiringStateElementContainer(Block block, IInstructionBlock parentBlock, ICallable callInfo, IContainedMembersBase<ICompileInterfaceMember> multiInstanceInterface) : this(block, parentBlock, multiInstanceInterface)
        {
            if (callInfo == null)
            {
                throw new ArgumentNullException(nameof(callInfo));
            }

            CallInfo = callInfo;
        }

        /// <summary>
        /// The only constructor that sets CoverInOutCounterPartInterface, which is get-only and
        /// null for every other constructor.
        /// </summary>
        public WiringStateElementContainer(Block block, ICallable callInfo, ICompileInterface coverInOutCounterPartInterface) : this(block, callInfo)
        {
            if (coverInOutCounterPartInterface == null)
            {
                throw new ArgumentNullException(nameof(coverInOutCounterPartInterface));
            }

            CoverInOutCounterPartInterface = coverInOutCounterPartInterface;
        }

        public WiringStateElementContainer(Block block, ICallable callInfo, IGenericInstruction callInstruction, IEnumerable<ICallable> moduleDriverCallInfos) : this(block, callInfo)
        {
            if (callInstruction == null)
            {
                throw new ArgumentNullException(nameof(callInstruction));
            }

            if (moduleDriverCallInfos == null)
            {
                throw new ArgumentNullException(nameof(moduleDriverCallInfos));
            }

            // Assigned through the property setter, so ParentBlock is also taken from the
            // instruction's ParentInstructionBlock.
            CallInstruction = callInstruction;
            m_ModuleDriverCallInfos = moduleDriverCallInfos;
        }

        public IGenericInstruction CallInstruction
        {
            get => m_CallInstruction;
            // A non-null instruction overwrites ParentBlock with its ParentInstructionBlock, while
            // null leaves ParentBlock unchanged. Setting ParentBlock after this setter overrides
            // the value taken from the instruction.
            set
            {
                m_CallInstruction = value;

                if (m_CallInstruction != null)
                {
                    ParentBlock = m_CallInstruction.ParentInstructionBlock;
                }
            }
        }

        /// <summary>
        /// Never returns null: when no list was passed in, an empty list is created on first read
        /// and cached.
        /// </summary>
        public IEnumerable<ICallable> ModuleDriverCallInfos
        {
            get
            {
                if (m_ModuleDriverCallInfos == null)
                {
                    m_ModuleDriverCallInfos = new List<ICallable>();
                }

                return m_ModuleDriverCallInfos;
            }
        }

        /// <summary>
        /// The getter throws InvalidOperationException until a non-null value is set; setting null
        /// makes it throw again.
        /// </summary>
        public IBlockEvtalinble CurrentModuleDriverEvtalinble
        {
            get
            {
                if (m_CurrentModuleDriverEvtalinble == null)
                {
                    throw new InvalidOperationException($"The block {Block} has no current module driver evtalinble.");
                }

                return m_CurrentModuleDriverEvtalinble;
            }
            set { m_CurrentModuleDriverEvtalinble = value; }
        }

        /// <summary>
        /// Same guard as CurrentModuleDriverEvtalinble: reading before a value is set throws
        /// InvalidOperationException.
        /// </summary>
        public IHasInstance CurrentTimeConsumingBlock
        {
            get
            {
                if (m_CurrentTimeConsumingBlock == null)
                {
                    throw new InvalidOperationException($"The block {Block} has no timeconsuming block to wire with.");
                }

                return m_CurrentTimeConsumingBlock;
            }
            set { m_CurrentTimeConsumingBlock = value; }
        }

        /// <summary>
        /// Filters the call info's evtalinbles by exact, case-sensitive name equality of their code
        /// block. The result is lazy and may be empty.
        /// </summary>
        public IEnumerable<IBlockEvtalinble> FindCoverDriver(string name)
        {
            return CallInfo.BlockEvtalinbles
                .Where(p => p.CodeBlock.Name == name);
        }

        /// <summary>
        /// Takes LibraryPartDisplayName of the library block behind the current time-consuming
        /// instance and converts it to a Block value through DslEnumUtil.Parse.
        /// </summary>
        public Block GetTimeConsumingBlock()
        {
            return DslEnumUtil.Parse<Block>(GetTimeConsumingFb().LibraryPartDisplayName);
        }

        /// <summary>
        /// A multi instance takes precedence; otherwise the compile interface of the instance's
        /// data block is returned.
        /// </summary>
        public IContainedMembersBase<ICompileInterfaceMember> GetTimeConsumingInterface()
        {
            if ( CurrentTimeConsumingBlock.HasMultiInstance )
            {
                return CurrentTimeConsumingBlock.MultiInstance;
            }

            return CurrentTimeConsumingBlock.DataBlock.CompileInterface;
        }

        /// <summary>
        /// Uses the same branch as GetTimeConsumingInterface. The casts to IFCodeBlock or
        /// IFInstanceDataBlock throw InvalidCastException if the instance is of another kind.
        /// </summary>
        private FBlockExtensions.IFLibraryBlock GetTimeConsumingFb()
        {
            if ( CurrentTimeConsumingBlock.HasMultiInstance )
            {
                return ( (IFCodeBlock)CurrentTimeConsumingBlock.MultiInstance.MultiInstanceBlock ).GetFBlockExtension<FBlockExtensions.IFLibraryBlock>();
            }

            // we have a data block instance
            return ( (IFInstanceDataBlock)CurrentTimeConsumingBlock.DataBlock ).FunctionBlock.GetFBlockExtension<FBlockExtensions.IFLibraryBlock>();
        }

        #region Equality

        /// <summary>
        /// Compares only Block. CallInfo, ParentBlock and the other state are ignored, which
        /// matches GetHashCode.
        /// </summary>
        public override bool Equals(object other)
        {
            var otherWiringState = other as WiringStateElementContainer;
            var result = Block == otherWiringState?.Block;

            return result;
        }

        public override int GetHashCode()
        {
            return Block.GetHashCode();
        }

        #endregion

        public IContainedMembersBase<ICompileInterfaceMember> GetCommMultiInstanceInterface()
        {
            return m_CommMultiInstanceInterface;
        }

        /// <summary>
        /// Virtual so that derived types can change the debugger text; it shows the compact type
        /// name and Block.
        /// </summary>
        protected virtual string DebugString()
        {
            var typeName = GetType().GetCompactName();
            return $"{typeName} Block={Block}";
        }
    }
}
