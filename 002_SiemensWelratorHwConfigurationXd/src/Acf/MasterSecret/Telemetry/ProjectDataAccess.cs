/*
 * Reads the CPU's order number, the CPU's object id and the project's telemetry id each time they
 * are requested. The CPU is resolved once, from the CPU common object passed in. The explicit
 * interface methods hold the logic and the public properties call them, so both interfaces report
 * the same values.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Telemetry
{
    /// <summary>
    /// Supplies the order number and ids that the master-secret telemetry events carry, and those of
    /// the web server settings' telemetry.
    /// </summary>
    internal class ProjectDataAccess : IProjectDataAccess, NewSystemPages.Telemetry.IProjectDataAccess
    {
        private readonly ICoreObject m_CpuCommon;
        private readonly ICoreObject m_Cpu;

        internal ProjectDataAccess(ICoreObject cpuCommon)
        {
            m_CpuCommon = cpuCommon;
            m_Cpu = cpuCommon.GetCpu();
        }

        string IProjectDataAccess.GetOrderNumber()
        {
            // Returns null when the CPU has no device item attribute set.
            var attributeSet = m_Cpu.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            return attributeSet?.OrderNumber;
        }

        string IProjectDataAccess.GetProjectId()
        {
            // Returns null when no working context is found; otherwise the id comes from the
            // project telemetry id provider.
            return m_CpuCommon.GetWorkingContext()?.DlcResolver.Get<IProjectTelemetryIdProvider>().ProjectId.ToString();
        }

        string IProjectDataAccess.ObjectId()
        {
            return m_Cpu.Id.ToString();
        }

        public string OrderNumber => ((IProjectDataAccess)this).GetOrderNumber();

        public string ProjectId => ((IProjectDataAccess)this).GetProjectId();

        public string CpuId => ((IProjectDataAccess)this).ObjectId();
    }
}
