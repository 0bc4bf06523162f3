/*
 * Declares lookups on block interfaces used in signature calculation: a data member by section and
 * position in a compile interface, member definitions by name, and whether a block has a typed
 * return value. Further checks decide whether a block can have diagnosis members and whether an
 * interface member, given as a tree node and node info, is a diagnosis or special library block
 * member. A Section is mapped to BlockInterfaceSectionEnum, the type that keys the index lookup.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    internal interface IBlockInterfaceAccessor
    {
        ICompileInterfaceMember GetDataMemberByIndex(ICompileInterface compileInterface, BlockInterfaceSectionEnum blockInterfaceSectionEnum, int interfacePos);

        IEnumerable<InterfaceMemberDefinition> GetMemberDefinitionsByNames(ICompileInterface compileInterface,
            IList<string> memberNames);

        /// <summary>
        /// On block interface may be additional hidden member definitions.
        /// </summary>
        bool HasBlockReturnValueWithDataType(IOfflineBlockBase blockBase);

        bool CanHaveDiagnosisMember(IFBlock block);
        bool IsDiagnosisMember(IOfflineBlockBase plainBlock, BlockInterfaceSectionEnum blockInterfaceSectionEnum, IFNode currentNode, IFNodeInfo fNode);
        bool IsSpecialLibBlockMember(IOfflineBlockBase plainBlock, BlockInterfaceSectionEnum blockInterfaceSectionEnum, IFNode currentNode, IFNodeInfo fNode);
        bool IsDiagnosisMember(IFBlock block, string memberName);
        BlockInterfaceSectionEnum GetBlockInterfaceSectionEnum(Section section);
    }
}
