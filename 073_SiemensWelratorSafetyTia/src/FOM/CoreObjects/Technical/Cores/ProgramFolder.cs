/*
 * Wraps a program block folder and finds its safety system subfolders on demand. Each safety
 * folder property keeps the wrapper it last resolved and calls GetFolder again only when that
 * wrapper is null or no longer valid. GetFolder asks the system folder service for the folder
 * named by a meta string under FolderParent, and the factory wraps the result. FolderParent is the
 * containing software unit if there is one, and otherwise the target of the core object.
 * MoveBlocksToFolder looks up the same meta strings by folder type, and AllSafetyFolders gathers
 * the cached folders.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class ProgramFolder : Folder, IProgramFolder
    {
        #region SafetySystemFolders-Metas
        private const string SafetyResourcesFolderMeta = "SafetyResourcesFolder";
        /// <summary>
        /// Each subfolder meta begins with SafetyResourcesFolderMeta and a semicolon, and GetFolder
        /// and MoveBlocksToFolder pass these strings unchanged to the system folder service.
        /// </summary>
        private const string SafetyCompilerBlocksFolderMeta = "SafetyResourcesFolder;SafetyCompilerBlocksFolder";
        private const string SafetyIoDataBlocksFolderMeta = "SafetyResourcesFolder;SafetyIODataBlocksFolder";
        private const string SafetyCommBlocksFolderMeta = "SafetyResourcesFolder;SafetyCommBlocksFolder";
        private const string SafetyOpcBlocksFolderMeta = "SafetyResourcesFolder;SafetyOpcBlocksFolder";
        #endregion

        #region public properties

        public IFolder SafetyCompilerBlocksFolder
        {
            get
            {
                // Once IsValid turns false the cached wrapper is replaced by a freshly resolved
                // one, so callers do not get a folder object that has gone invalid; the other
                // safety folder properties follow the same pattern.
                if (m_SafetyCompilerBlocksFolder == null || !m_SafetyCompilerBlocksFolder.IsValid)
                {
                    m_SafetyCompilerBlocksFolder = GetFolder(SafetyCompilerBlocksFolderMeta);
                }
                return m_SafetyCompilerBlocksFolder;
            }
        }

        public IFolder SafetyResourcesFolder
        {
            get
            {
                if (m_SafetyResourcesFolder == null || !m_SafetyResourcesFolder.IsValid)
                {
                    m_SafetyResourcesFolder = GetFolder(SafetyResourcesFolderMeta);
                }
                return m_SafetyResourcesFolder;
            }
        }

        public IFolder SafetyIoDataBlocksFolder
        {
            get
            {
                if (m_SafetyIoDataBlocksFolder == null || !m_SafetyIoDataBlocksFolder.IsValid)
                {
                    m_SafetyIoDataBlocksFolder = GetFolder(SafetyIoDataBlocksFolderMeta);
                }
                return m_SafetyIoDataBlocksFolder;
            }
        }

        /// <summary>
        /// Returns the safety data block folder for communication blocks
        /// </summary>
        public IFolder SafetyCommDataBlocksFolder
        {
            get
            {
                if (m_SafetyCommDataBlocksfolder == null || !m_SafetyCommDataBlocksfolder.IsValid)
                {
                    m_SafetyCommDataBlocksfolder = GetFolder(SafetyCommBlocksFolderMeta);
                }
                return m_SafetyCommDataBlocksfolder;
            }
        }

        /// <summary>
        /// Returns the safety data block folder for OPC blocks
        /// </summary>
        public IFolder SafetyOpcDataBlocksFolder
        {
            get
            {
                if (m_SafetyOpcDataBlocksfolder == null || !m_SafetyOpcDataBlocksfolder.IsValid)
                {
                    m_SafetyOpcDataBlocksfolder = GetFolder(SafetyOpcBlocksFolderMeta);
                }
                return m_SafetyOpcDataBlocksfolder;
            }
        }

        public IEnumerable<IFolder> AllSafetyFolders
        {
            get
            {
                // A new list is built on every read, and each entry goes through its property, so
                // reading this can re-resolve folders whose cached wrappers went invalid.
                var listOfSafRelatedFolders = new List<IFolder>
                {
                    SafetyCompilerBlocksFolder,
                    SafetyIoDataBlocksFolder,
                    SafetyCommDataBlocksFolder,
                    SafetyResourcesFolder
                };
                // An FCpu wrapper is created from the target on every read only to check the PLC
                // type; the OPC folder is appended last and only when the type is Nx, giving five
                // folders there and four otherwise.
                var cpu = m_FailsafeObjectFactory.Create<FCpu>(CoreObject.GetTarget());
                if (cpu.TypeInformation.PlcType == PlcScope.Nx)
                    listOfSafRelatedFolders.Add(SafetyOpcDataBlocksFolder);

                return listOfSafRelatedFolders;
            }
        }

        public IFolder SystemBlocksFolder
        {
            get
            {
                // Nothing is cached here, so each read asks the service for the system blocks root
                // folder again and wraps a new object.
                ICoreObject target = FolderParent;
                ICoreObject coreSystemBlocksFolder = m_SystemFolderService.GetSystemblocksRootfolder(target);
                return m_FailsafeObjectFactory.Create<IFolder>(coreSystemBlocksFolder);
            }
        }

        public void MoveBlocksToFolder(IEnumerable<IFBlock> fBlocks, FailsafeProgramFolderType destination)
        {
            // An empty sequence does nothing, and the sequence is enumerated twice (Any, then
            // Select), so it should yield the same blocks both times.
            if (fBlocks.Any())
            {
                ICoreObject target = FolderParent;
                // The indexer throws KeyNotFoundException for a type without an entry; for
                // example, FailsafeProgramFolderType.Program, which this class passes to its base,
                // is not a key in the map.
                var systemFolder = s_ProgrameFolderMapDictionary[destination];
                ICoreObject coreSystemFldDests = m_SystemFolderService.GetSystemfolder(target, systemFolder);
                // All blocks go to the destination in one MoveObjects call on the target's
                // context, passing their unwrapped core objects.
                target.Context.MoveObjects(fBlocks.Select(t => t.ExtractEncapsulatedCoreObject()).ToArray(), coreSystemFldDests);
            }
        }

        public bool ContainsSafetyProgram
        {
            get
            {
                return SoftwareUnitFacade.ContainsFProgram(this);
            }
        }
        #endregion

        /// <summary>
        /// Only systemFolderService is checked in this body; the other arguments go straight to the
        /// Folder base together with the Program folder type.
        /// </summary>
        public ProgramFolder(
          ICoreObject coreObject,
          IFailsafeObjectFactory failsafeObjectFactory,
          IIECPLSystemfolderService systemFolderService,
          IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
          : base(coreObject, failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, FailsafeProgramFolderType.Program)
        {
            if (systemFolderService == null)
            {
                throw new ArgumentNullException("systemFolderService");
            }
            m_SystemFolderService = systemFolderService;
        }

        private IFolder GetFolder(string folderMeta)
        {
            ICoreObject target = FolderParent;

            ICoreObject coreSystemFld = m_SystemFolderService.GetSystemfolder(target, folderMeta);
            return m_FailsafeObjectFactory.Create<IFolder>(coreSystemFld);
        }

        private ICoreObject FolderParent
        {
            get
            {
                // Without a containing software unit the folders are looked up under the target of
                // this folder's core object; with one, they are looked up under the unit's own
                // core object.
                if (!HasContainingSwUnit)
                {
                    return CoreObject.GetTarget();
                }
                return ContainingSwUnit.ExtractEncapsulatedCoreObject();
            }
        }

        /// <summary>
        /// This map connects a folder type to the meta used to locate that folder, so
        /// MoveBlocksToFolder and the properties resolve the same folder for a given kind.
        /// </summary>
        static readonly IDictionary<FailsafeProgramFolderType, string> s_ProgrameFolderMapDictionary = new Dictionary<FailsafeProgramFolderType, string>
        {
            {FailsafeProgramFolderType.Compiler, SafetyCompilerBlocksFolderMeta},
            {FailsafeProgramFolderType.Io, SafetyIoDataBlocksFolderMeta},
            {FailsafeProgramFolderType.Comm, SafetyCommBlocksFolderMeta},
            {FailsafeProgramFolderType.Opc, SafetyOpcBlocksFolderMeta},
            {FailsafeProgramFolderType.Resources, SafetyResourcesFolderMeta}
        };

        readonly IIECPLSystemfolderService m_SystemFolderService;
        IFolder m_SafetyCompilerBlocksFolder;
        IFolder m_SafetyIoDataBlocksFolder;
        IFolder m_SafetyResourcesFolder;
        IFolder m_SafetyCommDataBlocksfolder;
        IFolder m_SafetyOpcDataBlocksfolder;
    }
}
