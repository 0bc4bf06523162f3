/*
 * Abstract base that resolves compile interface members for frame wiring in one of two ways. The
 * first takes a block and parameter name and looks it up on a compile interface that the subclass
 * supplies. The second resolves a plain data member directly through the data member resolver.
 */
using System;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal abstract class InterfaceMapper
    {
        protected readonly IDataMemberResolver m_DataMemberResolver;
        protected readonly ICodedTree m_CodedTree;

        /// <summary>
        /// Unlike a Try method, this never returns null. An unknown parameter raises
        /// ArgumentException naming both the parameter and the block.
        /// </summary>
        public ICompileInterfaceMember GetCompileInterfaceMember(Block block, string parameter, WiringStateElementContainer wiringState, uint index)
        {

            if (m_DataMemberResolver.TryResolveCompileInterfaceMember(GetCompileInterface(block, wiringState, index), parameter, out ICompileInterfaceMember member))
            {
                return member;
            }
            throw new ArgumentException($"The parameter {parameter} is invalid on the compile interface of block {block}.");
        }

        public ICompileInterfaceMember GetCompileInterfaceMember(IFDataMember dataMember)
        {
            if (dataMember == null)
            {
                throw new ArgumentNullException(nameof(dataMember));
            }
            return m_DataMemberResolver.ResolveCompileMember(dataMember);
        }

        protected InterfaceMapper(IDataMemberResolver dataMemberResolver, ICodedTree codedTree)
        {
            m_DataMemberResolver = dataMemberResolver ?? throw new ArgumentNullException(nameof(dataMemberResolver));
            m_CodedTree = codedTree ?? throw new ArgumentNullException(nameof(codedTree));
        }
        /// <summary>
        /// Subclasses choose the compile interface per block and wiring state; the index passed to
        /// GetCompileInterfaceMember arrives here unchanged as qAnalogBlockIndex.
        /// </summary>
        protected abstract IContainedMembersBase<ICompileInterfaceMember> GetCompileInterface(Block block, WiringStateElementContainer wiringState, uint qAnalogBlockIndex);
    }
}
