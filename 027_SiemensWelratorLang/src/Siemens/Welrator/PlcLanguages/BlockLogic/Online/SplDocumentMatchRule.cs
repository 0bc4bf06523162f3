/*
 * Two documents match only when their Name values compare equal with == and both Path sequences
 * hold equal elements in the same order.
 */
using System.Linq;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Online.Matching;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal class SplDocumentMatchRule : IMatchingRule<SplDocument, SplDocument>
    {
        public bool Matches(SplDocument left, SplDocument right)
        {
            return left.Name == right.Name && left.Path.SequenceEqual(right.Path);
        }
    }
}
