using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// Provides a method to create a PrintSection for printsection and add it to the sectionlist of the IPrintActionData
    /// </summary>
    public interface IPrintSectionHelper
    {
        /// <summary>
        /// Creates a PrintSection with the given sectionId and resourceEntry and adds it to the sectionlist of the IPrintActionData in the printSectionDto
        /// </summary>
        /// <param name="sectionId"></param>
        /// <param name="resourceEntry"></param>
        /// <param name="sortIndex"></param>
        /// <param name="printSectionDto"></param>
        void AddPrintingSection(string sectionId, string resourceEntry, int sortIndex, IPrintSectionDto printSectionDto);
    }
}
