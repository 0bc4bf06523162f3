using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities.Blocks
{
    /// <summary>
    /// The purpose of this interface is to keep track of the relationship
    /// between peripheries and driver IDBs.
    /// </summary>
	internal interface IDriverBlocksModelBase
	{
		/// <summary>
		/// Called after a driver instance has been created.
		/// </summary>
		void ModuleDriverIdbCreated(IFModule periphery, IFInstanceDataBlock driverIdb);
		/// <summary>
		/// Called before a driver instance is deleted, while it still exists.
		/// </summary>
		void ModuleDriverIdbDeleting(IFModule periphery, IFInstanceDataBlock driverIdb);
	}
}
