using System;

using Siemens.Welrator.Hmi.Utah.Framework.Resources;


namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// A view was selected (none where null).
	/// </summary>
	public class ViewSelectedEventArgs : EventArgs
	{
		public ViewSelectedEventArgs(IView selectedView)
		{
			this.SelectedView = selectedView;
		}

		public IView SelectedView { get; }
	}
}
