using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// The motion link's access to the workbench's symbols and messages, and the HMI tags it creates
	/// for the controllers' symbols.
	/// </summary>
	public interface IOEMSymbolHandler
	{
		/// <summary>Opens a handle on the workbench's symbol information.</summary>
		MELBOURNE_Lib.INSInfo2 CreateHandler();

		/// <summary>Closes a handle CreateHandler gave.</summary>
		void DestroyHandler(object SymbolHandler);

		MELBOURNE_Lib.INSInfo2 NSInfo2 { get; }

		MELBOURNE_Lib.INSEntries2 NSEntries2 { get; }

		MELBOURNE_Lib.IRegisterCallback2 RegisterCallback2 { get; }

		MCOEMBasisESLib.IInternalsUtah InternalsUtah { get; }

		MCOEMBasisESLib.ISysMsgUtah SysMsgUtah { get; }

		MCOEMBasisESLib.IAlarmMsgUtah AlarmMsgUtah { get; }

		MCOEMBasisESLib.IMessageUtah MessageUtah { get; }

		/// <summary>The id of the tag of the given row number (of the last CreateHmiReferences).</summary>
		Guid GetTag(int Identifier);

		/// <summary>Hands the workbench the HMI tags linked to controller symbols, one row each.</summary>
		bool CreateHmiReferences(Guid Scope);

		/// <summary>Creates the tag of a controller symbol's full name in the folder (empty handle where it fails).</summary>
		HmiObjectHandle CreateTag(IHmiFolder tagFolder, string fullName);
	}
}
