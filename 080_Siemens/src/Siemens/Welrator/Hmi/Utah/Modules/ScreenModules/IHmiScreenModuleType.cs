using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Modules.ScreenModules
{
	/// <summary>A screen module type (a faceplate): its interfaces of properties and events, and its instances in screens.</summary>
	public interface IHmiScreenModuleType : IHmiObject
	{
		string DisplayName { get; }

		/// <summary>The interface of the properties its instances show.</summary>
		HmiObjectHandle PropertyInterface { get; }

		/// <summary>The interface of the events its instances raise.</summary>
		HmiObjectHandle EventInterface { get; }

		/// <summary>Brings all its instances up to the type's state.</summary>
		void UpdateInstances();

		/// <summary>Places an instance of the type in the screen; returns the instance.</summary>
		IHmiObject AddInstanceInScreen(object screen);
	}
}
