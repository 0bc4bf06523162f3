/*
 * Packs a trace object's name, author and comment, together with its combined record data, into a
 * NameObjectCollection keyed by fixed argument names. The two methods differ only in that the Ltt
 * variant has no CombinationBlob entry, so it holds six entries instead of seven. Both reject null
 * inputs before adding anything.
 */
using Siemens.TechTrace.Editor.Model;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    internal static class NameObjectCollectionHelper
    {
        public static NameObjectCollection CreateCombinedMeasurementArguments(ICoreAttributes coreAttributes, ITraceCombinedRecordData combinedRecordAttributes)
        {
            ExceptionHelper.ThrowIfNull(coreAttributes, nameof(coreAttributes));
            ExceptionHelper.ThrowIfNull(combinedRecordAttributes, nameof(combinedRecordAttributes));

            // Capacity 7 matches the seven entries added below.
            NameObjectCollection args = new NameObjectCollection(7);

            // Object data (core attributes)
            args.Add(@"Name", coreAttributes.Name);
            args.Add(@"Author", coreAttributes.Author);
            args.Add(@"Comment", coreAttributes.Comment);

            // Combined-Record data
            args.Add(@"CombinationBlob", combinedRecordAttributes.CombinationBlob);
            args.Add(@"PresentationBlob", combinedRecordAttributes.PresentationBlob);
            args.Add(@"SignalBlob", combinedRecordAttributes.SignalBlob);
            args.Add(@"ElementAlignment", combinedRecordAttributes.ElementAlignment);

            return args;
        }

        public static NameObjectCollection CreateLttCombinedMeasurementArguments(ICoreAttributes coreAttributes, ILttCombinedRecordData combinedRecordAttributes)
        {
            ExceptionHelper.ThrowIfNull(coreAttributes, nameof(coreAttributes));
            ExceptionHelper.ThrowIfNull(combinedRecordAttributes, nameof(combinedRecordAttributes));

            NameObjectCollection args = new NameObjectCollection(7);

            // Object data (core attributes)
            args.Add(@"Name", coreAttributes.Name);
            args.Add(@"Author", coreAttributes.Author);
            args.Add(@"Comment", coreAttributes.Comment);

            // Combined-Record data
            args.Add(@"PresentationBlob", combinedRecordAttributes.PresentationBlob);
            args.Add(@"SignalBlob", combinedRecordAttributes.SignalBlob);
            args.Add(@"ElementAlignment", combinedRecordAttributes.ElementAlignment);

            return args;
        }
    }
}
