/*
 * Stops an upload when the CPU holds F-library blocks that the offline project lacks. The names of
 * all offline F-blocks are removed from the names of the online library blocks, and any name left
 * over is reported once through the load service's feedback context, after which the check returns
 * false. The message is chosen by how many names are left and gets the names, joined by commas, as
 * its only parameter.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class LibraryBlocksChecker : IDataRegenerator
    {
        #region Fields

        private readonly ILoadServiceData m_LoadServiceData;
        private readonly IEnumerable<IFOnlineBlock> m_AllFOnlineLibraryBlocks;
        private readonly IEnumerable<IFBlock> m_AllFBlocks;

        #endregion
        
        #region Constructor

        public LibraryBlocksChecker(IOnlineRegenerationData onlineRegenerationData, ILoadServiceData loadServiceData)
        {
            m_LoadServiceData = loadServiceData;
            m_AllFBlocks = onlineRegenerationData.AllFBlocks;
            m_AllFOnlineLibraryBlocks = onlineRegenerationData.AllFOnlineLibraryBlocks;
        }

        #endregion


        public bool Regenerate()
        {
            return CheckInstructionProfile();
        }

        private bool CheckInstructionProfile()
        {
            /* If there are blocks in the cpu, that were not in the offline project, we cannot load them (InstructionProfile check) */
            HashSet<string> allBlockNames = m_AllFBlocks.Select(t => t.Name).ToHashSet();
            // Matching is by name alone with the default case-sensitive comparer, and duplicate
            // names collapse into one entry.
            HashSet<string> allOnlineBlockNames = m_AllFOnlineLibraryBlocks.Select(t => t.Name).ToHashSet();
            allOnlineBlockNames.ExceptWith(allBlockNames);
            if (allOnlineBlockNames.Any())
            {
                // Example: a leftover set of {A} selects the single-instruction message with
                // parameter "A". A leftover set of {A, B} selects the multiple-instructions
                // message with "A, B", in the set's enumeration order.
                var messageId = allOnlineBlockNames.Count > 1
                                    ? "S7FLS_ERR_Upload_MultipleInstructionsNotSupported"
                                    : "S7FLS_ERR_Upload_InstructionNotSupported";
                PrintFeedback(messageId, CreateMessageParameters(allOnlineBlockNames));
                return false;
            }

            return true;
        }

        private static object[] CreateMessageParameters(HashSet<string> allOnlineBlockNames)
        {
            return new object[] {string.Join(", ", allOnlineBlockNames)};
        }

        private void PrintFeedback(string messageId, object[] parameters)
        {
            IMessagePathFactory messagePathFactory = m_LoadServiceData.MessagePathFactory;

            ILoadConnectionDecorator loadConnection = m_LoadServiceData.LoadConnection;

            // The feedback is attached under the message cell of the load connection's offline
            // target. That target is cast to IBrowsable, so it must implement that interface.
            var messageCell = messagePathFactory.GetMessageCell((IBrowsable)loadConnection.OfflineTarget);
            const string logKey = "FeedbackFLoadService";
            var messageCellParameters = new MessageCellParameters(parameters: parameters);
            var logHistory = messagePathFactory.FeedbackContext;
            logHistory.Log(logKey, 
                messageId, 
                 DisplayStrategy.NotificationList, 
                messageCellParameters, 
                parentCell: messageCell);
        }
    }
}
