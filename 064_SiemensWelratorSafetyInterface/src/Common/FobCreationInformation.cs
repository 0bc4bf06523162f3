namespace Siemens.Welrator.Safety.Interface.Common
{
	using Automation.Basics;
	using FOM;
	using Lang.BlockHandling.DOLExternal;
	using Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// Informations to make a fob with given name, number, folder and language id.
	/// </summary>
	public class FobCreationInformation
	{
		/// <summary>
		/// Settings for creating a new program block: target folder, block type and number,
		/// language and initial values.
		/// </summary>
		public IFolder Folder { get; set; }

		public BlockClass BlockType { get; set; }

		public int BlockNumber { get; set; }

		public ProgrammingLanguage ProgrammingLanguage { get; set; }

		public NameObjectCollection InitValues { get; set; }

		/// <summary>
		/// used for HasInstance when multiinstance instead of instance is being used
		/// </summary>
		public string InstanceName { get; set; }
	}
}
