using System;

namespace Siemens.Welrator.PlcLanguages.VatService
{
    /// <summary>
    /// The tag comment access of the PLC languages (named by TagCommentAccess, TagCommentPropertyAdapter).
    /// </summary>
    public interface ITagCommentAccess
    {
        event EventHandler CommentChanged;
        string Comment { get; }
    }
}
