using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    internal interface IBlockInterfaceAccessor
    {
        /// <summary>
        /// Looks up an interface member by its section and its position within that section.
        /// </summary>
        ICompileInterfaceMember GetDataMemberByIndex(ICompileInterface compileInterface, BlockInterfaceSectionEnum blockInterfaceSectionEnum, int interfacePos);

        /// <summary> Either returns an enumerated list of <see cref="InterfaceMemberDefinition" /> objects which fit to the provided member names or an empty enumerated list in any kind
        /// of exceptional case.
        /// A combination of resulting member names and resulting <see cref="InterfaceMemberDefinition" /> collection is not guaranteed, because it could theoretically
        /// occur that the first can return member names and the latter returns no object which in really rare cases could lead to different indices only on well-checked data. </summary>
        /// <param name="compileInterface">          The compile interface. </param>
        /// <param name="memberNames">                       List of names of the members. </param>
        /// <returns>  Returns an enumerated list of <see cref="InterfaceMemberDefinition" /> objects. </returns>
        IEnumerable<InterfaceMemberDefinition> GetMemberDefinitionsByNames(ICompileInterface compileInterface, IList<string> memberNames);

        /// <summary>
        /// Reports whether the block returns a value that has a data type.
        /// </summary>
        bool HasBlockReturnValueWithDataType(IOfflineBlockBase blockBase);

        /// <summary>
        /// Reports whether the member at the current node is a diagnosis member.
        /// </summary>
        bool IsDiagnosisMember(IOfflineBlockBase plainBlock,
            BlockInterfaceSectionEnum blockInterfaceSectionEnum,
            IFNode currentNode,
            FunctionalSignatureV13.Entities.Components.IFNodeInfo fNode);

        /// <summary>
        /// Check the current diagnose member string in block body compared with the list of buildin diagnose properties.
        /// Can be called before member was later on used but is not yet cut from string e.g. "IsActive.X" instead of "IsActive"
        /// </summary>
        /// <param name="block">     An interface member source. </param>
        /// <param name="memberName" />
        /// <returns>  true if it succeeds, false if it fails. </returns>
        bool IsDiagnosisMember(IFBlock block, string memberName);
    }
}
