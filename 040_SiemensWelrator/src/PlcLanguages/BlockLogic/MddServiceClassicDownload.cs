/*
 * Classic-controller variant of the download service. It adds no members and only forwards the MDD
 * properties to its base; MddService creates it when the target is a classic PLC.
 */
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.Common;
using Siemens.Welrator.PlcLanguages.Model;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class MddServiceClassicDownload : 
        MddServiceDownload,
        IMDDClassicServiceDownload
    {
        internal MddServiceClassicDownload(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }
    }
}
