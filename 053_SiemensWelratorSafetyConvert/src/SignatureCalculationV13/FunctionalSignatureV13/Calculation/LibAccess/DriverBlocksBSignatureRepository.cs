/*
 * Computes a 32-bit value for one channel of a diverse fail-safe module by combining numbers read
 * from library driver blocks. Whenever s_Store.NeedsCollection reports true for the version,
 * InitializeData reads the values through the repository reader into a static store that all
 * instances share. The values cover every module driver and input and output channel driver the
 * CPU knows. GetChannelBSignature then picks a direction for the module driver and looks up a
 * module value by seed support, direction and first byte index. It also looks up the channel set
 * by channel key and adds fixed offsets. Blocks the CPU does not know are skipped while reading,
 * so a later lookup that needs them throws FunctionalSignatureCalculationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.ModelSpec;
using Siemens.Welrator.Lang.Upgrade.V16;
using Siemens.Welrator.PLCLanguages.Interface.Compiler.Plus;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM.FCommunication.DatatypeConversion;
using Siemens.Welrator.Safety.Interface.KnowHow;
using ChannelCompositeKey = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess.ChannelCompositeKey;
using ChannelSignatures = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess.ChannelSignatures;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    /// <summary>
    /// Instances differ only in reader, library helper, CPU and version; the read results live in
    /// the static s_Store, so every instance works on the same maps.
    /// </summary>
    internal class DriverBlocksBSignatureRepository : IDriverBlocksBSignatureRepository
    {
        // Member of F_PS_SEEDPASS_RCV, F_PSV2_13_RCV
        private const string AdnINPUT_DATA_BYTE = "adnINPUT_DATA_BYTE";
        // Member of F_PSV2_13_RCV
        private const string AdnINPUT_DATA_BYTE_P = "adnINPUT_DATA_BYTE_P";
        // Member of F_PS_SEEDPASS_SEND, F_PSV2_13_SEND
        private const string AdnOUTPUT_DATA_BYTE = "adnOUTPUT_DATA_BYTE";

        // Member of F_8BOOL_INPUT....
        private const string DnINPUT_DATA_BYTE_V = "dnINPUT_DATA_BYTE_V";
        // Member of F_8BOOL_OUTPUT....
        private const string DnOUTPUT_DATA_BYTE_V = "dnOUTPUT_DATA_BYTE_V";
    
        private const string DnINPUT_DATA_BYTE_V_0 = "dnINPUT_DATA_BYTE_V_0"; // Member of F_INT_INPUT_NC, F_DINT_INPUT
        private const string DnINPUT_DATA_BYTE_VP_0 = "dnINPUT_DATA_BYTE_VP_0"; // Member of F_INT_INPUT
        private const string DnOUTPUT_DATA_BYTE_V_0 = "dnOUTPUT_DATA_BYTE_V_0"; // Member of F_INT_OUTPUT, F_DINT_OUTPUT
        /// <summary>
        /// Used as a prefix with the index appended directly, giving dnCHANNEL_V_0 to
        /// dnCHANNEL_V_7, whereas ReadCHANNEL_Q puts an underscore between DnCHANNEL_Q and the
        /// index.
        /// </summary>
        private const string DnCHANNEL_V_INDEX = "dnCHANNEL_V_";  // Member of default: F_8BOOL_INPUT...,F_8BOOL_OUTPUT...
        private const string DnCHANNEL_V       = "dnCHANNEL_V";                         // Member of  F_INT_INPUT..., F_INT_OUTPUT
        private const string LnCHANNEL_V       = "lnCHANNEL_V";                         // Member of  F_DINT_INPUT, F_DINT_OUTPUT
        private const string DnCHANNEL_Q       = "dnCHANNEL_Q";                         // Member of default: F_8BOOL_INPUT...,F_8BOOL_OUTPUT..., F_INT_INPUT..., F_DINT_INPUT, F_INT_OUTPUT, F_DINT_OUTPUT
        
        /// <summary>
        /// Source of the raw values; it is passed to the Read methods only when the store is
        /// refilled.
        /// </summary>
        private readonly IDriverBlocksBSignatureRepositoryReader m_RepositoryReader;
        /// <summary>
        /// Used together with m_Fcpu to ask for a block's version GUID string on this CPU; an empty
        /// answer means the block is not available.
        /// </summary>
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        private readonly IFCpu m_Fcpu;
        /// <summary>
        /// Version the store is filled for; it also decides whether the Input_P direction can be
        /// chosen.
        /// </summary>
        private readonly string m_CompatibleSafetySystemVersionBeforeConvert;

        /// <summary>
        /// Matched by exact string; any other version, including null, counts as supporting P mode.
        /// </summary>
        private static readonly IEnumerable<string> s_SafetySystemVersionsWhichDoNotSupportPmode = new HashSet<string>() { "V1.1", "V1.2"};
        /// <summary>
        /// Shared by every instance and every version; InitializeData replaces its three maps when
        /// NeedsCollection is true for the current version.
        /// </summary>
        private static readonly DriverBlocksBSignatureRepositoryStore s_Store = new DriverBlocksBSignatureRepositoryStore();
        /// <summary>
        /// Computed once in the constructor from the set above.
        /// </summary>
        private readonly bool m_SafetySystemVersionSupportsPmode;

        public DriverBlocksBSignatureRepository(IDriverBlocksBSignatureRepositoryReader repositoryReader, ILibraryKnowHowPlus libraryKnowHowPlus, IFCpu fCpu, string compatibleSafetySystemVersionBeforeConvert)
        {
            m_RepositoryReader = repositoryReader;
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
            m_Fcpu = fCpu;
            m_CompatibleSafetySystemVersionBeforeConvert = compatibleSafetySystemVersionBeforeConvert;
            m_SafetySystemVersionSupportsPmode = !s_SafetySystemVersionsWhichDoNotSupportPmode.Contains(compatibleSafetySystemVersionBeforeConvert);
        }

        /// <summary>
        /// Adds the module driver value and the selected channel value, subtracts the channel set's
        /// InOutFirstLast, and adds a fixed offset: 14 for inputs, or 10 for outputs plus 18 when
        /// the module also has input channels. instanceBSignature stays 0. Example: an output
        /// channel on a module with inputs, module value 500, InOutFirstLast 40 and
        /// ChannelInOuts[3] = 7 gives 0 + 500 - 40 + 28 + 7 = 495. subChannel picks the
        /// ChannelInOuts entry; bool channel sets are built from eight values, INT and DINT sets
        /// from one.
        /// </summary>
        public uint GetChannelBSignature(IDiverseModuleBitAddressInfo diverseModuleBitAddressInfo, ChannelCompositeKey channelKey, byte subChannel)
        {
            var instanceBSignature = 0;
            var moduleDriverBSignature = 0;
            var channelDriverBSignature  = 0;

            // Must run before any lookup, since the getters below read the static maps it fills.
            InitializeData();

            DirectionType directionTypeOfModuleDriver = GetDirectionTypeForModuleDriverWiring(diverseModuleBitAddressInfo.DiverseFChannel);

            ChannelSignatures channelDriverBSignatures;
            if (diverseModuleBitAddressInfo.DiverseFChannel.ChannelIsInput)
            {
                // First() throws if the channel lists no byte index; only the first index selects
                // the module value.
                moduleDriverBSignature = GetModuleDriverBSignature(ModuleCompositeKey.CreateNew(diverseModuleBitAddressInfo.DiverseFModule.FCrcSeedSupported, directionTypeOfModuleDriver, diverseModuleBitAddressInfo.DiverseFChannel.ByteIndicesForValuesInProfisafeArray.First()));
                channelDriverBSignatures = GetInputChannelSignatures(channelKey);
                channelDriverBSignature = 14;
            }
            else
            {
                moduleDriverBSignature = GetModuleDriverBSignature(ModuleCompositeKey.CreateNew(diverseModuleBitAddressInfo.DiverseFModule.FCrcSeedSupported, directionTypeOfModuleDriver, diverseModuleBitAddressInfo.DiverseFChannel.ByteIndicesForValuesInProfisafeArray.First()));
                channelDriverBSignatures = GetOutputChannelSignatures(channelKey);
                channelDriverBSignature = 10;
                // The extra 18 applies only to output channels; for an output-only module the
                // offset stays 10.
                if (diverseModuleBitAddressInfo.DiverseFModule.HasInputChannels)
                {
                    channelDriverBSignature += 18;
                }
            }

            // The sum is computed as int and then cast to uint, so in the default unchecked
            // context a negative total wraps, e.g. -1 becomes 4294967295.
            return (uint) (instanceBSignature + moduleDriverBSignature - channelDriverBSignatures.InOutFirstLast + channelDriverBSignature + channelDriverBSignatures.ChannelInOuts[subChannel]);
        }

        /// <summary>
        /// Outputs always get Output. Inputs get Input_P only when four conditions all hold: the
        /// version supports P mode, the data type is not DBool, the module has no CRC seed support,
        /// and the passivation setting equals the True value. Otherwise they get Input. Input_P
        /// keys are registered only with seed support false, so the seed check keeps this direction
        /// to keys that can exist.
        /// </summary>
        private DirectionType GetDirectionTypeForModuleDriverWiring(IDiverseFChannel diverseFChannel)
        {
            if (!diverseFChannel.ChannelIsInput)
            {
                return DirectionType.Output;
            }
            if (m_SafetySystemVersionSupportsPmode && diverseFChannel.ProfisafeDataType != ProfisafeDataType.DBool && !diverseFChannel.DiverseFModule.FCrcSeedSupported &&
                diverseFChannel.DiverseFModule.ChannelPassivationSetting == (int)F_PassivationWithRetentionSetting.True)
            {
                return DirectionType.Input_P;
            }
            return DirectionType.Input;
        }

        /// <summary>
        /// All three maps are read before the version is recorded, so the version is set last.
        /// </summary>
        private void InitializeData()
        {
            if (s_Store.NeedsCollection(m_CompatibleSafetySystemVersionBeforeConvert))
            {
                s_Store.ModuleDriverSignatures = ReadModuleDriverSignatures(m_RepositoryReader);
                s_Store.InputChannelDriverSignatures = ReadChannelDriverInputs(m_RepositoryReader);
                s_Store.OutputChannelDriverSignatures = ReadChannelDriverOutputs(m_RepositoryReader);
                s_Store.SetSafetySystemVersion(m_CompatibleSafetySystemVersionBeforeConvert);
            }
        }

        /// <summary>
        /// The exception message names only the byte index, although a wrong seed flag or direction
        /// also causes a miss, e.g. when the block for that seed setting was not known to the CPU.
        /// </summary>
        private int GetModuleDriverBSignature(ModuleCompositeKey moduleCompositeKey)
        {
            if (!s_Store.ModuleDriverSignatures.ContainsKey(moduleCompositeKey))
            {
                throw new FunctionalSignatureCalculationException(String.Format("Tried to access the invalid byteindex '{0}' of the module driver", moduleCompositeKey.ByteIndex));
            }
            return s_Store.ModuleDriverSignatures[moduleCompositeKey];
        }

        /// <summary>
        /// Five block and byte-name pairs, each with a distinct combination of seed flag and
        /// direction: seed true for Input and Output, seed false for Input, Input_P and Output.
        /// F_PSV2_13_RCV is read twice, once for each input direction. Receive blocks are read as
        /// Direct and send blocks as Documentation.
        /// </summary>
        private IDictionary<ModuleCompositeKey, int> ReadModuleDriverSignatures(IDriverBlocksBSignatureRepositoryReader repositoryReader)
        {
            var retMap = new Dictionary<ModuleCompositeKey, int>();
            AddSpecificModuleBSignatures("F_PS_SEEDPASS_RCV", AdnINPUT_DATA_BYTE,  FailsafeFixedBSignatureType.Direct,   DirectionType.Input,    true, repositoryReader, retMap);
            AddSpecificModuleBSignatures("F_PS_SEEDPASS_SEND", AdnOUTPUT_DATA_BYTE, FailsafeFixedBSignatureType.Documentation,   DirectionType.Output,   true, repositoryReader, retMap);
            AddSpecificModuleBSignatures("F_PSV2_13_RCV",       AdnINPUT_DATA_BYTE,       FailsafeFixedBSignatureType.Direct,   DirectionType.Input,    false, repositoryReader, retMap);
            AddSpecificModuleBSignatures("F_PSV2_13_RCV",       AdnINPUT_DATA_BYTE_P,     FailsafeFixedBSignatureType.Direct,   DirectionType.Input_P,    false, repositoryReader, retMap);
            AddSpecificModuleBSignatures("F_PSV2_13_SEND",       AdnOUTPUT_DATA_BYTE,     FailsafeFixedBSignatureType.Documentation,   DirectionType.Output,   false, repositoryReader, retMap);
            return retMap;
        }

        /// <summary>
        /// Reads values for byte index 0, 1, 2 and so on until TryResolveBSignature fails, so the
        /// keys run from 0 to the count minus one with no gaps. If the block is not known to the
        /// CPU, nothing is added. Dictionary.Add throws on a duplicate key, so each seed and
        /// direction combination must be read only once.
        /// </summary>
        private void AddSpecificModuleBSignatures(string moduleBlockName, string byteName, FailsafeFixedBSignatureType fixedBSignatureType, DirectionType directionType, bool seedSupported, IDriverBlocksBSignatureRepositoryReader reader, IDictionary<ModuleCompositeKey, int> map)
        {
            if (IsKnownToCpu(moduleBlockName))
            {
                var versionGuid = GetVersionGuid(moduleBlockName);
                var i = 0;
                int sig;
                while (reader.TryResolveBSignature(versionGuid, byteName, fixedBSignatureType,  i, out sig))
                {
                    map.Add(ModuleCompositeKey.CreateNew(seedSupported, directionType, (uint)i), sig);
                    i++;
                }
            }
        }

        /// <summary>
        /// Each known block adds two entries: one with the second key flag false using CHANNEL_V
        /// names, and one with it true using CHANNEL_Q names. Both share the same first value. For
        /// inputs the first value is read as Documentation and the channel values as Direct.
        /// </summary>
        private IDictionary<ChannelCompositeKey, ChannelSignatures> ReadChannelDriverInputs(IDriverBlocksBSignatureRepositoryReader repositoryReader)
        {
            var retMap = new Dictionary<ChannelCompositeKey, ChannelSignatures>();
            if (IsKnownToCpu("F_8BOOL_INPUT"))
            {
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DBool, false, false), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_INPUT"), DnINPUT_DATA_BYTE_V, FailsafeFixedBSignatureType.Documentation, -1), ReadCHANNEL_V(repositoryReader, "F_8BOOL_INPUT", FailsafeFixedBSignatureType.Direct ).ToArray()));
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DBool, true, false), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_INPUT"), DnINPUT_DATA_BYTE_V, FailsafeFixedBSignatureType.Documentation, -1), ReadCHANNEL_Q(repositoryReader, "F_8BOOL_INPUT", FailsafeFixedBSignatureType.Direct).ToArray()));
            }

            if (IsKnownToCpu("F_8BOOL_INPUT_NC"))
            {
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DBool, false, true), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_INPUT_NC"), DnINPUT_DATA_BYTE_V,    FailsafeFixedBSignatureType.Documentation, -1), ReadCHANNEL_V(repositoryReader, "F_8BOOL_INPUT_NC", FailsafeFixedBSignatureType.Direct).ToArray()));
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DBool, true, true), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_INPUT_NC"), DnINPUT_DATA_BYTE_V,    FailsafeFixedBSignatureType.Documentation, -1), ReadCHANNEL_Q(repositoryReader, "F_8BOOL_INPUT_NC", FailsafeFixedBSignatureType.Direct).ToArray()));
            }

            // F_INT_INPUT uses the VP_0 name with the third key flag false, while F_INT_INPUT_NC
            // uses V_0 with it true, so the two blocks fill different keys.
            if (IsKnownToCpu("F_INT_INPUT"))
            {
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DInt, false, false), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT"),      DnINPUT_DATA_BYTE_VP_0,    FailsafeFixedBSignatureType.Documentation, -1), new [] { repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT"),     DnCHANNEL_V, FailsafeFixedBSignatureType.Direct, -1) }));
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DInt, true, false), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT"),      DnINPUT_DATA_BYTE_VP_0,    FailsafeFixedBSignatureType.Documentation, -1), new [] { repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT"),     DnCHANNEL_Q, FailsafeFixedBSignatureType.Direct, -1) }));
            }

            if (IsKnownToCpu("F_INT_INPUT_NC"))
            {
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DInt, false, true), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT_NC"),   DnINPUT_DATA_BYTE_V_0,  FailsafeFixedBSignatureType.Documentation, -1), new [] { repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT_NC"),  DnCHANNEL_V, FailsafeFixedBSignatureType.Direct, -1) }));
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DInt, true, true), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT_NC"),   DnINPUT_DATA_BYTE_V_0,  FailsafeFixedBSignatureType.Documentation, -1), new [] { repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_INPUT_NC"),  DnCHANNEL_Q, FailsafeFixedBSignatureType.Direct, -1) }));
            }

            // DINT inputs are registered only with the third flag true, so a DDInt key with it
            // false is not found and GetInputChannelSignatures throws. The value channel name here
            // is lnCHANNEL_V rather than dnCHANNEL_V.
            if (IsKnownToCpu("F_DINT_INPUT"))
            {
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DDInt, false, true), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_INPUT"),  DnINPUT_DATA_BYTE_V_0, FailsafeFixedBSignatureType.Documentation, -1), new [] { repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_INPUT"), LnCHANNEL_V, FailsafeFixedBSignatureType.Direct, -1) }));
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DDInt, true, true), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_INPUT"),  DnINPUT_DATA_BYTE_V_0, FailsafeFixedBSignatureType.Documentation, -1), new [] { repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_INPUT"), DnCHANNEL_Q, FailsafeFixedBSignatureType.Direct, -1) }));
            }

            return retMap;
        }

        /// <summary>
        /// Mirrors the input reader with the fixed types swapped: the first value is read as Direct
        /// and the CHANNEL_V values as Documentation, while CHANNEL_Q values stay Direct.
        /// </summary>
        private IDictionary<ChannelCompositeKey, ChannelSignatures> ReadChannelDriverOutputs(IDriverBlocksBSignatureRepositoryReader repositoryReader)
        {
            var retMap = new Dictionary<ChannelCompositeKey, ChannelSignatures>();
            if (IsKnownToCpu("F_8BOOL_OUTPUT"))
            {
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DBool, false, false), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_OUTPUT"),  DnOUTPUT_DATA_BYTE_V,FailsafeFixedBSignatureType.Direct, -1), ReadCHANNEL_V(repositoryReader, "F_8BOOL_OUTPUT", FailsafeFixedBSignatureType.Documentation).ToArray()));
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DBool, true, false), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_OUTPUT"),  DnOUTPUT_DATA_BYTE_V, FailsafeFixedBSignatureType.Direct, -1), ReadCHANNEL_Q(repositoryReader, "F_8BOOL_OUTPUT", FailsafeFixedBSignatureType.Direct).ToArray()));
            }

            if (IsKnownToCpu("F_8BOOL_OUTPUT_NC"))
            {
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DBool, false, true), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_OUTPUT_NC"),   DnOUTPUT_DATA_BYTE_V,FailsafeFixedBSignatureType.Direct, -1), ReadCHANNEL_V(repositoryReader, "F_8BOOL_OUTPUT_NC", FailsafeFixedBSignatureType.Documentation).ToArray()));
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DBool, true, true), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_8BOOL_OUTPUT_NC"),   DnOUTPUT_DATA_BYTE_V,FailsafeFixedBSignatureType.Direct, -1), ReadCHANNEL_Q(repositoryReader, "F_8BOOL_OUTPUT_NC", FailsafeFixedBSignatureType.Direct).ToArray()));
            }

            // INT and DINT outputs are registered only with the third flag true, unlike
            // F_INT_INPUT on the input side.
            if (IsKnownToCpu("F_INT_OUTPUT"))
            {
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DInt, false, true), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_OUTPUT"),      DnOUTPUT_DATA_BYTE_V_0, FailsafeFixedBSignatureType.Direct, -1), new [] { repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_OUTPUT"),    DnCHANNEL_V, FailsafeFixedBSignatureType.Documentation, -1) }));
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DInt, true, true), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_OUTPUT"),      DnOUTPUT_DATA_BYTE_V_0, FailsafeFixedBSignatureType.Direct, -1), new [] { repositoryReader.ResolveBSignature(GetVersionGuid("F_INT_OUTPUT"),    DnCHANNEL_Q, FailsafeFixedBSignatureType.Direct, -1) }));
            }

            if (IsKnownToCpu("F_DINT_OUTPUT"))
            {
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DDInt, false, true), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_OUTPUT"),  DnOUTPUT_DATA_BYTE_V_0, FailsafeFixedBSignatureType.Direct,  -1), new [] { repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_OUTPUT"), LnCHANNEL_V, FailsafeFixedBSignatureType.Documentation, -1 ) }));
                retMap.Add(new ChannelCompositeKey(ProfisafeDataType.DDInt, true, true), new ChannelSignatures(repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_OUTPUT"),  DnOUTPUT_DATA_BYTE_V_0, FailsafeFixedBSignatureType.Direct, -1), new [] { repositoryReader.ResolveBSignature(GetVersionGuid("F_DINT_OUTPUT"),  DnCHANNEL_Q, FailsafeFixedBSignatureType.Direct, -1) }));
            }
            return retMap;
        }

        /// <summary>
        /// Lazy sequence of eight values for the names dnCHANNEL_V_0 to dnCHANNEL_V_7, each
        /// resolved with index -1. The callers' ToArray runs the reads at once, inside
        /// InitializeData. The version GUID is fetched again for each name.
        /// </summary>
        private IEnumerable<int> ReadCHANNEL_V(IDriverBlocksBSignatureRepositoryReader repositoryReader, String blockName, FailsafeFixedBSignatureType fixedBSignatureType)
        {
            for (var i = 0; i <= 7; i++)
            {
                yield return repositoryReader.ResolveBSignature(GetVersionGuid(blockName), String.Format("{0}{1}", DnCHANNEL_V_INDEX, i), fixedBSignatureType, -1 );
            }
        }

        /// <summary>
        /// Same as ReadCHANNEL_V, but each name has an underscore before the index, e.g.
        /// dnCHANNEL_Q_5.
        /// </summary>
        private IEnumerable<int> ReadCHANNEL_Q(IDriverBlocksBSignatureRepositoryReader repositoryReader, String blockName, FailsafeFixedBSignatureType fixedBSignatureType)
        {
            for (var i = 0; i <= 7; i++)
            {
                yield return repositoryReader.ResolveBSignature(GetVersionGuid(blockName), String.Format("{0}_{1}", DnCHANNEL_Q, i), fixedBSignatureType, -1);
            }
        }
        
        /// <summary>
        /// Same check-then-read pattern as GetModuleDriverBSignature; the message lists the three
        /// key parts to show which combination was not registered.
        /// </summary>
        private ChannelSignatures GetInputChannelSignatures(ChannelCompositeKey channelKey)
        {
            if (!s_Store.InputChannelDriverSignatures.ContainsKey(channelKey))
            {
                throw new FunctionalSignatureCalculationException(String.Format("Tried to access the invalid channel 'Type:{0}-Q:{1}-NC:{2}' of the channel driver", channelKey.DataType, channelKey.IsQualifier, channelKey.HasChannelPassivation));
            }

            return s_Store.InputChannelDriverSignatures[channelKey];
        }

        /// <summary>
        /// Output counterpart; the output map holds different key combinations for INT blocks than
        /// the input map.
        /// </summary>
        private ChannelSignatures GetOutputChannelSignatures(ChannelCompositeKey channelKey)
        {
            if (!s_Store.OutputChannelDriverSignatures.ContainsKey(channelKey))
            {
                throw new FunctionalSignatureCalculationException(String.Format("Tried to access the invalid channel 'Type:{0}-Q:{1}-NC:{2}' of the channel driver", channelKey.DataType, channelKey.IsQualifier, channelKey.HasChannelPassivation));
            }

            return s_Store.OutputChannelDriverSignatures[channelKey];
        }

        /// <summary>
        /// The Guid constructor throws on an empty or malformed string, so every caller first
        /// checks IsKnownToCpu for the same block name.
        /// </summary>
        private Guid GetVersionGuid(string blockName)
        {
            return new Guid(m_LibraryKnowHowPlus.GetSystemBlockVersionGuid(m_Fcpu, blockName));
        }

        /// <summary>
        /// A block counts as known when the library returns a non-empty version string for it on
        /// this CPU.
        /// </summary>
        private bool IsKnownToCpu(string blockName)
        {
            return !String.IsNullOrEmpty(m_LibraryKnowHowPlus.GetSystemBlockVersionGuid(m_Fcpu, blockName));
        }
    }
}
