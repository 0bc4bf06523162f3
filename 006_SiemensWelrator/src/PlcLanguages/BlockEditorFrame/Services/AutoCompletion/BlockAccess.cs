/*
 * Wraps an IBlock as an IBlockAccess entry for auto-completion. It reads the name, absolute
 * address, subtype, header comment, namespace entity and modification time straight from the block
 * on each access. The icon comes from the getter passed to the constructor, and the virtual
 * members let subclasses such as DataBlockAccess supply other values.
 */
using System;
using System.Drawing;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class BlockAccess : IBlockAccess
    {
        private readonly Func<IBlock, Image> m_IconGetter;
        protected IBlock Block { get; }

        public string AbsoluteAddress => IecplUtilities.GetAbsoluteName(Block);

        public virtual string BlockType => Block.Subtype;

        public virtual string Comment => Block.Header.Comment;

        /// <summary>
        /// The getter runs on every read of Icon, and nothing is cached.
        /// </summary>
        public virtual Image Icon => m_IconGetter.Invoke(Block);

        public string Name => Block.Name;

        public INamespaceEntity NamespaceEntity => Block.GetService<INamespaceEntity>();

        public virtual DateTime ModificationTime => Block.CoreObject.GetCoreAttributes().ModifiedTime;
        public BlockAccess(IBlock block, Func<IBlock, Image> iconGetter)
        {
            Block = block;
            m_IconGetter = iconGetter;
        }
    }
}
