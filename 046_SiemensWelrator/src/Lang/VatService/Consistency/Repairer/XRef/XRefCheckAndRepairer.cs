using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.PlcLanguages.Consistency.XRef;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.Lang.VatService.Consistency.Repairer.XRef
{
    /// <summary>
    /// Checks and repairs the XRefLocations of the referenced idents.
    /// Only for VATs only! (not for WatchTables)
    /// </summary>
    internal class XRefCheckAndRepairer : IVatRepairer
    {
        /// <summary>
        /// Handle to the storage 
        /// </summary>
        private IVarTableStorage ObjectToRepair { get; }

        /// <summary>
        /// The working context.
        /// </summary>
        private IWorkingContext WorkingContext { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objectToRepair"></param>
        /// <param name="workingContext">The working context to be used for calculating message text</param>
        public XRefCheckAndRepairer(IVarTableStorage objectToRepair, IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            ObjectToRepair = objectToRepair;
        }

        /// <summary>
        /// Checks if it there are incomplete XRefLocations of Idents referenced in the VAT.
        /// Only for VATs only! (not for WatchTables)
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Check(out string message)
        {
            // Checking and repairing share one path; only andRepair decides whether changes are
            // applied.
            return PerformCheck(andRepair: false, messageToBeLogged: out message);
        }

        /// <summary>
        /// Checks if it there are incomplete XRefLocations of Idents referenced in the VAT and repairs it.
        /// Only for VATs only! (not for WatchTables)
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>

        public bool Repair(out string message)
        {
            return PerformCheck(andRepair: true, messageToBeLogged: out message);
        }

        /// <summary>
        /// Checks if it there are incomplete XRefLocations of Idents referenced in the VAT and repairs it.
        /// Only for VATs only! (not for WatchTables)
        /// </summary>
        /// <returns></returns>
        public bool Repair()
        {
            return Repair(out _);
        }

        private bool PerformCheck(bool andRepair, out string messageToBeLogged)
        {
            var result = true;

            var logger = GetLogger();
            var checkAndRepairLogic = new XRefCheckAndRepairLogic(logger, WorkingContext);            
            // The check object is built from the storage's core object, so the shared XRef logic
            // works on that object rather than on the line storages directly.
            var checkObject = XRefCheckObjectFactory.CreateXRefCheckObject(ObjectToRepair.CoreObject, WorkingContext);            
            result &= checkAndRepairLogic.ExecuteCheckAndRepair(checkObject, andRepair);  
           
            // The message is taken from the root info node with its own text, so it holds the
            // header and the whole hierarchy of findings, not just the last entry.
            messageToBeLogged = logger.RootInfoObject.GetCompleteMessageHierarchy(onlyPathsWithMessageCodes: false);

            if (andRepair)
            {
                // The storage is flushed only after a repair pass so the changes made by the
                // shared logic are persisted.
                ObjectToRepair.Flush();
            }

            return result;
        }


        /// <summary>
        /// Constructs the Logger.
        /// </summary>
        /// <returns></returns>
        private XRefCheckAndRepairLogger GetLogger()
        {
            string logString = ConsistencyMessages.GetLogStringForSplObject(ObjectToRepair.CoreObject);

            // The root info node has no parent and is marked as a repair kind, so every finding is
            // nested under this one heading.
            var consitencyInfo = CheckConsistencyInfo.CreateSystemInfoNode(null, MessageKind.Repair, "Check and Repair XRefLocations");

            // The callback is empty because the findings are read back from the root node later
            // instead of being handled as they arrive.
            var consitencyLogger = CheckConsistencyLogger.Create(consitencyInfo, (ICheckConsistencyInfo checkConsistencyInfo) => { }, logString);

            var messageProvider = ConsistencyMessages.GetProvider(34, "XR");
            var logger = new XRefCheckAndRepairLogger(messageProvider, consitencyLogger);

            return logger;
        }
    }
}
