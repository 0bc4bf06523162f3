/*
 * Describes one structural constant: its name, display text, value, kind and reference id, plus
 * the usages recorded against member paths. A usage is added by path and uid. Usages can be looked
 * up by path or uid, removed in a batch or by path with a RemoveMode, and moved when a member path
 * changes. The constant can also fetch its ident, refresh itself from it, and write itself as XML.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.xml;
using System.Xml;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Utility.Ast.Serialization;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants
{
    internal interface IStructuralConstant
    {
        string Display { get; }
        bool HasLocalScope { get; }
        bool HasUsages { get; }
        string Name { get; }
        int RefId { get; }
        IList<StructuralConstant.Usage> Usages { get; }
        string Value { get; set; }
        bool IsInherited { get; }
        ConstantKind ConstantKind { get; }

        void AddUsage(string usagePath, int uid);
        bool ChangeMemberPath(string oldPath, string newPath);
        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent GetIdent(bool throwOnError = true);
        string GetMemberPathForUId(int uid);
        StructuralConstant.Usage GetUsage(string usagePath);
        bool HasUsage(string usagePath);
        bool RemoveUsages(IList<StructuralConstant.Usage> usagesToRemove);
        bool RemoveUsages(string memberPath, RemoveMode mode);
        void SetRefId(int newRefId);
        void ToXml(XmlWriter xw);
        void UpdateFromIdent();
    }
}
