/*
 * Provides XML element names as compile-time string constants, each spelled exactly like its
 * identifier. Code that names these elements can refer to one shared spelling. The string value,
 * not the identifier, is what has to match the XML.
 */
namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
	/// <summary>
	/// Contains all XML string representations for technological service meta nodes
	/// </summary>
	internal static class ElementNames
	{
		public const string SubType = "SubType";
		public const string GlobalSearchSupport = "GlobalSearchSupport";
		public const string CommandId = "CommandId";
		public const string CommandObject = "CommandObject";
		public const string CommandObjectType = "CommandObjectType";
		public const string Command = "Command";
		public const string EditorFrameId = "EditorFrameId";
		public const string ServiceId = "ServiceId";
		public const string MultiInstanceSupport = "MultiInstanceSupport";
	}
}
