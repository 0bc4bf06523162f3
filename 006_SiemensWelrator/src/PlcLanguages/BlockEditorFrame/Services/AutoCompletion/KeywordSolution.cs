/*
 * Offers a language keyword as an auto-completion entry that is inserted as is and matched by a
 * case-insensitive prefix test on its name.
 */
using System;
using System.Drawing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class KeywordSolution : AutoCompleteSolution<IIntellisenseKeyword>
    { 
        public KeywordSolution(IIntellisenseKeyword keyword)
            : base(keyword, FinishingBehaviour.Adopt)
        {
            if (keyword == null)
                throw new ArgumentNullException("keyword");
        }

        public override string Name => DataObject.Name;
        public override string Info => DataObject.Information;
        public override Image Icon => DataObject.Icon;
        /// <summary>
        /// The comparison ignores case and culture, so "if" matches "IF". A null input throws
        /// ArgumentNullException from StartsWith.
        /// </summary>
        public override bool Matches(string input) => Name.StartsWith(input, StringComparison.InvariantCultureIgnoreCase);
        public override SortPosition SortPosition => SortPosition.Earlier;   
    }
}
