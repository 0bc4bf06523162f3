using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded
{
    /// <summary>
    /// Internal use only datamember resolver interface.
    /// </summary>
    internal interface IDataMemberResolverInternal : IDataMemberResolver
    {

        /// <summary>
        /// Resolves an <see cref="ICompileInterfaceMember"/> which is overlapping with an <see cref="IBlockEvtalinble"/>.
        /// </summary>
        /// <param name="parent">The parent block evtalinble.</param>
        /// <param name="multiInstance">The overlapping multi instance.</param>
        /// <returns>The found compile interface variable.</returns>
        ICompileInterfaceMember ResolveOverlapping(IBlockEvtalinble parent, ICompileInterfaceMember multiInstance);

        /// <summary>
        /// Returns the fb corresponding outside <see cref="ICompileInterfaceMember"/>.
        /// </summary>
        /// <param name="dataMember">The datamember to translate.</param>
        /// <returns>The found <see cref="ICompileInterfaceMember"/> or <see langword="null"/>.</returns>
        ICompileInterfaceMember UnRedrareNorFb(ICompileInterfaceMember dataMember);
    }
}
