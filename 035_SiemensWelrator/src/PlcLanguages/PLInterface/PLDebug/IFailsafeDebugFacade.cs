/*
 * Declares a DLC facade whose one method gets or creates a failsafe debug service for a controller
 * target.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

[PublicUse()]
public interface IFailsafeDebugFacade : IDlc
{
    IDebugFailsafeService TryGetOrCreate(ICoreObject controllerTarget);
};
