using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for accessing ProgrammInformation and TaskCardSettings data.
    /// </summary>
    public interface IProgramInformationDataBL
    {
        /// <summary>
        /// Gets a date and time that indicates the last modification of the TaskCardSettings.
        /// </summary>
        System.DateTime LastTaskCardSettingsModification
        {
            // Read-only time stamp; callers compare it to spot settings changes.
            get;
        }

        /// <summary>
        /// Gets the legacy function based on the given partname.
        /// </summary>
        /// <param name="partname">The partname from ProgramInformationAttributeSet.</param>
        /// <returns>The legacy function if the given partname was found; otherwise null.</returns>
        string GetLegacyFunctionFromPartname(string partname);
    }
}
