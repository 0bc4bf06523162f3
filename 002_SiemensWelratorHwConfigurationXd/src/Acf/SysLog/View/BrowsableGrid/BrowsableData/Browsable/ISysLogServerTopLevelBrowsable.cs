using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.View.BrowsableGrid.BrowsableData.Browsable
{
    /// <summary>
    /// The top-level object of the syslog server grid: a browsable that is its own type information.
    /// </summary>
    internal interface ISysLogServerTopLevelBrowsable : IBrowsable, IBrowsableTypeInfo
    {
    }
}
