using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;


namespace Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities
{
    /// <summary>
    /// The implementing class shall be used to map the available information about a specific module
    /// to an instance of the ClassicModuleDriverBlockInformation entity.
    /// </summary>
    internal interface IDriverBlockCriteriaMapping
	{
		/// <summary>
		/// The classic overload takes a module and a function block number.
		/// </summary>
		ClassicModuleDriverBlockInformation MapModuleDriver(IFModule periphery, int fbNumber);
		
        /// <summary>
        /// The wrapper overload also needs the direction.
        /// </summary>
        PlusModuleDriverBlockInformation MapModuleDriver(ICoverModule coverModule, int fbNumber, Direction direction);
    }
}
