using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// The data member resolver of the coded protection and code generation (CompileCommonFactory, GlobalTreeFactory,
    /// the correction DB value mapper): each compile interface member is resolved once, in the given block interface or
    /// else in its own block or user type, and each data member unresolved once; Dispose drops what it holds.
    /// </summary>
    internal sealed class DataMemberResolverWithCache : DataMemberResolver, IDataMemberResolverWithCache
    {
        private readonly Dictionary<Tuple<ICompileInterfaceMember, IBlockInterface>, IFDataMember> m_Resolved = new Dictionary<Tuple<ICompileInterfaceMember, IBlockInterface>, IFDataMember>();

        private readonly Dictionary<IFDataMember, IFDataMember> m_UnResolved = new Dictionary<IFDataMember, IFDataMember>();

        public IFDataMember ResolveDataMember(ICompileInterfaceMember compileMember, IBlockInterface blockInterface = null)
        {
            var key = Tuple.Create(compileMember, blockInterface);
            if (!m_Resolved.TryGetValue(key, out IFDataMember dataMember))
            {
                dataMember = blockInterface != null ? Resolve(blockInterface, compileMember) : base.ResolveDataMember(compileMember);
                m_Resolved[key] = dataMember;
            }
            return dataMember;
        }

        public IFDataMember UnResolve(IFDataMember fdataMember)
        {
            if (!m_UnResolved.TryGetValue(fdataMember, out IFDataMember dataMember))
            {
                dataMember = base.UnResolve<IFDataMember>(fdataMember);
                m_UnResolved[fdataMember] = dataMember;
            }
            return dataMember;
        }

        public void Dispose()
        {
            m_Resolved.Clear();
            m_UnResolved.Clear();
        }
    }
}
