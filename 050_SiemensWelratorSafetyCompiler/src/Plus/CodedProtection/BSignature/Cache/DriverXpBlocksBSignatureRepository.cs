/*
 * Looks up B-signatures of the driver XP block arrays, by array name and byte index, for the
 * safety system version of the given F-CPU. The first request for a version creates an empty
 * storage for that version and fills it. Filling reads five fixed arrays element by element from
 * the repository reader, using the version GUID of the owning system block. Requested names are
 * remapped through a fixed table before the lookup. InitializeData stores the current version that
 * the BSignatureStorage property indexes with, so it has to run before any access to that
 * property.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache
{
    internal class DriverXpBlocksBSignatureRepository : IDriverXpBlocksBSignatureRepository
    {
        /// <summary>
        /// One storage per safety system version string, so switching between F-CPUs with different
        /// versions reuses storages that were already filled.
        /// </summary>
        private IDictionary<string, IDriverXpBlocksBSignatureStorage> m_DriverXpBlocksBSignatures;
        private readonly IDriverBlocksBSignatureRepositoryReader m_RepositoryReader;
        /// <summary>
        /// Translates a requested array name into the name its values are stored under. For
        /// example, a request for "adnOUTPUT_DATA_BYTE_SIGNATURES_3" reads the entries stored for
        /// "adnOUTPUT_DATA_BYTE_P_C".
        /// </summary>
        private readonly IDictionary<string, string> m_ArraySignatureMapping = new Dictionary<string, string>
        { 
			{ "adnINPUT_DATA_BYTE_SIGNATURES", "adnINPUT_DATA_BYTE_C" },
            { "adnOUTPUT_DATA_BYTE_SIGNATURES", "adnOUTPUT_DATA_BYTE_C" },
            { "adnOUTPUT_DATA_BYTE_SIGNATURES_3", "adnOUTPUT_DATA_BYTE_P_C" },
        };

		private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        /// <summary>
        /// Written by InitializeData and read by BSignatureStorage. Before the first InitializeData
        /// the dictionary has no entries, so the property would throw KeyNotFoundException.
        /// </summary>
        private string m_CurrentSafetySystemVersion = string.Empty;

        public DriverXpBlocksBSignatureRepository(IDriverBlocksBSignatureRepositoryReader repositoryReader, ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            m_RepositoryReader = repositoryReader;
			m_LibraryKnowHowPlus = libraryKnowHowPlus;
            m_DriverXpBlocksBSignatures = new Dictionary<string, IDriverXpBlocksBSignatureStorage>();
        }

        /// <summary>
        /// The int index is cast to uint without a range check. Any index with no stored entry
        /// makes the storage throw FunctionalSignatureCalculationException.
        /// </summary>
        public int GetXpArrayBSignature(IFCpu fCpu, string arrayName, int arrayElementIndex)
        {
            InitializeData(fCpu);
            return BSignatureStorage.GetDriverXpBlocksBSignature(DriverXpBlocksCompositeKey.CreateNew(ResolveArrayName(arrayName), (uint)arrayElementIndex));
        }

        private IDriverXpBlocksBSignatureStorage BSignatureStorage
        {
            get
            {
                return m_DriverXpBlocksBSignatures[m_CurrentSafetySystemVersion];
            }
        }

        /// <summary>
        /// The empty storage is added before reading because AddSpecificDriverXpBlockBSignatures
        /// writes through BSignatureStorage, which indexes by the version set above. If reading
        /// throws, the partly filled storage stays registered and is not read again for that
        /// version.
        /// </summary>
        private void InitializeData(IFCpu fCpu)
        {
            m_CurrentSafetySystemVersion = fCpu.FProgramSettings.SafetySystemVersion;
            if (!m_DriverXpBlocksBSignatures.ContainsKey(m_CurrentSafetySystemVersion))
            {
                m_DriverXpBlocksBSignatures.Add(m_CurrentSafetySystemVersion, new DriverXpBlocksBSignatureStorage());
                ReadDriverXpBlocksBSignatures(fCpu);
            }
        }

        /// <summary>
        /// The two input arrays come from F_PS_XP_RCV with constant signatures, and the three
        /// output arrays come from F_PS_XP_SEND with SystemDriverRangeA signatures. Each array is
        /// stored under its own name, so listing one twice would make the storage's Add throw on a
        /// duplicate key.
        /// </summary>
        private void ReadDriverXpBlocksBSignatures(IFCpu fCpu)
        {
            AddSpecificDriverXpBlockBSignatures(fCpu, "F_PS_XP_RCV", "adnINPUT_DATA_BYTE_C", FailsafeFixedBSignatureType.Constant);
            AddSpecificDriverXpBlockBSignatures(fCpu, "F_PS_XP_RCV", "adnINPUT_DATA_BYTE_P_C", FailsafeFixedBSignatureType.Constant);
            AddSpecificDriverXpBlockBSignatures(fCpu, "F_PS_XP_SEND", "adnOUTPUT_DATA_BYTE_C", FailsafeFixedBSignatureType.SystemDriverRangeA);
            AddSpecificDriverXpBlockBSignatures(fCpu, "F_PS_XP_SEND", "adnOUTPUT_DATA_BYTE_P_C", FailsafeFixedBSignatureType.SystemDriverRangeA);
            AddSpecificDriverXpBlockBSignatures(fCpu, "F_PS_XP_SEND", "adnOUTPUT_DATA_BYTE_SIGNATURE_SUM", FailsafeFixedBSignatureType.SystemDriverRangeA);
        }

        /// <summary>
        /// Reads indices 0, 1, 2 and so on until the reader reports no value. If the reader
        /// resolves 0 to 3 and fails at 4, keys 0 to 3 are stored, and a later request for index 4
        /// throws in the storage.
        /// </summary>
        private void AddSpecificDriverXpBlockBSignatures(IFCpu fCpu, string blockName, string arrayName, FailsafeFixedBSignatureType fixedBSignatureType)
        {
            Guid versionGuid = GetVersionGuid(fCpu, blockName);
            int valueIndex = 0;
            int signature;
            while(m_RepositoryReader.TryResolveBSignature(versionGuid, arrayName, fixedBSignatureType, valueIndex, out signature))
            {
                BSignatureStorage.AddDriverXpBlocksBSignature(DriverXpBlocksCompositeKey.CreateNew(arrayName, (uint) valueIndex), signature);
                valueIndex++;
            }
        }

		/// <summary>
		/// The know-how service returns the GUID as a string. The Guid constructor throws
		/// FormatException if the string is not in a GUID format.
		/// </summary>
		private Guid GetVersionGuid(IFCpu fCpu, string blockName)
        {
            if (fCpu is null)
            {
				throw new FunctionalSignatureCalculationException("Tried to get FCpu version GUID, but FCpu is null");
			}
            return new Guid(m_LibraryKnowHowPlus.GetSystemBlockVersionGuid(fCpu, blockName));
        }

        /// <summary>
        /// Names without a mapping entry are returned unchanged.
        /// </summary>
        private string ResolveArrayName(string arrayName)
        {
            if (!m_ArraySignatureMapping.ContainsKey(arrayName))
            {
                return arrayName;
            }
            return m_ArraySignatureMapping[arrayName];
        }
    }
}
