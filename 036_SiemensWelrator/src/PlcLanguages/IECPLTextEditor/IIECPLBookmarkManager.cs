/*
 * Writes or reads bookmarks as an expando on a compile unit; the write call also takes a
 * checkEquality flag.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.IECPLTextEditor
{
    public interface IIECPLBookmarkManager
    {
        void SetBookmarkExpando(ICompileUnit codeBlock, bool checkEquality);
        void ReadBookmarksExpando(ICompileUnit codeBlock);
    }
}
