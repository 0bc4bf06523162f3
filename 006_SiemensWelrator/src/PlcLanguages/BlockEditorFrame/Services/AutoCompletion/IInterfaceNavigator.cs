/*
 * Declares an internal navigator and the NavigatorScope value it reports. Navigate takes an
 * InputScope and a SymbolicInfo and returns a scope. The properties expose InterfaceMember data
 * and an untyped reference.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    /// <summary>
    /// Invalid is 0, so an unassigned NavigatorScope reads as Invalid.
    /// </summary>
    internal enum NavigatorScope
    {
        Invalid,
        Local,
        DataBlock,
        StructuredTag,
    }

    internal interface IInterfaceNavigator
    {
        InterfaceMember Parent { get; }
        IEnumerable<InterfaceMember> Children { get; }
        InterfaceMember Match { get; }

        /// <summary>
        /// Typed as object, so users must cast it to whatever type they expect.
        /// </summary>
        object Reference { get; }

        NavigatorScope Navigate(InputScope scope, SymbolicInfo symbolic);
    }
}
