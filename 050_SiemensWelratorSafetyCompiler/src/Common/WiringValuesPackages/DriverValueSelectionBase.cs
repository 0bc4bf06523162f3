/*
 * Value selection for driver cover data blocks. GetValue rejects a null supply, reaches the module
 * through the data block's driver cover instance, and passes it to the derived GetValue. Array
 * requests always get a new, empty array, never null.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
	internal abstract class DriverValueSelectionBase : IValueSelection
	{
		public long GetValue(ValueDbMemberSupply memberSupply)
		{
			if (memberSupply == null)
			{
				throw new ArgumentNullException("memberSupply");
			}

			// Requires the data block to carry a driver extension with a cover driver concept.
			var fModule = memberSupply.DataBlock.GetFBlockExtension<IDriverInstance>().GetDriverConceptInstance<IDriverCoverInstance>().Module.Module;
			return GetValue(fModule);
		}

		protected abstract long GetValue(IFModule fModule);

		public long[] GetArrayValues(ValueDbMemberSupply memberSupply)
		{
			return new long[0];
		}
	}
}
