/*
 * Fingerprints the retain memory configuration of three address ranges, MK, DB and L, using a
 * callback supplied at construction. ProvideData writes a begin marker. For each range it then
 * writes the callback's int result as bytes, followed by that range's marker, and it finishes with
 * an end marker.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
    internal class TagAreaConfigurationFingerprintDataSource : IFingerprintDataSource
    {
        readonly Func<WelratorAddressRange, int> m_GetRetainMemoryForAreaFunc;

        public TagAreaConfigurationFingerprintDataSource(Func<WelratorAddressRange, int> getRetainMemoryForArea)
        {
            // The callback is required; ProvideData calls it once per range on every invocation,
            // and any exception it throws propagates out of ProvideData.
            if (getRetainMemoryForArea == null)
            {
                throw new ArgumentNullException(nameof(getRetainMemoryForArea), "The parameter must not be NULL!");
            }

            m_GetRetainMemoryForAreaFunc = getRetainMemoryForArea;
        }

        FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink)
        {
            if (dataSink == null)
            {
                throw new ArgumentNullException(nameof(dataSink), "The parameter must not be NULL!");
            }

            dataSink.AddData(s_Begin_RetainArea);
            for (int i = 0; i < s_AddressRagesForFingerprint.Length; i++)
            {
                int retainMemory = m_GetRetainMemoryForAreaFunc(s_AddressRagesForFingerprint[i].Item1);
                // BitConverter uses the machine's byte order, so on a little-endian machine a
                // retain size of 256 becomes the four bytes 00 01 00 00.
                dataSink.AddData(BitConverter.GetBytes(retainMemory));
                // The range marker follows its value, so each value is identified by the marker
                // that comes after it.
                dataSink.AddData(s_AddressRagesForFingerprint[i].Item2);
            }
            dataSink.AddData(s_End_RetainArea);

            return new FingerprintDataProviderResult(DataProviderReturnCode.Ok);
        }

        #region flags

        private static readonly byte[] s_Begin_RetainArea = new Guid("{8979CBDD-6197-4CAF-BF9F-AFF96116FE24}").ToByteArray();
        private static readonly byte[] s_End_RetainArea = new Guid("{FF794DDE-30C6-4BE7-83E4-821F7A1D3269}").ToByteArray();

        /// <summary>
        /// The array order MK, DB, L is the order in which ranges are queried and written;
        /// reordering or adding entries changes the fingerprint.
        /// </summary>
        private static readonly Tuple<WelratorAddressRange, byte[]>[] s_AddressRagesForFingerprint = new Tuple<WelratorAddressRange, byte[]>[]
        {
            new Tuple<WelratorAddressRange, byte[]>(WelratorAddressRange.MK, new Guid("{DE3B8B02-6E1D-4E52-8A4B-3965D8C7C8A3}").ToByteArray()),
            new Tuple<WelratorAddressRange, byte[]>(WelratorAddressRange.DB, new Guid("{87B67D51-7D84-4AD2-A8E7-802F5E51E3E1}").ToByteArray()),
            new Tuple<WelratorAddressRange, byte[]>(WelratorAddressRange.L, new Guid("{5C57353D-EA42-4CB1-8C07-10603ED8CEC5}").ToByteArray())
        };

        #endregion
    }
}
