using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory
{
    /// <summary>
    /// Holds information to build a <see cref="DataType"/> with the <see cref="IInstructionParameterFactory"/>
    /// </summary>
    internal interface IParameterInfo
    {
        /// <summary>
        /// Gets the interface member.
        /// </summary>
        /// <value>
        /// The interface member.
        /// </value>
        IInterfaceMember InterfaceMember { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has interface member.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has interface member; otherwise, <c>false</c>.
        /// </value>
        bool HasInterfaceMember { get; }

        /// <summary>
        /// Gets the name of the virtual.
        /// </summary>
        /// <value>
        /// The name of the virtual.
        /// </value>
        string VirtualName { get; }

        /// <summary>
        /// Gets the name of the real.
        /// </summary>
        /// <value>
        /// The name of the real.
        /// </value>
        string RealName { get; }

        /// <summary>
        /// Gets the related parameters.
        /// </summary>
        /// <value>
        /// The related parameters.
        /// </value>
        IEnumerable<IInstructionParameter> RelatedParameters { get; }

        /// <summary>
        /// Gets the related interface.
        /// </summary>
        /// <value>
        /// The related interface.
        /// </value>
        IContainedMembersBase<IInterfaceMember> RelatedInterface { get; }
    }
}
