using System;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A resource of the frame: a window, menu, tool bar or view, known by its id and type.
	/// </summary>
	public interface IResource
	{
		string ID { get; }
		ResourceType Type { get; }
		string Text { get; set; }
		bool Enabled { get; set; }
		Type SnapInType { get; set; }
		void Release();
	}
}
