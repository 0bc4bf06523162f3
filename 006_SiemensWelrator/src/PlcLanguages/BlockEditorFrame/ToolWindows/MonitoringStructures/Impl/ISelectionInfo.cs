/*
 * Describes what is selected for structure monitoring: the ident, its network and element ids, the
 * cross reference access kind, the member container, the base offset and the property container.
 * Through IEquatable, two selections can be compared by value.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
    /// <summary>
    /// Class representing info about SelectionInfo (part of Structure Monitoring Task Card Logic).
    /// </summary>
    internal interface ISelectionInfo : IEquatable<ISelectionInfo>
    {
        IIdent Ident { get; }
        int UId { get; }
        int NetId { get; }
        CrossRefAccessKind AccessKind { get; }
        IMemberContainer MemberContainer { get; }
        int BaseOffset { get; }
        IPropertyContainer PropertyContainer { get; }
    }
}
