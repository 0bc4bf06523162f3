/*
 * Adapts an externally supplied custom entry, passing each display property, the inserted value
 * and the match test straight through to it.
 */
using System.Drawing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class CustomSolution : AutoCompleteSolution<IAutoCompletionCustomSolution>
    {
        /// <summary>
        /// An intermediate entry gets DerefIntermediate as its finishing behaviour and any other
        /// entry gets Adopt. customSolution is dereferenced before the base constructor runs, so a
        /// null argument fails with a NullReferenceException.
        /// </summary>
        public CustomSolution(IAutoCompletionCustomSolution customSolution)
            : base(customSolution, customSolution.IsIntermediate
                ? FinishingBehaviour.DerefIntermediate
                : FinishingBehaviour.Adopt)
        {
        }

        public override Image Icon => DataObject.Icon;

        public override string Name => DataObject.Name;

        public override string SortName => DataObject.SortName;

        public override SortPosition SortPosition => SortPosition.Earlier;

        public override string Info => DataObject.Information;

        public override string Extra => DataObject.Extra;

        public override string Comment => DataObject.Comment;

        public override string Value => DataObject.Value;

        public override bool Matches(string input) => DataObject.Matches(input);
    }
}
