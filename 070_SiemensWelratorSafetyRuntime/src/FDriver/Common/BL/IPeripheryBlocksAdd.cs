/*
 * Reacts to a newly added periphery and creates driver blocks directly: a module's driver FB with
 * its IDB, an IDB alone from an origin name, or a non-user-relevant IDB.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.BL
{
    /// <summary>
    /// Responsible for adding FB and IDBs of PERIPHERY objects.
    /// </summary>
    internal interface IPeripheryBlocksAdd
    {
        void PeripheryAdded(IFModule periphery);

        /// <summary>
        /// Accepts any class type implementing IDriverConceptModule; the software-compile flag
        /// comes from the caller.
        /// </summary>
        void DoCreationOfModuleDriverFbAndIdb<T>(T module, bool isSoftwareCompile, string userRelevantIdbName = "")
            where T : class, IDriverConceptModule;

        void DoCreationOfModuleDriverIdb<T>(T periphery, string idbOriginName) 
            where T : class, IDriverConceptModule;
        /// <summary>
        /// Unlike the other creation methods, this one accepts only ICoverModule types.
        /// </summary>
        void DoCreationOfNonUserRelevantModuleDriverIdb<T>(T periphery)
            where T : class, ICoverModule;
    }
}
