using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory
{
    /// <summary>
    /// Provides functionality to create <see cref="IDataMembersToEdit"/>s.
    /// </summary>
    internal interface ICodedTreeInternalsFactory
    {
        /// <summary>
        /// Creates a new <see cref="IDataMembersToEdit"/>.
        /// </summary>
        /// <param name="dataMembers">A list of data members which should be edited.</param>
        /// <param name="blockInterfaceForTransaction">A block interface transaction of which the block should be edited.</param>
        /// <returns>The created <see cref="IDataMembersToEdit"/>.</returns>
        IDataMembersToEdit CreateNewDataMembersToEdit(IEnumerable<ICompileInterfaceMember> dataMembers, IBlockInterface blockInterfaceForTransaction);
    }
}
