using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Helper methods for selecting external source files.
    /// </summary>
    static class BlockProcessorHelper
    {
        private const string c_ResourceAssembly = "Siemens.Welrator.Lang.BlockLogic";
        private const string c_ResourceBaseName = "Siemens.Welrator.PlcLanguages.BlockLogic.MenuService";

        /// <summary>
        /// Check the validity of the selected source files
        /// </summary>
        /// <param name="fileList">Selected source files</param>
        /// <returns>true if selected files are valid, else false</returns>
        public static bool AreSelectedFilesValid(IList<string> fileList)
        {
            // An empty list is valid and returns true.
            if (fileList == null)
            {
                throw new ArgumentNullException("fileList");
            }

            foreach (string fileName in fileList)
            {
                int MaxLength = ExternalSourceNameValidator.c_MaximumNameLength;
                // Only the name part is measured, so a long directory path never causes rejection.
                string pureFileName = Path.GetFileName(fileName);
                // A name exactly at the maximum length is still accepted.
                if (pureFileName.Length > MaxLength)
                {
                    // we do not accept file names longer than the maximum name length.
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Gets the text for the different filters of all PLC Blocks in OpenFileDialog
        /// </summary>
        internal static string GetFileNameFilterString(PlcScope plcScope, bool isFolderUnderUnit)
        {
            MultiLanguageString allSources = new MultiLanguageString("FileDialogAllSourcesText", c_ResourceAssembly, c_ResourceBaseName);
            MultiLanguageString allAwlSources = new MultiLanguageString("FileDialogAWLSourcesText", c_ResourceAssembly, c_ResourceBaseName);
            MultiLanguageString allBrivobexSources = new MultiLanguageString("FileDialogBRIVOBEXSourcesText", c_ResourceAssembly, c_ResourceBaseName);
            MultiLanguageString allDbSources = new MultiLanguageString("FileDialogDBSourcesText", c_ResourceAssembly, c_ResourceBaseName);
            MultiLanguageString allUdtSources = new MultiLanguageString("FileDialogUDTSourcesText", c_ResourceAssembly, c_ResourceBaseName);

            // PDEV always drops AWL; under a unit folder AWL is dropped in every scope except
            // machSpecific.
            if (plcScope == PlcScope.pdev || (isFolderUnderUnit && plcScope != PlcScope.machSpecific))
            {
                // in PDEV or when selecting a folder underneath PC units we cannot import AWL
                return allSources + @"|*.brivobex;*.db;*.udt|"
                    + allBrivobexSources + @"|*.brivobex|"
                    + allDbSources + @"|*.db|"
                    + allUdtSources + @"|*.udt";
            }
            // Filter entries come in label|pattern pairs joined by '|', so the first entry, all
            // sources, is the default; adding an extension means updating the combined pattern and
            // adding its own pair.
            return allSources + @"|*.awl;*.brivobex;*.db;*.udt|"
                + allAwlSources + @"|*.awl|"
                + allBrivobexSources + @"|*.brivobex|"
                + allDbSources + @"|*.db|"
                + allUdtSources + @"|*.udt";
        }
    }
}
