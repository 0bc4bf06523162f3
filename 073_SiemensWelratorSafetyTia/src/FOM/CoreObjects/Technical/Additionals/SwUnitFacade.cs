/*
 * Gives the fail-safe layer one entry point to the software units of a programmable device: it
 * finds the single safety unit, creates one, and switches units between safety and standard. Every
 * query first asks the target info of the device whether it supports units; if it does not, the
 * unit lists are empty and the device itself is the F-program host. A unit counts as safety when
 * its client key contains "Safety". CreateSafetyUnit sets that key when it creates the unit, and
 * SetToSafetyUnit and SetToStandardUnit set or clear it. Each unit from the standard unit manager
 * is wrapped in a fail-safe object: the default unit becomes an ICpuSwUnit and any other unit
 * becomes an ISwUnit. These methods are the only place in this class where that wrapping happens.
 */
using ICpuSwUnit = global::Siemens.Welrator.Safety.Tia.FOM.Supplements.Common.Utils.Tia_Ambient.ICpuSwUnit;
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Automation.DomainModel;
    using Automation.ObjectFrame;
    using Interface.FOM;
    using Primitives;
    using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
    using Lang = global::Siemens.Welrator.Lang;
    using Supplements.Functional.Cores;
    using Plc = Siemens.Welrator.PlcLanguages.BlockLogic;
    using ISwUnit = Siemens.Welrator.Safety.Interface.SwUnit.ISwUnit;

    class SwUnitFacade : ISwUnitFacade
    {
        readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        readonly Plc.IIecplTargetPublicFacade m_IecplTargetPublicFacade;
        readonly ICoreObject m_ProgrammableDevice;
        readonly IFomTechnicalCoreObjectsBlFactory m_FomTechnicalCoreObjectsBlFactory;

        public SwUnitFacade(ICoreObject programmableDevice, IFailsafeObjectFactory failsafeObjectFactory, 
                IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, 
                Plc.IIecplTargetPublicFacade iecplTargetPublicFacade)
        {
            m_ProgrammableDevice = programmableDevice;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_FomTechnicalCoreObjectsBlFactory = fomTechnicalCoreObjectsBlFactory;
            m_IecplTargetPublicFacade = iecplTargetPublicFacade;
        }

        /// <summary>
        /// Computed on each read, so it reflects units added or changed since the facade was
        /// created.
        /// </summary>
        public bool IsSafetyInUnitsEnvironment { get { return this.DoesAnySafetyUnitExistInUnitsEnvironment(); } }
        
        public IEnumerable<ISwUnit> GetAllFUnits()
        {
            // Unlike the private default, this includes the default unit, which GetFailsafeSwUnit
            // wraps as an ICpuSwUnit.
            return this.GetAllFailsafeUnits(excludeDefaultUnit: false);
        }

        public ICoreObject GetFProgramHost()
        {
            // SingleOrDefault throws InvalidOperationException if more than one unit is a safety
            // host. With no safety unit, or when the device does not support units, the device
            // object is returned instead.
            var safetyUnit = this.GetAllFailsafeUnits().SingleOrDefault(u => u.IsSafetyHost);
            return safetyUnit?.ExtractEncapsulatedCoreObject() ?? m_ProgrammableDevice;
        }

        public bool ContainsFProgram(IProgramFolder folder)
        {
            var containingSwUnit = this.TryGetParentSwUnit(folder.ExtractEncapsulatedCoreObject());
            // A folder that lies in no unit, or any folder when the device does not support units,
            // counts as holding the F-program; otherwise the answer is whether its unit is the
            // safety host.
            return containingSwUnit?.IsSafetyHost ?? true;
        }

        public IProvideFBlocksSnapshot GetSnapshotProvider(ISwUnit swUnit)
        {
            return new SwUnitSnapshotProvider(swUnit, m_FailsafeObjectFactory, 
                    m_FomTechnicalCoreObjectsBlFactory, m_IecplTargetPublicFacade);
        }

        public bool IsSwUnitDataType(ICoreObject co)
        {
            // Comparing with false maps a missing unit service (null) to false, so only a
            // non-default unit gives true.
            return this.StandardSwUnitServiceProvider.GetService<Lang.ProgUnit.DOLExternal.ISwUnit>(co)?.IsDefaultUnit == false;
        }

        public ICoreObject CreateSafetyUnit(string nameProposal)
        {
            var unitName = nameProposal;
            //unlimited loop implemented. Abort-criterion: As long as there is not free name from nameProposal with __<num>__ one more size. 
            var iSize = 0;
            // The first check covers only non-default units from the manager; the loop below also
            // rejects a safety host found by name.
            var existingSafetyUnit = this.GetAllFailsafeUnits().FirstOrDefault(u => u.IsSafetyHost);
            if (existingSafetyUnit != null)
            {
                throw new InvalidOperationException("CreateSafetyUnit: Safety software unit '" + existingSafetyUnit.Name + "' already exists. Only one safety unit is allowed!");
            }

            var existingSwUnits = this.StandardSwUnitManager.FindUnit(unitName);
            while (existingSwUnits != null)
            {
                var iCore = (ICoreObject)existingSwUnits.GetService(typeof(ICoreObject));
                var unitFom = m_FailsafeObjectFactory.Create<ISwUnit>(iCore);

                if (unitFom.IsSafetyHost)
                {
                    throw new InvalidOperationException("CreateSafetyUnit: Safety software unit '" + unitFom.Name + "' already exists. Only one safety unit is allowed!");
                }

                // The suffix counts up from 1 until a name is free; for example, with "Safety" and
                // "Safety_1" both taken, the unit is created as "Safety_2".
                unitName = nameProposal + string.Format("_{0}", ++iSize);
                existingSwUnits = this.StandardSwUnitManager.FindUnit(unitName);
            }

            // The "Safety" client key set here is what IsSafetyUnit later looks for.
            var failsafeUnit = this.StandardSwUnitManager.CreateUnit(unitName, 0, new [] { "Safety" });

            return (ICoreObject)failsafeUnit.GetService(typeof(ICoreObject));
        }

        public void SetToSafetyUnit(ICoreObject swUnitObj)
        {
            var safetyUnit = GetS7Unit(swUnitObj);
            safetyUnit.ClientKey = new[] { "Safety" };
        }

        public void SetToStandardUnit(ICoreObject swUnitObj)
        {
            var safetyUnit = GetS7Unit(swUnitObj);
            // Clearing the client key to null makes IsSafetyUnit return false for this unit.
            safetyUnit.ClientKey = null;
        }

        public bool IsSafetyUnit(ICoreObject swUnitObj)
        {
            var swUnit = this.StandardSwUnitServiceProvider.GetService<Lang.ProgUnit.DOLExternal.ISwUnit>(swUnitObj);
            // Null at any step, meaning no unit service or no client key, yields false; the match
            // is an exact, case-sensitive "Safety".
            return swUnit?.ClientKey?.Any(s => s.Equals("Safety")) ?? false;
        }

        public bool DeviceSupportsUnits()
        {
            return this.ProgrammableDeviceSupportsUnits;
        }

        public bool TryGetContainingSwUnit(IFolder folder, out ISwUnit swUnit)
        {
            swUnit = this.TryGetParentSwUnit(folder.ExtractEncapsulatedCoreObject());
            return swUnit != null;
        }

        public IProgramFolder GetProgramFolder(ICoreObject swUnitObj)
        {
            using (var collectionOfFolders = swUnitObj.GetLinkedObjects(FolderParentData.Folders))
            {
                // Single throws unless exactly one of the linked folders can be created as a
                // program folder. The array copy is made before the using block releases the
                // collection.
                return m_FailsafeObjectFactory.TryCreateList<IProgramFolder>(collectionOfFolders.ToArray()).Single();
            }
        }

        /// <summary>
        /// This is an iterator, so the service lookup runs only when the caller starts enumerating;
        /// an object that is not a unit gives an empty sequence.
        /// </summary>
        public IEnumerable<string> GetNamesOfReferencedUnits(ICoreObject swUnitObj)
        {
            var swUnit = this.StandardSwUnitServiceProvider.GetService<Lang.ProgUnit.DOLExternal.ISwUnit>(swUnitObj);
            if (swUnit == null)
            {
                yield break;
            }

            foreach (var referencedUnit in swUnit.ReferenceManager.ReferencedTargets)
            {
                yield return referencedUnit.Name;
            }
        }

        bool DoesAnySafetyUnitExistInUnitsEnvironment()
        {
            return this.GetAllFailsafeUnits().Any(u => u.IsSafetyHost);
        }

        /// <summary>
        /// Deferred: the unit-support check and the manager query run on enumeration, and each unit
        /// is wrapped anew every time.
        /// </summary>
        IEnumerable<ISwUnit> GetAllFailsafeUnits(bool excludeDefaultUnit = true)
        {
            if (!this.ProgrammableDeviceSupportsUnits)
            {
                yield break;
            }

            foreach (var unit in this.StandardSwUnitManager.GetUnits(excludeDefaultUnit))
            {
                yield return this.GetFailsafeSwUnit(unit);
            }
        }

        ISwUnit TryGetParentSwUnit(ICoreObject containedObject)
        {
            if (!this.ProgrammableDeviceSupportsUnits)
            {
                return null;
            }

            var unit = this.StandardSwUnitManager.GetContainingUnit(containedObject);
            if (unit == null)
            {
                return null;
            }

            return this.GetFailsafeSwUnit(unit);
        }

        /// <summary>
        /// Rejects both non-units and the default unit, so only a user-created unit can have its
        /// client key changed.
        /// </summary>
        Lang.ProgUnit.DOLExternal.ISwUnit GetS7Unit(ICoreObject swUnitObj)
        {
            var safetyUnit = this.StandardSwUnitServiceProvider.GetService<Lang.ProgUnit.DOLExternal.ISwUnit>(swUnitObj);
            if (safetyUnit == null || safetyUnit.IsDefaultUnit)
            {
                throw new InvalidOperationException("SetToSafetyUnit: Given core object must be of type 'UnitData'");
            }

            return safetyUnit;
        }

        ISwUnit GetFailsafeSwUnit(Lang.ProgUnit.DOLExternal.ISwUnit swUnit)
        {
            if (!swUnit.IsDefaultUnit)
            {
                return m_FailsafeObjectFactory.Create<ISwUnit>(this.GetCoreObject(swUnit));
            }

            var cpuSwUnit = m_FailsafeObjectFactory.Create<ICpuSwUnit>(this.GetCoreObject(swUnit));
            return cpuSwUnit;
        }

        ICoreObject GetCoreObject(Lang.ProgUnit.DOLExternal.ISwUnit swUnit)
        {
            return (ICoreObject)swUnit.GetService(typeof(ICoreObject));
        }

        /// <summary>
        /// Target info is fetched again on every access, and StandardSwUnitManager does the same.
        /// </summary>
        bool ProgrammableDeviceSupportsUnits
        {
            get
            {
                return m_IecplTargetPublicFacade.GetTargetInfo(m_ProgrammableDevice).SupportsUnits;
            }
        }

        ISwUnitManager StandardSwUnitManager
        {
            get
            {
                return m_IecplTargetPublicFacade.GetTargetInfo(m_ProgrammableDevice).UnitManager;
            }
        }

        /// <summary>
        /// Protected and virtual, so a derived class can substitute the service provider used for
        /// all unit lookups here.
        /// </summary>
        protected virtual ISwUnitServiceProvider StandardSwUnitServiceProvider
        {
            get
            {
                return Siemens.Welrator.Lang.ProgUnit.DOLExternal.SwUnit.ServiceProvider;
            }
        }
    }
}
