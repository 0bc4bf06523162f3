using Siemens.Automation.CommonServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.Security.AuditLog;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Functional.Core;
using Siemens.Welrator.PlcLanguages.Model.DataProvider;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Platform;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    /// <summary>
    /// Implementation of folder download for S7-1200 (second generation, with validity)
    /// </summary>
    public class PLC1200G2FolderDLStrategy : PlusFolderDownloadStopStrategy
    {
        /// <summary>
        /// Creates a new instance of PLC1200G2FolderDLStrategy
        /// </summary>
        /// <param name="plusLoadContext"></param>
        internal PLC1200G2FolderDLStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext)
        {
        }

        /// <summary>
        /// Set attributes on program folder, get IDs from PlcContent (PlcBlockPrgFolder)
        /// </summary>
        /// <returns>Returns true if transition succeeded</returns>
        internal override bool SetPLCProgramAttributes()
        {
            if (!base.SetPLCProgramAttributes())
            {
                return false;
            }

            IMDDPlusServiceEdit plcContent = LoadContextData.MddService.EditAttributes as IMDDPlusServiceEdit;
            // Same rule as the stop strategy: base attributes first, then the dynamic DB number
            // range, and either failure ends the transition.
            Error errDynRangeNumber = OmsPlusBlockUtilities.SetDBnumberDynRange(ref m_guardedPlcProgramFolder, this.LoadContext.LoadConnection.ClientSession, plcContent);
            if (errDynRangeNumber.Failed)
            {
                return false;
            }

            return true;
        }
    }
}
