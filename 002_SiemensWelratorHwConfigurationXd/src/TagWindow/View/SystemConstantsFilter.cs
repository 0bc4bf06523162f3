namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    /// <summary>
    /// The filter options for the system constants view listed in the context menu
    /// </summary>
    internal enum SystemConstantsFilter
    {
        /// <summary>
        /// This option  shows all the constants irrespective of their type.
        /// </summary>
        ShowAllConstants = 1,
        /// <summary>
        /// This option shows only the hardware constants.
        /// </summary>
        ShowHardwareConstants,


        /// <summary>
        /// This option shows only the software constants.
        /// </summary>
        ShowSoftwareConstants
    }
}
