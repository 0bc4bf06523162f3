/*
 * Reports, for a block GUID and an isBmcBlock flag, whether that GUID is on a fixed exception list
 * for one category of offset, size or bit-size check, or for the VARef state check. Each public
 * method chooses its arrays from the flag. Four of them, for non-BMC blocks, first test a shared
 * version list (s_PlusVersions or s_TComVersions) and then a list of their own, while for BMC
 * blocks they test only a separate s_Bmc list. Two methods return false for every BMC block
 * without any lookup. All lists are private static readonly arrays built once at type
 * initialization, and nothing in the class writes to them, so every result depends only on the
 * arguments.
 */
using System;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    /// <summary>
    /// The class has no mutable fields, so each method is a pure function of its arguments. A
    /// malformed GUID string in any initializer would make the Guid constructor throw
    /// FormatException during type initialization, which surfaces as TypeInitializationException on
    /// the first use of any member.
    /// </summary>
    internal static class LibraryExceptionLists
    {
        /// <summary>
        /// Returns false for every BMC block, and the &amp;&amp; short-circuit means the list is
        /// not even scanned then. Otherwise it returns true only for a GUID in s_ClassicBitSize. No
        /// version list is consulted here, unlike the Plus checks.
        /// </summary>
        public static bool IgnoredClassicBitSize(Guid guid, bool isBmcBlock)
        {
            return !isBmcBlock && s_ClassicBitSize.Contains(guid);
        }

        /// <summary>
        /// For a BMC block only s_BmcPlusOffsets decides, and s_PlusVersions and s_PlusOffsets are
        /// never consulted, so a GUID found only on those gives false. Example: {59a3b859-...} with
        /// isBmcBlock false is not in s_PlusVersions but is found in s_PlusOffsets, giving true;
        /// with isBmcBlock true it is absent from s_BmcPlusOffsets, giving false.
        /// </summary>
        public static bool IgnoredPlusOffset(Guid guid, bool isBmcBlock)
        {
            if (isBmcBlock)
            {
                return s_BmcPlusOffsets.Contains(guid);
            }
            // The version check runs first and || short-circuits, so a GUID in s_PlusVersions
            // returns true without scanning s_PlusOffsets; the result is the same either way, only
            // the work differs.
            return IgnoredPlusVersion(guid) || s_PlusOffsets.Contains(guid);
        }

        /// <summary>
        /// Same shape as IgnoredPlusOffset but with the size lists: BMC blocks look only at
        /// s_BmcPlusSize, and other blocks pass if the GUID is in s_PlusVersions or s_PlusSize. A
        /// GUID in s_PlusVersions is therefore excepted from both the Plus offset and the Plus size
        /// checks on non-BMC blocks, so editing that list changes both results.
        /// </summary>
        public static bool IgnoredPlusSize(Guid guid, bool isBmcBlock)
        {
            if (isBmcBlock)
            {
                return s_BmcPlusSize.Contains(guid);
            }
            // As in IgnoredPlusOffset, both operands are pure lookups, so swapping them would
            // change only how many entries are scanned, not the result.
            return IgnoredPlusVersion(guid) || s_PlusSize.Contains(guid);
        }

        /// <summary>
        /// BMC blocks consult only s_BmcTComBitSize, and other blocks pass if the GUID is in
        /// s_TComVersions or s_TComBitSize. Example: {1fcc4a9b-...} is not in s_TComVersions but is
        /// in s_TComBitSize, so with isBmcBlock false the result is true; s_BmcTComBitSize lacks
        /// it, so with isBmcBlock true the result is false.
        /// </summary>
        public static bool IgnoredTComBitSize(Guid guid, bool isBmcBlock)
        {
            if (isBmcBlock)
            {
                return s_BmcTComBitSize.Contains(guid);
            }
            // A non-BMC GUID in neither list yields false; there is no fallback to the BMC list.
            return IgnoredTComVersion(guid) || s_TComBitSize.Contains(guid);
        }

        /// <summary>
        /// Shares s_TComVersions with IgnoredTComBitSize, so any GUID there is excepted from both
        /// TCom checks on non-BMC blocks. Example: {6508100d-...} is absent from s_TComOffsets but
        /// present in s_TComVersions, so this returns true for it when isBmcBlock is false. BMC
        /// blocks look only at s_BmcTComOffsets.
        /// </summary>
        public static bool IgnoredTComOffset(Guid guid, bool isBmcBlock)
        {
            if (isBmcBlock)
            {
                return s_BmcTComOffsets.Contains(guid);
            }
            // A GUID absent from both lists costs a full scan of each before false is returned.
            return IgnoredTComVersion(guid) || s_TComOffsets.Contains(guid);
        }

        /// <summary>
        /// Unlike the other two TCom checks, this one never reads s_TComVersions, so a GUID listed
        /// only there returns false. BMC blocks always get false, and the &amp;&amp; keeps
        /// s_TComSize from being scanned for them.
        /// </summary>
        public static bool IgnoredTComSize(Guid guid, bool isBmcBlock)
        {
            return !isBmcBlock && s_TComSize.Contains(guid);
        }

        /// <summary>
        /// Each flag value has its own list here, and neither is combined with a version list.
        /// Non-BMC blocks use s_VolatileBitSize and BMC blocks use s_BmcVolatileBitSize, so a GUID
        /// on one list gives false under the other flag.
        /// </summary>
        public static bool IgnoredVolatileBitSize(Guid guid, bool isBmcBlock)
        {
            if (!isBmcBlock)
            {
                return s_VolatileBitSize.Contains(guid);
            }
            // On the BMC path the non-BMC list is not scanned, so a GUID such as {2c70d989-...}
            // from s_VolatileBitSize returns false here.
            return s_BmcVolatileBitSize.Contains(guid);
        }

        /// <summary>
        /// Takes no BMC flag; one list serves every block kind. Some entries are written in
        /// uppercase hex, which the Guid constructor parses to the same value as lowercase, so
        /// letter case in the source has no effect on matching.
        /// </summary>
        public static bool IgnoredVARefStates(Guid guid)
        {
            return s_VARefWhiteList.Contains(guid);
        }

        /// <summary>
        /// Called by IgnoredPlusOffset and IgnoredPlusSize, and by them only on the non-BMC path.
        /// IgnoredClassicBitSize does not use it.
        /// </summary>
        private static bool IgnoredPlusVersion(Guid guid)
        {
            return s_PlusVersions.Contains(guid);
        }

        /// <summary>
        /// Called by IgnoredTComBitSize and IgnoredTComOffset on the non-BMC path only.
        /// IgnoredTComSize and IgnoredVolatileBitSize do not call it.
        /// </summary>
        private static bool IgnoredTComVersion(Guid guid)
        {
            return s_TComVersions.Contains(guid);
        }

        /// <summary>
        /// Read only by IgnoredClassicBitSize when isBmcBlock is false. Every lookup into this and
        /// the other arrays is a linear scan through Enumerable.Contains using Guid value equality,
        /// so the order of entries does not affect results.
        /// </summary>
        private static readonly Guid[] s_ClassicBitSize = new Guid[]
        {
            new Guid("{8442daa6-3a3c-4591-b8f1-1cafe094c499}"), // TRIGGER
            new Guid("{0db6b4ec-163d-4278-8733-9f1cf9029cbb}")  // P_TRIGGER
        };

        /// <summary>
        /// Consulted only for non-BMC blocks by IgnoredVolatileBitSize; BMC blocks use
        /// s_BmcVolatileBitSize instead. The grouping comments inside are labels only and play no
        /// part in the lookup.
        /// </summary>
        private static readonly Guid[] s_VolatileBitSize = new Guid[]
        {
            // Instruction-Blöcke 
            new Guid("{2c70d989-7282-4768-b229-c3a97412905e}"), // DataState
            new Guid("{9379af8e-10fc-412b-b87e-496a5784339c}"), // IpSetNetworkParameters
            new Guid("{68cda5f6-ea97-40f2-a653-75a91c4516eb}"), // DataReadState
            new Guid("{82d4f41b-f8ec-4ccc-b39a-706fa6947c80}"), // DataWriteState
            new Guid("{e8a94251-2da0-48a6-b4a3-72b5f51fa0bc}"), // TextInputState
            new Guid("{7af48eac-d761-4728-bfc5-adfcb4d057a9}"), // TextInputResponseState   FB431

            // ProtecliveSafetyInterface.Integration.Welrator_S71200
            new Guid("{12664527-9774-473b-89a4-a8b8bb38c496}"),
            new Guid("{6f22e3cf-dece-474f-8730-9f6c4ed025ee}"),
            new Guid("{1e5480e2-1d39-473e-8018-e19e6ff60582}"),
            new Guid("{17510443-95c7-4bd8-a16b-2c6f7470b0ee}"),
            new Guid("{fc16b4a1-9ce3-4342-ba14-056d6cfa9606}"),

            // TextInputResponseState FB431
            new Guid("{9428800d-ffd6-4a3f-88f0-00d65c564f0c}"),
            new Guid("{31de8532-5b54-4510-8d2a-c5f08a13c11d}"),
            new Guid("{ca3c2033-a6eb-4394-9469-15b19b8ac3c7}")
        };
        
        /// <summary>
        /// Entries here apply to two checks at once, Plus offsets and Plus size, and only for
        /// non-BMC blocks, because IgnoredPlusOffset and IgnoredPlusSize both test this list before
        /// their own.
        /// </summary>
        private static readonly Guid[] s_PlusVersions = new Guid[]
        {
            // Plus Version
            // Standard.S7_200
            new Guid("{c108ff96-7c62-4d14-8c91-0c7cca3b6008}"),
            // LED.V1
            new Guid("{68da0e6d-d782-b88c-ea0b-ea59d172228d}"),
            // smart_Displays.SI_HMI_SetRecipeAliasTable.SI_HMI_SetRecipeAliasTable
            new Guid("{18b6cfe0-dcc4-9bae-61f8-bbec377dcaa3}")
        };
        
        /// <summary>
        /// Consulted after s_PlusVersions by IgnoredPlusOffset for non-BMC blocks. Its first eight
        /// entries also appear in s_TComVersions, so those GUIDs also pass IgnoredTComOffset and
        /// IgnoredTComBitSize on non-BMC blocks. Removing one from this list leaves those TCom
        /// results unchanged.
        /// </summary>
        private static readonly Guid[] s_PlusOffsets = new[]
        {
            // SafetyControl_A_Det_MotRelays
            new Guid("{6508100d-4047-b868-e7d6-1e840ad9cf31}"),
            new Guid("{59019ec9-ad9e-9e64-9af6-b00d3c0d708b}"),
            new Guid("{6188e7fc-cf70-b67f-bed1-ce1edf2d6aff}"),
            new Guid("{fc076096-f0fa-24e3-875c-8a3cface2e7e}"),
            new Guid("{bad64b59-4c7a-14eb-7e2d-1b6675905867}"),
            new Guid("{1acdd014-e1f9-321d-7f09-8825e44a18c9}"),
            new Guid("{2f2237e2-e22b-af8d-2473-c1d267954951}"),
            new Guid("{1d8571d1-a67e-7e47-d7fa-0a8a9d0a0bec}"),
            // LED.V1
            new Guid("{59a3b859-b371-42b6-baff-2c09dfe62a5a}")
        };
        
        /// <summary>
        /// Consulted after s_PlusVersions by IgnoredPlusSize for non-BMC blocks only; BMC blocks
        /// use s_BmcPlusSize. Its last entry, {9493623f-...}, also appears in s_TComOffsets, so
        /// that GUID is excepted from the TCom offset check as well.
        /// </summary>
        private static readonly Guid[] s_PlusSize = new[]
        {
            // SafetyControl_M_EMERGENCY_STOP_2_L
            new Guid("{936e0e88-ac2d-4902-be0b-bcaa813f87c1}"),
            // SafetyControl_M_System_Mode
            new Guid("{cc1e8d1d-5505-4871-ae0c-204a2b090824}"),
            // SafetyControl_M_LightCurtain--2-Lines-w-Muting
            new Guid("{58b550bf-f8eb-47c2-a508-df706746c441}"),
            // Eingabe_digital_sicher_Test
            new Guid("{d2b660d5-a392-49f8-b773-fdaaa2490758}"),
            // Kommando_sicher_Bewegungsbegrenzung_2PB_Test
            new Guid("{a814e2df-0115-47ae-b71f-38a6c4562cf4}"),
            // Kommando_sicher_Bewegungsbegrenzung_2PB_Test_Test
            new Guid("{9493623f-a7ba-44eb-b10a-27d828a89d73}")
        };

        /// <summary>
        /// This list is read on every non-BMC call to IgnoredTComBitSize or IgnoredTComOffset
        /// before their own lists. A GUID written more than once matches just as if written once,
        /// since Contains stops at the first hit.
        /// </summary>
        private static readonly Guid[] s_TComVersions = new Guid[]
        {
            // Advanced
            // Standard.S7_1500
            new Guid("{1876ae8f-2956-4d06-b4d6-4852d4fa976a}"),  
            // Manual.V1
            new Guid("{52ff7a11-de91-4749-94ab-05c54fddae38}"), 
            // Standard.S7_1200
            new Guid("{9e56b54a-40f9-4167-8055-4a044f71a484}"),
            // LED.V1
            new Guid("{727fd772-8898-4e8b-bc29-3d137ba8e5f4}"),
            // ProtecliveSafetyInterface.
            //    Integration.Welrator_F_ET200SP
            new Guid("{a0e100f2-436b-41b9-b53f-f14f6631000d}"),
            // StandardInterface
            new Guid("{1fe14022-eacf-44ec-b78d-21dbf038423a}"),
            // Plus
            // SafetyControl_A_Det_MotRelays
            new Guid("{6508100d-4047-b868-e7d6-1e840ad9cf31}"),
            new Guid("{59019ec9-ad9e-9e64-9af6-b00d3c0d708b}"),
            new Guid("{6188e7fc-cf70-b67f-bed1-ce1edf2d6aff}"),
            new Guid("{fc076096-f0fa-24e3-875c-8a3cface2e7e}"),
            new Guid("{bad64b59-4c7a-14eb-7e2d-1b6675905867}"),
            new Guid("{1acdd014-e1f9-321d-7f09-8825e44a18c9}"),
            // Standard.S7_200
            new Guid("{00a6ef11-0448-16a9-f536-1b3bd246b77d}"),
            // SafetyControl_M_System_Mode
            new Guid("{2f2237e2-e22b-af8d-2473-c1d267954951}"),
            // SafetyControl_E_PRELONGING_FUNCTION
            new Guid("{1d8571d1-a67e-7e47-d7fa-0a8a9d0a0bec}"),
            // ParaX_PKE_PNU_IND_IN
            new Guid("{8e87fc24-45b9-9029-5e01-04db953124c6}"),
            // ParaR_PNU_IND_IN
            new Guid("{894f8d33-5a9b-4f5b-abf0-bd91a3ab93e5}"),
            // ParaR_PVA_IND_IN
            new Guid("{004badbd-c8db-403f-902c-27fe6185a95c}"),
            // ParaX_PNU_WRITE
            new Guid("{f9ecb566-3603-42ea-8a34-a74a43ae885f}"),
            // StandardInterface
            new Guid("{7e5b9b60-3cfa-4c24-9bc2-409a5964e7a6}"),
            // SafetyControl_M_LightCurtain--2-Lines-w-Muting
            new Guid("{90c55d30-adf8-43fb-98b5-3b7dc0ea5a0e}"),
            // D2Model_Enabling_PSwitch
            new Guid("{732ab19d-999b-4d34-a081-43d15c3a4f89}"),
            // Safety_Control_M_AcknowledgeModeCommand
            new Guid("{3bd8bdfb-e44d-4664-aec3-1e8693e755c9}"),
            // Voltage_Faults
            new Guid("{408472c8-fe56-43ed-8b43-86756e112f04}"),
            new Guid("{732ab19d-999b-4d34-a081-43d15c3a4f89}"),
            // Safety_Eingabe_Einzelsignal
            new Guid("{69b0f79b-974e-43c4-b81d-35a0ad1fdd83}"),
            // StandardInterface
            new Guid("{18d4a598-c2a8-4a66-922d-9060bf8beaec}"),
            // ProtecliveSafetyInterface.I_
            //    ntegration.Welrator_F_ET200SP
            new Guid("{fa336c3c-7463-445d-9ed8-ff9e3d917d92}"),
            // Safety_Eingabe_Einzelsignal
            new Guid("{69b0f79b-974e-43c4-b81d-35a0ad1fdd83}"),
            // Eingabe_digital_sicher_Test
            new Guid("{505f99a8-6096-3bea-873e-4a08ed7fbabf}"),
            new Guid("{505f99a8-6096-3bea-873e-4a08ed7fbabf}"),
            // Kommando_sicher_Bewegungsbegrenzung_2PB_Test
            new Guid("{97ff4f81-7d54-481f-9570-fb562137b219}"),
            // Kommando_sicher_Bewegungsbegrenzung_2PB
            new Guid("{97aacdd3-e679-4036-b39a-8dd5a2b15290}"),
            // D2_digital_sicher_LS_Test
            new Guid("{d9549f96-4426-454c-81dc-e737fe57f547}"),
            // UrAbstVerboten_Kasten_Plausibilisiert
            new Guid("{ef2839b2-be2f-4b1d-a16e-29f27c55879e}"),
            // GetParametersFromDB
            new Guid("{ab93097e-3c5f-4c68-aa4e-8d5e87a4d13f}"),
            // Downhole_Bit
            new Guid("{121b8c2e-b59e-4bd2-9479-08244925a04d}"),
            new Guid("{59cf13ef-b148-4b3a-bf4c-648a115f1427}"),
            // SetParametersToDB
            new Guid("{eda948b3-dc79-4a65-ae92-19129f3a0953}"),
            // UpbackStatus.Check_Parameters
            new Guid("{d5383d34-70e7-456a-b676-a5b5f487d8a5}"),
            // PadlockStatus
            new Guid("{88a52e14-4481-4a06-be04-0e9893483f26}"),
            new Guid("{68c320c7-5c92-43d6-ab31-26e6f2453717}"),
            // TOF_TS_Cascade
            new Guid("{9436c59d-cf95-4d3c-9db5-98549b87a4bc}"),
            // con_Object_Disable_Monitoring
            new Guid("{d20177fa-8cca-47f7-80d4-1fa5b8ff8492}"),
            // Drive_Status
            new Guid("{9f74cad0-2086-4a4a-842e-c458d27a4d1d}"),
            // Mutingsensor_Sequence.MutingSensorSequence
            new Guid("{c607193a-2aec-4923-bda6-d6e95a9db953}"),
            // con_TOF_Switch_Times_DTS0
            new Guid("{7db24c8e-48e3-4c0a-b571-7b8879cdd3dd}"),
            // con_Device_Configuration_Details_Zred
            new Guid("{dc3768af-8071-4f08-9bff-3a556120b9ec}"),
            // Mode_Resetdominant_WithDiag
            new Guid("{b9d3194f-a868-4f46-8b06-0066e5e5eef9}"),
            new Guid("{161a206d-6475-4c79-9c1b-c1d8b14c4bc5}"),
            new Guid("{635d15d8-cbc4-44fe-9edf-0779acb7752e}"),
            new Guid("{8a30d4a2-638c-4e9e-850a-6a56cb0cf248}"),
            new Guid("{dd7274db-6750-49ff-8f17-5de56790390c}"),
            // CAdjust_ACompare
            new Guid("{26060741-103a-4dcb-993b-2d7ffb053b36}"),
            // ADDRESS_TO_AREA
            new Guid("{4c3271e5-875a-480c-8293-6a30460b8961}"),
            // blkRXMF
            new Guid("{a0c5351b-167f-4c35-9910-2d3bac36c0f1}"),
            // o_seriell01
            new Guid("{7d261612-3a2c-48c4-897f-38efe847a1d5}")
        };   

        /// <summary>
        /// Consulted by IgnoredTComBitSize after s_TComVersions, for non-BMC blocks. Its last entry
        /// is the same GUID as the last entry of s_PlusOffsets, so that GUID is excepted from both
        /// the Plus offset and the TCom bit-size checks.
        /// </summary>
        private static readonly Guid[] s_TComBitSize = new Guid[]
        {
            // Advanced
            // Standard.S7_1500
            new Guid("{bbce2594-7703-43db-a4a3-7cf1093ba7e0}"),  
            // Manual.V1
            new Guid("{63cb0dc2-819b-11e2-9e55-3e796188709b}"),  
            // Standard.S7_1200
            new Guid("{5a0198ab-b528-42ce-b9c4-e473595fa239}"),
            // Plus
            // Standard.S7_200
            new Guid("{dab43ef8-e544-4dd0-ba99-0108c2526583}"), 
            // SafetyControl_A_Det_MotRelays
            new Guid("{1fcc4a9b-0c91-42b9-9e3e-4c48c315346a}"), 
            // SafetyControl_M_LightCurtain--2-Lines-w-Muting
            new Guid("{0a360eac-b917-4b92-a796-b134d4090d9b}"),
            // SafetyControl_M_System_Mode
            new Guid("{55cd53f5-18f1-406b-9ccf-241aa7bbbbf6}"),
            // LED.V1
            new Guid("{59a3b859-b371-42b6-baff-2c09dfe62a5a}")
        };

        /// <summary>
        /// Consulted by IgnoredTComOffset after s_TComVersions, for non-BMC blocks. Every entry of
        /// s_TComSize also appears here, but IgnoredTComSize does not read this list. A GUID added
        /// here is therefore not excepted from the size check unless it is also added to
        /// s_TComSize.
        /// </summary>
        private static readonly Guid[] s_TComOffsets = new Guid[]
        {
            new Guid("{e8a94251-2da0-48a6-b4a3-72b5f51fa0bc}"), // TextInputState
            new Guid("{7af48eac-d761-4728-bfc5-adfcb4d057a9}"), // TextInputResponseState   FB431
            new Guid("{1fcc4a9b-0c91-42b9-9e3e-4c48c315346a}"), // SafetyControl_A_Det_MotRelays
            new Guid("{7d786e81-079f-4cee-8a26-244dda8e5f5b}"), // GetParametersFromDB
            new Guid("{9a60aec8-6ae2-4d4f-8009-34966b2015a2}"), // SetParametersToDB
            new Guid("{77b9ce55-233b-4d48-aeca-ae03c1d72405}"), // SafetyControl_M_System_Mode
            new Guid("{09f8697b-6586-4364-9be5-cb14d0099699}"), // PadlockStatus
            new Guid("{0a8b35a3-f5ea-4d82-9e72-248ddd148f11}"), // Drive_Status
            new Guid("{ff3cc927-e5d9-4792-b87a-e1118e803505}"), // ParaX_PVA_IND_OUT
            new Guid("{c6306c5a-ddfd-4cd0-87f0-d5994e5e5395}"), // ParaX_PNU_IND_OUT
            new Guid("{ac6bf9d3-f4a2-4a0d-9173-1e617e4da148}"), // ParaX_PKE_PNU_IND_OUT
            new Guid("{b2c80842-3102-4c68-b322-65f1f94f2928}"), // D2_digital_LS_Test
            new Guid("{44670a37-b6c1-4a4c-ad7c-6a76580959c5}"), // Voltage_Faults
            new Guid("{f74b84f0-b7da-4fc2-bc47-ef08dcbb9523}"), // D2_digital_LS_Test
            new Guid("{d15b0ed2-b99c-432e-908f-cb2a7e9c6c97}"), // con_MotionMonitoring_ChTimes
            new Guid("{622c0a1e-84fc-47f8-bba2-3e66d36e6508}"), // con_MotionMonitoring_AccuTestTimes
            new Guid("{45b21004-d992-486b-b35e-b7cae4b3d013}"), // Downhole_Bit
            new Guid("{9452ec24-7b61-4dc7-b25c-e2fec2bf4acd}"), // ParaR_PVA_IND_IN
            new Guid("{9723d55c-e1e1-4bd9-bd01-f53712aa7334}"), // ParaR_PNU_IND_IN
            new Guid("{64c35365-a164-42b2-9656-d7d412ff06b5}"), // ParaX_PKE_PNU_IND_IN
            new Guid("{c971c9ae-3274-4406-8a50-4f52604dced2}"), // con_ZeroSpeed_ChTimes
            new Guid("{39e3fc39-ece0-4d97-823d-f0624e1b76b3}"), // con_ZeroSpeed_AccuTestTimes
            new Guid("{6160aab9-71a7-4cfb-984f-5b19fe80cbc0}"), // ParaX_PNU_WRITE
            new Guid("{f6e05ef8-071d-4dff-b479-5f2ef7ff9b4f}"), // ParaX_PVA_WRITE
            new Guid("{87917398-b7ab-4ea3-b9fe-a81d425f175c}"), // ParaX_ReqOutput
            new Guid("{18d4a598-c2a8-4a66-922d-9060bf8beaec}"), // Token
            new Guid("{fa336c3c-7463-445d-9ed8-ff9e3d917d92}"), // Token_Partner
            new Guid("{69b0f79b-974e-43c4-b81d-35a0ad1fdd83}"), // Token_Status
            new Guid("{33df9c5c-fb3a-4616-b4b5-9c26e054178f}"), // Safety-Eingabe-Einzelsignal
            new Guid("{61a2d058-6e0c-459b-b7e3-1a47e37b593f}"), // Kommando-sicher-Bewegungsbegrenzung-2PB
            new Guid("{11951f4c-c129-44e6-a3a8-a4a10e875e7a}"), // Kommando-sicher-Bewegungsbegrenzung-2PB
            new Guid("{be195895-e904-4849-87a2-758bf64fd499}"), // D2-digital-sicher-LS-Test
            new Guid("{5ffb6a30-6aeb-4b5e-9053-ca65b7541fd2}"), // UrAbstVerboten-Kasten-Plausibilisiert
            new Guid("{6bb48b2d-2b83-41c9-91fe-7a3daace77a9}"), // UrAbstVerboten-Kasten-Plausibilisiert
            new Guid("{311d84a5-7bcd-4081-ad6a-2a7e386ef5c9}"), // Eingabe-digital-sicher-Test
            new Guid("{bed1eace-441c-40c4-9505-8a6175cbd575}"), // Eingabe-digital-sicher-Test
            new Guid("{9493623f-a7ba-44eb-b10a-27d828a89d73}"), // Kommando-sicher-Bewegungsbegrenzung-2PB-Test
            new Guid("{730b9554-d9e4-46f2-afc8-5276ecd9a418}"), // Kommando-sicher-Bewegungsbegrenzung-2PB-Test
            new Guid("{51216f90-f013-4e14-94cb-d0f2fe12d7dc}"), // TOF-TS-Cascade
            new Guid("{9428800d-ffd6-4a3f-88f0-00d65c564f0c}"), // TextInputResponseState   FB431
            new Guid("{265b9302-8657-edf2-6b09-7f8741f43222}"), // con-Object-Disable-Monitoring-e8605d3b32344a61b3d1068ace15e7e21
            new Guid("{c5ae926e-a312-4c08-a7a1-eaa1b35a4c5f}"), // con-Object-Disable-Monitoring-e8605d3b32344a61b3d1068ace15e7e21
            new Guid("{2e584c0c-46d3-4242-833d-426bffc648f5}") // con-Object-Disable-Monitoring-e8605d3b32344a61b3d1068ace15e7e21
        };

        /// <summary>
        /// Read only by IgnoredTComSize for non-BMC blocks. No version list comes before it, so
        /// this list alone decides that check.
        /// </summary>
        private static readonly Guid[] s_TComSize = new Guid[]
        {
            new Guid("{d15b0ed2-b99c-432e-908f-cb2a7e9c6c97}"), // con_MotionMonitoring_ChTimes
            new Guid("{622c0a1e-84fc-47f8-bba2-3e66d36e6508}"), // con_MotionMonitoring_AccuTestTimes
            new Guid("{45b21004-d992-486b-b35e-b7cae4b3d013}"), // Downhole_Bit
            new Guid("{9452ec24-7b61-4dc7-b25c-e2fec2bf4acd}"), // ParaR_PVA_IND_IN
            new Guid("{9723d55c-e1e1-4bd9-bd01-f53712aa7334}"), // ParaR_PNU_IND_IN
            new Guid("{64c35365-a164-42b2-9656-d7d412ff06b5}"), // ParaX_PKE_PNU_IND_IN
            new Guid("{33df9c5c-fb3a-4616-b4b5-9c26e054178f}"), // Safety-Eingabe-Einzelsignal
            new Guid("{61a2d058-6e0c-459b-b7e3-1a47e37b593f}"), // Kommando-sicher-Bewegungsbegrenzung-2PB
            new Guid("{5ffb6a30-6aeb-4b5e-9053-ca65b7541fd2}"), // UrAbstVerboten-Kasten-Plausibilisiert
            new Guid("{6bb48b2d-2b83-41c9-91fe-7a3daace77a9}"), // UrAbstVerboten-Kasten-Plausibilisiert
            new Guid("{bed1eace-441c-40c4-9505-8a6175cbd575}") // Eingabe-digital-sicher-Test
        };

        /// <summary>
        /// Sole source for IgnoredTComOffset on BMC blocks; s_TComVersions and s_TComOffsets play
        /// no part then. Its first three entries equal those of s_BmcPlusOffsets, so those GUIDs
        /// pass both the Plus and the TCom offset checks for BMC blocks.
        /// </summary>
        private static readonly Guid[] s_BmcTComOffsets = new Guid[]
        {
            new Guid("{098cf5d7-f074-470b-903f-d23771cafcc8}"), // SafetyControl_E_PRELOCKING_FUNCTION
            new Guid("{1ecc5766-eef5-4a97-9938-1a02c61f55db}"), // SafetyControl_E_PRELOCKING_FUNCTION
            new Guid("{4c95c38f-69a9-4c71-9e8b-40e6a6a1d983}"), // SafetyControl_A_CPU_Mode
            new Guid("{b082240c-c238-408c-9edb-f9d81cb0b47b}"), // SafetyControl_M_Safety_Mode
            new Guid("{3e929a69-4078-428e-b016-cf165cea3750}"), // SafetyControl_OperationMode
            new Guid("{bda7d48d-d62a-4ca1-8f94-04ce94545c7a}"), // CardID
            new Guid("{173fc4eb-412e-4eba-83d6-de1656325b7d}"), // Diag_Structure
            new Guid("{7098ed02-752c-4a82-9f59-21be19a5e020}"), // Diag_Information
            new Guid("{4bee0e33-253f-4f34-a3f0-fc7ba2211e60}"), // FB_Voltage_Integrator_With_Diag_Info_Out
            new Guid("{3c0a6d5e-5da8-4a04-b5d6-71661b9ade28}") // FB_Using_FCs_TOF_TS_Cascade
        };

        /// <summary>
        /// Sole source for IgnoredTComBitSize on BMC blocks. {3e929a69-...} and {4bee0e33-...} are
        /// also in s_BmcTComOffsets, so they are excepted from both of those TCom checks for BMC
        /// blocks.
        /// </summary>
        private static readonly Guid[] s_BmcTComBitSize = new Guid[]
        {
            new Guid("{3c2831f1-aec4-4e31-8135-e75556c88ed2}"), // SafetyControl_M_Safety_Mode
            new Guid("{3e929a69-4078-428e-b016-cf165cea3750}"), // SafetyControl_OperationMode
            new Guid("{4bee0e33-253f-4f34-a3f0-fc7ba2211e60}") // FB_Voltage_Integrator_With_Diag_Info_Out
        };

        /// <summary>
        /// Sole source for IgnoredPlusOffset on BMC blocks; s_PlusVersions is not consulted for
        /// them.
        /// </summary>
        private static readonly Guid[] s_BmcPlusOffsets = new Guid[]
        {
            new Guid("{098cf5d7-f074-470b-903f-d23771cafcc8}"), // SafetyControl_E_PRELOCKING_FUNCTION
            new Guid("{1ecc5766-eef5-4a97-9938-1a02c61f55db}"), // SafetyControl_E_PRELOCKING_FUNCTION
            new Guid("{4c95c38f-69a9-4c71-9e8b-40e6a6a1d983}") // SafetyControl_A_CPU_Mode
        };

        /// <summary>
        /// Sole source for IgnoredPlusSize on BMC blocks; neither s_PlusVersions nor s_PlusSize is
        /// read on that path.
        /// </summary>
        private static readonly Guid[] s_BmcPlusSize = new Guid[]
        {
            new Guid("{7f2ab054-7486-4890-a49a-084bca45de31}"), // SafetyControl_OperationMode
            new Guid("{8b2067e0-d90d-4260-a373-f23049edcfb5}") // SafetyControl_OperationMode
        };

        /// <summary>
        /// Used by IgnoredVolatileBitSize only when isBmcBlock is true; s_VolatileBitSize is not
        /// checked then.
        /// </summary>
        private static readonly Guid[] s_BmcVolatileBitSize = new Guid[]
        {
            new Guid("{76a61c0d-54d8-438a-bb67-dfd0f1f859c3}"), // IndivIdentifier
            new Guid("{5486ddb8-ce94-4903-a688-de7e72234354}"), // Diag_Structure
            new Guid("{2171d87c-98d0-40a9-a28f-ae38f40b96a8}") // Diag_Information
        };
        
        /// <summary>
        /// Read by IgnoredVARefStates for every block kind. Some values here also occur in other
        /// lists, for example {4c3271e5-...} in s_TComVersions, but each list is looked up on its
        /// own, so membership here has no effect on the offset and size checks. The lowercase
        /// {14b52d11-...} and uppercase {14B52D11-...} entries parse to the same Guid value.
        /// </summary>
        private static readonly Guid[] s_VARefWhiteList = new Guid[]
        {
            new Guid("{7dadc26e-8929-47b2-ba0e-6e3fdb652b0e}"), // debugGuid     ARM_State_ID
            new Guid("{2d42418f-79b7-43ca-90b0-52eec406206f}"), // debugGuid     Rx-Q0-MSG-ID-B1
            new Guid("{ec26e84c-19f5-4d4e-bbc4-7fc4f8886f6b}"), // debugGuid     ii
            new Guid("{386d7491-1563-41bc-8231-35c078ee0e5b}"), // debugGuid     START_0
            new Guid("{d2d3138b-2bc5-448a-a24f-347071eda62d}"), // debugGuid     version_1
            new Guid("{3c50d2b1-9c16-41b5-840c-ef5d1a072f7a}"), // debugGuid     v_time1
            new Guid("{a83a14bd-30c0-40a1-b299-e5cd42966a2c}"), // debugGuid     Lucky-Waiting-time
            new Guid("{7c854fb6-fc71-4834-99d7-c04036666005}"), // debugGuid     M0.1
            new Guid("{f68aabed-be45-44a3-9612-5fcad11607f0}"), // debugGuid     StartValue-Tank
            new Guid("{015a5cf5-ea14-4b57-873e-e9c7ff1085ea}"), // debugGuid     i
            new Guid("{199b96e1-00f1-4ef4-97ae-cf055b2bc904}"), // debugGuid     Start_val
            new Guid("{ecb441f8-50f7-4292-b82c-e81db39c43b9}"), // debugGuid     ADR_L=B#16#0
            new Guid("{32f3eaa4-8fd7-481c-88b2-059ca95f9608}"), // debugGuid     TimeStamp
            new Guid("{4c3271e5-875a-480c-8293-6a30460b8961}"), // debugGuid     i_Address4
            new Guid("{a0c5351b-167f-4c35-9910-2d3bac36c0f1}"), // debugGuid     i_AnyPointer5
            new Guid("{7d261612-3a2c-48c4-897f-38efe847a1d5}"), // debugGuid     i_Band2
            new Guid("{ff1a69f5-9376-4cb9-ac8f-ad5aca5a630b}"), // debugGuid     i_Any2
            new Guid("{e1c8dde8-6706-4bfe-b998-88e701bbb70f}"), // debugGuid     i_Array3
            new Guid("{441203c3-a066-4ea2-8a07-de2dad9ba97c}"), // debugGuid     i_Bit3
            new Guid("{089fcf2c-8c4d-4b2f-80b2-cd59fb16510b}"), // debugGuid     i_Bool4
            new Guid("{d77782d3-d7fc-4059-a8ee-f8947d0e080f}"), // debugGuid     i_Byte5
            new Guid("{a9418065-f265-4fe0-84e2-6fabb5aa8a7a}"), // debugGuid     i_Char3
            new Guid("{af5ea551-4a08-43a7-89da-9b36528e041b}"), // debugGuid     i_Counter2
            new Guid("{585ddf72-76c8-48d9-aaaa-043015293d6c}"), // debugGuid     i_Date4
            new Guid("{a443a27e-e0f7-4085-a62d-3ce708b49af8}"), // debugGuid     i_DateAndTime3
            new Guid("{56d140f6-1be6-44e5-9095-75fffbfbbe1b}"), // debugGuid     i_Double5
            new Guid("{6308b4aa-accc-4f32-9027-685cc367c9c1}"), // debugGuid     i_DWord5
            new Guid("{0cae742d-90ea-4126-8405-ee193f0bf81e}"), // debugGuid     i_Int4
            new Guid("{3b1eba89-1885-4157-9c91-e95f2c34418c}"), // debugGuid     i_LDateAndTime6
            new Guid("{551b5907-10af-45c8-b426-e2c642a3b23d}"), // debugGuid     i_Pointer3
            new Guid("{a0e43521-8ba5-4c3d-bdbf-27839e43d275}"), // debugGuid     i_Real5
            new Guid("{b9981604-2a70-11e3-b824-82176188709b}"), // debugGuid     i_Temp2
            new Guid("{5d01acbe-c0cf-4797-b293-7d4eadaac062}"), // debugGuid     i_Temp3
            new Guid("{9bdbb94b-dda7-4f2a-9180-1ac1ebce29cd}"), // debugGuid     i_Text4
            new Guid("{004badbd-c8db-403f-902c-27fe6185a95c}"), // debugGuid     i_Time5
            new Guid("{f9ecb566-3603-42ea-8a34-a74a43ae885f}"), // debugGuid     i_Timer3
            new Guid("{02b6c754-1b55-4ee1-b5cd-ba439379812f}"), // debugGuid     i_USInt5
            new Guid("{039330e9-8aa0-422f-a018-76ab7aec078c}"), // debugGuid     i_UInt4
            new Guid("{a87dc8d9-dc6e-4438-bcaa-6dc1136d920e}"), // debugGuid     i_ULInt5
            new Guid("{f3a88abd-22ac-4575-b36f-32c2b5df91b6}"), // debugGuid     i_DInt4
            new Guid("{01b31c4e-88cb-4a63-a43a-6a7cbd97ab25}"), // debugGuid     i_DTL4
            new Guid("{7e5b9b60-3cfa-4c24-9bc2-409a5964e7a6}"), // debugGuid     i_Int2
            new Guid("{90c55d30-adf8-43fb-98b5-3b7dc0ea5a0e}"), // debugGuid     i_LInt3
            new Guid("{092b5294-cad3-418b-9150-c47080790340}"), // debugGuid     status_param_sent_new_value
            new Guid("{d70b6ff4-fe84-4c18-ae94-53d2f8a3cfcd}"), // debugGuid     tset_fb_200
            new Guid("{4ef1f6a4-2d2e-4f81-9ea3-8ad759a20133}"), // debugGuid     LS_output_copy3
            new Guid("{fb520c2b-f0c5-4062-a80d-e050ea7f61c0}"), // debugGuid     LS_output_copy2
            new Guid("{f443ad6d-b474-4396-993f-87572d756221}"), // debugGuid     LS_output_copy1
            new Guid("{57a84ac8-da50-4e74-a1db-72f63757c09b}"), // debugGuid     LS_output_copy
            new Guid("{a404bc2d-679c-42a0-a553-35f385c3bc4f}"), // debugGuid     FreigabeBit_nach__FC_2_verkettung.ausgang_7
            new Guid("{3d3d5006-9cce-46b4-8418-ee2d7188d757}"), // debugGuid     FreigabeBit_nach__FC_1_verkettung.ausgang_7
            new Guid("{14b52d11-4428-4826-9b75-5de540b8a127}"), // debugGuid     FB51_Debug_1.
            new Guid("{098cf5d7-f074-470b-903f-d23771cafcc8}"), // Plus_offset
            new Guid("{a97180e1-80f0-4876-994b-3951e9791a83}"), // Plus_offset
            new Guid("{0db1121f-1b42-4ac9-ba11-971d5a654b47}"),
            new Guid("{1ecc5766-eef5-4a97-9938-1a02c61f55db}"), // Plus_offset
            new Guid("{4c95c38f-69a9-4c71-9e8b-40e6a6a1d983}"), // Plus_offset
            new Guid("{a426aa37-7e0a-4269-98dc-03598d7ab896}"), // Mutingsensor_Sequence.MutingSensorSequence           0.2
            new Guid("{b68abb5f-a80b-4c58-9eb6-509f7dc11d48}"), // Mutingsensor_Sequence.MutingSensorSequence   
            new Guid("{4bee0e33-253f-4f34-a3f0-fc7ba2211e60}"), // FB_Voltage_Integrator_With_Diag_Info_Out
            new Guid("{0573bd90-f3b4-48da-a114-c09973444aa1}"), // SafetyControl_M_System_Mode.SafetyControl_M_System_Mode    
            new Guid("{f559a321-f558-4c45-9a6d-691fc8ce9027}"),
            new Guid("{624133b5-a5f3-4a9a-9f47-fdf8e9ea06f0}"),
            new Guid("{783881d6-ac12-4b37-a0e6-d1f5bf9552f8}"), // SafetyControl_M_System_Mode.SafetyControl_M_System_Mode  
            new Guid("{c0561852-c1c9-4988-85ca-42019d6b426c}"), // SafetyControl_M_EMERGENCY_STOP_2_L_R.SafetyControl_M_EMERGENCY_STOP_2_L_R
            new Guid("{eee960ac-802f-4fe4-99a7-1197868c8a32}"), // Check_Condition
            new Guid("{37542c6f-54f7-47ee-9c14-4b6eebe86a40}"), // Check_Condition
            new Guid("{809CD7A1-A831-48EF-B231-B4D84815D887}"), //ARM_State_ID Dplus
            new Guid("{97DF0953-9425-405D-AE05-8D6A238C67A0}"), //Rx-Q0-MSG-ID-B1 Dplus
            new Guid("{0B7683E2-6B09-423D-9B84-2AF210164022}"), //ii    Dplus
            new Guid("{C3215381-A2EA-430A-BBE0-66269029BF6B}"), //START_0   Dplus
            new Guid("{EFE8E945-5478-46D1-8E60-CB7B8C9DE48D}"), //debugGuid     version_1   Dplus
            new Guid("{FFA80F86-51CC-4F56-9B2D-6688E1382ADB}"), //Lucky_Waiting_time    Dplus
            new Guid("{14B52D11-4428-4826-9B75-5DE540B8A127}"), //FB51_Debug_1  Dplus
            new Guid("{24DC3791-7186-443E-98EA-1AE4D52E6F26}"), //add   Dplus
            new Guid("{C4011902-988B-41D9-B7CF-9EFCF6FCAF61}"), //add   Dplus
            new Guid("{38E1BF87-DDCD-45D0-8BF6-483EDBB5570E}"), //Rx_state  Dplus
            new Guid("{359F4DC4-295A-4874-B799-26B37C7A681C}"), //debugGuid     value_stateMachine  Dplus
            new Guid("{190209F5-DF5C-473D-8918-891B02355C55}") //substate    Dplus
        };

    }
}
