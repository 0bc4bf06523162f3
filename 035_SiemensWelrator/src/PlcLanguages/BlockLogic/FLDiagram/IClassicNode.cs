using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram
{
	/// <summary>
	/// Interface representing a classic node of an fbd network in terms of AST (abstract syntax tree)
	/// </summary>
	[PublicUse]
	public interface IClassicNode
	{
		/// <summary>
		/// Gets the parent node
		/// </summary>
		IClassicNode Parent { get; }

		/// <summary>
		/// Gets the first son node
		/// </summary>
		IClassicNode FirstSon { get; }

		/// <summary>
		/// Gets the last son node
		/// </summary>
		IClassicNode LastSon { get; }

		/// <summary>
		/// Gets the node on the left
		/// </summary>
		IClassicNode Left { get; }

		/// <summary>
		/// Gets the node on the right
		/// </summary>
		IClassicNode Right { get; }

		/// <summary>
		/// Gets the type of the gate
		/// </summary>
		GateType GateType { get; }

		/// <summary>
		/// Gets the ident
		/// </summary>
		IIdent Ident { get; }

		/// <summary>
		/// Gets the cross reference location of the ident
		/// </summary>
		CrossRefLocation? XRefLocation { get; }

		/// <summary>
		/// Gets the flag that indicates whether the function block or function is to be called only if the VKE at the box input is '1'
		/// </summary>
		bool Negated { get; }

		/// <summary>
		/// Gets the source type
		/// </summary>
		TypeClass SrcType { get; }

		/// <summary>
		/// Gets the desctination type
		/// </summary>
		TypeClass DestType { get; }

		/// <summary>
		/// Gets the generic instruction interface
		/// </summary>
		IInstruction GenericInterface { get; }

		/// <summary>
		/// Gets the block interface info
		/// </summary>
		IBlockInterfaceInfo BlockInterface { get; }

		/// <summary>
		/// Counts the children of this node
		/// </summary>
		/// <returns>the number of current children</returns>
		int CountSons();

		/// <summary>
		/// Counts the sections of the formal parameters <seealso cref="P:Siemens.Welrator.Lang.Types.ParamSection"/>
		/// </summary>
		/// <param name="ins">number of in parameters</param>
		/// <param name="outs">number of out parameters</param>
		/// <param name="inouts">number of inout parameters (including error)</param>
		/// <remarks>
		/// This method can only be called in code graph, because the AST has no formal declaration.
		/// 
		/// 12.09.2016 Please use CountSections with ret-count.
		/// </remarks>
		/// <returns>true if number of sections were found, otherwise false</returns>
		[System.Obsolete("please use method with ret-count.")]
		bool CountSections(out int ins, out int outs, out int inouts);

		/// <summary>
		/// Counts the sections of the formal parameters <seealso cref="Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.SectionType >"/>
		/// </summary>
		/// <param name="ins">number of in parameters</param>
		/// <param name="outs">number of out parameters</param>
		/// <param name="inouts">number of inout parameters (including error)</param>
		/// <param name="rets">number of ret parameters</param>
		/// <remarks>
		/// This method can only be called in code graph, because the AST has no formal declaration.
		/// 
		/// 12.09.2016 Please use <seealso cref="BlockInterface"/>.
		/// </remarks>
		/// <returns>true if method info is available use call count sections</returns>
		[System.Obsolete("V14: please use block-interface-info.")]
		bool CountSections(out int ins, out int outs, out int inouts, out int rets);
	}
}
