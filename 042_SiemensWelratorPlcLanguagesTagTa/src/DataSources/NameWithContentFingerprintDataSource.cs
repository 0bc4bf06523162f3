/*
 * Writes one tag table's fingerprint: its name between table markers, then every tag, sorted by
 * name, inside a tag group. ProvideData checks the sink, writes the frame and calls AddEAMTZTag
 * once per tag. Each tag contributes its name, unquoted data type name, address bytes and any true
 * HMI flags, each closed by its own marker. Input storage, the null check on it and the version
 * properties come from TagTableFingerprintDataSourceBase.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
    internal sealed class NameWithContentFingerprintDataSource : TagTableFingerprintDataSourceBase<ITagFingerprintData>
    {
        #region Fields

        /// <summary>
        /// Set once in the constructor; unlike the tag collection it is not checked for null.
        /// </summary>
        private readonly string TagTableName;

        #endregion


        #region Constructors

        public NameWithContentFingerprintDataSource(string tagTableName, IEnumerable<ITagFingerprintData> inputData) :
            base(inputData)
        {
            TagTableName = tagTableName;
        }

        #endregion


        #region Overriden methods

        protected override FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
        {
            if (dataSink == null)
            {
                throw new ArgumentNullException(nameof(dataSink), "The parameter must not be NULL!");
            }

            dataSink.AddData(PredefinedFingerprintContent.Begin_TagTable);
            dataSink.AddString(TagTableName);
            dataSink.AddData(PredefinedFingerprintContent.End_TagTable);
            // The tag group is framed even when there are no tags, so an empty table still yields
            // the name, the table markers and an empty group, and the result is always Ok.
            dataSink.AddData(PredefinedFingerprintContent.Begin_EAMTZTags);

            // Sorting with InvariantCulture makes the byte order independent of the input order,
            // so the same set of tags always gives the same fingerprint.
            foreach (var tag in InputData.OrderBy(x => x.Name, StringComparer.InvariantCulture))
            {
                AddEAMTZTag(dataSink, tag);
            }
            dataSink.AddData(PredefinedFingerprintContent.End_EAMTZTags);

            return new FingerprintDataProviderResult(DataProviderReturnCode.Ok);
        }

        #endregion


        #region Private methods

        private static void AddEAMTZTag(IFingerprintDataSink dataSink, ITagFingerprintData tagData)
        {
            dataSink.AddString(tagData.Name);
            dataSink.AddData(PredefinedFingerprintContent.End_TagName);
            // Trim removes only leading and trailing double quotes, so a type written as
            // "\"MyType\"" and one written as "MyType" produce the same bytes.
            dataSink.AddString(tagData.DataType.Name.Trim('"'));
            dataSink.AddData(PredefinedFingerprintContent.End_TagDataType);
            // The address bytes go into the sink unchanged; End_TagAddress after them marks where
            // they stop.
            byte[] address = tagData.Address;
            dataSink.AddData(address);
            dataSink.AddData(PredefinedFingerprintContent.End_TagAddress);

            // Each HMI marker is present only when its flag is true, in the fixed order
            // accessible, visible, read-only, before End_Tag closes the entry.
            if (tagData.HmiAccessible)
            {
                dataSink.AddData(PredefinedFingerprintContent.Content_HmiAccessible);
            }

            if (tagData.HmiVisible)
            {
                dataSink.AddData(PredefinedFingerprintContent.Content_HmiVisibleEnabled);
            }

            if (tagData.HmiReadOnly)
            {
                dataSink.AddData(PredefinedFingerprintContent.Content_HmiReadOnlyEnabled);
            }

            dataSink.AddData(PredefinedFingerprintContent.End_Tag);
        }

        #endregion

        #region Flags

        /// <summary>
        /// The tag group and tag entry markers have the same values as in
        /// ProgramInterfaceFingerprintDataSource, so both formats use the same delimiters for tag
        /// entries.
        /// </summary>
        private static class PredefinedFingerprintContent
        {
            public static readonly byte[] Begin_TagTable = new Guid("{651EA2EF-DC1B-4227-AAB8-8F9EABD876D4}").ToByteArray();
            public static readonly byte[] End_TagTable = new Guid("{9DFB4921-BF3B-4878-920C-1757A30BF197}").ToByteArray();
            public static readonly byte[] Begin_EAMTZTags = new Guid("{FA4FFBB2-9391-4F52-A0BD-5BF7E250CAC9}").ToByteArray();
            public static readonly byte[] End_EAMTZTags = new Guid("{7CF974BA-870D-4B0A-BE51-41F0C017D6CF}").ToByteArray();
            public static readonly byte[] Content_HmiReadOnlyEnabled = new Guid("{C3F6E1D2-F706-4C53-8316-86B41CEE9944}").ToByteArray();
            public static readonly byte[] Content_HmiVisibleEnabled = new Guid("{77062A52-100E-48F9-B704-E7BB7E4659E2}").ToByteArray();
            public static readonly byte[] End_TagName = new Guid("{571AA903-5A24-4531-AE58-7EF3F46D4F61}").ToByteArray();
            public static readonly byte[] End_TagDataType = new Guid("{1BC7C0F4-5FB4-4840-82F4-688AA2CBD920}").ToByteArray();
            public static readonly byte[] End_TagAddress = new Guid("{1F01A356-FB3C-4EEF-ADCC-4A2FF31351F2}").ToByteArray();
            public static readonly byte[] End_Tag = new Guid("{D9B2BE4A-5ADF-4EC0-AE40-97589A81E50F}").ToByteArray();
            public static readonly byte[] Content_HmiAccessible = new Guid("{35359BE7-33E6-476B-A03F-5742CAF080C8}").ToByteArray();
        }

        #endregion
    }
}
