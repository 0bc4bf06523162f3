/*
 * Declares a facade over software units. Some members classify data types and units as safety or
 * standard. Others find and create safety units, locate the FProgram host and program folders, and
 * list the names of referenced units. CreateSafetyUnit, SetToSafetyUnit and SetToStandardUnit
 * change state, while the remaining members only return information.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SwUnit;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface ISwUnitFacade
    {
        bool IsSwUnitDataType(ICoreObject co);

        IEnumerable<ISwUnit> GetAllFUnits();

        bool IsSafetyInUnitsEnvironment { get; }

        bool ContainsFProgram(IProgramFolder folder);

        /// <summary>
        /// Returns whether a containing unit was found for the folder, delivering it through
        /// swUnit.
        /// </summary>
        bool TryGetContainingSwUnit(IFolder folder, out ISwUnit swUnit);

        ICoreObject GetFProgramHost();

        IProvideFBlocksSnapshot GetSnapshotProvider(ISwUnit swUnit);

        /// <summary>
        /// Takes a name proposal, so the created unit's name may differ from the argument.
        /// </summary>
        ICoreObject CreateSafetyUnit(string nameProposal);

        void SetToSafetyUnit(ICoreObject swUnitObj);

        void SetToStandardUnit(ICoreObject swUnitObj);

        bool IsSafetyUnit(ICoreObject swUnitObj);

        bool DeviceSupportsUnits();

        IProgramFolder GetProgramFolder(ICoreObject swUnitObj);

        IEnumerable<string> GetNamesOfReferencedUnits(ICoreObject swUnitObj);

    }
}
