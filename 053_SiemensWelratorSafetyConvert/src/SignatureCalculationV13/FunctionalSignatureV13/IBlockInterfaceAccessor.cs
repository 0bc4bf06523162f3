/*
 * Contract for the block interface queries used in signature calculation, implemented by
 * BlockInterfaceAccessor. It covers member lookup by position or name path, return value detection
 * and two ways of recognizing diagnosis members.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    internal interface IBlockInterfaceAccessor
    {
        /// <summary>
        /// position is zero-based and skips diagnosis members. The result is null when nothing
        /// matches.
        /// </summary>
        ICompileInterfaceMember GetDataMemberByIndex(ICompileInterface compileInterface, BlockInterfaceSectionEnum blockInterfaceSectionEnum, int position);

        IEnumerable<InterfaceMemberDefinition> GetMemberDefinitionsByNames(ICompileInterface compileInterface, IList<string> memberNames);

        bool HasBlockReturnValueWithDataType(IOfflineBlockBase blockBase);

        bool IsDiagnosisMember(IOfflineBlockBase plainBlock, BlockInterfaceSectionEnum blockInterfaceSectionEnum, IFNode currentNode, IFNodeInfo fNode);

        bool IsDiagnosisMember(IFBlock block, string memberName);
    }
}
