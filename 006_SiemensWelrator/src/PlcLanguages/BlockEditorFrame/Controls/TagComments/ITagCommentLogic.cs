using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments
{
    /// <summary>
    /// The tag comment logic of the PLC languages (implemented by TagCommentLogic).
    /// </summary>
    public interface ITagCommentLogic : System.Collections.Generic.IEnumerable<ITagInfo>, IDisposable
    {
        event EventHandler TagsChanged;

        int Count { get; }

        ITagInfo this[int index] { get; }
    }
}
