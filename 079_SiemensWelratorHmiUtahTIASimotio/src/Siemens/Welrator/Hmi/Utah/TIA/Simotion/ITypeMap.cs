using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>Maps the HMI object types (by name) to the type ids of the motion-control workbench.</summary>
	public interface ITypeMap
	{
		/// <summary>Empties the map.</summary>
		void Clear();

		/// <summary>The workbench type id of the HMI type, mapping it to a new id first where it has none.</summary>
		Guid CreateSimotionTypeGuid(string utahHmiType);

		/// <summary>The workbench type id of the HMI type (Guid.Empty where it has none).</summary>
		Guid GetSimotionTypeGuid(string utahHmiType);

		/// <summary>The HMI type of the workbench type id (null where none has it).</summary>
		string GetUtahHmiType(Guid simotionTypeGuid);

		/// <summary>Whether the map changed since it was stored.</summary>
		bool Dirty { get; set; }
	}
}
