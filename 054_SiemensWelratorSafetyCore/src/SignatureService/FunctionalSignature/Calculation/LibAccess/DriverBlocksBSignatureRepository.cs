/*
 * Computes the B-signature of one fail-safe channel by adding a module driver signature, a channel
 * driver signature and fixed offsets. All signatures are read from library driver blocks through
 * the repository reader. Each public call first runs InitializeData, which fills the static store
 * shared by every instance when the store reports that collection is needed for the CPU's safety
 * system version. The store holds three tables: module drivers keyed by seed support, direction
 * and byte index, and input and output channel drivers keyed by data type, qualifier and
 * passivation. Only blocks for which the library returns a version GUID for this CPU contribute
 * entries, so lookups that need an absent block throw FunctionalSignatureCalculationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    /// <summary>
    ///     Repository providing access to channel and module driver related structures of the fail-safe system library version.
    /// </summary>
    internal class DriverBlocksBSignatureRepository : IDriverBlocksBSignatureRepository
    {
        /// <summary>
        /// First byte index probed for the XP receive and send module drivers; every other module
        /// driver starts probing at index 0.
        /// </summary>
        private const int F_PS_XP_START_INDEX = 13;
        /// <summary>
        /// Entry names resolved inside the driver blocks. The adn names are resolved per byte index
        /// by the module driver loop, while the dn and ln names are resolved once with index -1.
        /// </summary>
        private const string AdnINPUT_DATA_BYTE = "adnINPUT_DATA_BYTE";
        private const string AdnINPUT_DATA_BYTE_P = "adnINPUT_DATA_BYTE_P";
        private const string AdnOUTPUT_DATA_BYTE = "adnOUTPUT_DATA_BYTE";
        private const string DnINPUT_DATA_BYTE_V = "dnINPUT_DATA_BYTE_V";
        private const string DnOUTPUT_DATA_BYTE_V = "dnOUTPUT_DATA_BYTE_V";
        private const string DnINPUT_DATA_BYTE_V_0 = "dnINPUT_DATA_BYTE_V_0";
        private const string DnINPUT_DATA_BYTE_VP_0 = "dnINPUT_DATA_BYTE_VP_0";
        private const string DnOUTPUT_DATA_BYTE_V_0 = "dnOUTPUT_DATA_BYTE_V_0";
        /// <summary>
        /// Joined directly to a bit number, giving dnCHANNEL_V_0 to dnCHANNEL_V_7; the qualifier
        /// names are built from DnCHANNEL_Q plus an underscore instead.
        /// </summary>
        private const string DnCHANNEL_V_INDEX = "dnCHANNEL_V_";
        private const string DnCHANNEL_V = "dnCHANNEL_V";
        private const string LnCHANNEL_V = "lnCHANNEL_V";
        private const string DnCHANNEL_Q = "dnCHANNEL_Q";

        /// <summary>
        /// Exact, case-sensitive version strings for which Input_P module wiring is never chosen.
        /// The field is typed as IEnumerable, but the LINQ Contains call still uses the HashSet's
        /// own lookup.
        /// </summary>
        private static readonly IEnumerable<string> s_SafetySystemVersionsWhichDoNotSupportPmode = new HashSet<string>
        {
            "V1.1",
            "V1.2"
        };

        /// <summary>
        /// Static, so the tables read from the library are shared by all instances and reused until
        /// the store's NeedsCollection reports otherwise.
        /// </summary>
        private static readonly DriverBlocksBSignatureRepositoryStore s_Store = new DriverBlocksBSignatureRepositoryStore();
        /// <summary>
        /// Deferred read of the CPU's safety system version. It is handed to the store, which
        /// decides whether the tables must be rebuilt, and its value is read when recording the
        /// version after a rebuild.
        /// </summary>
        private readonly Lazy<string> m_CurrentSafetySystemVersion;

        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        private readonly IFCpu m_Fcpu;
        private readonly IDriverBlocksBSignatureRepositoryReader m_RepositoryReader;
        /// <summary>
        /// Evaluated once in the constructor from the version current at that moment; it decides
        /// whether input channels may be wired as Input_P.
        /// </summary>
        private readonly bool m_SafetySystemVersionSupportsPmode;

        public DriverBlocksBSignatureRepository(
            IDriverBlocksBSignatureRepositoryReader repositoryReader,
            ILibraryKnowHowPlus libraryKnowHowPlus,
            IFCpu fCpu)
        {
            m_RepositoryReader = repositoryReader;
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
            m_Fcpu = fCpu;
            // Passing false creates a Lazy without thread-safety locking; the version is first
            // read when Value is accessed.
            m_CurrentSafetySystemVersion = new Lazy<string>(() => m_Fcpu.FProgramSettings.SafetySystemVersion, false);
            // For example, "V1.2" gives false, so Input_P is never chosen. Any other string gives
            // true, including one that differs only by case.
            m_SafetySystemVersionSupportsPmode = !s_SafetySystemVersionsWhichDoNotSupportPmode.Contains(m_Fcpu.FProgramSettings.SafetySystemVersion);
        }

        /// <summary>
        /// Adds the module driver signature, subtracts the channel driver's InOutFirstLast, then
        /// adds a direction-dependent offset and the signature of the requested sub-channel. Any
        /// missing module or channel entry throws FunctionalSignatureCalculationException.
        /// </summary>
        public uint GetChannelBSignature(
            IDiverseModuleBitAddressInfo diverseModuleBitAddressInfo,
            ChannelCompositeKey channelKey,
            byte subChannel)
        {
            var result = 0;
            var moduleDriverBSignature = 0;
            var numb = 0;

            // Must run before any lookup, since the store tables read below are filled here
            // whenever the store needs collection.
            InitializeData();

            ChannelSignatures channelDriverBSignatureInfo;
            // The direction only selects the module driver key; output channels always give
            // Output, and inputs give Input or Input_P.
            var directionType = GetDirectionTypeForModuleDriverWiring(diverseModuleBitAddressInfo.DiverseFChannel);


            if (diverseModuleBitAddressInfo.DiverseFChannel.ChannelIsInput)
            {
                // The key uses the first byte index of the channel's values in the PROFIsafe
                // array, so channels in the same module and byte share one module signature.
                moduleDriverBSignature = GetModuleDriverBSignature(
                    CreateModuleCompositeKey(diverseModuleBitAddressInfo, directionType));

                channelDriverBSignatureInfo = GetInputChannelSignatures(channelKey);
                // Fixed offset for every input channel, whatever its module.
                numb = 14;
            }
            else
            {
                moduleDriverBSignature = GetModuleDriverBSignature(
                    CreateModuleCompositeKey(diverseModuleBitAddressInfo, directionType));

                channelDriverBSignatureInfo = GetOutputChannelSignatures(channelKey);
                // Output channels start from 10 and get 18 more when their module also has input
                // channels, giving 28.
                numb = 10;

                if (diverseModuleBitAddressInfo.DiverseFModule.HasInputChannels)
                {
                    numb += 18;
                }
            }

            // Example for an input channel: module signature 1000, InOutFirstLast 200, offset 14
            // and ChannelInOuts[3] = 50 give 1000 - 200 + 14 + 50 = 864. The tables were built
            // with eight per-channel signatures for Bool keys and one for UInt and DUInt keys,
            // which bounds the useful values of subChannel. The sum is an int, so a negative
            // result becomes a large uint when converted in an unchecked context.
            return (uint)(result + moduleDriverBSignature - channelDriverBSignatureInfo.InOutFirstLast + numb +
                          channelDriverBSignatureInfo.ChannelInOuts[subChannel]);
        }

        /// <summary>
        /// Creates the module composite key depending on diverse module bit address info.
        /// </summary>
        /// <param name="diverseModuleBitAddressInfo">The diverse module bit address information.</param>
        /// <param name="directionType">Type of the direction.</param>
        private static ModuleCompositeKey CreateModuleCompositeKey(
                    IDiverseModuleBitAddressInfo diverseModuleBitAddressInfo,
                    DirectionType directionType)
        {
            // Only the first byte index is used, so First throws InvalidOperationException when
            // the channel has none. The resulting key must match one added by
            // AddSpecificModuleBSignatures.
            return ModuleCompositeKey.CreateNew(
                diverseModuleBitAddressInfo.DiverseFModule.FCrcSeedSupported,
                directionType,
                diverseModuleBitAddressInfo.DiverseFChannel.ByteIndicesForValuesInProfisafeArray.First());
        }

        /// <summary>
        /// Gets the type of the diverseFChannel based on direction-type.
        /// </summary>
        /// <param name="diverseFChannel">The diverse f channel.</param>
        private DirectionType GetDirectionTypeForModuleDriverWiring(IDiverseFChannel diverseFChannel)
        {
            // Outputs never take the Input_P path, whatever the module settings are.
            if (!diverseFChannel.ChannelIsInput)
            {
                return DirectionType.Output;
            }

            // All four conditions must hold: a pmode-capable version, non-Bool data, a module
            // without F-CRC seed support, and passivation with retention set to True. For example,
            // a UInt channel on such a module still gets Input when the version is "V1.1".
            if (m_SafetySystemVersionSupportsPmode &&
                diverseFChannel.ProfisafeDataType != ProfisafeDataType.Bool &&
                !diverseFChannel.DiverseFModule.FCrcSeedSupported &&
                diverseFChannel.DiverseFModule.ChannelPassivationSetting == (uint)F_PassivationWithRetentionSetting.True)
            {
                return DirectionType.Input_P;
            }

            return DirectionType.Input;
        }


        private void InitializeData()
        {
            // All three tables are reassigned before the version is recorded, and the version is
            // read from the Lazy only at that point.
            if (s_Store.NeedsCollection(m_CurrentSafetySystemVersion))
            {
                s_Store.ModuleDriverSignatures = ReadModuleDriverSignatures(m_RepositoryReader);
                s_Store.InputChannelDriverSignatures = ReadChannelDriverInputs(m_RepositoryReader);
                s_Store.OutputChannelDriverSignatures = ReadChannelDriverOutputs(m_RepositoryReader);

                s_Store.SetSafetySystemVersion(m_CurrentSafetySystemVersion.Value);
            }
        }

        private int GetModuleDriverBSignature(ModuleCompositeKey moduleCompositeKey)
        {
            // A missing key means the block was unknown to the CPU, or probing stopped before this
            // byte index for this seed and direction combination.
            if (!s_Store.ModuleDriverSignatures.ContainsKey(moduleCompositeKey))
            {
                throw new FunctionalSignatureCalculationException(
                    string.Format(
                        "Tried to access the invalid byteindex '{0}' of the module driver",
                        moduleCompositeKey.ByteIndex));
            }

            return s_Store.ModuleDriverSignatures[moduleCompositeKey];
        }

        /// <summary>
        /// Collects every module driver signature into one map. Seed-supporting drivers register
        /// with seedSupported true, and the rest register with false.
        /// </summary>
        private IDictionary<ModuleCompositeKey, int> ReadModuleDriverSignatures(
            IDriverBlocksBSignatureRepositoryReader repositoryReader)
        {
            IDictionary<ModuleCompositeKey, int> map = new Dictionary<ModuleCompositeKey, int>();

            AddSpecificModuleBSignatures("F_PS_SEEDPASS_RCV", AdnINPUT_DATA_BYTE,
                FailsafeFixedBSignatureType.OutputDataBlock,
                DirectionType.Input, true, repositoryReader, map);
            AddSpecificModuleBSignatures("F_PS_SEEDPASS_SEND", AdnOUTPUT_DATA_BYTE,
                FailsafeFixedBSignatureType.InputDataBlock,
                DirectionType.Output, true, repositoryReader, map);

            // The same receive block is read twice, once with the plain name as Input and once
            // with the _P name as Input_P. Because the direction differs, both sets of keys can
            // coexist.
            AddSpecificModuleBSignatures("F_PSV2_13_RCV", AdnINPUT_DATA_BYTE,
                FailsafeFixedBSignatureType.OutputDataBlock,
                DirectionType.Input, false, repositoryReader, map);
            AddSpecificModuleBSignatures("F_PSV2_13_RCV", AdnINPUT_DATA_BYTE_P,
                FailsafeFixedBSignatureType.OutputDataBlock,
                DirectionType.Input_P, false, repositoryReader, map);
            AddSpecificModuleBSignatures("F_PSV2_13_SEND", AdnOUTPUT_DATA_BYTE,
                FailsafeFixedBSignatureType.InputDataBlock,
                DirectionType.Output, false, repositoryReader, map);

            // XP entries share seed support and direction with the SEEDPASS entries and are told
            // apart only by byte index from 13 upward. A key that is already present makes
            // Dictionary.Add throw ArgumentException.
            AddSpecificModuleBSignatures("F_PS_XP_RCV", AdnINPUT_DATA_BYTE,
                FailsafeFixedBSignatureType.OutputDataBlock,
                DirectionType.Input, true, repositoryReader, map, F_PS_XP_START_INDEX);
            AddSpecificModuleBSignatures("F_PS_XP_SEND", AdnOUTPUT_DATA_BYTE,
                FailsafeFixedBSignatureType.InputDataBlock,
                DirectionType.Output, true, repositoryReader, map, F_PS_XP_START_INDEX);

            return map;
        }

        private void AddSpecificModuleBSignatures(
            string moduleBlockName,
            string byteName,
            FailsafeFixedBSignatureType fixedBSignatureType,
            DirectionType directionType,
            bool seedSupported,
            IDriverBlocksBSignatureRepositoryReader reader,
            IDictionary<ModuleCompositeKey, int> map,
            int startIndex = 0)
        {
            // A block unknown to the CPU adds nothing, leaving later lookups for its keys to
            // throw.
            if (IsKnownToCpu(moduleBlockName))
            {
                var moduleDriverVersionGuid = GetVersionGuid(moduleBlockName);
                var byteIndex = startIndex;
                int signature;
                // Probes consecutive byte indices until the reader fails to resolve one. For
                // example, with a start of 13 and signatures for 13, 14 and 15, three entries are
                // added and the loop stops at 16. A gap ends the loop, so later indices are never
                // read.
                while (reader.TryResolveBSignature(moduleDriverVersionGuid, byteName, fixedBSignatureType, byteIndex,
                    out signature))
                {
                    map.Add(
                        ModuleCompositeKey.CreateNew(
                            seedSupported,
                            directionType,
                            (uint)byteIndex),
                        signature);
                    byteIndex++;
                }
            }
        }

        /// <summary>
        /// Builds the input channel table keyed by data type, qualifier flag and passivation flag.
        /// For each known block, the value key and the qualifier key share the same data byte
        /// signature. They differ only in their per-channel signatures: dnCHANNEL_V entries for
        /// values and dnCHANNEL_Q entries for qualifiers.
        /// </summary>
        private IDictionary<ChannelCompositeKey, ChannelSignatures> ReadChannelDriverInputs(
            IDriverBlocksBSignatureRepositoryReader repositoryReader)
        {
            IDictionary<ChannelCompositeKey, ChannelSignatures> imap =
                new Dictionary<ChannelCompositeKey, ChannelSignatures>();
            if (IsKnownToCpu("F_8BOOL_INPUT"))
            {
                // Bool entries take eight per-bit signatures, materialised here by ToArray, so
                // reader errors surface at this point.
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.Bool, false, false),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_INPUT"), DnINPUT_DATA_BYTE_V,
                            FailsafeFixedBSignatureType.InputDataBlock, -1),
                        ReadCHANNEL_V(repositoryReader, "F_8BOOL_INPUT", FailsafeFixedBSignatureType.OutputDataBlock).ToArray()
                        ));
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.Bool, true, false),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_INPUT"), DnINPUT_DATA_BYTE_V,
                            FailsafeFixedBSignatureType.InputDataBlock, -1),
                        ReadCHANNEL_Q(repositoryReader, "F_8BOOL_INPUT", FailsafeFixedBSignatureType.OutputDataBlock).ToArray()
                        ));
            }

            if (IsKnownToCpu("F_8BOOL_INPUT_NC"))
            {
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.Bool, false, true),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_INPUT_NC"), DnINPUT_DATA_BYTE_V,
                            FailsafeFixedBSignatureType.InputDataBlock, -1),
                        ReadCHANNEL_V(repositoryReader, "F_8BOOL_INPUT_NC", FailsafeFixedBSignatureType.OutputDataBlock)
                            .ToArray()
                        ));
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.Bool, true, true),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_INPUT_NC"), DnINPUT_DATA_BYTE_V,
                            FailsafeFixedBSignatureType.InputDataBlock, -1),
                        ReadCHANNEL_Q(repositoryReader, "F_8BOOL_INPUT_NC", FailsafeFixedBSignatureType.OutputDataBlock)
                            .ToArray()
                        ));
            }

            // The plain INT input block resolves its data byte under the VP_0 name, while the NC
            // variant below uses V_0.
            if (IsKnownToCpu("F_INT_INPUT"))
            {
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.UInt, false, false),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT"), DnINPUT_DATA_BYTE_VP_0,
                            FailsafeFixedBSignatureType.InputDataBlock, -1),
                        new[]
                        {
                            repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT"), DnCHANNEL_V,
                                FailsafeFixedBSignatureType.OutputDataBlock, -1)
                        }
                        ));
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.UInt, true, false),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT"), DnINPUT_DATA_BYTE_VP_0,
                            FailsafeFixedBSignatureType.InputDataBlock, -1),
                        new[]
                        {
                            repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT"), DnCHANNEL_Q,
                                FailsafeFixedBSignatureType.OutputDataBlock, -1)
                        }
                        ));
            }

            if (IsKnownToCpu("F_INT_INPUT_NC"))
            {
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.UInt, false, true),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT_NC"),
                            DnINPUT_DATA_BYTE_V_0, FailsafeFixedBSignatureType.InputDataBlock, -1),
                        new[]
                        {
                            repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT_NC"), DnCHANNEL_V,
                                FailsafeFixedBSignatureType.OutputDataBlock, -1)
                        }
                        ));
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.UInt, true, true),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT_NC"),
                            DnINPUT_DATA_BYTE_V_0, FailsafeFixedBSignatureType.InputDataBlock, -1),
                        new[]
                        {
                            repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT_NC"), DnCHANNEL_Q,
                                FailsafeFixedBSignatureType.OutputDataBlock, -1)
                        }
                        ));
            }

            // The DINT input block registers keys only with the passivation flag true, so a DUInt
            // key with it false is absent and throws on lookup.
            if (IsKnownToCpu("F_DINT_INPUT"))
            {
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.DUInt, false, true),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_INPUT"), DnINPUT_DATA_BYTE_V_0,
                            FailsafeFixedBSignatureType.InputDataBlock, -1),
                        new[]
                        {
                            repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_INPUT"), LnCHANNEL_V,
                                FailsafeFixedBSignatureType.OutputDataBlock, -1)
                        }
                        ));
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.DUInt, true, true),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_INPUT"), DnINPUT_DATA_BYTE_V_0,
                            FailsafeFixedBSignatureType.InputDataBlock, -1),
                        new[]
                        {
                            repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_INPUT"), DnCHANNEL_Q,
                                FailsafeFixedBSignatureType.OutputDataBlock, -1)
                        }
                        ));
            }


            return imap;
        }

        /// <summary>
        /// Builds the output table, mirroring the input side with the block types swapped for data
        /// bytes. UInt and DUInt outputs register only with the passivation flag true.
        /// </summary>
        private IDictionary<ChannelCompositeKey, ChannelSignatures> ReadChannelDriverOutputs(
            IDriverBlocksBSignatureRepositoryReader repositoryReader)
        {
            IDictionary<ChannelCompositeKey, ChannelSignatures> imap =
                new Dictionary<ChannelCompositeKey, ChannelSignatures>();
            if (IsKnownToCpu("F_8BOOL_OUTPUT"))
            {
                // For Bool outputs, the value entries read per-bit signatures as InputDataBlock,
                // while the qualifier entries read them as OutputDataBlock.
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.Bool, false, false),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_OUTPUT"), DnOUTPUT_DATA_BYTE_V,
                            FailsafeFixedBSignatureType.OutputDataBlock, -1),
                        ReadCHANNEL_V(repositoryReader, "F_8BOOL_OUTPUT", FailsafeFixedBSignatureType.InputDataBlock).ToArray()
                        ));
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.Bool, true, false),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_OUTPUT"), DnOUTPUT_DATA_BYTE_V,
                            FailsafeFixedBSignatureType.OutputDataBlock, -1),
                        ReadCHANNEL_Q(repositoryReader, "F_8BOOL_OUTPUT", FailsafeFixedBSignatureType.OutputDataBlock).ToArray()
                        ));
            }

            if (IsKnownToCpu("F_8BOOL_OUTPUT_NC"))
            {
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.Bool, false, true),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_OUTPUT_NC"),
                            DnOUTPUT_DATA_BYTE_V, FailsafeFixedBSignatureType.OutputDataBlock, -1),
                        ReadCHANNEL_V(repositoryReader, "F_8BOOL_OUTPUT_NC", FailsafeFixedBSignatureType.InputDataBlock)
                            .ToArray()
                        ));
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.Bool, true, true),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_OUTPUT_NC"),
                            DnOUTPUT_DATA_BYTE_V, FailsafeFixedBSignatureType.OutputDataBlock, -1),
                        ReadCHANNEL_Q(repositoryReader, "F_8BOOL_OUTPUT_NC", FailsafeFixedBSignatureType.OutputDataBlock)
                            .ToArray()
                        ));
            }

            if (IsKnownToCpu("F_INT_OUTPUT"))
            {
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.UInt, false, true),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_OUTPUT"), DnOUTPUT_DATA_BYTE_V_0,
                            FailsafeFixedBSignatureType.OutputDataBlock, -1),
                        new[]
                        {
                            repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_OUTPUT"), DnCHANNEL_V,
                                FailsafeFixedBSignatureType.InputDataBlock, -1)
                        }
                        ));
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.UInt, true, true),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_OUTPUT"), DnOUTPUT_DATA_BYTE_V_0,
                            FailsafeFixedBSignatureType.OutputDataBlock, -1),
                        new[]
                        {
                            repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_OUTPUT"), DnCHANNEL_Q,
                                FailsafeFixedBSignatureType.OutputDataBlock, -1)
                        }
                        ));
            }

            if (IsKnownToCpu("F_DINT_OUTPUT"))
            {
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.DUInt, false, true),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_OUTPUT"),
                            DnOUTPUT_DATA_BYTE_V_0, FailsafeFixedBSignatureType.OutputDataBlock, -1),
                        new[]
                        {
                            repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_OUTPUT"), LnCHANNEL_V,
                                FailsafeFixedBSignatureType.InputDataBlock, -1)
                        }
                        ));
                imap.Add(new ChannelCompositeKey(ProfisafeDataType.DUInt, true, true),
                    new ChannelSignatures(
                        repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_OUTPUT"),
                            DnOUTPUT_DATA_BYTE_V_0, FailsafeFixedBSignatureType.OutputDataBlock, -1),
                        new[]
                        {
                            repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_OUTPUT"), DnCHANNEL_Q,
                                FailsafeFixedBSignatureType.OutputDataBlock, -1)
                        }
                        ));
            }

            return imap;
        }

        /// <summary>
        /// Lazy iterator yielding eight signatures for dnCHANNEL_V_0 to dnCHANNEL_V_7. The block
        /// GUID is fetched again for each item, and nothing is read until the caller enumerates.
        /// </summary>
        private IEnumerable<int> ReadCHANNEL_V(
            IDriverBlocksBSignatureRepositoryReader repositoryReader,
            string blockName,
            FailsafeFixedBSignatureType fixedBSignatureType)
        {
            for (var index = 0; index <= 7; ++index)
            {
                var name = string.Format("{0}{1}", DnCHANNEL_V_INDEX, index);
                yield return repositoryReader.ResolveBSignature(GetVersionGuid(blockName), name, fixedBSignatureType, -1);
            }
        }

        /// <summary>
        /// Same as ReadCHANNEL_V, but the names carry an underscore: dnCHANNEL_Q_0 to
        /// dnCHANNEL_Q_7.
        /// </summary>
        private IEnumerable<int> ReadCHANNEL_Q(
            IDriverBlocksBSignatureRepositoryReader repositoryReader,
            string blockName,
            FailsafeFixedBSignatureType fixedBSignatureType)
        {
            for (var index = 0; index <= 7; ++index)
            {
                var name = string.Format("{0}_{1}", DnCHANNEL_Q, index);
                yield return repositoryReader.ResolveBSignature(GetVersionGuid(blockName), name, fixedBSignatureType, -1);
            }
        }

        /// <summary>
        /// The exception message reports data type, qualifier flag and passivation flag, so the
        /// missing combination can be found in the table built above.
        /// </summary>
        private ChannelSignatures GetInputChannelSignatures(ChannelCompositeKey channelKey)
        {
            if (!s_Store.InputChannelDriverSignatures.ContainsKey(channelKey))
            {
                throw new FunctionalSignatureCalculationException(
                    string.Format(
                        "Tried to access the invalid channel 'Type:{0}-Q:{1}-NC:{2}' of the channel driver",
                        channelKey.DataType,
                        channelKey.IsQualifier,
                        channelKey.HasChannelPassivation));
            }

            return s_Store.InputChannelDriverSignatures[channelKey];
        }

        /// <summary>
        /// Mirrors the input lookup against the output table; both directions use the same key type
        /// but separate dictionaries.
        /// </summary>
        private ChannelSignatures GetOutputChannelSignatures(ChannelCompositeKey channelKey)
        {
            if (!s_Store.OutputChannelDriverSignatures.ContainsKey(channelKey))
            {
                throw new FunctionalSignatureCalculationException(
                    string.Format(
                        "Tried to access the invalid channel 'Type:{0}-Q:{1}-NC:{2}' of the channel driver",
                        channelKey.DataType,
                        channelKey.IsQualifier,
                        channelKey.HasChannelPassivation));
            }

            return s_Store.OutputChannelDriverSignatures[channelKey];
        }

        private Guid GetVersionGuid(string blockName)
        {
            // Guid parsing throws on a null or malformed string, so callers check IsKnownToCpu
            // before asking for the GUID.
            return new Guid(m_LibraryKnowHowPlus.GetSystemBlockVersionGuid(m_Fcpu, blockName));
        }

        private bool IsKnownToCpu(string blockName)
        {
            // A null or empty GUID string from the library counts as the block being absent for
            // this CPU.
            return !string.IsNullOrEmpty(m_LibraryKnowHowPlus.GetSystemBlockVersionGuid(m_Fcpu, blockName));
        }
    }
}
