/*
 * Creates and lists the software units that host the safety program of a CPU. On attach it
 * registers a technical core-object factory and the settings service, and each public call gets a
 * unit facade for the given CPU from that factory. A unit can only be created when the
 * ManageSafetyInUnits setting exists and is true and the device supports units. Otherwise creation
 * throws. Listing keeps only F-units that are safety hosts and do not host system library blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SwUnit;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;

namespace Siemens.Welrator.Safety.Tia.SwUnit
{
    public class SafetySwUnitService : AbstractDlc, ISafetySwUnitService
    {
        /// <summary>
        /// Every unit created by CreateSafetyHostingUnit gets this same name.
        /// </summary>
        private const string SafetySwUnitDefaultName = "SafetyUnit";

        #region CONSTRUCT
        private SafetySwUnitService()
        {
        }
        #endregion

        protected override void OnPostAttach()
        {
            Register<IFomTechnicalCoreObjectsBlFactory, FomTechnicalCoreObjectsBlFactory>();
            Register<ISettingsService>(Interface.Dlcs.SettingsService);
        }

        #region Interface_ISafetySwUnitService
        /// <inheritdoc />
        public ISwUnit CreateSafetyHostingUnit(ICoreObject cpuObj)
        {
            if (cpuObj == null)
            {
                throw new ArgumentNullException(nameof(cpuObj));
            }

            // This reuses the public applicability check, so the settings lookup and the
            // device-support query both run before any unit is created.
            if (!ManageSafetyInSwUnitsOptionIsApplicable(cpuObj))
            {
                throw new InvalidOperationException(
                    "CreateSafetyHostingUnit: Precondition for creating a safety software unit are not satisfied - use ManageSafetyInSwUnitsOptionIsSelected(cpu) to check");
            }

            // The facade creates the unit, and the failsafe object factory wraps the result as
            // ISwUnit.
            return FailsafeObjectFactory.Create<ISwUnit>(SwUnitFacade(cpuObj).CreateSafetyUnit(SafetySwUnitDefaultName));
        }

        /// <inheritdoc />
        public bool ManageSafetyInSwUnitsOptionIsApplicable(ICoreObject cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            // Because of short-circuiting, the device is asked about unit support only when the
            // setting is on.
            return ManageSafetyInUnitsSetting && SwUnitFacade(cpu).DeviceSupportsUnits();
        }

        public IEnumerable<ISwUnit> GetSafetyHostingUnits(ICoreObject cpu)
        {
            // A unit is returned only if it is a safety host and not the system library blocks
            // host. The Where filter is deferred, so it runs when the caller enumerates the
            // result.
            return SwUnitFacade(cpu).GetAllFUnits().Where(u => !u.IsSystemLibraryBlocksHost && u.IsSafetyHost);
        }
        #endregion

        #region Private_Methods
        private ISwUnitFacade SwUnitFacade(ICoreObject cpu)
        {
            // A facade is requested from the resolved factory on each operation, and this class
            // keeps no facade between calls.
            return Resolve<IFomTechnicalCoreObjectsBlFactory>().CreateSwUnitFacade(cpu);
        }

        /// <summary>
        /// A missing setting counts as false, and GetValue is read only after SettingExists has
        /// confirmed the key.
        /// </summary>
        private bool ManageSafetyInUnitsSetting =>
            Resolve<ISettingsService>().SettingExists("FailsafeSettings/General/ManageSafetyInUnits") &&
            Resolve<ISettingsService>().GetValue<bool>("FailsafeSettings/General/ManageSafetyInUnits");
        #endregion
    }
}
