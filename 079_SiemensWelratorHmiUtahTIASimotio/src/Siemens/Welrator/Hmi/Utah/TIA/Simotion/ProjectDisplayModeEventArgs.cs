using System;


namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// The display mode of the project's views changed ("Project.ViewDisplayModeChanged").
	/// </summary>
	public class ProjectDisplayModeEventArgs : EventArgs
	{
	}
}
