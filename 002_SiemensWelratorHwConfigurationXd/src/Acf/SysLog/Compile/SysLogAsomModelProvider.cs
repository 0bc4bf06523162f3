/*
 * Fetches the syslog container of a CPU common submodule by calling a method, by name, on that
 * submodule through a method-data object and casting its return value. With no submodule, or with
 * a return value of another type, the result is null.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Compile
{
    internal class SysLogAsomModelProvider : ISysLogAsomModelProvider
    {
        private readonly IConfigObject m_CpuCommon;

        internal SysLogAsomModelProvider(IConfigObject cpuCommon)
        {
            m_CpuCommon = cpuCommon;
        }

        ISysLogContainer ISysLogAsomModelProvider.GetSysLogContainer()
        {
            if (m_CpuCommon != null)
            {
                var returnData = m_CpuCommon.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                returnData.Name = "DownloadSysLogData";
                m_CpuCommon.BaseActions.CallMethod(returnData);
                return returnData.ReturnValue as ISysLogContainer;
            }
            return null;
        }
    }
}
