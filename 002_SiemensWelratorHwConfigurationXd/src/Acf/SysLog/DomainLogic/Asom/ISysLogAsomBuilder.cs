/*
 * Three parameterless Build steps for server, cache and container, and a getter for the resulting
 * container.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic.Asom
{
    interface ISysLogAsomBuilder
    {
        void BuildSysLogServer();
        void BuildSysLogCache();
        void BuildSysLogContainer();
        ISysLogContainer GetSysLogContainer();
    }
}
