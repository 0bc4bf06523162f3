using Siemens.Automation.OMSp.ConfigurationPhase.DocTextProvider;

namespace Siemens.Welrator.PlcLanguages.StatementTextEditor {
    public interface ISTXSegment : ISTXObject {
        /// <summary>
        /// The segment's classification, as one of the SegmentType values.
        /// </summary>
        SegmentType Type { get; }

        /// <summary>
        /// Return the string representation of the STX segment type.
        /// </summary>
        string ToString();

        /// <summary>
        /// This method is needed for the ConfigurationPhase DocTextProvider.
        /// Return the XML description of the segments current text in a format
        /// which is needed by the DocTextProvider.
        /// </summary>
        /// <param name="loadCompareRelevantData">Whether the data relevant for comparison is to be loaded.</param>
        /// <returns>The XML description of this IXTXSegment object.</returns>
        string GetXml(bool loadCompareRelevantData = false);

        /// <summary>
        /// The reference id is kept apart from the UID of ISTXObject.
        /// </summary>
        int GetRefID();

        void SetRefID(int refId);

        /// <summary>
        /// True when the line holding this segment must be checked again.
        /// </summary>
        bool LineNeedsRecheck { get; }
    }
}
