/*
 * Builds definitions for objects that must be loaded for consistency on the classic path but are
 * not yet on the PLC. Each object's block type and number are checked against the PLC, and
 * temporary connections are closed after every check, even if the check throws. A new definition
 * is selected when the download is consistent, when the user picked the object, or when it is a
 * fail-safe block used in the F-program.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class LoadMessagesCreatorClassic : LoadMessagesCreatorBase, ILoadMessagesCreatorClassic, IMessagesCreatorBase
    {
        public LoadMessagesCreatorClassic(ILoadServiceData loadServiceData, ILoadServiceBLFactory downloadFactory, IFailsafeBasicBlockLogic fBlockLogic, IFailsafeObjectFactory fObjectFactory, IFOnlineDlc fOnlineDlc) : base(loadServiceData, downloadFactory, fBlockLogic, fObjectFactory, fOnlineDlc)
        {
        }

        public override IList<DownloadBlockDefinition> RetrieveBlockCreationData()
        {
            IList<DownloadBlockDefinition> list = new List<DownloadBlockDefinition>();
            IDownloadType downloadType = LoadServiceData.DownloadType;
            foreach (ICoreObject item in LoadServiceData.ObjectsToLoadForConsistency)
            {
                try
                {
                    if (!FailsafeOnlineService.IsBlockOnPlc(m_FBlockLogic.GetBlockType(item), m_FBlockLogic.GetBlockNumber(item)))
                    {
                        DownloadBlockDefinition downloadBlockDefinition = m_DownloadServiceBlFactory.CreateDownloadBlockDefinition(item);
                        // For example, in a non-consistent download, an unselected object that is
                        // used in the F-program is still selected, because IsEssentialToLoad
                        // returns true.
                        downloadBlockDefinition.UserSelected = downloadType.IsConsistenDownload || LoadServiceData.HasUserSelected(item) || IsEssentialToLoad(item);
                        list.Add(downloadBlockDefinition);
                    }
                }
                finally
                {
                    FailsafeOnlineService.CloseTemporaryConnections();
                }
            }
            return list;
        }

        /// <summary>
        /// Returns false when the object cannot be wrapped as an IFBlock, so objects that are not
        /// fail-safe blocks are never treated as essential.
        /// </summary>
        private bool IsEssentialToLoad(ICoreObject objectToLoad)
        {
            if (m_FObjectFactory.TryCreate<IFBlock>(objectToLoad, out var result) && result.UsedInFProgram)
            {
                return true;
            }
            return false;
        }
    }
}
