/*
 * Wraps two queries that report success or failure as an Error and hand back their result through
 * an out parameter: the offline change time stamp and the online version.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Security;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal interface ILoadConditionOMSUtilitiesWrapper
    {
        Error GetOfflineChangeTimeStamp(out DateTime dateTime);
        Error GetOnlineEsVersion(out Version version);
    }
}
