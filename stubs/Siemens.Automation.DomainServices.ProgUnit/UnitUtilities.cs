// Stands in for the host framework's Siemens.Automation.DomainServices.ProgUnit class UnitUtilities, as the PLC languages name it.
// The host here holds no program units: no object lies in one, and creating an object adds no unit parameters.
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices.ProgUnit
{
    public static class UnitUtilities
    {
        /// <summary>The program unit the object lies in; null outside any unit.</summary>
        public static ICoreObject GetContainingProgramUnit(this ICoreObject coreObject)
        {
            return null;
        }

        /// <summary>Whether the controller holds program units; the host holds none.</summary>
        public static bool SupportsProgramUnits(ICoreObject controllerTarget)
        {
            return false;
        }

        /// <summary>Adds to the creation parameters what an object created in the unit, with that access, needs.</summary>
        public static void AddProgramUnitRelatedParams(ICreateParams creationParams, ICoreObject unit, UnitElementAccess access)
        {
        }
    }
}
