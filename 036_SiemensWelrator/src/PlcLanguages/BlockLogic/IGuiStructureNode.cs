namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Base type of all structure nodes (not elements) in the GUI node tree
	/// </summary>
	public interface IGuiStructureNode : IGuiNode
	{
		/// <summary>
		/// Gets the children.
		/// </summary>
		/// <value>The children.</value>
		IGuiNode[] Children { get; }

		/// <summary>
		/// Gets the type of the structure.
		/// </summary>
		/// <value>The type of the structure.</value>
		LCSStructureTypes StructureType { get; }
	}
}
