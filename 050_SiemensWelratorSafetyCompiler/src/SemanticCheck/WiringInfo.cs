/*
 * Captures one wiring of a data member at a node. It stores the member's name, operand type and
 * section, the node's identifier name, and the call node passed in separately.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
	internal class WiringInfo
	{
		public string NodeName { get; } 
		public string Name { get;} 
		public TypeClass DataType { get;} 
		public Section Section { get;} 
		public IFNode CallNode { get; }

		public WiringInfo(IFDataMember dataMember, IFNode fNode, IFNode callNode)
		{
			DataType = dataMember.TypeData.OperandType;
			Section = dataMember.Section;
			// A node without an identifier gets an empty name instead of null.
			NodeName = fNode.HasIdent ? fNode.Ident.Name : string.Empty;
			Name = dataMember.Name;
			CallNode = callNode;
		}
	}
}
