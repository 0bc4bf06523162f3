/*
 * Wraps one block address operand, plus an optional percentage flag, and moves it between the
 * exchange XML, the engineering model and BRIVOBEX text. Import paths fill Attributes with an
 * AddressAttributesOpns, and the static Create, Export and percentage code cast Attributes back to
 * that type. Create checks the area against the defined attributes and then picks a factory call
 * by area, counting one ActPosition per created operand. The ImportBRIVOBEX overloads do not build
 * an instance. They read the attributes, build the address text with GetBRIVOBEXAbsString, and add
 * a "%" prefix when a HasPercentage child is true.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
#region Using Directives
using EOMAddress = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.MemoryMapping;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Xml;
#endregion
    /// <summary>
    /// Holds one address operand of a block together with an optional percentage flag, and converts
    /// it between the exchange XML, the engineering model and absolute address text for BRIVOBEX.
    /// </summary>
    public class AddressOpns : GeneralOpns
    {
        #region Constants

        /// <summary>
        /// Address format.
        /// </summary>
        public const string s_AbsoluteAccessBRIVOBEXFormat = "%{0}{1}";

        /// <summary>
        /// Address format.
        /// </summary>
        public const string s_AbsoluteOffsetBRIVOBEXFormat = "%{0}";
        #endregion

        #region Properties

        // Breaking changes to the main data structure; please inform all Openness developers!
        /// <summary>
        /// Gets or sets Percentage.
        /// </summary>
        public BooleanAttributeOpns Percentage { get; set; }

        // Breaking changes to the main data structure; please inform all Openness developers!
        /// <summary>
        /// Gets or sets a value indicating whether Percentage is defined.
        /// </summary>
        public bool IsPercentageDefined { get; set; }
        #endregion

        #region Exports

            //--------------------------
            // Address exporting
            //--------------------------
        private static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, GeneralOpns address)
        {
            // Checks the writer and the address, and requires the address to be an AddressOpns,
            // because the percentage part below is read through that cast.
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            if (address as AddressOpns == null)
            {
                throw new ArgumentNullException("address");
            }

            // When CanExport rejects the flags, nothing is written, not even an empty Address
            // element.
            if (address.CanExport(flags))
            {
                // <Address> ... </Address>
                xmlWriter.WriteStartElement("Address");

                // <Attribute ... />
                if (address.Language == ProgrammingLanguage.BRIVOBEX)
                {
                    // BRIVOBEX addresses go through the static BRIVOBEX export with a cast, so Attributes
                    // must be an AddressAttributesOpns whenever Language is BRIVOBEX.
                    AddressAttributesOpns.ExportBRIVOBEX(xmlWriter, (AddressAttributesOpns)address.Attributes, flags);
                }
                else
                {
                    // For non-BRIVOBEX languages the attributes export themselves, so a
                    // non-BRIVOBEX address may carry any attribute implementation.
                    address.Attributes.Export(xmlWriter, flags);
                }

                // <BooleanAttribute/>
                if (((AddressOpns)address).IsPercentageDefined)
                {
                    ((AddressOpns)address).Percentage.Export(xmlWriter, flags);
                }

                // The percentage BooleanAttribute is written as a child before this closes the
                // Address element, which matches where ImportBRIVOBEX looks for it.
                xmlWriter.WriteEndElement();
            }
        }
        #endregion

        #region CreateEOM

        /// <summary>
        /// Builds the model operand for one imported address and returns null for an informative
        /// address. The checks below require a dependency with a compile unit and an ident factory,
        /// plus a set Scope, Uid and OperationID. For LAD they also require ActPosition.
        /// </summary>
        internal static EOMAddress Create(
            AddressOpns address,
            CreateParameters createParams,
            ProgrammingLanguage language = ProgrammingLanguage.FBD)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            if (createParams == null)
            {
                throw new ArgumentNullException("createParams");
            }

            if (createParams.Dependency == null)
            {
                throw new ArgumentException("createParams.Dependency == null", "createParams");
            }

            if (createParams.Dependency.CompileUnit == null)
            {
                throw new ArgumentException("createParams.Dependency.CompileUnit == null", "createParams");
            }

            if (createParams.Dependency.FactoryForIdentData == null)
            {
                throw new ArgumentException("createParams.Dependency.FactoryForIdentData == null", "createParams");
            }

            if (!createParams.IsSetScope)
            {
                throw new ArgumentException("Scope should be set.", "createParams");
            }

            if (!createParams.IsSetUid)
            {
                throw new ArgumentException("Uid should be set.", "createParams");
            }

            if (!createParams.IsSetOperationID)
            {
                throw new ArgumentException("OperationID should be set.", "createParams");
            }

            if (language == ProgrammingLanguage.LAD && !createParams.IsSetActPosition)
            {
                throw new ArgumentException("ActPosition should be set.");
            }

            // This cast requires the attributes to be an AddressAttributesOpns, which every import
            // and Fill path in this class sets.
            AddressAttributesOpns addressAttributesOpns = (AddressAttributesOpns)address.Attributes;
            int refIdInt = createParams.Dependency.CompileUnit.RefID;

            // Address is informative, so no representation should be
            if (addressAttributesOpns.IsInformativeDefined &&
                addressAttributesOpns.IsInformative)
            {
                // The early return happens before the ActPosition increment at the end, so an
                // informative address uses no position.
                return null;
            }

            #region Attribute validation
            // Verify attributes
            if (addressAttributesOpns.Area == AreaOpns.DB && addressAttributesOpns.Type != "Block_DB")
            {
                // DBX address
                if (!addressAttributesOpns.IsBitOffsetDefined)
                {
                    // A DB-area address that is not typed Block_DB is a bit access into a data
                    // block, so it must carry a bit offset.
                    throw new UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_MissingBitOffset",
                        new MultilingualText("Address"),
                        new MultilingualText(createParams.ParentUid));
                }
            }
            else if (addressAttributesOpns.Area == AreaOpns.Local ||
                     addressAttributesOpns.Area == AreaOpns.Input ||
                     addressAttributesOpns.Area == AreaOpns.Output ||
                     addressAttributesOpns.Area == AreaOpns.Memory ||
                     addressAttributesOpns.Area == AreaOpns.Timer ||
                     addressAttributesOpns.Area == AreaOpns.Counter ||
                     addressAttributesOpns.Area == AreaOpns.PeripheryInput ||
                     addressAttributesOpns.Area == AreaOpns.PeripheryOutput)
            {
                // Not global data block address
                if (addressAttributesOpns.IsBlockNumberDefined)
                {
                    // Memory-style areas have no block of their own, so a defined block number is
                    // rejected here, before the value check below.
                    throw new UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_ForbiddenBlockNumber",
                        new MultilingualText(createParams.ParentUid));
                }

                if (addressAttributesOpns.BlockNumber < 0)
                {
                    throw new UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_InvalidValue",
                        new MultilingualText("BlockNumber"),
                        new MultilingualText(addressAttributesOpns.BlockNumber.ToString()),
                        new MultilingualText(createParams.ParentUid));
                }

                // Every memory-style area address must carry a bit offset, because the factory
                // calls below pass it as the operand offset.
                if (!addressAttributesOpns.IsBitOffsetDefined)
                {
                    throw new UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_MissingBitOffset",
                        new MultilingualText("Address"),
                        new MultilingualText(createParams.ParentUid));
                }
            }
            else if ((addressAttributesOpns.Area == AreaOpns.DB && addressAttributesOpns.Type == "Block_DB") ||
                     (addressAttributesOpns.Area == AreaOpns.FB && addressAttributesOpns.Type == "Block_FB") ||
                     (addressAttributesOpns.Area == AreaOpns.FC && addressAttributesOpns.Type == "Block_FC"))
            {
                // Global data block address
                // DB only
                if (addressAttributesOpns.IsBitOffsetDefined)
                {
                    // A whole-block reference (Block_DB, Block_FB or Block_FC) is given by block
                    // number alone, so a bit offset is rejected and a block number is required.
                    throw new UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_ForbiddenBitOffset",
                        new MultilingualText(createParams.ParentUid));
                }

                if (!addressAttributesOpns.IsBlockNumberDefined)
                {
                    throw new UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_MissingBlockNumber",
                        new MultilingualText(createParams.ParentUid));
                }

                // Areas that match no branch above, such as DI, or FB without the Block_FB type,
                // pass here without attribute checks.
                if (addressAttributesOpns.BlockNumber < 0)
                {
                    throw new UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_InvalidValue",
                        new MultilingualText("BlockNumber"),
                        new MultilingualText(addressAttributesOpns.BlockNumber.ToString()),
                        new MultilingualText(createParams.ParentUid));
                }
            }
            #endregion

            #region Factory Methods

            // identData stays null for an area with no case below, and that null is returned after
            // ActPosition is still incremented.
            EOMAddress identData = null;
            switch (addressAttributesOpns.Area)
            {
                case AreaOpns.PeripheryInput:
                case AreaOpns.PeripheryOutput:
                    // Inside this case the nested conditions resolve to PeripheralInput or
                    // PeripheralOutput and always to Byte access.
                    if (!FactoryForIdentDataEOMExtension.TryCreateGlobalDataForImport(
                        createParams.Dependency.FactoryForIdentData,
                        addressAttributesOpns.Area == AreaOpns.PeripheryInput ? OperandRange.PeripheralInput :
                        addressAttributesOpns.Area == AreaOpns.PeripheryOutput ? OperandRange.PeripheralOutput : OperandRange.Invalid,
                        (uint)addressAttributesOpns.BitOffset,
                        addressAttributesOpns.Area == AreaOpns.PeripheryInput || addressAttributesOpns.Area == AreaOpns.PeripheryOutput ? SimpleAccessModifier.Byte : SimpleAccessModifier.Unknown,
                        createParams.OperandType,
                        out identData))
                    {
                        // A factory that cannot create the operand is reported as an import
                        // failure tied to the parent element's uid.
                        throw new UserException(
                            "FeedbackOpenness",
                            "Openness_FeedBack_NothingIsImported",
                        new MultilingualText(String.Empty),
                            new MultilingualText(createParams.ParentUid));
                    }

                    break;

                case AreaOpns.Input:
                case AreaOpns.Output:
                case AreaOpns.Memory:
                case AreaOpns.Timer:
                case AreaOpns.Counter:
                    // These areas map straight to an operand range, and the bit offset goes in
                    // without an access modifier.
                    if (!FactoryForIdentDataEOMExtension.TryCreateGlobalDataForImport(
                        createParams.Dependency.FactoryForIdentData,
                        AreaOpnsMapper.AreaOpnsToOperandRange(addressAttributesOpns.Area),
                        (uint)addressAttributesOpns.BitOffset,
                        SimpleAccessModifier.Unknown,
                        createParams.OperandType,
                        out identData))
                    {
                        throw new UserException(
                            "FeedbackOpenness",
                            "Openness_FeedBack_NothingIsImported",
                        new MultilingualText(String.Empty),
                            new MultilingualText(createParams.ParentUid));
                    }

                    break;

                case AreaOpns.FB:
                case AreaOpns.FC:
                    // Block areas pass the block number instead of a bit offset.
                    if (!FactoryForIdentDataEOMExtension.TryCreateGlobalDataForImport(
                        createParams.Dependency.FactoryForIdentData,
                        AreaOpnsMapper.AreaOpnsToOperandRange(addressAttributesOpns.Area),
                        addressAttributesOpns.BlockNumber,
                        createParams.OperandType,
                        out identData))
                    {
                        throw new UserException(
                            "FeedbackOpenness",
                            "Openness_FeedBack_NothingIsImported",
                        new MultilingualText(String.Empty),
                            new MultilingualText(createParams.ParentUid));
                    }

                    break;

                case AreaOpns.DB:
                case AreaOpns.DI:
                    // DBs which can have more than 32b and are used for scalar types
                    if (createParams.IsSetWidth)
                    {
                        // With a width set, a numbered DB address is created from both bit offset
                        // and block number, for example bit offset 24 in block 3. DI and
                        // unnumbered DB addresses fall through to the plain bit-offset path.
                        if (addressAttributesOpns.IsBlockNumberDefined && addressAttributesOpns.Area != AreaOpns.DI)
                        {
                            // DBX 24.0 24 b
                            if (!FactoryForIdentDataEOMExtension.TryCreateGlobalDataForImport(
                                createParams.Dependency.FactoryForIdentData,
                                AreaOpnsMapper.AreaOpnsToOperandRange(addressAttributesOpns.Area),
                                (uint)addressAttributesOpns.BitOffset,
                                addressAttributesOpns.BlockNumber,
                                createParams.OperandType,
                                out identData))
                            {
                                throw new UserException(
                                    "FeedbackOpenness",
                                    "Openness_FeedBack_NothingIsImported",
                                new MultilingualText(String.Empty),
                                    new MultilingualText(createParams.ParentUid));
                            }

                            break;
                        }

                        goto case AreaOpns.Input;
                    }

                    // Without a width, array or block-typed operands are created by block number
                    // through the FB path, and any other operand type goes through the bit-offset
                    // path.
                    if (createParams.OperandType == TypeClass.Array.ToString() ||
                        createParams.OperandType == TypeClass.BlockType.ToString())
                    {
                        goto case AreaOpns.FB;
                    }
                    else
                    {
                        goto case AreaOpns.Input;
                    }

                case AreaOpns.Local:
                    // Local data takes only the bit offset and the operand type, with no operand
                    // range.
                    if (!FactoryForIdentDataEOMExtension.TryCreateLocalDataForImport(
                        createParams.Dependency.FactoryForIdentData,
                        (uint)addressAttributesOpns.BitOffset,
                        createParams.OperandType,
                        out identData))
                    {
                        throw new UserException(
                            "FeedbackOpenness",
                            "Openness_FeedBack_NothingIsImported",
                        new MultilingualText(String.Empty),
                            new MultilingualText(createParams.ParentUid));
                    }

                    break;
            }

            #endregion

            // Each created operand moves the shared ActPosition forward by one, so successive
            // addresses under the same CreateParameters get consecutive positions.
            createParams.ActPosition++;
            return identData;
        }
        #endregion

        #region Utilities

        #region Fill

        /// <summary>
        /// Only Attributes is filled from the model data, so Language keeps its default and no
        /// percentage is defined.
        /// </summary>
        internal static AddressOpns Fill(EOMAddress addressData)
        {
            AddressOpns addressOpns = new AddressOpns();
            addressOpns.Attributes = AddressAttributesOpns.Fill(addressData);
            return addressOpns;
        }

        /// <summary>
        /// Builds an AddressOpns from a BRIVOBEX node that implements the address interface, giving
        /// it a fresh uid from uidProvider.
        /// </summary>
        internal static AddressOpns FillAbsoluteAddress(Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessNode oNode, UIdProvider uidProvider)
        {
            if (oNode == null)
            {
                throw new ArgumentNullException("oNode");
            }

            if (uidProvider == null)
            {
                throw new ArgumentNullException("uidProvider");
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessAddress address =
                oNode as Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessAddress;

            // Offsets at or above int.MaxValue are clamped to int.MaxValue, so 70 stays 70 while
            // any larger value becomes int.MaxValue.
            int bitOffset = int.MaxValue;
            if (address.BitOffset < int.MaxValue)
            {
                bitOffset = (int)address.BitOffset;
            }

            // Set area for address: typed or non-typed, e.g. either MW10 or P#CONSTANT (P#70.4) but not %MW10 or %P#CONSTANT 
            AddressAttributesOpns addressAttributesOpns;
            // The area comes from the node's operand range and the type is the enum name of the
            // node's type.
            addressAttributesOpns = new AddressAttributesOpns(
                (int)AreaOpnsMapper.OperandRangeToAreaOpns(address.OpRange),
                address.Type.ToString(),
                bitOffset,
                uidProvider.GetUId());
            AddressOpns addressOpns = new AddressOpns(addressAttributesOpns, ProgrammingLanguage.BRIVOBEX);

            // Set percent aged state
            if (address.HasPercentage)
            {
                // This writes the same name, "HasPercentage", and value, "true", that
                // IsPercentAgedAddress looks for, so the flag survives an export and a later
                // ImportBRIVOBEX.
                addressOpns.Percentage = new BooleanAttributeOpns(
                    new BooleanAttributeAttributesOpns("HasPercentage", uidProvider.GetUId()),
                    "true",
                    ProgrammingLanguage.BRIVOBEX);
                addressOpns.IsPercentageDefined = true;
            }
            return addressOpns;
        }
        #endregion

        #region Import BRIVOBEX
        /// <summary>
        /// Reads one Address element and returns its BRIVOBEX text, or an empty string for an
        /// informative address.
        /// </summary>
        internal static string ImportBRIVOBEX(XmlReader xmlReader, Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessSupport BRIVOBEXOpennessSupport, string parentUId)
        {
            // Uses the overload without call-info, so the Address element must carry an area.
            StringBuilder sb = new StringBuilder();
            ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, false, parentUId);
            return sb.ToString();
        }

        /// <summary>
        /// Generate a string like "%W#16#0001", "%B3", "%DBX2.0", "%DBB3", "%DBW4", "%DBD6", "%DBC8", "%DBP10" in BRIVOBEX-style.
        /// See also <seealso cref="Siemens.Simatic.PlcLanguages.BlockLogic.StringUtilities.GetAbsString"/>.
        /// </summary>
        /// <param name="type">The type of the data which wants to get address</param>
        /// <param name="Address">Address to represent</param>
        /// <param name="uIdStr">The originator element's id, used for exception sending</param>
        /// <returns>The string in BRIVOBEX-style to representing address of an actual absolute address</returns>
        internal static string GetBRIVOBEXAbsString(string type, int Address, string uIdStr)
        {
            // The public overload always formats in the DataBlock operand range.
            return GetBRIVOBEXAbsString(type, Address, uIdStr, OperandRange.DataBlock);
        }

        /// <summary>
        /// Turns an offset into absolute address text through StringUtilities.GetAbsString. The
        /// type name must parse as a TypeClass, and the parsed type decides the operand width.
        /// </summary>
        private static string GetBRIVOBEXAbsString(string type, int Address, string uIdStr, OperandRange Area)
        {
            // The block number is always 0, so only the area, the type width and the offset
            // change the generated text.
            int BlockNumber = 0;
            TypeClass typeClass = TypeClass.Unknown;
            if (!Enum.TryParse<TypeClass>(type, out typeClass))
            {
                // A type name that does not parse as a TypeClass stops the import with the
                // originator's uid.
                throw new UserException(
                    "FeedbackOpenness",
                    "Opns_Fbk_UnknownType",
                    new MultilingualText(type),
                    new MultilingualText(uIdStr));
            }
            OperandWidth Width = typeClass.TypeToWidth();
            bool isAlignmentRelevant = false;
            Mnemonic mnemonic = Mnemonic.Default;
            // Alignment is off and the default mnemonic is used, so only area, width and offset
            // differ between calls.
            string actualAddress = StringUtilities.GetAbsString(BlockNumber, Area, Width, Address, isAlignmentRelevant, mnemonic);
            return actualAddress;
        }

        
        /// <summary>
        /// Appends to a caller's builder, so several addresses can be joined in one string.
        /// </summary>
        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessSupport BRIVOBEXOpennessSupport, string parentUId)
        {
            ImportBRIVOBEX(sb, xmlReader, BRIVOBEXOpennessSupport, false, parentUId);
        }

        /// <summary>
        /// Appends the BRIVOBEX text for one Address element to sb. Call-info callers pass true, and in
        /// that case an area is not allowed.
        /// </summary>
        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessSupport BRIVOBEXOpennessSupport, bool isCallInfoNameDefined, string parentUId)
        {
            // These locals receive whatever AddressAttributesOpns.Import finds, and their flags
            // record which attributes were present.
            string addressType = string.Empty;
            int blockNumber = 0;
            bool isBlockNumberDefined = false;
            int bitOffset = 0;
            bool isBitOffsetDefined = false;
            bool isInformative = false;
            bool isInformativeDefined = false;
            bool isUIdDefined = false;
            int uId = 0;

            AreaOpns area = AreaOpns.None;

            // Read all attributes from source
            AddressAttributesOpns.Import(
                xmlReader,
                parentUId,
                ref area,
                ref addressType,
                ref blockNumber,
                ref isBlockNumberDefined,
                ref bitOffset,
                ref isBitOffsetDefined,
                ref isInformative,
                ref isInformativeDefined,
                ref isUIdDefined,
                ref uId);

            // From here on, error messages name the address's own uid instead of its parent's.
            if (isUIdDefined)
            {
                parentUId = uId.ToString();
            }

            // AddressOpns should not have call info name atrr
            // In BRIVOBEX, absolute addressing does not support call info name attribute
            if ((isCallInfoNameDefined && area != AreaOpns.None)
                || (!isCallInfoNameDefined && area == AreaOpns.None))
            {
                // Area and call-info must not both be present or both be absent: true with an area
                // fails, and false with no area fails.
                throw new UserException(
                        "FeedbackOpenness",
                        "Opns_Fbk_NotSupportedTagOrAttr",
                        new MultilingualText("Address"),
                        new MultilingualText(parentUId));
            }

            // An informative address appends nothing to sb, and its child elements are not read
            // here.
            if (!isInformative)
            {
                if (!isUIdDefined)
                {
                    throw new UserException(
                       "FeedbackOpenness",
                       "Openness_FeedBack_MissingAttribute",
                       new MultilingualText("UId"),
                       new MultilingualText("Address"),
                       new MultilingualText(parentUId));
                }

                // attributes validation
                string addressString = string.Empty;
                if (isBlockNumberDefined && isBitOffsetDefined)
                {
                    // Block number and bit offset together are rejected, because each selects a
                    // different text form below.
                    throw new UserException(
                        "FeedbackOpenness",
                        "Opns_Fbk_NotSupportedTagOrAttr",
                        new MultilingualText("Address"),
                        new MultilingualText(parentUId));
                }

                // With area DB and block number 5, the format "%{0}{1}" gives "%DB5" from the enum
                // name. If the area has a bit offset but no type, addressString stays empty.
                if ((uint)area != 0
                    && isBlockNumberDefined)
                {
                    addressString = string.Format(s_AbsoluteAccessBRIVOBEXFormat, area, blockNumber.ToString());
                }
                else if ((uint)area != 0
                    && isBitOffsetDefined
                    && !string.IsNullOrEmpty(addressType))
                {
                    addressString = Siemens.Welrator.PlcLanguages.BlockLogic.Openness.AddressOpns.GetBRIVOBEXAbsString(addressType, bitOffset, parentUId, AreaOpnsMapper.AreaOpnsToOperandRange(area));
                }

                bool hasPercentage = false;
                // Moves past the Address start tag, and only the first child element is checked
                // for a percentage flag.
                xmlReader.Read();

                if (xmlReader.IsStartElement())
                {
                    switch (xmlReader.Name)
                    {
                        case "BooleanAttribute":

                            // The child is read through its own subtree, and Skip then moves the
                            // main reader past the whole child element.
                            XmlReader tempSubtree = xmlReader.ReadSubtree();
                            tempSubtree.MoveToContent();
                            BooleanAttributeOpns attribute = new BooleanAttributeOpns(
                                tempSubtree,
                                ProgrammingLanguage.BRIVOBEX,
                                parentUId);
                            if (!hasPercentage)
                            {
                                hasPercentage = IsPercentAgedAddress(attribute);
                            }

                            xmlReader.Skip();
                            break;
                    }
                }

                // The percentage flag adds one leading "%" to whatever text was built, including
                // an empty string.
                addressString = DecorateAddress(addressString.ToString(), BRIVOBEXOpennessSupport, hasPercentage);
                sb.Append(addressString);
            }
        }

        /// <summary>
        /// Check if the given attribute indicates the percentage representation of the address.
        /// </summary>
        protected static bool IsPercentAgedAddress(BooleanAttributeOpns attribute)
        {
            // The flag counts only when the name is defined and exactly "HasPercentage" and the
            // value is exactly "true", because the comparison is case-sensitive.
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            BooleanAttributeAttributesOpns attributeAttr = (BooleanAttributeAttributesOpns)attribute.Attributes;
            return attributeAttr.IsNameDefined &&
                    attributeAttr.Name == "HasPercentage" &&
                    attribute.Value.Equals("true");
        }

        /// <summary>
        /// BRIVOBEXOpennessSupport is accepted but not read, and the text changes only when
        /// isPercentAged is true.
        /// </summary>
        private static string DecorateAddress(string address, Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport.ISCLOpennessSupport BRIVOBEXOpennessSupport, bool isPercentAged)
        {
            if (isPercentAged)
            {
                address = string.Format(s_AbsoluteOffsetBRIVOBEXFormat, address);
            }
            return address;
        }
        #endregion
        #endregion

        #region GeneralOpns implemented methods
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.FBD, string parentUId = "", object extraParams = null)
        {
            // BRIVOBEX addresses are read through ImportBRIVOBEX instead, so this instance import
            // refuses BRIVOBEX.
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                // BRIVOBEX addresses are read through ImportBRIVOBEX instead, so this instance import
                // refuses BRIVOBEX.
                throw new Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicException
                    ("Import method does not supported in BRIVOBEX language!");
            }
            // When the attributes carry their own uid, it replaces parentUId for the error below.
            this.Attributes = new AddressAttributesOpns(xmlReader, parentUId);
            if (((AddressAttributesOpns)this.Attributes).IsUIdDefined)
            {
                parentUId = ((AddressAttributesOpns)this.Attributes).UId.ToString();
            }
            this.Language = language;
            XmlReader subtree2 = xmlReader.ReadSubtree();
            subtree2.MoveToContent();
            // Any node after the start tag other than the closing tag means the Address has
            // content, and this import accepts none.
            bool moreTag =
               !subtree2.IsEmptyElement && subtree2.Read() && subtree2.NodeType != XmlNodeType.EndElement;
            if (moreTag)
            {
                throw new UserException(
                       "FeedbackOpenness",
                       "Opns_Fbk_NotSupportedTagOrAttr",
                       new MultilingualText(parentUId));
            }
        }

        //--------------------------
        // Address exporting
        //--------------------------
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // Delegates to the static export, which checks the export flags and writes the
            // percentage child.
            Export(xmlWriter, flags, this);
        }

        public override void Clear()
        {
            // Resets to an empty FBD address with no percentage, so a later Export writes only the
            // empty attributes.
            this.Attributes = new AddressAttributesOpns();
            this.Language = ProgrammingLanguage.FBD;

            this.Percentage = new BooleanAttributeOpns();
            this.IsPercentageDefined = false;
        }
        #endregion

        #region Constructor
        public AddressOpns()
        { }

        public AddressOpns(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.FBD, string parentUId = "", object extraParams = null)
        {
            // Builds the instance through Import, so a BRIVOBEX language throws here as well.
            this.Import(xmlReader, language, parentUId, extraParams);
        }

        // Breaking changes to the main data structure; please inform all Openness developers!
        public AddressOpns(AddressAttributesOpns addressAttributesOpns, ProgrammingLanguage language)
        {
            this.Attributes = addressAttributesOpns;
            this.Language = language;
        }
        #endregion

        /// <summary>
        /// Copies base state through the base constructor, then the percentage flag and the
        /// Percentage reference.
        /// </summary>
        public AddressOpns(AddressOpns address)
            : base(address)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            IsPercentageDefined = address.IsPercentageDefined;
            Percentage = address.Percentage;
        }


        #region IAttribute and IEquatable Members

        /// <summary>
        /// Two AddressOpns objects are equal when the equals method
        /// for all fields of the class return true.
        /// </summary>
        /// <param name="obj">An object derived from AddressOpns class.</param>
        /// <returns>Indicator if the compared objects are equal.</returns>
        public override bool Equals(object obj, bool isImport)
        {
            // 2. If parameter cannot be cast to point return false.
            AddressOpns address = obj as AddressOpns;
            // A null or non-AddressOpns argument compares unequal.
            if (address == null)
            {
                return false;
            }

            // 3. Return true if the fields match.
            AddressAttributesOpns thisAttr = (AddressAttributesOpns)this.Attributes;
            IOpnsAttribute compareAttr = address.Attributes;

            // Only the attributes are compared, so two addresses that differ only in percentage
            // are equal.
            return thisAttr.Equals(compareAttr, isImport);
        }

        public override bool Equals(object obj)
        {
            // 2. If parameter cannot be cast to point return false.
            AddressOpns address = obj as AddressOpns;
            if (address == null)
            {
                return false;
            }

            // 3. Return true if the fields match.
            IOpnsAttribute thisAttr = this.Attributes;
            IOpnsAttribute compareAttr = address.Attributes;

            // Unlike the overload above, this one compares the attributes through the shared
            // helper, with no import mode.
            return OpnsStaticHelper2.AreObjectsEquals(thisAttr, compareAttr);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        public override Object Clone()
        {
            // Cloning goes through the copy constructor, so the clone keeps the same percentage
            // state.
            return new AddressOpns(this);
        }
    }
}
