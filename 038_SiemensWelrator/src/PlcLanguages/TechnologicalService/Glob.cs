/*
 * Groups internal string constants used as meta keys, resource paths, an XML extension, a section
 * tag name and folder-related keys. As const fields, their values are fixed at compile time. XmlEx
 * repeats the .xml extension that Constants.MetaExtension also holds.
 */
namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
   
    internal static class Glob
	{
		#region Meta-Keys

		internal const string c_MainIcon = "Icon";
		internal const string c_MainVersGuid = "VersGuid";
		
		internal const string c_DetailTypeName = "TypeName";
		internal const string c_DetailDescription = "Description";

		#endregion

		#region XML tags

		internal const string c_ResPath         = "Siemens.Simatic.PlcLanguages.TechnologicalService.Resource";
		internal const string c_ResPathGlob     = "Siemens.Simatic.PlcLanguages.TechnologicalService.Resources.GlobalStringResources";
		internal const string XmlEx             = ".xml";
		internal const string XmlTagsSection    = "Section";
		// constant inside meta folder
		internal const string c_ToFolder      = "_ToFolder";
		internal const string c_ToFolderDescrpt = "ToFolderDescrpt";
		#endregion
	} // class Glob

}
