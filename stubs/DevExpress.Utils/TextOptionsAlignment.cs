// Stands in for the DevExpress control library (no registry serves it): the horizontal alignment of the text
// options of an appearance. Its type, HorzAlignment, stands in the HMI group's own DevExpress sources, so this
// piece builds in the HMI group (as an extension of the text options) and not in Stubs.
using System.Runtime.CompilerServices;

namespace DevExpress.Utils
{
    public static class TextOptionsAlignment
    {
        private static readonly ConditionalWeakTable<TextOptions, StrongBox<HorzAlignment>> Alignments = new ConditionalWeakTable<TextOptions, StrongBox<HorzAlignment>>();

        extension(TextOptions options)
        {
            /// <summary>How the text is aligned horizontally (Default until it is set).</summary>
            public HorzAlignment HAlignment
            {
                get { return Alignments.TryGetValue(options, out StrongBox<HorzAlignment> box) ? box.Value : HorzAlignment.Default; }
                set { Alignments.GetValue(options, _ => new StrongBox<HorzAlignment>()).Value = value; }
            }
        }
    }
}
