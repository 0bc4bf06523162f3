using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.PlcLanguages.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Load.DAC.GroupStructure
{
    /// <summary>
    /// Implementation of a Unit that has a SW folder and consists of system and functional folders.
    /// </summary>
    internal class Unit : IUnit
    {
        /// <summary>
        /// An <see cref="IUnitStrategy"/> that adjusts the behavior of DataAPI to the Unit Strategy.
        /// </summary>
        private readonly IUnitStrategy m_UnitStrategy;

        /// <summary>
        /// An RidService, used to create Rid objects for the contained elements.
        /// </summary>
        private readonly IRidService m_RidService;

        /// <summary>
        /// An DacObjectFactory, used to create contained objects.
        /// </summary>
        private readonly IDacObjectFactory m_DacObjectFactory;

        /// <summary>
        /// Gets the ProgramBlocks Folder.
        /// </summary>
        public IGroup ProgramBlocks => CreateSystemGroup("ProgramBlocksFolder");

        /// <summary>
        /// Gets the Datatypes.
        /// </summary>
        public IGroup PLCDatatypes => CreateSystemGroup("ControllerDataTypeFolder");

        /// <summary>
        /// Gets the tag tables.
        /// </summary>
        public IGroup PLCTagTables => CreateSystemGroup("ControllerTagsFolder");

        /// <summary>
        /// Gets the Technological Objects.
        /// </summary>
        public IGroup TechnologicalObjects
        {
            // Technological objects are optional in a unit, so callers must expect null here,
            // unlike the other system groups.
            get
            {
                // The existence check asks for the folder without throwing, so a missing folder
                // ends in null rather than an exception.
                if (!m_UnitStrategy.FolderExists("TechnologicalParamFolder"))
                {
                    return null;
                }

                // Reached only after the folder was found, so the lookup below is expected to
                // succeed.
                return CreateSystemGroup("TechnologicalParamFolder");
            }
        }

        /// <summary>
        /// Gets the Name of the Unit.
        /// </summary>
        public string Name => m_UnitStrategy.Name;

        /// <summary>
        /// Initializes a new instance of the <see cref="Unit"/> class.
        /// </summary>
        /// <param name="unitStrategy">An <see cref="IUnitStrategy"/> that adjusts the behavior of DataAPI to the Unit Strategy.</param>
        /// <param name="ridService">To compute <see cref="OnlineID"/>s for data blocks.</param>
        /// <param name="dacObjectFactory">An DacObjectFactory, used to create contained objects.</param>
        public Unit(IUnitStrategy unitStrategy, IRidService ridService, IDacObjectFactory dacObjectFactory)
        {
            // All three dependencies are checked at construction so the group properties never
            // have to check them again.
            m_UnitStrategy = unitStrategy ?? throw new ArgumentNullException(nameof(unitStrategy));
            m_RidService = ridService ?? throw new ArgumentNullException(nameof(ridService));
            m_DacObjectFactory = dacObjectFactory ?? throw new ArgumentNullException(nameof(dacObjectFactory));
        }

        /// <summary>
        /// Creates a IGroup for a System Folder.
        /// </summary>
        /// <param name="identifier">The identifier of the System Folder.</param>
        /// <returns>A <see cref="IGroup"/>.</returns>
        private IGroup CreateSystemGroup(string identifier)
        {
            // Every group property builds a new group on each access; nothing is cached, so
            // repeated reads repeat the lookup.
            var systemFolder = m_UnitStrategy.GetSystemFolder(identifier);
            // The same rid service is handed to every created group, so rids for contained
            // elements come from one source.
            return m_DacObjectFactory.CreateGroup(systemFolder, m_RidService);
        }
    }
}
