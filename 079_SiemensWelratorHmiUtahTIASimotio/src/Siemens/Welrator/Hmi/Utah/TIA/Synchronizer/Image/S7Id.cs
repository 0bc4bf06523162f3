using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Image
{
	/// <summary>
	/// The id of an object of a controller project: the object's type and number, its unit's type and
	/// number, its project and environment.
	/// </summary>
	public struct S7Id
	{
		public int ObjType { get; set; }

		public int ObjID { get; set; }

		public int UnitType { get; set; }

		public int UnitID { get; set; }

		public int ProjID { get; set; }

		public int EnvID { get; set; }
	}
}
