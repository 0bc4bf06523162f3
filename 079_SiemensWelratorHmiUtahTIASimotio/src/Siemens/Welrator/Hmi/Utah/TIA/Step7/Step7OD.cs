using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Step7
{
	/// <summary>The description of an object of a controller project: environment, unit and object, each by id and type.</summary>
	public struct Step7OD
	{
		public uint ulEnvID;

		public uint ulEnvType;

		public uint ulUnitID;

		public uint ulUnitType;

		public uint ulObjID;

		public uint ulObjType;
	}
}
