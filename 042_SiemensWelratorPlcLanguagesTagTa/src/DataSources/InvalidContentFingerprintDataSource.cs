/*
 * Serializes two collections, tag data and user constants, into a fingerprint sink, each sorted by
 * name so the bytes do not depend on input order. ProvideData hands each sorted sequence to a
 * helper that writes a group marker only when the sequence has at least one element. The result is
 * Ok if either helper wrote anything, and NoContent if both sequences were empty. The version
 * properties forward to an optional VersionInfoProvider that callers set after construction.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
    internal class InvalidContentFingerprintDataSource : IFingerprintDataSource, IFingerprintDataSourceVersionProvider, IVersionInfoProvider
    {
        #region Fields

        /// <summary>
        /// Stored as given, without a null check; it is first enumerated in ProvideData, so a lazy
        /// query is evaluated again on every call.
        /// </summary>
        private readonly IEnumerable<ITagFingerprintData> m_InvalidEAMTZTags;
        private readonly IEnumerable<IUserConstantFingerprintData> m_InvalidUserConstantTags;

        #endregion

        #region Constructors

        public InvalidContentFingerprintDataSource(IEnumerable<ITagFingerprintData> invalidEAMTZTags, IEnumerable<IUserConstantFingerprintData> invalidUserConstantTags)
        {
            m_InvalidEAMTZTags = invalidEAMTZTags;
            m_InvalidUserConstantTags = invalidUserConstantTags;
        }

        #endregion

        #region IFingerprintDataSource

        FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink)
        {
            // Starts as NoContent and is replaced by Ok when either group writes data; with two
            // empty collections the sink receives no bytes at all.
            FingerprintDataProviderResult result = new FingerprintDataProviderResult(DataProviderReturnCode.NoContent);

            // InvariantCulture gives a culture-independent but linguistic order: names "a" and "B"
            // come out as "a", "B", while an ordinal sort would put "B" first.
            if (AddEAMTZTags(dataSink,
                             m_InvalidEAMTZTags.OrderBy(x => x.Name,
                                                        StringComparer.InvariantCulture)))
            {
                result = new FingerprintDataProviderResult(DataProviderReturnCode.Ok);
            }

            if (AddUserConstantTags(dataSink,
                                    m_InvalidUserConstantTags.OrderBy(x => x.Name,
                                                                      StringComparer.InvariantCulture)))
            {
                result = new FingerprintDataProviderResult(DataProviderReturnCode.Ok);
            }

            return result;
        }

        public IVersionInfoProvider VersionInfoProvider { get; set; }

        /// <summary>
        /// Without a provider, Version is null and Changeset falls back to 0.
        /// </summary>
        Version IVersionInfoProvider.Version => VersionInfoProvider?.Version;

        ulong IVersionInfoProvider.Changeset => VersionInfoProvider?.Changeset ?? 0;
        #endregion

        #region Private methods

        /// <summary>
        /// Returns true only if at least one tag was written; the group marker is emitted inside
        /// the loop on the first element, so an empty sequence leaves the sink untouched.
        /// </summary>
        private static bool AddEAMTZTags(IFingerprintDataSink dataSink, IOrderedEnumerable<ITagFingerprintData> orderedEnumerable)
        {
            bool added = false;

            foreach (var tag in orderedEnumerable)
            {
                if (!added)
                {
                    added = true;
                    dataSink.AddData(PredefinedFingerprintContent.Begin_EAMTZTags);
                }
                // Each tag is framed as Begin_Element, name, End_ElementName, data type name,
                // End_ElementDataType; the data type name is written as is, with no quote
                // trimming.
                dataSink.AddData(PredefinedFingerprintContent.Begin_Element);
                dataSink.AddString(tag.Name);
                dataSink.AddData(PredefinedFingerprintContent.End_ElementName);
                dataSink.AddString(tag.DataType.Name);
                dataSink.AddData(PredefinedFingerprintContent.End_ElementDataType);

                // The HMI markers are appended only for flags that are true, so their presence
                // alone separates an accessible tag from one that is not; their order is fixed as
                // accessible, visible, read-only.
                if (tag.HmiAccessible)
                {
                    dataSink.AddData(PredefinedFingerprintContent.Content_HmiAccessible);
                }

                if (tag.HmiVisible)
                {
                    dataSink.AddData(PredefinedFingerprintContent.Content_HmiVisibleEnabled);
                }

                if (tag.HmiReadOnly)
                {
                    dataSink.AddData(PredefinedFingerprintContent.Content_HmiReadOnlyEnabled);
                }
            } 
            return added;
        }

        /// <summary>
        /// Writes Begin_ConstTags once, when the sequence holds at least one constant, and returns
        /// whether it did; an empty sequence writes nothing and returns false.
        /// </summary>
        private static bool AddUserConstantTags(IFingerprintDataSink dataSink, IOrderedEnumerable<IUserConstantFingerprintData> orderedEnumerable)
        {
            bool added = false;

            foreach (var constant in orderedEnumerable)
            {
                if (!added)
                {
                    added = true;
                    dataSink.AddData(PredefinedFingerprintContent.Begin_ConstTags);
                }
            }
            return added;
        }

        #endregion

        #region Flags

        /// <summary>
        /// Marker values are the bytes of fixed GUIDs; changing any used one changes every
        /// fingerprint this class produces.
        /// </summary>
        private static class PredefinedFingerprintContent
        {
            public static readonly byte[] Begin_EAMTZTags = new Guid("{E84E7170-6A34-495B-B930-2CCC1D0677A3}").ToByteArray();
            public static readonly byte[] Begin_ConstTags = new Guid("{C7ED2FC7-6002-44C4-9902-9850EA724040}").ToByteArray();
            public static readonly byte[] End_ElementName = new Guid("{49A94F1C-0A35-49E2-8563-7166AA94850F}").ToByteArray();
            public static readonly byte[] End_ElementDataType = new Guid("{00058043-1F3D-42D3-9F3A-ADAE5B8A844C}").ToByteArray();
            public static readonly byte[] Content_HmiAccessible = new Guid("{D46A81EC-C250-4702-9284-DE4F4165FBAB}").ToByteArray();
            public static readonly byte[] Content_HmiVisibleEnabled = new Guid("{2E084AB0-A5BC-49B6-B3E4-56610B72144B}").ToByteArray();
            public static readonly byte[] Content_HmiReadOnlyEnabled = new Guid("{5425975B-C705-494C-8778-DB71897B03D8}").ToByteArray();
            public static readonly byte[] Begin_Element = new Guid("{E5ACE70A-AB5C-41DE-8ED2-2402A3948FD2}").ToByteArray();
            public static readonly byte[] End_Element = new Guid("{C31AF039-F4F0-4AFA-A7EB-953BCB7D89CF}").ToByteArray();
            public static readonly byte[] End_ProgramInterface = new Guid("{02B0957F-6276-4D44-8772-5AC839BA9EC0}").ToByteArray();
        }

        #endregion
    }
}
