/*
 * Wraps a project tree folder as a fail-safe object and answers tree queries about it. Parent and
 * child lookups go through the base class's aggregation calls, and each deep variant passes true
 * to the same call. ParentFolders walks ParentFolder upward one step at a time. FolderLevel,
 * LocationHierarchy and IsInsideFolder are all built on that walk. Cpu and ContainingSwUnit both
 * start from the core object's target: Cpu goes through the object factory, and ContainingSwUnit
 * goes through a facade made anew on each read.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using ISwUnit = Siemens.Welrator.Safety.Interface.SwUnit.ISwUnit;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    /// <summary>
    /// Wraps a project tree folder; its folders and blocks are the elements it aggregates, its parent
    /// the folder aggregating it.
    /// </summary>
    internal class Folder : FailsafeObjectBase, IFolder
    {
        /// <summary>
        /// This is the same factory instance that is handed to the base constructor.
        /// </summary>
        protected readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        protected readonly IFomTechnicalCoreObjectsBlFactory m_FomTechnicalCoreObjectsBlFactory;
        /// <summary>
        /// Set once at construction and compared only by IsOfType. A folder built without a type
        /// stays Unknown, so it matches only a query for Unknown.
        /// </summary>
        private readonly FailsafeProgramFolderType m_FolderType;

        public Folder(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory,
            IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory,
            FailsafeProgramFolderType folderType = FailsafeProgramFolderType.Unknown)
            : base(coreObject, failsafeObjectFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_FomTechnicalCoreObjectsBlFactory = fomTechnicalCoreObjectsBlFactory;
            m_FolderType = folderType;
        }

        /// <summary>
        /// The facade of the device the folder belongs to, made anew on each read.
        /// </summary>
        protected ISwUnitFacade SoftwareUnitFacade => m_FomTechnicalCoreObjectsBlFactory.CreateSwUnitFacade(CoreObject.GetTarget());

        /// <summary>
        /// Null for a folder that no folder aggregates; ParentFolders stops its upward walk there.
        /// </summary>
        public IFolder ParentFolder => GetAggregatingElement<IFolder>();

        /// <summary>
        /// Runs the ParentFolder lookup again on every read; nothing is cached.
        /// </summary>
        public bool HasParentFolder => ParentFolder != null;

        /// <summary>
        /// Direct child folders only; FoldersDeep makes the same call with the deep flag set.
        /// </summary>
        public IEnumerable<IFolder> Folders => GetAggregatedElements<IFolder>();

        public IEnumerable<IFolder> FoldersDeep => GetAggregatedElements<IFolder>(true);

        public IEnumerable<IFBlock> FailsafeBlocks => GetAggregatedElements<IFBlock>();

        public IEnumerable<IFBlock> FailsafeBlocksDeep => GetAggregatedElements<IFBlock>(true);

        /// <summary>
        /// Called without the deep flag, whereas BlocksDeep sets it.
        /// </summary>
        public IEnumerable<IOfflineBlockBase> AllBlocks => GetAggregatedElements<IOfflineBlockBase>();

        /// <summary>
        /// Enumerates the deep block lookup and keeps only the elements whose runtime type
        /// implements IStandardBlock.
        /// </summary>
        public IEnumerable<IStandardBlock> StandardBlocksDeep => BlocksDeep.OfType<IStandardBlock>();

        public IEnumerable<IOfflineBlockBase> BlocksDeep => GetAggregatedElements<IOfflineBlockBase>(true);

        public IEnumerable<IFDeviceDataBase> ContainedDevicesDeep => GetAggregatedElements<IFDeviceDataBase>(true);

        public ICpuBase Cpu
        {
            get
            {
                // Cpu is the only member here that runs the base validity check before it reads
                // CoreObject.
                CheckForIsValid();
                var target = CoreObject.GetTarget();
                if (target == null)
                {
                    // With no target, the factory is never asked.
                    return null;
                }
                ((IAbstractFailsafeObjectFactory<ICoreObject>)FailsafeObjectFactory).TryCreate(target, out ICpuBase cpu);
                return cpu;
            }
        }

        /// <summary>
        /// Runs the full Cpu getter, including the validity check and the factory call.
        /// </summary>
        public bool HasCpu => Cpu != null;

        /// <summary>
        /// The number of folders above this one: 0 for a root folder.
        /// </summary>
        public int FolderLevel => ParentFolders.Count();

        /// <summary>
        /// The names of the folders above this one from the root, then its own name.
        /// </summary>
        public IList<string> LocationHierarchy
        {
            get
            {
                // ParentFolders yields the nearest parent first, and Reverse puts the root first.
                // For example, with root Safety, then Sub, then this folder Blocks, the walk gives
                // Sub, Safety; reversing gives Safety, Sub; adding Name gives Safety, Sub, Blocks.
                var names = ParentFolders.Select(f => f.Name).Reverse().ToList();
                names.Add(Name);
                return names;
            }
        }

        public bool IsOfType(FailsafeProgramFolderType failsafeProgramFolderType)
        {
            // Only this folder's own type counts here; IsInsideFolder checks the ancestors
            // instead.
            return m_FolderType == failsafeProgramFolderType;
        }

        public bool IsInsideFolder(FailsafeProgramFolderType folderType)
        {
            // This folder's own type is not considered, so a root folder always returns false.
            return ParentFolders.Any(f => f.IsOfType(folderType));
        }

        /// <summary>
        /// Builds a new facade on each read and returns null when the facade finds no containing
        /// unit.
        /// </summary>
        public ISwUnit ContainingSwUnit => SoftwareUnitFacade.TryGetContainingSwUnit(this, out var swUnit) ? swUnit : null;

        public bool HasContainingSwUnit => ContainingSwUnit != null;

        /// <summary>
        /// The folders above this one, nearest first.
        /// </summary>
        private IEnumerable<IFolder> ParentFolders
        {
            get
            {
                // Lazy: each step asks the current parent for its ParentFolder. A root folder
                // yields nothing, which makes FolderLevel 0.
                for (var parent = ParentFolder; parent != null; parent = parent.ParentFolder)
                {
                    yield return parent;
                }
            }
        }
    }
}
