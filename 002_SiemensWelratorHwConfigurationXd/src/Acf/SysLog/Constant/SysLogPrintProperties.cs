namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant
{
    /// <summary>
    /// Syslog property to be printed
    /// </summary>
    internal struct SysLogPrintProperties
    {
        /// <summary>
        /// This is a struct, so changing a property on a copy leaves the original unchanged.
        /// </summary>
        internal string PropertyName { get; set; }

        internal string HelpId { get; set; }
    }
}
