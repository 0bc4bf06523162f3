/*
 * Exposes the static monitor-status methods through the IMonitorValueAttributeHandling interface
 * as one shared instance. Each member passes its arguments on unchanged and returns the static
 * method's result, so the behaviour lives entirely in MonitorValueAttributeHandling.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.DisplayAttributes
{
    internal class MonitorValueAttributeHandlingWrapper : IMonitorValueAttributeHandling
    {
        private static IMonitorValueAttributeHandling s_Instance;

        internal static IMonitorValueAttributeHandling Instance
        {
            // Created on the first read of Instance and reused afterwards; the private constructor
            // leaves Instance as the only way to get one.
            get => s_Instance ?? (s_Instance = new MonitorValueAttributeHandlingWrapper());
        }

        private MonitorValueAttributeHandlingWrapper()
        {
        }

        public bool StatusRepresentsValidMonitorValue(long status)
        {
            return MonitorValueAttributeHandling.StatusRepresentsValidMonitorValue(status);
        }

        public MultiLanguageString GetTooltip(long status, IVarLineInternal line)
        {
            return MonitorValueAttributeHandling.GetTooltip(status, line);
        }

        public string GetCascadedTooltipHelpId(long status)
        {
            return MonitorValueAttributeHandling.GetCascadedTooltipHelpId(status);
        }

        public ImageResource GetIcon(long status)
        {
            return MonitorValueAttributeHandling.GetIcon(status);
        }

        public long GetMonitorStatus(IVarLineInternal line, bool triggerNow, JobResult jobResult)
        {
            return MonitorValueAttributeHandling.GetMonitorStatus(line, triggerNow, jobResult);
        }
    }
}
