using System;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Handler a generator hands to the resource it builds for the resource's commands.
	/// </summary>
	public delegate void CommandEventHandler(object sender, EventArgs e);
}
