using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory
{
    /// <summary>
    /// Provides a way to expand a given instruction parameter list with more parameter if needed.
    /// </summary>
    internal interface IInstructionParameterExpand
    {
        /// <summary>
        /// Possibily adds more <paramref name="instructionParameters"/> depending on the given <paramref name="blockInterface"/>.
        /// </summary>
        /// <param name="instructionParameters">The current instruction parameters.</param>
        /// <param name="blockInterface">The block interface.</param>
        void Expand(IList<IInstructionParameter> instructionParameters, IContainedMembersBase<IInterfaceMember> blockInterface);
    }
}
