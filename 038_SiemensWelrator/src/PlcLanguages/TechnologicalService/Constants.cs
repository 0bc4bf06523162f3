/*
 * Holds three string constants: a backslash-separated relative path, an asterisk prefix and the
 * .xml extension.
 */
namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
	internal static class Constants
	{
		public const string MetaPath = "Data\\IECPL\\PLTOSupport\\TechnologicalService";
		public const string MetaPrefix = "*";
		public const string MetaExtension = ".xml";
	}
}
