using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// Represents in an PLC of generic target type a place in which external sources can be independently created.
    /// </summary>
    internal class ExternalSourceTarget : IExternalSourceTarget
    {
        /// <summary>
        /// Target where imported source objects are created, replaced and looked up.
        /// </summary>
        private readonly VELVOTROInfo m_PLC;
        private readonly ICoreObject m_ExternalSourceFolder;
        private readonly IExternalSourceNameService m_NameService;

        /// <summary>
        /// Raised when an existing external source was overwritten
        /// </summary>
        public EventHandler<Siemens.Automation.ObjectFrame.ObjectId> OverwrittenSource;

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="plc">PLC of generic type. (must provide ExternalSourceData as PI core object, must be compatible with PLC of AWL target type)</param>
        /// <param name="externalSourceFolder">Folder which contains external sources (for generic target type: GeneralExternalSourceFolder, for AWL target type: TransactionUnitData)</param>
        /// <param name="nameService">Name service needed to exclude name duplications</param>
        public ExternalSourceTarget(VELVOTROInfo plc, ICoreObject externalSourceFolder, IExternalSourceNameService nameService)
        {
            m_PLC = plc;
            m_ExternalSourceFolder = externalSourceFolder;
            m_NameService = nameService;
        }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="controllerTarget">PLC of generic type. (must provide ExternalSourceData as PI core object, must be compatible with PLC of AWL target type)</param>
        /// <param name="externalSourceFolder">Folder which contains external sources (for generic target type: GeneralExternalSourceFolder, for AWL target type: TransactionUnitData)</param>
        /// <param name="nameService">Name service needed to exclude name duplications</param>
        public ExternalSourceTarget(ICoreObject controllerTarget, ICoreObject externalSourceFolder, IExternalSourceNameService nameService)
            :
            this((VELVOTROInfo)IecplUtilities.GetTargetInfo(controllerTarget), externalSourceFolder, nameService)
        {
        }

        /// <see cref="IExternalSourceTarget.IsTargetSupportsAwl"/>
        public bool IsTargetSupportsAwl
        {
            get
            {
                // AWL scopes report true here, so the importer accepts .awl files for them.
                PlcScope scope = m_PLC.PlcScope;
                if (scope == PlcScope.AWL_PROGRAM_BLOCK || scope == PlcScope.AWL_TRANSACTION_UNIT)
                {
                    return true;
                }

                // For SPL program blocks AWL support follows whether the folder's unit is the
                // default unit; without an SPL unit service it stays true.
                if (scope == PlcScope.SPL_PROGRAM_BLOCK)
                {
                    ICoreExtensionServiceFacade svcFacade = CoreExtensionFacade.Instance;
                    if (svcFacade.GetUnitService<ISplSwUnit>(m_ExternalSourceFolder.GetBaseUnitData()) != null)
                    {
                        return svcFacade.GetUnitService<ISplSwUnit>(m_ExternalSourceFolder.GetBaseUnitData()).IsDefaultUnit;
                    }
                }

                return true;
            }
        }

        private ICoreObject FindSourceByName(string sourceName)
        {
            var sources = m_NameService.Lookup(sourceName);
            // Exactly one match is required; zero or several matches throw instead of picking one.
            if (1 != sources.Length)
            {
                throw new BlockLogicException(String.Format(
                    "Found {0} external sources with the name {1}, but it should be only one.",
                    sources.Length, sourceName));
            }
            return (ICoreObject)sources[0];
        }

        /// <see cref="IExternalSourceTarget.IsExternalSourceExistsUnderPlcOrAnotherUnit"/>
        public bool IsExternalSourceExistsUnderPlcOrAnotherUnit(string existingExternalSourceName)
        {
            ICoreObject source = FindSourceByName(existingExternalSourceName);
            // Units are compared by name: true when the existing source belongs to another unit
            // than this folder.
            return this.m_ExternalSourceFolder.GetBaseUnitData().GetName() != source.GetBaseUnitData().GetName();
        }

        /// <see cref="IExternalSourceTarget.OverwriteExternalSource(string, string)"/> />
        public IExternalSource OverwriteExternalSource(string name, string sourceFilePath)
        {
            ICoreObject source = FindSourceByName(name);

            SetFile(source, sourceFilePath);

            // Raised after the file content is replaced, with the id of the overwritten object.
            if (OverwrittenSource != null)
            {
                OverwrittenSource(this, source.Id);
            }

            return new ExternalSource(source, m_NameService);
        }

        /// <see cref="IExternalSourceTarget.CreateSourceInstance(string)"/>
        public IExternalSource CreateSourceInstance(string sourceFilePath)
        {
            // The new object is created inside the external source folder; the caller sets its
            // name afterwards.
            ICoreObject externalSourceDataObject = ExternalSourceData.CreateInstance(m_ExternalSourceFolder.Context, m_ExternalSourceFolder);
            
            if (null == externalSourceDataObject)
            {
                throw new BlockLogicException("Could not create ExternalSourceData instance.");
            }

            SetFile(externalSourceDataObject, sourceFilePath);

            return new ExternalSource(externalSourceDataObject, m_NameService);
        }

        private void SetFile(ICoreObject externalSourceObj, string filePath)
        {
            ICoreFile file = externalSourceObj.GetService(typeof(ICoreFile)) as ICoreFile;
            if (file == null)
            {
                throw new BlockLogicException("Couldn't get service: ICoreFile for core object external source");
            }
            file.SetFile(filePath);
        }
    }
}
