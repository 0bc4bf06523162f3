using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame.Extensions;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Batch that harmonizes the names and paths of by-copy instances with their library type (base of
    /// <see cref="ByCopyHarmonizeInstancesBatch"/>). A name a derived batch lets through
    /// <see cref="PerformHarmonizeName"/> is kept as the proposed name of the instance.
    /// </summary>
    public abstract class HarmonizeInstancesBatch : IBatch<IByCopyInstanceObject>
    {
        private readonly Dictionary<IInstanceObject, string> m_ProposedNames = new Dictionary<IInstanceObject, string>();

        protected HarmonizeInstancesBatch(IEnumerable<IByCopyInstanceObject> instancesToHarmonize, bool syncNames, bool syncPaths,
            IPathHarmonizer libraryHarmonizer, IPathHarmonizer projectHarmonizer, IBrowsable libraryTypesRootFolder,
            MultilingualText batchDescription, IBrowsable optionalDropTarget)
        {
            InstancesToHarmonize = instancesToHarmonize == null ? new List<IByCopyInstanceObject>() : new List<IByCopyInstanceObject>(instancesToHarmonize);
            SyncNames = syncNames;
            SyncPaths = syncPaths;
            LibraryHarmonizer = libraryHarmonizer;
            ProjectHarmonizer = projectHarmonizer;
            LibraryTypesRootFolder = libraryTypesRootFolder;
            Description = batchDescription;
            OptionalDropTarget = optionalDropTarget;
        }

        public IList<IByCopyInstanceObject> InstancesToHarmonize { get; }
        public bool SyncNames { get; }
        public bool SyncPaths { get; }
        public IPathHarmonizer LibraryHarmonizer { get; }
        public IPathHarmonizer ProjectHarmonizer { get; }
        public IBrowsable LibraryTypesRootFolder { get; }
        public MultilingualText Description { get; }
        public IBrowsable OptionalDropTarget { get; }

        /// <summary>The names proposed for the instances so far.</summary>
        public IReadOnlyDictionary<IInstanceObject, string> ProposedNames => m_ProposedNames;

        /// <summary>
        /// Runs the batch: with <see cref="SyncNames"/>, the name of its library type is proposed as the name of each
        /// instance (<see cref="PerformHarmonizeName"/>). True when every instance has a version to take the name from.
        /// </summary>
        public bool Execute(IBatchProgress progress, IBatchLogger logger)
        {
            bool harmonized = true;
            if (SyncNames)
            {
                foreach (IByCopyInstanceObject instance in InstancesToHarmonize)
                {
                    if (instance.TryGetVersion(out IVersionObject version) && version.GetTypeObject() is ITypeObject typeObject)
                        PerformHarmonizeName(instance, typeObject.CoreObject.GetName(), logger);
                    else
                        harmonized = false;
                }
            }
            return harmonized;
        }

        /// <summary>The root folder the path of an instance is harmonized under.</summary>
        protected abstract IBrowsable GetRootFolder(IInstanceObject instanceObject);

        /// <summary>Proposes <paramref name="suggestedName"/> as the harmonized name of the instance.</summary>
        protected virtual void PerformHarmonizeName(IInstanceObject instanceObject, string suggestedName, IBatchLogger logger)
        {
            m_ProposedNames[instanceObject] = suggestedName;
        }
    }
}
