using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Modules.ScreenModules
{
	/// <summary>
	/// A part that extends screen module types with attributes of its own (e.g. the motion link's
	/// technology objects), which the user connects to the types.
	/// </summary>
	public interface IScreenModuleExtender
	{
		string Name { get; }

		/// <summary>Whether several attributes may be connected to one type.</summary>
		bool MultiSelection { get; }

		/// <summary>The attributes it offers (<see cref="ScreenModuleExtenderEntry"/>).</summary>
		IList Attributes { get; }

		/// <summary>Lets the user edit the attribute; whether it changed.</summary>
		bool EditAttribute(ScreenModuleExtenderEntry entry);

		void AttributeConnected(ScreenModuleExtenderEntry entry, IHmiScreenModuleType hmiSmt);

		void AttributeDisconnected(ScreenModuleExtenderEntry entry, IHmiScreenModuleType hmiSmt);
	}
}
