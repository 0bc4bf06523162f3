using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Logging;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Resources;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Contains all steps of the overall localization download.
    /// </summary>
    internal interface ITargetCultureDownloadProvider : IOfflineCultureProvider
    {
        /// <summary>
        /// Compares online and offline languages.
        /// </summary>
        /// <param name="downloadItem">The download item.</param>
        /// <returns><c>true</c> if the downloadItem should download, <c>false</c> otherwise.</returns>
        bool ApplyDiffRules(IPlusDownloadItem downloadItem);
        
        /// <summary>
        /// Downloads the target cultures.
        /// </summary>
        /// <param name="clientSession">The client session.</param>
        /// <param name="guardedPlcProgramFolder">The guarded PLC program folder.</param>
        Error SetPLCProgramCultureAttribute(ClientSession clientSession, GuardedObject guardedPlcProgramFolder);

        /// <summary>
        /// Evaluates the download condition and determine the expected result 
        /// </summary>
        SetConditionStatus EvaluateDownloadCondition(out String[] loadMessageArgs);
    }
}
