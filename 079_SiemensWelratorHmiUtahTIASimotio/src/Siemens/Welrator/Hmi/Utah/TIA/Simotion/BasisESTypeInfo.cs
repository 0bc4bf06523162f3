using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// A type of workbench objects (e.g. a technology object type such as an axis) as the
	/// workbench describes it: its id, its name and the name of the variant it belongs to.
	/// The fields keep the workbench's names.
	/// </summary>
	public struct BasisESTypeInfo
	{
		/// <summary>The type's id in the workbench.</summary>
		public Guid typeId;

		/// <summary>The type's name (e.g. "posaxis").</summary>
		public string name;

		/// <summary>The name of the variant the type belongs to (null for none).</summary>
		public string viName;

		public BasisESTypeInfo(Guid typeId, string name, string viName)
		{
			this.typeId = typeId;
			this.name = name;
			this.viName = viName;
		}

		/// <summary>Whether no type is described (the workbench knows no such type).</summary>
		public bool IsEmpty
		{
			get { return this.typeId == Guid.Empty && string.IsNullOrEmpty(this.name); }
		}
	}
}
