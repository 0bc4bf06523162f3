/*
 * Checks a target against the extension given to the constructor by comparing the subtype of the
 * target core object with two exact names per format: the top folder and its subfolder. A target
 * that is not a core object is refused with a DocumentHandlerException rather than with false.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// Accepts only folders whose subtype suits the source format: blocks for BRIVOBEX and AWL, data
    /// types for UDT.
    /// </summary>
    internal class SingleDocumentTargetEnvironmentValidator : ITargetEnvironmentValidator
    {
        /// <summary>
        /// Expected in upper case as "AWL", "BRIVOBEX" or "UDT"; any other value makes every check
        /// return false.
        /// </summary>
        private string m_SelectedFileExtension;

        public SingleDocumentTargetEnvironmentValidator(string fileExtension)
        {
            m_SelectedFileExtension = fileExtension;
        }

        public bool IsTargetEnvironmentCompatible(IBrowsable targetEnvironment)
        {
            if (!(targetEnvironment is Automation.ObjectFrame.ICoreObject targetCoreObject))
            {
                throw new DocumentHandlerException(DocumentHandlerException.OfflineMessageCatalog, "Openness_Feedback_InvalidTargetEnvironment");
            }

            var targetSubType = targetCoreObject.GetCoreAttributes().Subtype;
            switch (m_SelectedFileExtension)
            {
                case "AWL":
                case "BRIVOBEX":
                    // Only these exact names match, so a nested folder passes only when its
                    // subtype is the Subfolder form.
                    if (targetSubType.Equals("ProgramBlocksFolder") ||
                        targetSubType.Equals("ProgramBlocksFolder.Subfolder"))
                    {
                        return true;
                    }

                    break;

                case "UDT":
                    if (targetSubType.Equals("ControllerDataTypeFolder")
                        ||
                        targetSubType.Equals("ControllerDataTypeFolder.Subfolder"))
                    {
                        return true;
                    }

                    break;
            }

            return false;
        }
    }
}
