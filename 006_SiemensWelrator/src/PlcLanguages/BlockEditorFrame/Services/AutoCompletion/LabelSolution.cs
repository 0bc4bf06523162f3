/*
 * Offers a jump label, held as its plain name, as an auto-completion entry that is inserted as is
 * and shown with the label type class as its info.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class LabelSolution : AutoCompleteSolution<string>
    { 
        public LabelSolution(string name)
            : base(name, FinishingBehaviour.Adopt)
        {
            if (name == null)
                throw new ArgumentNullException("name");
        }

        public override string Name => DataObject;

        public override string Info => Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LABEL.ToString();

        /// <summary>
        /// A case-insensitive prefix test on the label name, so input "lo" matches "Loop1".
        /// </summary>
        public override bool Matches(string input) => Name.StartsWith(input, StringComparison.InvariantCultureIgnoreCase);

        public override SortPosition SortPosition => SortPosition.Earlier;    
    }
}
