/*
 * Address and port arrive as raw strings, so parsing them falls to the implementation; deleting
 * takes a list of servers and returns one bool.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.ViewModel
{
    interface ISysLogServerUserActionHandler
    {
        ISysLogServer AddNewSysLogServer(string address, string port);
        bool DeleteSysLogServers(IList<ISysLogServer> sysLogServerList);
     }
}
