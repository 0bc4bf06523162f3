using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
	/// <summary>
	/// Provides the fingerprint data for a given set of tags.
	/// </summary>
	internal sealed class ContentFingerprintDataSource : TagTableFingerprintDataSourceBase<ITagFingerprintData>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ContentFingerprintDataSource(System.Collections.Generic.IEnumerable<ITagFingerprintData> inputData) : base(inputData) {}

		/// <inheritdoc/>
		protected override FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
		{
			if (dataSink is null) throw new ArgumentNullException("dataSink", "The parameter must not be NULL!");

			// The begin and end markers frame the tag list, so an empty set still writes these two
			// markers instead of nothing.
			dataSink.AddData(PredefinedFingerprintContent.Begin_EAMTZTags);
			// Sorting by name with the invariant culture makes the byte stream independent of the
			// input order and of the current culture, so the same set of tags always gives the
			// same fingerprint. OrderBy is stable, so tags with equal names keep their input
			// order.
			foreach ( ITagFingerprintData tagData in InputData.OrderBy(x => x.Name, System.StringComparer.InvariantCulture) )
			{
				// Each tag is written in full before the next one starts. The per-tag end marker
				// then separates neighbouring tags.
				AddEAMTZTag(dataSink, tagData);
			}
			dataSink.AddData(PredefinedFingerprintContent.End_EAMTZTags);

			return new FingerprintDataProviderResult(DataProviderReturnCode.Success);
		}

		private void AddEAMTZTag(IFingerprintDataSink dataSink, ITagFingerprintData tagData)
		{
			// Add name
			dataSink.AddString(tagData.Name);
			// An end marker after each variable-length field keeps the field boundaries
			// unambiguous. Without it, name "AB" with type "C" could produce the same bytes as
			// name "A" with type "BC".
			dataSink.AddData(PredefinedFingerprintContent.End_TagName);
	
			// Add data type-name.
			dataSink.AddString(tagData.DataType.Name.Trim('"'));
			dataSink.AddData(PredefinedFingerprintContent.End_TagDataType);

			// Add Tag-Address
			Byte[] addressAsBytes = tagData.Address;
			// The address arrives as already normalized bytes, so differently written forms of the
			// same address hash alike.
			dataSink.AddData(addressAsBytes);
			dataSink.AddData(PredefinedFingerprintContent.End_TagAddress);
	
			// Add Visibility and Accessibility if present.
			if ( tagData.HmiAccessible ) dataSink.AddData(PredefinedFingerprintContent.Content_HmiAccessible);
			if ( tagData.HmiVisible ) dataSink.AddData(PredefinedFingerprintContent.Content_HmiVisibleEnabled);
			if ( tagData.HmiReadOnly ) dataSink.AddData(PredefinedFingerprintContent.Content_HmiReadOnlyEnabled);

	
			// Add End-Marker
			dataSink.AddData(PredefinedFingerprintContent.End_Tag);
		}

        /// <summary>
        /// Defines fingerprint markers.
        /// </summary>
        private static class PredefinedFingerprintContent
        {
            /// <summary>
            /// Each property below reads a fixed index. Inserting or reordering entries changes
            /// which marker a property returns, and so changes every computed fingerprint.
            /// </summary>
            static PredefinedFingerprintContent()
            {
                // The ordering of items must not be modified since it is linked to FingerPrint computation implementations!
                s_PredefinedFingerprintContents =
                    new byte[][]
                    {
                        System.Guid.Parse("{FA4FFBB2-9391-4F52-A0BD-5BF7E250CAC9}").ToByteArray(), // Begin_EAMTZTags
                        System.Guid.Parse("{7CF974BA-870D-4B0A-BE51-41F0C017D6CF}").ToByteArray(), // End_EAMTZTags
                        System.Guid.Parse("{C3F6E1D2-F706-4C53-8316-86B41CEE9944}").ToByteArray(), // Content_HmiReadOnlyEnabled
                        System.Guid.Parse("{77062A52-100E-48F9-B704-E7BB7E4659E2}").ToByteArray(), // Content_HmiVisibleEnabled
                        System.Guid.Parse("{571AA903-5A24-4531-AE58-7EF3F46D4F61}").ToByteArray(), // End_TagName
                        System.Guid.Parse("{1BC7C0F4-5FB4-4840-82F4-688AA2CBD920}").ToByteArray(), // End_TagDataType
                        System.Guid.Parse("{1F01A356-FB3C-4EEF-ADCC-4A2FF31351F2}").ToByteArray(), // End_TagAddress
                        System.Guid.Parse("{D9B2BE4A-5ADF-4EC0-AE40-97589A81E50F}").ToByteArray(), // End_Tag
                        System.Guid.Parse("{35359BE7-33E6-476B-A03F-5742CAF080C8}").ToByteArray(), // Content_HmiAccessible
                    };
            }
            /// <summary>
            /// Marks the beginning of the EAMTZ-Tag-node.
            /// </summary>
            public static Byte[] Begin_EAMTZTags { get { return s_PredefinedFingerprintContents[0]; } }

            /// <summary>
            /// Marks the end of the EAMTZ-Tag-node.
            /// </summary>
            public static Byte[] End_EAMTZTags { get { return s_PredefinedFingerprintContents[1]; } }

            /// <summary>
            /// Marks if the tag is hmiReadOnly-enabled.
            /// </summary>
            public static Byte[] Content_HmiReadOnlyEnabled { get { return s_PredefinedFingerprintContents[2]; } }

            /// <summary>
            /// Marks if the tag is hmiVisible-enabled.
            /// </summary>
            public static Byte[] Content_HmiVisibleEnabled { get { return s_PredefinedFingerprintContents[3]; } }

            /// <summary>
            /// Marks the ending of the Tag-Name-node.
            /// </summary>
            public static Byte[] End_TagName { get { return s_PredefinedFingerprintContents[4]; } }

            /// <summary>
            /// Marks the ending of the Tag-DataType-node.
            /// </summary>
            public static Byte[] End_TagDataType { get { return s_PredefinedFingerprintContents[5]; } }

            /// <summary>
            /// Marks the ending of the Tag-Address-node.
            /// </summary>
            public static Byte[] End_TagAddress { get { return s_PredefinedFingerprintContents[6]; } }

            /// <summary>
            /// Marks the ending of a Tag-element.
            /// </summary>
            public static Byte[] End_Tag { get { return s_PredefinedFingerprintContents[7]; } }

            /// <summary>
            /// Marks if the tag is hmiAccessible-enabled.
            /// </summary>
            public static Byte[] Content_HmiAccessible { get { return s_PredefinedFingerprintContents[8]; } }

            /// <summary>
            /// This is filled once by the static constructor. The getters return the same array
            /// instances every time, so callers must not modify them.
            /// </summary>
            private static readonly Byte[][] s_PredefinedFingerprintContents;
        }
	}
}
