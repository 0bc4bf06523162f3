/*
 * Turns library type/version id pairs into fingerprint bytes. Duplicates are removed and the pairs
 * are sorted, so the output does not depend on the order or repetition of the input. Each pair is
 * written as two 16-byte GUID arrays.
 */
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using WorkFlow = Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint
{
    internal struct UsedLibraryVersionInfo
    {
        public static UsedLibraryVersionInfo CreateInstance(IInstruction instruction)
        {
            return new UsedLibraryVersionInfo((System.Guid)instruction.LibraryObjectId, (System.Guid)instruction.VersionId);
        }

        public UsedLibraryVersionInfo(System.Guid typeId, System.Guid versionId)
            : this()
        {
            TypeID = typeId;
            VersionID = versionId;
        }

        public System.Guid TypeID { get; private set; }

        public System.Guid VersionID { get; private set; }
    }

    internal class LibraryVersionsFingerprintDataSource : IFingerprintDataSource
    {
        private readonly System.Collections.Generic.IEnumerable<UsedLibraryVersionInfo> m_LibraryVersionInfos;
        public LibraryVersionsFingerprintDataSource(System.Collections.Generic.IEnumerable<UsedLibraryVersionInfo> libraryVersionInfos)
        {
            m_LibraryVersionInfos = libraryVersionInfos;
        }

        #region Interface IFingerprintDataSource
        FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink)
        {
            try
            {
                bool dataProvided = false;
                // Distinct uses the struct's default value equality over both ids: (T, V) seen
                // twice collapses to one entry, while (T, V1) and (T, V2) stay separate.
                var distinctObjects = m_LibraryVersionInfos.Distinct();
                // Sorting by TypeID, then VersionID, makes the byte stream independent of the
                // order in which the pairs were discovered.
                foreach (var libraryVersionInfo in from version in distinctObjects orderby version.TypeID, version.VersionID
                    select version)
                {
                    dataProvided = true;
                    dataSink.AddData(libraryVersionInfo.TypeID.ToByteArray());
                    dataSink.AddData(libraryVersionInfo.VersionID.ToByteArray());
                }
                // An empty sequence yields NOT_SUPPORTED rather than empty content. Two distinct
                // pairs give 64 bytes and CONTENT_PROVIDED.
                return dataProvided ? new FingerprintDataProviderResult(DataProviderReturnCode.CONTENT_PROVIDED) : new FingerprintDataProviderResult(DataProviderReturnCode.NOT_SUPPORTED);
            }
            catch (System.NullReferenceException)
            {
                return new FingerprintDataProviderResult(DataProviderReturnCode.NOT_AVAILABLE);
            }
        }
        #endregion
    }
}
