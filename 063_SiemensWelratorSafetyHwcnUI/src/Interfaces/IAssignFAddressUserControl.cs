/*
 * A disposable user control that also reports whether it is already disposed.
 */
using System;

namespace Siemens.Welrator.Safety.Hwcn.UI.Interfaces
{
	internal interface IAssignFAddressUserControl : IDisposable
	{
		bool IsDisposed { get; }
	}
}
