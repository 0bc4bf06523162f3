/*
 * Checks a core object for duplicate ident containers through CheckRepairDuplicateIdentContainers,
 * reporting through the consistency logger it was given.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Consistency;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class IdentManagerModelCheckConsistencyLogic : IIMModelCheckConsistencyLogic
    {
        private IdentManagerConsistencyLogger ConsistencyLogger { get; }

        public IdentManagerModelCheckConsistencyLogic(IdentManagerConsistencyLogger logger)
        {
            ConsistencyLogger = logger;
        }

        public bool CheckOrRepairDuplicateIdentContainers(ICoreObject coreObject, bool repair)
        {
            CheckRepairDuplicateIdentContainers dublicateIdentContainerChecker = new CheckRepairDuplicateIdentContainers(ConsistencyLogger);

            // The repair flag chooses between the checker's Check and its Repair; either way, the
            // checker's own result is returned unchanged.
            if (!repair)
            {
                // Only check
                return dublicateIdentContainerChecker.Check(coreObject, true);
            }
            else
            {
                // Let procedure also repair found issues.
                return dublicateIdentContainerChecker.Repair(coreObject);
            }
        }
    }
}
