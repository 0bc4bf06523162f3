/*
 * Supplies the document comment text for a given member.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{    
    internal interface IDocumentCommentProvider 
    {
        string GetDocumentComment(IMember member);
    }
}
