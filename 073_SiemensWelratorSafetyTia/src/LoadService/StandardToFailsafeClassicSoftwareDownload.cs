/*
 * Keeps the most recent download instruction for each block of a standard-to-failsafe classic
 * download, updated whenever the download description changes. Each modified instruction is filed
 * under a key made from its block type text and block number.
 */
using Siemens.Automation.DomainServices;
using System.Collections.Generic;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;
using S7DownloadDescriptionModifiedEventArgs = global::Siemens.Welrator.PlcLanguages.BlockLogic.S7DownloadDescriptionModifiedEventArgs;
using S7DownloadInstruction = global::Siemens.Welrator.PlcLanguages.BlockLogic.S7DownloadInstruction;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class StandardToFailsafeClassicSoftwareDownload : StandardToFailsafeSoftwareDownloadBase
    {
        /// <summary>
        /// Created empty in the constructor and filled only by OnDownloadDescriptionModified.
        /// </summary>
        private IDictionary<string, S7DownloadInstruction> LoadInstructions { get; }

        internal StandardToFailsafeClassicSoftwareDownload(ILoadServiceData loadServiceData,
            DtoSwDownloadBase dtoSwDownloadBase, IDtoLoadServiceBase dtoLoadServiceBase) : base(loadServiceData,
            dtoSwDownloadBase, dtoLoadServiceBase)
        {
            this.LoadInstructions = new Dictionary<string, S7DownloadInstruction>();
        }

        protected override void OnDownloadDescriptionModified(object sender,
            S7DownloadDescriptionModifiedEventArgs e)
        {
            foreach (var s7DownloadInstruction in e.ModifiedInstructionList)
            {
                // The key joins the block type's ToString text and the number without a separator;
                // type text X with number 12 gives "X12".
                var key = s7DownloadInstruction.BlockType.ToString() + s7DownloadInstruction.BlockNumber;
                // Removing before adding acts as a replace, so the latest instruction for a block
                // wins and Add never throws on a duplicate key.
                if (LoadInstructions.ContainsKey(key))
                    LoadInstructions.Remove(key);

                LoadInstructions.Add(key, s7DownloadInstruction);
            }
        }
    }
}
