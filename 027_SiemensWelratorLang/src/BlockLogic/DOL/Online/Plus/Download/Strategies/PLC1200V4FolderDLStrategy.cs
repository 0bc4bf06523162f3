/*
 * Folder download strategy that keeps the inherited folder download and extends only
 * SetPLCProgramAttributes. After the base attributes are set, it writes the dynamic DB number
 * range through the MDD edit service and returns that call's success.
 */
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.IO;
using Siemens.Welrator.Lang.BlockLogic.DOL.IO.Compile;
using Siemens.Welrator.Lang.BlockLogic.DOL.IO.Compile.Attributes;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Helper;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    public class PLC1200V4FolderDLStrategy : PLC1200FolderDLStrategy
    {
        #region Constructors

        internal PLC1200V4FolderDLStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext)
        {
        }

        #endregion

        /// <summary>
        /// A base failure returns false before the range is written. The edit service comes from an
        /// as cast, so it is null when EditAttributes does not implement IMDDPlusServiceEdit.
        /// </summary>
        internal override bool SetPLCProgramAttributes()
        {
            if (!base.SetPLCProgramAttributes())
            {
                return false;
            }

            // optimized range - MDD setting
            return OmsPlusBlockUtilities.SetDBnumberDynRange(ref m_guardedPlcProgramFolder, LoadContext.LoadConnection.ClientSession, LoadContextData.MddService.EditAttributes as IMDDPlusServiceEdit).Succeeded;
        }
    }
}
