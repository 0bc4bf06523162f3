/*
 * Rebuilds the user DBs referenced by a code block and writes what was done to the compile log.
 */
using System;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment
{
    /// <summary>
    /// Restores all references to user DBs in a before gathered block info by recreating the DB references of the given block.
    /// </summary>
    internal class ReferencedDbsRestorer : IEnvironmentRestorer
    {
        private readonly IDbCreationSupport m_DbCreationSupport;

        public ReferencedDbsRestorer(IDbCreationSupport dbCreationSupport)
        {
            m_DbCreationSupport = dbCreationSupport ?? throw new ArgumentNullException(nameof(dbCreationSupport));
        }

        /// <inheritdoc />
        public void Restore(IBlockInfo blockInfo, ICompileLogger compileLogger)
        {
            if (blockInfo == null)
            {
                throw new ArgumentNullException(nameof(blockInfo));
            }

            // Block infos whose object is not a code block are skipped without any logging.
            if (!(blockInfo.IECPLObject is ICodeBlock codeBlock))
            {
                return;
            }

            (int createdDbCount, var createdDbMessages) = m_DbCreationSupport.RecreateReferencedDbs(codeBlock);
            // Nothing is logged when no DB was created and there are no messages; IsNullOrEmpty
            // also covers a null message collection.
            if (createdDbCount == 0 && createdDbMessages.IsNullOrEmpty())
            {
                return;
            }

            if(createdDbCount != 0)
            {
                // The count of recreated DBs is passed as the argument of a single summary
                // message.
                compileLogger.LogMessage("FeedbackBlocklogic", "BL_DELETED_USER_DBS_THAT_HAVE_BEEN_RECREATED", createdDbCount);
            }

            // Each further message is logged on its own, using its ToString text.
            foreach (var message in createdDbMessages)
            {
                compileLogger.LogMessage("FeedbackBlocklogic", message.ToString());
            }
        }
    }
}
