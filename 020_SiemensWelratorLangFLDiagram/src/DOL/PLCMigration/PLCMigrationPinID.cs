/*
 * Converts a pin name to a migration connection id by parsing it with PinID.FromString and casting
 * the result to VELVOTROMigrationPartConnectionInternalUId.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PLCMigration
{
	public static class PLCMigrationPinID
	{
		public static VELVOTROMigrationPartConnectionInternalUId PinIDFromString(string name) 
			=> (VELVOTROMigrationPartConnectionInternalUId)PinID.FromString(name);
	}
}
