using System;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A view shown in a frame: its control, the snap-in it belongs to and whether it may close.
	/// </summary>
	public interface IView
	{
		Control Control { get; }
		ISnapIn SnapIn { get; }
		IServiceProvider ServiceProvider { get; }
		bool CanClose();
		bool Close();
	}
}
