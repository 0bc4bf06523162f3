/*
 * Declares a public, getter-only view of a block made of display strings, an Image icon, a
 * DateTime modification time and an INamespaceEntity. ITagAccess has the same shape, except that
 * DataType takes the place of BlockType and there is no namespace entity.
 */
using System;
using System.Drawing;
using Siemens.Welrator.HwCn.ObjectsInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Framework;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Symbolics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.Local;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    public interface IBlockAccess
    {
        string AbsoluteAddress { get; }
        string BlockType { get; }
        string Comment { get; }
        Image Icon { get; }
        string Name { get; }
        DateTime ModificationTime { get; }
        /// <summary>
        /// This is the only member typed by the platform's namespace model; the others are strings,
        /// an Image and a DateTime.
        /// </summary>
        INamespaceEntity NamespaceEntity { get; }
    }
}
