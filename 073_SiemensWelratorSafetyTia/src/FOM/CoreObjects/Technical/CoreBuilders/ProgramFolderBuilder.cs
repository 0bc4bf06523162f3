/*
 * Builds ProgramFolder objects for folders whose browsable type name ends with the program-blocks
 * suffix. It passes along the system folder service and both factories.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores;


namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.CoreBuilders
{
    /// <summary>
    /// Class for building programm folders.
    /// </summary>
    class ProgramFolderBuilder : FolderBuilder
    {
        private readonly PlcLanguages.BlockLogic.IIECPLSystemfolderService m_SystemfolderService;

        public ProgramFolderBuilder(IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, PlcLanguages.BlockLogic.IIECPLSystemfolderService systemfolderService)
            : base(failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
            // Checked here so that a missing service fails at construction rather than when a
            // folder is built.
            if(systemfolderService == null)
            {
                throw new ArgumentNullException(nameof(systemfolderService));
            }

            m_SystemfolderService = systemfolderService;
        }

        protected override bool CanHandleCoreObject(ICoreObject coreObject)
        {
            // IsProgramFolder alone accepts any browsable object with the suffix. This check adds
            // the requirement that the object's type is a folder.
            if (!FolderBuilderHelper.IsFolder(coreObject))
            {
                return false;
            }
            return FolderBuilderHelper.IsProgramFolder(coreObject);
        }

        protected override IFObject CreateFailsafeCoreObject(ICoreObject coreObject)
        {
            // Each matching folder gets a new ProgramFolder, and all of them share the one service
            // instance.
            var returnvalue = new ProgramFolder(coreObject, FailsafeObjectFactory, m_SystemfolderService,
                FomTechnicalCoreObjectsBlFactory);
            return returnvalue;
        }
    }
}
