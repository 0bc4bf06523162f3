/*
 * Supplies the name-part strategies for an object that lies in a library as a master copy, each
 * built over the same IIECPLObject and IDacMasterCopy.
 */
using System;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategyFactory
{
    class MasterCopyNameStrategyFactory : INameStrategyFactory
    {
        private readonly IIECPLObject m_IecplObject;
        private readonly IDacMasterCopy m_DacMasterCopy;


        /// <summary>
        /// Both arguments are required and are checked in order, so a null iecplObject is reported
        /// before a null dacMasterCopy.
        /// </summary>
        public MasterCopyNameStrategyFactory(IIECPLObject iecplObject, IDacMasterCopy dacMasterCopy)
        {
            if(iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }
            m_IecplObject = iecplObject;

            if(dacMasterCopy == null)
            {
                throw new ArgumentNullException(nameof(dacMasterCopy));
            }
            m_DacMasterCopy = dacMasterCopy;
        }

        /// <summary>
        /// The root part comes from the same library strategy type that the versioned-type factory
        /// uses.
        /// </summary>
        public INameStrategy CreateRootNameStrategy()
        {
            return new Library_RootNameStrategy(m_IecplObject, m_DacMasterCopy);
        }

        public INameStrategy CreateEntityNameStrategy()
        {
            return new MasterCopy_NameStrategy(m_IecplObject, m_DacMasterCopy);
        }

        public INameStrategy CreateDeviceNameStrategy()
        {
            return new MasterCopy_DeviceNameStrategy(m_IecplObject, m_DacMasterCopy);
        }

        /// <summary>
        /// There is no version strategy, so EntityNameProvider.GetNamePath receives a null version
        /// and leaves that part out of the path.
        /// </summary>
        public INameStrategy CreateEntityVersionStrategy()
        {
            return null;
        }

        public INameStrategy CreateRootTypeStrategy()
        {
            // Built without arguments, unlike the other strategies here.
            return new MasterCopy_RootTypeStrategy();
        }

        public INameStrategy CreateAbsoluteNameStrategy()
        {
            return new AbsoluteNameStrategy(m_IecplObject, m_DacMasterCopy);
        }

        public INameStrategy CreateProgramUnitPrefixStrategy()
        {
            return new MasterCopy_UnitPrefixStrategy(m_IecplObject, m_DacMasterCopy);
        }

        /// <summary>
        /// Builds the same AbsoluteNameStrategy over the same inputs as CreateAbsoluteNameStrategy.
        /// </summary>
        public INameStrategy CreateShortCaptionRelevantAbsoluteNameStrategy()
        {
            return new AbsoluteNameStrategy(m_IecplObject, m_DacMasterCopy);
        }
    }
}
