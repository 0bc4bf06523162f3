namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.CPU410_5H
{
    /// <summary>
    /// TP15 limits
    /// </summary>
    internal enum TP15Limits
    {
        /// <summary>
        /// Max value
        /// </summary>
        maxValueTP15 = 1048575,

        /// <summary>
        /// min value
        /// </summary>
        minValueTP15 = 100,

        /// <summary>
        /// max value for F_TIMEOUT
        /// </summary>
        maxValueFTimeout = 1048575
    }
}
