using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// A collection of extension methods.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Writes all objects from a list separated by a whitespace into one xml attribute.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="inputText">The input list name.</param>
        /// <param name="inputList">The list of elements to be written in the xml file.</param>
        /// <typeparam name="T">The input list element type.</typeparam>
        public static void WriteAttributeList<T>(this XmlWriter writer, string inputText, List<T> inputList)
        {
            // Both arguments are checked before anything is written, so a null input never leaves
            // a half-written attribute behind.
            if (inputList == null)
            {
                throw new PNFunctionsException("WriteAttributeList: inputList is null");
            }
            if (writer == null)
            {
                throw new PNFunctionsException("WriteAttributeList: writer is null");
            }
            int countList = inputList.Count;
            // An empty list writes no attribute at all rather than an empty one, so readers must
            // treat a missing attribute as an empty list.
            if (countList > 0)
            {
                writer.WriteStartAttribute(inputText);

                for (int i = 0; i < countList; i++)
                {
                    writer.WriteString(inputList[i].ToString());
                    // Separators go only between elements, so a list of 1, 2 and 3 becomes "1 2 3"
                    // with no trailing space.
                    if (i != countList - 1)
                    {
                        writer.WriteString(" ");
                    }
                }
                writer.WriteEndAttribute();
            }
        }

        /// <summary>
        /// Finds a ConfigObject in a ConfigObjectCollection by comparing their CoreId.
        /// </summary>
        /// <param name="configObjects">The collection of configObjects.</param>
        /// <param name="coreId">The coreId to compare.</param>
        /// <returns>The configObject with same coreId or null.</returns>
        public static IConfigBase FindByCoreId(IConfigObjectCollection configObjects, int coreId)
        {
            if (configObjects == null)
            {
                throw new PNFunctionsException("FindByCoreId: configObjects is null");
            }
            IConfigBase result = null;
            foreach (IConfigBase currentObj in configObjects)
            {
                // The match is against the hash code of the core id, not the id itself; the first
                // object whose hash equals coreId wins and later duplicates are ignored.
                if (currentObj.CoreObject.Id.GetHashCode() == coreId) // Compare ID's
                {
                    result = currentObj;
                    break;
                }
            }
            // Null is returned when nothing matches, including for an empty collection.
            return result;
        }


    } // End of class ExtensionMethods

} // End of Namespace PNFunctions
