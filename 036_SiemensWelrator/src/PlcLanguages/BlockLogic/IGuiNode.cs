namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Base interface for nodes in gui lists and trees
	/// </summary>
	public interface IGuiNode
	{		
		/// <summary>
		/// String resource assembly
		/// </summary>
		string StringResourceAssembly { get; }
		/// <summary>
		/// String resource name
		/// </summary>
		string StringResourceName { get; }
		/// <summary>
		/// String resource ID
		/// </summary>
		string NameResId { get; }		
		/// <summary>
		/// Small image resource assembly
		/// </summary>
		string SmallImageResourceAssembly { get; }
		/// <summary>
		/// Small image resource name
		/// </summary>
		string SmallImageResourceName { get; }
		/// <summary>
		/// Small icon index
		/// </summary>
		int SmallIconIndex { get; }
		/// <summary>
		/// Big image resource assembly
		/// </summary>
		string BigImageResourceAssembly { get; }
		/// <summary>
		/// Big image resource name
		/// </summary>
		string BigImageResourceName { get; }
		/// <summary>
		/// Big icon index
		/// </summary>
		int BigIconIndex { get; }
		/// <summary>
		/// Command ID
		/// </summary>
		string CommandId { get; }
		/// <summary>
		/// ArgumentKey
		/// </summary>
		string ArgumentKey { get; }		
		/// <summary>
		/// String resource ID for tool tip
		/// </summary>
		string ToolTipResId { get; }
        /// <summary>
        /// Sortkey for the tree dialog and overview
        /// </summary>
		string TreeSortString { get; }

	}
}
