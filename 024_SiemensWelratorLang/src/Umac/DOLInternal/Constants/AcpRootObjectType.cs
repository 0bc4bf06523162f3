namespace Siemens.Welrator.Lang.Umac.DOLInternal.Constants
{
	/// <summary>
	/// Type keys of the domain objects that act as access-control roots. Each value must equal the
	/// identifier of the object it names, so the spelling is kept exactly as written.
	/// </summary>
	public class AcpRootObjectType
	{
		// Identifies the domain object for code blocks, the root object contains the reference of the language.
		public const string CodeBlockRootObject = "Siemens.Simatic.Lang.CodeBlock";

		// Identifies the domain object for data blocks, the root object contains the reference of the language.
		public const string DataBlockRootObject = "Siemens.Simatic.Lang.DataBlock";

		// Identifies the domain object for external sources, the root object contains the reference of the language.
		public const string ExternalSourceRootObject = "Siemens.Simatic.Lang.ExternalSource";

		// Identifies the domain object for force tables, the root object contains the reference of the language.
		public const string ForceTableRootObject = "Siemens.Simatic.Lang.Forcetable";

		// Identifies the domain object for debug profiles, the root object contains the reference of the language.
		public const string InstructionProfileRootObject = "Siemens.Simatic.Lang.InstructionProfileData";

		// Identifies the domain object for specific text, the root object contains the reference of the language.
		public const string SpecificTextRootObject = "Siemens.Simatic.Lang.SpecificText";

		// Identifies the domain object for supervision settings, the root object contains the reference of the language.
		public const string SupervisionSettingsRootObject = "Siemens.Simatic.SupervisionSettingsVirtualFolder";

		// Identifies the domain object for tag tables, the root object contains the reference of the language.
		public const string TagTableRootObject = "Siemens.Automation.DomainModel.EAMTZTagTableData";

		// Identifies the domain object for Tags the root object contains the reference of the language.
		public const string TagRootObject = "Siemens.Simatic.Lang.Tag";

		// Identifies the domain object for unit data, the root object contains the reference of the language.
		public const string UnitDataRootObject = "Siemens.Simatic.Lang.UnitData";

		// Identifies the domain object for user data types, the root object contains the reference of the language.
		public const string UserDataTypeRootObject = "Siemens.Simatic.Lang.UDT";

		// Identifies the domain object for named value types, the root object contains the reference of the language.
		public const string NamedValueTypeRootObject = "Siemens.Simatic.Lang.Documents.UI.Browsables.DocumentBrowsableTypeInfo";

		// Identifies the domain object for watch tables being saved in system folder, the root object contains the reference of the language.
		public const string WatchTableFolderRootObject = "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder";

		// Identifies the domain object for watch tables, the root object contains the reference of the language.
		public const string WatchTableRootObject = "Siemens.Simatic.Lang.Watchtable";

		// Identifies the domain object for supervision category, the root object contains the reference of the language.
		public const string SupervisionSubCategoryRootObject = "Siemens.Simatic.Lang.SupervisionSubCategoryData";
	}
}
