/*
 * Supplies the name-part strategies for a block that lies in a library as a versioned type, each
 * built over the same IIECPLObject and IDacVersionedType.
 */
using System;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategyFactory
{
    class VersionedTypeNameStrategyFactory : INameStrategyFactory
    {
        private readonly IIECPLObject m_IecplObject;
        private readonly IDacVersionedType m_DacVersionedType;

        /// <summary>
        /// Both arguments are required and are checked in order, so a null iecplObject is reported
        /// first.
        /// </summary>
        public VersionedTypeNameStrategyFactory(IIECPLObject iecplObject, IDacVersionedType dacVersionedType)
        {
            if(iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }
            m_IecplObject = iecplObject;

            if(dacVersionedType == null)
            {
                throw new ArgumentNullException(nameof(dacVersionedType));
            }
            m_DacVersionedType = dacVersionedType;
        }
        
        public INameStrategy CreateRootNameStrategy()
        {
            return new Library_RootNameStrategy(m_IecplObject, m_DacVersionedType);
        }

        public INameStrategy CreateEntityNameStrategy()
        {
            return new VersionedType_NameStrategy(m_IecplObject, m_DacVersionedType);
        }

        /// <summary>
        /// There is no device strategy and no program-unit prefix strategy, so the name path
        /// reduces to root, separator, block name, version and root type; the separator appears
        /// only when one of the later parts is non-empty.
        /// </summary>
        public INameStrategy CreateDeviceNameStrategy()
        {
            return null;
        }

        public INameStrategy CreateEntityVersionStrategy()
        {
            // Unlike the master-copy factory, this one supplies a version, which GetNamePath
            // appends directly after the block name with no separator.
            return new VersionedType_VersionStrategy(m_IecplObject, m_DacVersionedType);
        }

        public INameStrategy CreateRootTypeStrategy()
        {
            // Created without arguments.
            return new VersionedType_RootTypeStrategy();
        }

        public INameStrategy CreateAbsoluteNameStrategy()
        {
            return new AbsoluteNameStrategy(m_IecplObject, m_DacVersionedType);
        }

        public INameStrategy CreateProgramUnitPrefixStrategy()
        {
            return null;
        }
    }
}
