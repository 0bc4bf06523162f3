using System;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    internal interface ICompileInterfaceMemberCreatorInternal : ICompileInterfaceMemberCreator, IDisposable
	{
		/// <summary>
		/// Raised on disposal so that holders, such as a database cache, can drop the creator.
		/// </summary>
		event EventHandler<EventArgs> Disposed;

		ICompileInterfaceMemberRoot RootInterfaceMember { get; }
	}
}
