/*
 * Describes one library parameter as read-only data: section, name, interface flags, type,
 * template reference texts, comment, and flags for required, connectable, edge-driven and
 * editor-visible.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    [PublicUse]
    public interface ILibraryParameterInfo
    {
        Section Section { get; }

        string Name { get; }

        InterfaceFlags InterfaceFlags { get; }

        ISplSwType Type { get; }

        string TemplateReferenceType { get; }

        string TemplateReferenceCardinality { get; }

        bool IsRequired { get; }

        bool IsConnectable { get; }

        bool IsEdgeDriven { get; }

        bool IsVisibleInEditor { get; }

        string Comment { get; }

        /// <summary>
        /// Returns two results through out parameters, a name and a start index, instead of a
        /// return value.
        /// </summary>
        void GetStartIndex(out String realName, out int startIndex);
    }
}
