/*
 * Wraps any reference-type object as a fixed entry titled by StructuralReferenceTitle and placed
 * at the Earliest sort position. It inserts the given value with the Adopt behaviour, never
 * matches typed input, and has a null sort name.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class StructuralReferenceSolution<TData> : AutoCompleteSolution<TData>
        where TData: class
    { 
        public StructuralReferenceSolution(TData data, string value)
            : base(data, FinishingBehaviour.Adopt)
        {
            m_Value = value;
        }

        public override string Name => StructuralReferenceTitle.ToString();

        public override string SortName => null;

        public override SortPosition SortPosition => SortPosition.Earliest;

        public override string Value => m_Value;

        public override bool Matches(string input) => false;

        private readonly string m_Value;
    }
}
