/*
 * Supplies the name-part strategies for an object in a project, built over an IIECPLObject and,
 * for some parts, an IDacProject.
 */
using System;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategyFactory
{
    class ProjectNameStrategyFactory : INameStrategyFactory
    {
        private readonly IIECPLObject m_IecplObject;
        private readonly IDacProject m_DacProject;

        
        /// <summary>
        /// Both arguments are required and are checked in order, so a null iecplObject is reported
        /// first.
        /// </summary>
        public ProjectNameStrategyFactory(IIECPLObject iecplObject, IDacProject dacProject)
        {
            if(iecplObject == null)
            {
                throw new ArgumentNullException(nameof(iecplObject));
            }
            m_IecplObject = iecplObject;

            if(dacProject == null)
            {
                throw new ArgumentNullException(nameof(dacProject));
            }
            m_DacProject = dacProject;
        }
        
        /// <summary>
        /// There is no root strategy, so a project object's name path begins with the device part.
        /// </summary>
        public INameStrategy CreateRootNameStrategy()
        {
            return null;
        }

        public INameStrategy CreateEntityNameStrategy()
        {
            return new Project_NameStrategy(m_IecplObject, m_DacProject);
        }

        /// <summary>
        /// The device strategy and the program-unit prefix strategy receive only the IIECPLObject,
        /// not the data-access object.
        /// </summary>
        public INameStrategy CreateDeviceNameStrategy()
        {
            return new Project_DeviceNameStrategy(m_IecplObject);
        }

        public INameStrategy CreateEntityVersionStrategy()
        {
            return new Project_VersionStrategy(m_IecplObject, m_DacProject);
        }

        public INameStrategy CreateRootTypeStrategy()
        {
            // Receives only the data-access object.
            return new Project_RootTypeStrategy(m_DacProject);
        }

        public INameStrategy CreateAbsoluteNameStrategy()
        {
            return new AbsoluteNameStrategy(m_IecplObject, m_DacProject);
        }

        public INameStrategy CreateProgramUnitPrefixStrategy()
        {
            return new Project_UnitPrefixStrategy(m_IecplObject);
        }
    }
}
