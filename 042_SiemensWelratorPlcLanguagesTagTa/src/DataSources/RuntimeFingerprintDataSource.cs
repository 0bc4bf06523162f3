/*
 * Fingerprints the runtime-relevant data of all tags, sorted by name, between a begin and an end
 * marker. Each tag entry starts with a separator and then carries the data type name, an optional
 * runtime type part, the address bytes and the RidLidPathIdentifier, each followed by its own
 * separator. Marker bytes come from a fixed array of GUIDs reached through named index properties.
 */
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
    internal sealed class RuntimeFingerprintDataSource : TagTableFingerprintDataSourceBase<ITagFingerprintData>
    {
        #region Constructors

        public RuntimeFingerprintDataSource(IEnumerable<ITagFingerprintData> inputData) :
            base(inputData)
        {
        }

        #endregion


        #region Overridden methods

        protected override FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
        {
            if (dataSink == null)
            {
                throw new ArgumentNullException(nameof(dataSink), "The parameter must not be NULL!");
            }

            dataSink.AddData(PredefinedFingerprintContent.DataEntryBegin);
            // Sorting by name with InvariantCulture keeps the output independent of the order in
            // which tags are supplied; an empty collection still produces the begin and end
            // markers.
            foreach (var tag in InputData.OrderBy(x => x.Name, StringComparer.InvariantCulture))
            {
                AddEAMTZTag(dataSink, tag);
            }
            dataSink.AddData(PredefinedFingerprintContent.DataEntryEnd);

            return new FingerprintDataProviderResult(DataProviderReturnCode.Ok);
        }

        #endregion


        #region Private methods

        private void AddEAMTZTag(IFingerprintDataSink dataSink, ITagFingerprintData tagData)
        {
            // The separator comes before the entry rather than after it, so N tags produce N entry
            // separators between DataEntryBegin and DataEntryEnd.
            dataSink.AddData(PredefinedFingerprintContent.TagEntrySeparator);
            
            DataTypeDescription dataTypeDescription = tagData.DataType;

            // The type name is written untrimmed, quotes included, unlike in the other tag
            // formats.
            dataSink.AddString(dataTypeDescription.Name);
            dataSink.AddData(PredefinedFingerprintContent.TagDataTypeSeparator);
            
            // A null or empty Runtime skips both the value and its separator; for example, a type
            // without runtime data goes straight from TagDataTypeSeparator to the address bytes.
            if ((dataTypeDescription.Runtime?.Length ?? 0) > 0)
            {
                dataSink.AddData(dataTypeDescription.Runtime);
                dataSink.AddData(PredefinedFingerprintContent.TagRuntimeDataTypeSeparator);
            }
            
            dataSink.AddData(tagData.Address);
            dataSink.AddData(PredefinedFingerprintContent.TagAddressSeparator);
            // Because this identifier is written, tags with equal name, type and address still
            // produce different bytes when their identifiers differ.
            dataSink.AddData(tagData.RidLidPathIdentifier);
            dataSink.AddData(PredefinedFingerprintContent.TagLIDPathSeparator);
        }

        #endregion

        #region Flags

        private static class PredefinedFingerprintContent
        {
            /// <summary>
            /// The position of each GUID in the array decides which marker it is; reordering the
            /// entries changes the meaning of every property below and so every fingerprint.
            /// </summary>
            static readonly byte[][] s_PredefinedIds = new byte[][]
            {
                (new Guid("{7C2877E9-F928-4A5E-A74C-8026E003778E}")).ToByteArray(),
                (new Guid("{41F86CFE-3230-4BCB-A68F-CC54C9A7A181}")).ToByteArray(),
                (new Guid("{BC59F347-06D9-4B04-8580-997832290F49}")).ToByteArray(),
                (new Guid("{538E47AE-28C8-4E61-9B30-351FBE8EF9A7}")).ToByteArray(),
                (new Guid("{5BEEFD6D-6C16-480E-9144-C9E0E68BED82}")).ToByteArray(),
                (new Guid("{E6FEBEF7-BE1C-411A-891D-8B2DF8D6DE5B}")).ToByteArray(),
                (new Guid("{6D8DA5F7-4162-4E31-B090-24E0203F6C1E}")).ToByteArray(),
            };

            /// <summary>
            /// Each property returns the same shared array instance on every call.
            /// </summary>
            public static byte[] DataEntryBegin => s_PredefinedIds[0];
            public static byte[] DataEntryEnd => s_PredefinedIds[1];
            public static byte[] TagEntrySeparator => s_PredefinedIds[2];
            public static byte[] TagDataTypeSeparator => s_PredefinedIds[3];
            public static byte[] TagAddressSeparator => s_PredefinedIds[4];
            public static byte[] TagLIDPathSeparator => s_PredefinedIds[5];
            public static byte[] TagRuntimeDataTypeSeparator => s_PredefinedIds[6];
        }

        #endregion
    }
}
