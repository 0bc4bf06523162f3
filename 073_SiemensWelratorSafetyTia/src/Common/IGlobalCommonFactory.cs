/*
 * Creates an ITypeInformation describing a CPU from that CPU's core object. This is the only
 * member the factory declares, so callers that need CPU type information get it through this one
 * call.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Utility;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Hwcn.Basics.Utilities;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangeTracker;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Tia.Common
{
    internal interface IGlobalCommonFactory
    {
        ITypeInformation CreateCpuInformation(ICoreObject cpuCore);
    }
}
