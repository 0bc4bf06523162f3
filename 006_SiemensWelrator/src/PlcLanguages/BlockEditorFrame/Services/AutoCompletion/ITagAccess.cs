/*
 * Public getter-only view of a tag; it matches IBlockAccess, except that DataType replaces
 * BlockType and there is no NamespaceEntity.
 */
using System;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    public interface ITagAccess
    {
        string AbsoluteAddress { get; }
        string Comment { get; }
        string DataType { get; }
        Image Icon { get; }
        string Name { get; }
        DateTime ModificationTime { get; }
    }
}
