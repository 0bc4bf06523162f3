using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.SwUnit;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Common.Utils.Tia_Ambient;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    /// <summary>
    /// The extension of a CPU
    /// </summary>
    class CpuSwUnit : FailsafeSupplementObjectBase<ICpuBase>, ICpuSwUnit, IProvideFBlocksSnapshot
    {
        /// <summary>
        /// Source of all unit-environment answers. This object only forwards to it.
        /// </summary>
        private readonly ISwUnitFacade m_SwUnitFacade;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fObject">Failsafe object</param>
        /// <param name="swUnitFacade">The access to an object of type SwUnit</param>
        public CpuSwUnit(ICpuBase fObject, ISwUnitFacade swUnitFacade) : base(fObject)
        {
            m_SwUnitFacade = swUnitFacade;
        }

        #region IFCpuImpl

        /// <summary>
        /// Returns true as we have only the default unit in the SW Unit environment of the actual failsafe solution
        /// In case we would be in a real MUSU environment "isSafetyProgram" needs to be evaluated
        /// </summary>
        public bool IsSafetyHost
        {
            get { return !m_SwUnitFacade.IsSafetyInUnitsEnvironment; }
            // The host role follows from the environment alone, so any attempt to set it throws.
            set
            {
                throw new InvalidOperationException("IsSafetyHost: Explicitly setting the defaut software unit as Safety Host is not allowed! ");
            }
        }

        /// <summary>
        /// Returns true as we have only the default unit in the SW Unit environment of the actual failsafe solution
        /// In case we would be in a real MUSU environment "IsSystemLibraryHost" needs to be evaluated
        /// </summary>
        public bool IsSystemLibraryBlocksHost { get { return true; } }

        /// <summary>
        /// The IProgramFolder for block creation inside the Safety Host
        /// </summary>
        public IProgramFolder ProgramBlockFolder { get { return m_SwUnitFacade.GetProgramFolder(CoreObject); } }

        /// <summary>
        /// Returns a list object with the names of all referenced units
        /// </summary>
        public IEnumerable<string> NamesOfReferencedUnits { get { return m_SwUnitFacade.GetNamesOfReferencedUnits(CoreObject); } }

        /// <summary>
        /// Returns IEnumerable(IFBlock) snapshot of all F-blocks
        /// </summary>
        IEnumerable<IFBlock> IProvideFBlocksSnapshot.AllFBlocksSnapshot { get { return m_SwUnitFacade.GetSnapshotProvider(this).AllFBlocksSnapshot; } }

        /// <summary>
        /// Returns IEnumerable(IOfflineBlockBase) snapshot of all blocks
        /// </summary>
        IEnumerable<IOfflineBlockBase> IProvideFBlocksSnapshot.AllBlocksSnapshot { get { return m_SwUnitFacade.GetSnapshotProvider(this).AllBlocksSnapshot; } }

        #endregion
    }
}
