using System;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded
{
    /// <summary>
    /// Adds functionality to resolve cached <see cref="ICompileInterfaceMember"/>s.
    /// </summary>
    internal interface IDataMemberResolverWithCache : IDisposable
    {
        /// <summary>
        /// Resolves a given <see cref="ICompileInterfaceMember"/> to a <see cref="IFDataMember"/>.
        /// </summary>
        /// <param name="compileMember">The compile interface member to resolve.</param>
        /// <param name="blockInterface">An optional blockinterface.</param>
        /// <returns>A corresponding <see cref="IFDataMember">fdata member</see> of the compile interface member.</returns>
        IFDataMember ResolveDataMember(ICompileInterfaceMember compileMember, IBlockInterface blockInterface = null);

        /// <summary>
        /// Returns the corresponding <see cref="IFDataMember">fdata member</see> to the outside fb.
        /// </summary>
        /// <param name="fdataMember">The outside fdata member.</param>
        /// <returns>The corresponding <see cref="IFDataMember">fdata member</see> of the given <paramref name="fdataMember"/>.</returns>
        IFDataMember UnResolve(IFDataMember fdataMember);
    }
}
