using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// Maps the HMI commands (by their text ids) to the numeric command ids of the motion-control
	/// workbench, in a range of ids kept for them.
	/// </summary>
	public interface ICommandMap
	{
		/// <summary>Builds the map anew from its definition; whether that succeeded.</summary>
		bool Init();

		/// <summary>First and last of the workbench ids kept for HMI commands.</summary>
		int StartUtahRange { get; }

		int EndUtahRange { get; }

		/// <summary>The workbench id of the command, mapping it to a free id first where it has none.</summary>
		int CreateSimotionID(string utahID);

		/// <summary>The workbench id of the command (0 where it has none).</summary>
		int GetSimotionID(string utahID);

		/// <summary>The command of the workbench id (empty where none has it).</summary>
		string GetUtahID(int simotionID);

		/// <summary>The workbench id of one of the workbench's own commands, by name.</summary>
		int GetStaticSimotionId(string simotionIdText);

		/// <summary>Whether the map changed since it was stored.</summary>
		bool Dirty { get; set; }

		/// <summary>Whether the command shares its menu entry with the workbench.</summary>
		bool SharedSimotionMenu(string utahID);

		/// <summary>Whether the command shares its toolbar button with the workbench.</summary>
		bool SharedSimotionToolbar(string utahID);
	}
}
