/*
 * Builds a conversion context for a CPU from either convert info or an upgrade log. It also
 * supplies the convert tasks to run for a given phase and source version.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Lang.Upgrade.DOL;
using Siemens.Welrator.Safety.Convert.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.Factory
{
    internal interface IConvertTaskFactory
    {
        IConvertContext GetConvertContext(IUnspecificCpu cpu, IConvertInfo convertInfo);

        IConvertContext GetConvertContext(IUnspecificCpu cpu, IUpgradeLog upgradeLog);

        IEnumerable<IConvertTask> GetConvertTasks(ConvertPhase phase, ConvertFromVersion fromVersion);
    }
}
