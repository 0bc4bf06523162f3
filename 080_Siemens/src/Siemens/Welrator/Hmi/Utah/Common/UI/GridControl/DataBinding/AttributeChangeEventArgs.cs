using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// The data a grid cell shows has changed.
	/// </summary>
	public class AttributeChangeEventArgs : EventArgs
	{
	}
}
