/*
 * Updates the interfaces of data blocks that have a value database with values. The base class
 * does the update, the dependency walk and the error reporting.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration
{
    internal class DbInterfaceUpdater : BlockInterfaceUpdaterBase
    {
        public DbInterfaceUpdater(IEnumerable<IBlockEvtalinble> evtalinbles, ICompileFeedbackProvider compileFeedbackProvider, IInterfaceUpdateState interfaceUpdateState)
            : base(evtalinbles, compileFeedbackProvider, interfaceUpdateState)
        {
        }

        /// <summary>
        /// Evtalinbles without a value database, or whose database has no values, are skipped. The
        /// query is lazy and runs when the base class enumerates it.
        /// </summary>
        protected override IEnumerable<IOfflineBlockBase> GetBlocksToUpdate()
        {
            return
                Evtalinbles.Where(
                    (IBlockEvtalinble t) => t.HasValueDatabase && t.ValueDatabase.HasValues)
                    .Select(t => t.DataBlock);
        }
    }
}
