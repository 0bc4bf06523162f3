/*
 * Disposable holder exposing one compile interface member comparer.
 */
using System;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
	internal interface IMemberComparerContainer : IDisposable
	{
		ICompileInterfaceMemberComparer Comparer { get; }
	}
}
