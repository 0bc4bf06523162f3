using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    /// <summary>
    /// Creates the wiring states of the frame make (foreach supplies, DSL visitors, driver schema task): one per call info
    /// of a block, or one for a block inside a parent instruction block with its multi-instance there.
    /// </summary>
    internal static class WiringStateElementContainerFactory
    {
        public static IEnumerable<WiringStateElementContainer> Create(Block block, IEnumerable<ICallable> callInfos)
        {
            return callInfos.Select(t => new WiringStateElementContainer(block, t)).ToList();
        }

        public static WiringStateElementContainer Create(Block block, ICallable callInfo)
        {
            return new WiringStateElementContainer(block, callInfo);
        }

        public static WiringStateElementContainer Create(Block block, ICallable callInfo, IGenericInstruction callInstruction, IEnumerable<ICallable> moduleDriverCallInfos)
        {
            return new WiringStateElementContainer(block, callInfo, callInstruction, moduleDriverCallInfos);
        }

        /// <summary>
        /// The block wired inside the parent instruction block, with its multi-instance in the parent's compile interface
        /// (null when the parent has none for it).
        /// </summary>
        public static WiringStateElementContainer Create(Block block, IInstructionBlock parentBlock)
        {
            TryGetCompileInterfaceRootForMultiInstanceBlock(parentBlock.CompileInterface, block, out IContainedMembersBase<ICompileInterfaceMember> multiInstanceInterface);
            return new WiringStateElementContainer(block, parentBlock, multiInstanceInterface);
        }

        /// <summary>
        /// The multi-instance of the block in the compile interface: the static member named as the block, else any member
        /// of that name.
        /// </summary>
        public static bool TryGetCompileInterfaceRootForMultiInstanceBlock(ICompileInterface compileInterface, Block block, out IContainedMembersBase<ICompileInterfaceMember> compileInterfaceRoot)
        {
            string name = block.ToString();
            compileInterfaceRoot = compileInterface.GetChildByNameOrDefault(name, Section.Static) ?? compileInterface.GetChildByNameOrDefault(name);
            return compileInterfaceRoot != null;
        }
    }
}
