/*
 * Collects the used objects and then hands the collector to the F-program to store. Both
 * dependencies are checked for null in the constructor. The store step receives the collector
 * itself rather than a result value.
 */
using System;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal class StoreUsedObjects : IStoreUsedObjects
    {
        private readonly IFProgram m_FProgram;
        private readonly IUsedObjectsCollector m_AllUsedObjectsCollector;

        public StoreUsedObjects(IFProgram fProgram, IUsedObjectsCollector allUsedObjectsCollector)
        {
            if(fProgram == null) { throw new ArgumentNullException(nameof(fProgram)); }
            if(allUsedObjectsCollector == null) { throw new ArgumentNullException(nameof(allUsedObjectsCollector)); }
            m_FProgram = fProgram;
            m_AllUsedObjectsCollector = allUsedObjectsCollector;
        }

        /// <summary>
        /// Collect must run before StoreUsedObjectsInfo, because the program is given the collector
        /// itself and reads whatever it has gathered at that point.
        /// </summary>
        public void CollectAndStore()
        {
            // collect all objects
            m_AllUsedObjectsCollector.Collect();

            m_FProgram.StoreUsedObjectsInfo(m_AllUsedObjectsCollector);
        }
    }
}
