/*
 * Fingerprints a program interface made of two parts, tags and user constants, each written as its
 * own framed, name-sorted group. The constructor packs both collections into a two-element list,
 * tags first. ProvideData walks that list and uses type tests to pick the group markers and the
 * per-element writer. Tag entries carry name, unquoted data type and address, and constant entries
 * carry name, unquoted type and value.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
    internal sealed class ProgramInterfaceFingerprintDataSource : TagTableFingerprintDataSourceBase<IEnumerable<IDataValid>>
    {
        #region Constructors

        /// <summary>
        /// Both element types must convert to IDataValid through IEnumerable covariance for this
        /// list to compile; the list itself is never null, so the base null check does not cover
        /// the two inner collections.
        /// </summary>
        public ProgramInterfaceFingerprintDataSource(IEnumerable<ITagFingerprintData> tagData, IEnumerable<IUserConstantFingerprintData> constantData) :
            base(new List<IEnumerable<IDataValid>> { tagData, constantData })
        {
        }
        #endregion

        #region TagTableFingerprintDataSourceBase

        protected override FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
        {
            if (dataSink == null)
            {
                throw new ArgumentNullException(nameof(dataSink), "The parameter must not be NULL!");
            }

            // The list order fixes the output order: the tag group is always written before the
            // constant group.
            foreach (var inputEnumerable in InputData)
            {
                // A null inner collection fails both type tests, so its whole group, markers
                // included, is silently omitted; an empty collection still gets its begin and end
                // markers.
                if (inputEnumerable is IEnumerable<ITagFingerprintData> tagData)
                {
                    dataSink.AddData(PredefinedFingerprintContent.Begin_EAMTZTags);

                    // InvariantCulture ordering puts "a" before "B", where an ordinal sort would
                    // put "B" first.
                    foreach (var tag in tagData.OrderBy(x => x.Name, StringComparer.InvariantCulture))
                    {
                        AddEAMTZTag(dataSink, tag);
                    }
                    dataSink.AddData(PredefinedFingerprintContent.End_EAMTZTags);
                }
                else if (inputEnumerable is IEnumerable<IUserConstantFingerprintData> constData)
                {
                    dataSink.AddData(PredefinedFingerprintContent.Begin_ConstTags);
                
                    foreach (var constant in constData.OrderBy(x => x.Name, StringComparer.InvariantCulture))
                    {
                        AddConstTag(dataSink, constant);
                    }
                    dataSink.AddData(PredefinedFingerprintContent.End_ConstTags);
                }
            }
            return new FingerprintDataProviderResult(DataProviderReturnCode.Ok);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Unlike the name-with-content format, no HMI flags are written here, so changing only HMI
        /// settings leaves this fingerprint unchanged.
        /// </summary>
        private void AddEAMTZTag(IFingerprintDataSink dataSink, ITagFingerprintData tagData)
        {
            dataSink.AddString(tagData.Name);
            dataSink.AddData(PredefinedFingerprintContent.End_TagName);
            // Trim strips only leading and trailing double quotes; for example, "\"Udt1\"" becomes
            // Udt1.
            dataSink.AddString(tagData.DataType.Name.Trim('"'));
            dataSink.AddData(PredefinedFingerprintContent.End_TagDataType);
            byte[] address = tagData.Address;
            dataSink.AddData(address);
            dataSink.AddData(PredefinedFingerprintContent.End_TagAddress);
            dataSink.AddData(PredefinedFingerprintContent.End_Tag);
        }

        /// <summary>
        /// Each constant ends with End_ConstValue; there is no separate end-of-element marker.
        /// </summary>
        private void AddConstTag(IFingerprintDataSink dataSink, IUserConstantFingerprintData constData)
        {
            dataSink.AddString(constData.Name);
            dataSink.AddData(PredefinedFingerprintContent.End_ConstName);
            // Here DataType is a string, trimmed of surrounding quotes in the same way as tag type
            // names.
            dataSink.AddString(constData.DataType.Trim('"'));
            dataSink.AddData(PredefinedFingerprintContent.End_ConstType);
            dataSink.AddString(constData.Value);
            dataSink.AddData(PredefinedFingerprintContent.End_ConstValue);
        }
        #endregion

        #region Flags

        /// <summary>
        /// The tag markers repeat the values used in NameWithContentFingerprintDataSource;
        /// Begin_ConstTags differs from the marker of the same name in
        /// InvalidContentFingerprintDataSource.
        /// </summary>
        private static class PredefinedFingerprintContent
        {
            public static readonly byte[] Begin_EAMTZTags = new Guid("{FA4FFBB2-9391-4F52-A0BD-5BF7E250CAC9}").ToByteArray();
            public static readonly byte[] End_EAMTZTags = new Guid("{7CF974BA-870D-4B0A-BE51-41F0C017D6CF}").ToByteArray();
            public static readonly byte[] End_TagName = new Guid("{571AA903-5A24-4531-AE58-7EF3F46D4F61}").ToByteArray();
            public static readonly byte[] End_TagDataType = new Guid("{1BC7C0F4-5FB4-4840-82F4-688AA2CBD920}").ToByteArray();
            public static readonly byte[] End_TagAddress = new Guid("{1F01A356-FB3C-4EEF-ADCC-4A2FF31351F2}").ToByteArray();
            public static readonly byte[] End_Tag = new Guid("{D9B2BE4A-5ADF-4EC0-AE40-97589A81E50F}").ToByteArray();
            public static readonly byte[] Begin_ConstTags = new Guid("{96FA06EB-55F8-4B02-BFD9-0E9BDCA9BA8A}").ToByteArray(); 
            public static readonly byte[] End_ConstTags = new Guid("{C9702216-D588-4F96-B9D8-C8A1BB70057B}").ToByteArray();
            public static readonly byte[] End_ConstName = new Guid("{069CC073-A5A2-4C32-9AB8-1A2DCDD3F2F3}").ToByteArray();
            public static readonly byte[] End_ConstType = new Guid("{156CDBDC-414C-40E2-9743-4EF78EC9CA63}").ToByteArray();
            public static readonly byte[] End_ConstValue = new Guid("{D53243EA-1032-45B1-A7C7-E988F0545607}").ToByteArray();
        }

        #endregion
    }
}
