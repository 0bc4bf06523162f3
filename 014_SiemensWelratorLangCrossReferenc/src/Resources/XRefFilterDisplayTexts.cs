/*
 * Supplies the localized names that the cross-reference's object type filter shows for objects
 * with no type of their own, such as labels, instructions and a PLC's input, output and memory
 * tags. Each property reads the string whose key is the property's own name from the embedded
 * resource named after this class, in the culture set in Culture.
 */
using System.Globalization;
using System.Resources;

namespace Siemens.Welrator.Lang.CrossReference.Resources
{
    /// <summary>The texts of the cross-reference's object type filter for the objects that have no object type of their own.</summary>
    internal class XRefFilterDisplayTexts
    {
        private static ResourceManager s_ResourceManager;

        /// <summary>
        /// The manager is built on the first read and reused for every later lookup.
        /// </summary>
        internal static ResourceManager ResourceManager =>
            s_ResourceManager ?? (s_ResourceManager = new ResourceManager("Siemens.Welrator.Lang.CrossReference.Resources.XRefFilterDisplayTexts", typeof(XRefFilterDisplayTexts).Assembly));

        /// <summary>
        /// Left null, lookups use the thread's current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string XRefFilter_CodeBlockMember => ResourceManager.GetString(nameof(XRefFilter_CodeBlockMember), Culture);

        internal static string XRefFilter_DataBlockMember => ResourceManager.GetString(nameof(XRefFilter_DataBlockMember), Culture);

        internal static string XRefFilter_UserDataTypeMember => ResourceManager.GetString(nameof(XRefFilter_UserDataTypeMember), Culture);

        internal static string XRefFilter_Label => ResourceManager.GetString(nameof(XRefFilter_Label), Culture);

        internal static string XRefFilter_TagMember => ResourceManager.GetString(nameof(XRefFilter_TagMember), Culture);

        internal static string XRefFilter_Instruction => ResourceManager.GetString(nameof(XRefFilter_Instruction), Culture);

        internal static string XRefFilter_PlcInputTag => ResourceManager.GetString(nameof(XRefFilter_PlcInputTag), Culture);

        internal static string XRefFilter_PlcOutputTag => ResourceManager.GetString(nameof(XRefFilter_PlcOutputTag), Culture);

        internal static string XRefFilter_PlcMemoryTag => ResourceManager.GetString(nameof(XRefFilter_PlcMemoryTag), Culture);
    }
}
