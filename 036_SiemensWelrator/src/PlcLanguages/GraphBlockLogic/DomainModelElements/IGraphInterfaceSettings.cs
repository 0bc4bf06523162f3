using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    /// <summary>
    /// Looks up interface members of a graph block by name or lists them per section.
    /// </summary>
    public interface IGraphInterfaceSettings
    {
        /// <summary>
        /// Retrieves a descriptor for an interface member belonging to the GraphBlock
        /// </summary>
        /// <param name="name">Name of interface member in GraphBlock (input or output interface)</param>
        /// <returns><see cref="IGraphInterfaceMemberInfo"/></returns>
        IGraphInterfaceMemberInfo GetInterfaceMemberInfo(string name);

        IEnumerable<IGraphInterfaceMemberInfo> InputMemberInfos { get; }

        IEnumerable<IGraphInterfaceMemberInfo> OutputMemberInfos { get; }
    }
}
