/*
 * Internal side of a compile interface member creator: it owns the root member, raises Disposed
 * when disposed, and wraps edits between BeginEdit and EndEdit under the mode EditMode reports.
 */
using System;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    internal interface ICompileInterfaceMemberCreatorInternal : ICompileInterfaceMemberCreator, IDisposable
	{
		event EventHandler<EventArgs> Disposed;

		ICompileInterfaceMemberRoot RootInterfaceMember { get; }

		// The editing the compile interfaces (EditableCompileInterfaceBase) do through their creator, as
		// CompileInterfaceMemberCreatorBase gives it.
		CompileInterfaceEditMode EditMode { get; }

		void BeginEdit();

		void EndEdit();

		void RemoveUnusedVariables();

		/// <summary>
		/// Limits the search to the given sections; updateDependencies is true when omitted.
		/// </summary>
		void RemoveUnusedVariables(System.Collections.Generic.IEnumerable<Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section> sectionToSearch, bool updateDependencies = true);
	}
}
