/*
 * Folder download strategy that, once the inherited program attributes are set, also sets the DB
 * number dynamic range on the program folder.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
   public class PLC1500FolderDLStrategy : PlusFolderDownloadStopStrategy
   {
      internal PLC1500FolderDLStrategy(IPlusLoadContext plusLoadContext)
         : base(plusLoadContext)
      { }

      internal override bool SetPLCProgramAttributes()
      {
         if (base.SetPLCProgramAttributes() == false)
            return false;

         // Reached only when the base call succeeded.
         return OmsPlusBlockUtilities.SetDBnumberDynRange(ref m_guardedPlcProgramFolder, LoadContext.LoadConnection.ClientSession,
                         LoadContextData.MddService.EditAttributes as IMDDPlusServiceEdit).Succeeded;
      }
   }
}
