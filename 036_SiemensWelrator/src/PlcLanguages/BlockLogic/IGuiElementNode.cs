namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	using System;

	/// <summary>
	/// Stuff common to gui elements (element nodes)
	/// </summary>
	public interface IGuiElementNode : IGuiNode
	{
		/// <summary>
		/// Display state
		/// </summary>
		LCSFilterResults DisplayState { get; }
		/// <summary>
		/// Filter information
		/// </summary>
		IFilterElement FilterElement { get; }
		/// <summary>
		/// Version string
		/// </summary>
		string Version { get; }
        /// <summary>
        /// Library version
        /// </summary>
		Guid VersionGUID { get; }
		/// <summary>
		/// Library versions
		/// </summary>
		string[] LibraryVersions { get; }
		/// <summary>
		/// Gets the type GUID.
		/// </summary>
		/// <value>The type GUID.</value>
		[Obsolete("The property string TypeGuid is obsolete and is about to be removed at the end of V13 SP1. Use Guid TypeGUID instead")]
		string TypeGuid { get; }
		/// <summary>
		/// Gets the lib GUID.
		/// </summary>
		/// <value>The lib GUID.</value>
		[Obsolete("The property string LibGuid is obsolete and is about to be removed at the end of V13 SP1. Use Guid LibGUID instead")]
		string LibGuid { get; }
        /// <summary>
        /// Gets the GUID.
        /// </summary>
        /// <value>The GUID.</value>
        Guid TypeGUID { get; }
        /// <summary>
        /// Gets the GUID.
        /// </summary>
        /// <value>The GUID.</value>
        Guid LibGUID { get; }
        /// <summary>
        /// Help ID
        /// </summary>
        int HelpId { get; }
		/// <summary>
		/// Description
		/// </summary>
		string Description { get; }
		/// <summary>
		/// Help file name
		/// </summary>
		string HelpFile { get; }
		/// <summary>
		/// Value of the argument for this element ans this arg name. If no element is used -> returns null.
		/// </summary>
		string ArgumentValue { get; }
		/// <summary>
		/// Name/Value for more Arguments not only one arg
		/// </summary>
		string[,] AdditionalArguments { get; }
		/// <summary>
		/// Whether this element is an instruction.
		/// </summary>
		bool IsInstruction { get; }
		/// <summary>
		/// Whether this element is an instruction element placed in a library.
		/// </summary>
		bool IsLibraryInstruction { get; }
	}
}
