/*
 * Exposes a check-and-repair step as one parameterless method that reports its outcome as a bool.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.BlockInterface.DOL.PartWrapper;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOL.XRef;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data;
using Siemens.Welrator.PlcLanguages.PackageService.OnlineClient.Public;
using Siemens.Welrator.PlcLanguages.BlockInterface.Common.Consistency;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common
{
    internal interface ICheckAndRepair
    {
        bool CheckAndRepair();
    }
}
