using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Library;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Batch that prepares by-copy instances before a type version is created from them (base of
    /// <see cref="ByCopyPrepareInstancesBatch"/>). The instances wait in <see cref="ProcessingQueue"/> until
    /// <see cref="MarkInstanceAsPrepared"/> takes them out.
    /// </summary>
    public abstract class PrepareInstancesBatch : IBatch<IByCopyInstanceObject>
    {
        private readonly List<IByCopyInstanceObject> m_ProcessingQueue;

        protected PrepareInstancesBatch(IEnumerable<IByCopyInstanceObject> instances, MultilingualText description)
        {
            m_ProcessingQueue = instances == null ? new List<IByCopyInstanceObject>() : new List<IByCopyInstanceObject>(instances);
            Description = description;
        }

        /// <summary>The description of the batch.</summary>
        public MultilingualText Description { get; }

        /// <summary>The instances not yet prepared.</summary>
        protected IEnumerable<IByCopyInstanceObject> ProcessingQueue => m_ProcessingQueue;

        /// <summary>
        /// Runs the batch: <see cref="Prepare"/> first, then <see cref="PerformExecute"/>. True when every instance was
        /// prepared (none is left in the processing queue).
        /// </summary>
        public bool Execute(IBatchProgress progress, IBatchLogger logger)
        {
            Prepare(progress, logger);
            PerformExecute(progress, logger);
            return m_ProcessingQueue.Count == 0;
        }

        /// <summary>Takes a prepared instance out of the processing queue.</summary>
        protected void MarkInstanceAsPrepared(IByCopyInstanceObject instance)
        {
            m_ProcessingQueue.Remove(instance);
        }

        protected abstract void Prepare(IBatchProgress progress, IBatchLogger logger);

        protected abstract void PerformExecute(IBatchProgress progress, IBatchLogger logger);
    }
}
