using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Library;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Updates the usages (instances) of a library type version to another version of the type,
    /// one usage after the other.
    /// </summary>
    public abstract class ByCopyUpdateUsagesBatch : IBatch<IInstanceObject>
    {
        protected ByCopyUpdateUsagesBatch(IVersionObject sourceVersion, IVersionObject targetVersion, IEnumerable<IInstanceObject> usagesToUpdate,
            MultilingualText description)
        {
            Source = sourceVersion;
            Target = targetVersion;
            ProcessingQueue = usagesToUpdate.ToList();
            Description = description;
        }

        /// <summary>
        /// The version the usages are instances of now.
        /// </summary>
        public IVersionObject Source { get; }

        /// <summary>
        /// The version the usages are updated to.
        /// </summary>
        public IVersionObject Target { get; }

        public MultilingualText Description { get; }

        /// <summary>
        /// The usages still to update, in the order they are updated.
        /// </summary>
        protected IList<IInstanceObject> ProcessingQueue { get; }

        /// <summary>
        /// Updates every usage in turn and returns the updated instances; a usage whose update
        /// returns null (it was deleted meanwhile) is skipped.
        /// </summary>
        public IList<IInstanceObject> Run(IBatchLogger logger)
        {
            List<IInstanceObject> updatedInstances = new List<IInstanceObject>();
            foreach (IInstanceObject usage in ProcessingQueue)
            {
                IInstanceObject updatedInstance = UpdateUsage(usage, logger);
                if (updatedInstance != null)
                {
                    CheckThatInstanceWasUpdated(updatedInstance);
                    updatedInstances.Add(updatedInstance);
                }
            }

            return updatedInstances;
        }

        /// <summary>
        /// Runs the batch (<see cref="Run"/>); true when every usage was updated.
        /// </summary>
        public bool Execute(IBatchProgress progress, IBatchLogger logger)
        {
            return Run(logger).Count == ProcessingQueue.Count;
        }

        protected abstract IInstanceObject UpdateUsage(IInstanceObject sourceInstance, IBatchLogger logger);

        protected abstract void CheckThatInstanceWasUpdated(IInstanceObject updatedInstance);
    }
}
