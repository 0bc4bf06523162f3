namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
	using System;

	/// <summary>
	/// Event will be raised for renumbering
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="args">The event arguments.</param>
	public delegate void GraphRenumberNotifierHandler(Object sender, GraphRenumberNotifierEventArgs args);
}
