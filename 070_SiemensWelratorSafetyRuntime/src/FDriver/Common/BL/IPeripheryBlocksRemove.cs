using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.BL
{
    /// <summary>
    /// Responsible for deleting FB and IDBs of PERIPHERY objects.
    /// </summary>
    internal interface IPeripheryBlocksRemove
    {
        /// <summary>
        /// Deletes the driver blocks of a removed module.
        /// </summary>
        void PeripheryRemoved(IFModule periphery);
        /// <summary>
        /// Deletes the given user-relevant instance of the module.
        /// </summary>
        void DeleteUserRelevantIdb(IDriverConceptModule periphery, IFInstanceDataBlock driverInstance);
    }
}
