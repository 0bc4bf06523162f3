/*
 * Exposes a long compile interface update number together with a parameterless update method.
 * Holders of this interface can read the number but can change it only by calling
 * UpdateCompileInterfaceNumber.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Utility;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.MonitoringModel.Blocks;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Tia
{
    internal interface ICompileInterfaceUpdateNumberData
    {
        long CompileInterfaceUpdateNumber { get; }
        void UpdateCompileInterfaceNumber();
    }
}
