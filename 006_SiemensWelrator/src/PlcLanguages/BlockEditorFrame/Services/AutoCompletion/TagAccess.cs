/*
 * Presents a block-logic tag to auto-completion, passing its name, logical address, data type
 * name, comment and modification time through from the wrapped IBLTag. Each read of Icon calls the
 * getter supplied at construction.
 */
using System;
using System.Drawing;

using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class TagAccess : ITagAccess
    {
        private readonly IBLTag m_Tag;
        private readonly Func<IBLTag, Image> m_IconGetter;

        /// <summary>
        /// The tag's logical address is what this entry reports as its absolute address.
        /// </summary>
        public string AbsoluteAddress => m_Tag.LogicalAddress;

        public string Comment => m_Tag.Comment;

        public string DataType => m_Tag.DataTypeName;

        public Image Icon => m_IconGetter.Invoke(m_Tag);

        public string Name => m_Tag.Name;

        public DateTime ModificationTime => m_Tag.ModifiedTime;

        public TagAccess(IBLTag tag, Func<IBLTag, Image> iconGetter)
        {
            m_Tag = tag;
            m_IconGetter = iconGetter;
        }
    }
}
