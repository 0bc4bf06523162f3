/*
 * String keys for the RSE domain grids: one meta folder name, and for each grid group its grid
 * view names, an XML meta data file name and accessibility names. Every grid view and
 * accessibility value repeats its constant name exactly, so searching for either finds the other.
 */
namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    /// <summary>
    /// This class contains the string definitions needed for DomainGrid processing.
    /// </summary>
    public static class StringDefsDomainGridRelated
    {
        /// <summary>
        /// The name of the folder this is stored in.
        /// </summary>
        public const string DomainGridMetaFolderName = "DomainGrid";

        // AlarmEvents
        #region AlarmEvents

        public const string AlarmEventsGridView = "AlarmEventsGridView";

        /// <summary>
        /// The alarm events grid has two meta data file constants; this one carries no suffix.
        /// </summary>
        public const string AlarmEventsDomainGridMetaDataFile = "Welrator-RSE-AlarmEventsDomainGrid.xml";

        /// <summary>
        /// A second file name for the same grid, set apart only by the _V13SP1 suffix; both
        /// constants are public and exist side by side.
        /// </summary>
        public const string AlarmEventsDomainGridMetaDataFileV13SP1 = "Welrator-RSE-AlarmEventsDomainGrid_V13SP1.xml";
        #endregion

        // CpuInStop
        #region CpuInStop

        public const string CpuInStopGridView = "CpuInStopGridView";

        /// <summary>
        /// Like the unsuffixed alarm events file, the name is built as Welrator-RSE-, then the grid
        /// group, then DomainGrid.xml.
        /// </summary>
        public const string CpuInStopDomainGridMetaDataFile = "Welrator-RSE-CpuInStopDomainGrid.xml";
        #endregion

        // OBConfiguration
        #region OBConfiguration

        public const string ErrorOBConfigurationGridView = "ErrorOBConfigurationGridView";

        /// <summary>
        /// The OB configuration group has two grid views, for error OBs and for startup and cyclic
        /// OBs, but only one meta data file constant.
        /// </summary>
        public const string StartupAndCyclicOBConfigurationGridView = "StartupAndCyclicOBConfigurationGridView";

        public const string OBConfigurationDomainGridMetaDataFile = "Welrator-RSE-OBConfigurationDomainGrid.xml";
        #endregion

        // UserBlockInterfaceConfiguration
        #region UserBlockInterfaceConfiguration

        public const string UserBlockInterfaceConfigurationGridView = "UserBlockInterfaceConfigurationGridView";

        public const string UserBlockInterfaceConfigurationDomainGridMetaDataFile = "Welrator-RSE-UserBlockInterfaceConfigurationDomainGrid.xml";
        #endregion

        // Accessibility
        #region Accessibility
        public const string CpuInStopGridAccessibilityName = "CpuInStopGridAccessibilityName";

        /// <summary>
        /// Together with the constant above, there is one accessibility name for each of the five
        /// grid views.
        /// </summary>
        public const string AlarmEventsGridAccessibilityName = "AlarmEventsGridAccessibilityName";

        public const string ErrorOBConfigurationGridAccessibilityName = "ErrorOBConfigurationGridAccessibilityName";

        public const string StartupAndCyclicOBConfigurationGridAccessibilityName = "StartupAndCyclicOBConfigurationGridAccessibilityName";

        public const string UserBlockInterfaceConfigurationGridAccessibilityName = "UserBlockInterfaceConfigurationGridAccessibilityName";
        #endregion
    }
}
