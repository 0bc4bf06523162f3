/*
 * Exposes a software unit through the software unit facade. Each member hands its core object to
 * the facade, or hands this object for snapshots, and returns the facade's answer. Setting
 * IsSafetyHost turns the unit into a safety unit or back into a standard unit.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SwUnit;
using Siemens.Automation.ObjectFrame;
using ISwUnitFacade = global::Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.ISwUnitFacade;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class SwUnit : FailsafeObjectBase, ISwUnit, IProvideFBlocksSnapshot
    {
        #region ctor
        public SwUnit(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory) : base(coreObject, failsafeObjectFactory)
        {
            m_FomTechnicalCoreObjectsBlFactory = fomTechnicalCoreObjectsBlFactory;
        }
        #endregion

        #region ISwUnit Member
        public bool IsSafetyHost
        {
            get { return SwUnitFacade.IsSafetyUnit(CoreObject); }
            set
            {
                // true calls SetToSafetyUnit and false calls SetToStandardUnit, so every
                // assignment changes the unit even when the value already matches.
                if (value == true)
                    SwUnitFacade.SetToSafetyUnit(CoreObject);
                else
                    SwUnitFacade.SetToStandardUnit(CoreObject);
            }
        }

        public bool IsSystemLibraryBlocksHost
        {
            // This always returns false, whatever the core object holds.
            get { return false; }
        }

        public IProgramFolder ProgramBlockFolder
        {
            get { return SwUnitFacade.GetProgramFolder(CoreObject); }
        }

        IEnumerable<IFBlock> IProvideFBlocksSnapshot.AllFBlocksSnapshot
        {
            // Both snapshot members are explicit interface implementations, so they are reachable
            // only through IProvideFBlocksSnapshot; each read asks the facade for a new snapshot
            // provider for this unit.
            get { return SwUnitFacade.GetSnapshotProvider(this).AllFBlocksSnapshot; }
        }

        IEnumerable<IOfflineBlockBase> IProvideFBlocksSnapshot.AllBlocksSnapshot
        {
            get { return SwUnitFacade.GetSnapshotProvider(this).AllBlocksSnapshot; }
        }

        public IEnumerable<string> NamesOfReferencedUnits
        {
            get { return SwUnitFacade.GetNamesOfReferencedUnits(CoreObject); }
        }

        #endregion

        /// <summary>
        /// Unlike ProgrammableDevice, this asks the factory for a new facade on every access and
        /// builds it from the target of the core object.
        /// </summary>
        ISwUnitFacade SwUnitFacade { get { return m_FomTechnicalCoreObjectsBlFactory.CreateSwUnitFacade(CoreObject.GetTarget()); } }
        private readonly IFomTechnicalCoreObjectsBlFactory m_FomTechnicalCoreObjectsBlFactory;
    }
}
