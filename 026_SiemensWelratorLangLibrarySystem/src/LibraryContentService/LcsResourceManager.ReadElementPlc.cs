/*
 * Reads one PLC element of a library element description from an XmlReader and records what it
 * finds, both on the element node's per-family spezifica and in the resource manager's shared
 * lookup tables. The loop dispatches on each node name. Family must come first, because later
 * sections look up the spezifica under the first family read there, and NameList uses the language
 * spezifica left by ProgrammingLanguages. NameList triggers most registration: block numbers,
 * names, version and type info, OB numbers or instruction keywords, each checked against entries
 * stored by earlier elements. After the loop, per-family spezifica are compared or registered by
 * VersionGuid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    internal sealed partial class LcsResourceManager : ILCSResourceManagerPrivate, ILCSResourceManagerInternal, IDlc
    {
        /// <summary>
        /// Returns with the reader positioned on the closing PLC tag, which it does not consume.
        /// Family names found are appended to plcFamilyList, which the caller owns, and neededLl is
        /// copied onto the spezifica created for the families of this element.
        /// </summary>
        private void Read_Element_PLC(XmlReader reader, InternalElementNode internalElementNodeElement, List<string> plcFamilyList, long neededLl)
            {
                // Both stay null until a Family node is read. Every later section that indexes
                // PlcSpecificaHt by familyName or iterates plcFamilyArray depends on Family having
                // come first inside the PLC element.
                string[] plcFamilyArray = null;
                string familyName = null;
                // One name dictionary per call. Each SpecificName entry maps its NameKind
                // attribute to its Name attribute, and the whole dictionary becomes the
                // SpecificName of the spezifica shared by this element's families.
                PEDictionary<string, string> specificName = new PEDictionary<string, string>();
                // Holds the spezifica returned by the most recent Language element. The NameList
                // section reads its ToolTipResId and HelpId, so ProgrammingLanguages must precede
                // NameList for LibType elements and OB master copies.
                InternalElementLangSpezifica internalElementLangSpezifica = null;

                // The loop ends only when the reader sits on the closing PLC tag. Every case must
                // move the reader forward, otherwise the same node is dispatched again without
                // end.
                while (!((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == "PLC")))
                {
                    string xmlNodeName = reader.Name;

                    // The switch matches on the node name alone, not on the node type, so a
                    // closing tag with a handled name would enter its case a second time. This is
                    // why each case finishes by calling reader.Read() to step off its own closing
                    // tag.
                    switch (xmlNodeName)
                    {
                        case "Family":
                            // Example: the text " A B C " is trimmed to "A B C" and then split on
                            // single spaces into ["A","B","C"].
                            familyName = reader.ReadString();
                            familyName = familyName.Trim();
                            plcFamilyArray = familyName.Split(' ');

                            {
                                bool firstFamilyArrayItem = true;
                                // A single spezifica object is created and stored under every
                                // family of this Family element. All of these families therefore
                                // share the SpecificName, parts, needed features and forbid
                                // conditions that later sections write through familyName.
                                InternalElementPLCSpezifica internalElementPLCSpezifica = new InternalElementPLCSpezifica(internalElementNodeElement.TreeType);
                                internalElementPLCSpezifica.NeededLl=neededLl;
                                foreach (var item in plcFamilyArray)
                                {
                                    string plcFamily = item;
                                    // plcFamilyList grows by every family in text order. Because
                                    // the caller supplies the list, it can collect families across
                                    // several calls.
                                    plcFamilyList.Add(plcFamily);
                                    internalElementNodeElement.PlcSpecificaHt.Add(plcFamily, internalElementPLCSpezifica);

                                    // The first family becomes the reference: familyName is reset
                                    // to it, and later sections reach the shared spezifica through
                                    // it. The remaining families are recorded in EqualPlCs, which
                                    // is created on the second family. For ["A","B","C"],
                                    // familyName ends as "A" and EqualPlCs holds "B" and "C". A
                                    // single family leaves EqualPlCs null.
                                    if (!firstFamilyArrayItem)
                                    {
                                        if (internalElementPLCSpezifica.EqualPlCs == null)
                                        {
                                            internalElementPLCSpezifica.EqualPlCs = new List<string>();
                                        }
                                        internalElementPLCSpezifica.EqualPlCs.Add(plcFamily);
                                    }
                                    else
                                    {
                                        familyName = plcFamily;
                                        firstFamilyArrayItem = false;
                                    }
                                }
                            }

                            // Steps the reader on from where ReadString stopped, so that the
                            // switch does not dispatch Family again.
                            reader.Read();
                            break;
                        case "ProgrammingLanguages":
                            // Read ProgrammingLanguages
                            while (!((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == "ProgrammingLanguages")))
                            {
                                // Only element nodes named Language are handed on.
                                // Read_Element_Language receives the reader at the Language start
                                // tag together with the first family's spezifica, and only the
                                // result of the last Language is kept.
                                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "Language"))
                                {
                                    internalElementLangSpezifica = Read_Element_Language(reader, internalElementNodeElement.PlcSpecificaHt[familyName]);
                                }
                                reader.Read();
                            }
                            // Moves off the closing ProgrammingLanguages tag.
                            reader.Read();
                            break;
                        case "NameList":
                            
                            // Read Namelist
                            while (!((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == "NameList")))
                            {
                                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "SpecificName"))
                                {
                                    // Each SpecificName entry is read from its NameKind and Name
                                    // attributes. A Name may hold several space-separated values,
                                    // which later sections split.
                                    specificName.Add(reader.GetAttribute("NameKind"), reader.GetAttribute("Name"));
                                }
                                reader.Read();
                            }
                            // An LDT entry is required in every NameList. Later code reads
                            // SpecificName["LDT"] directly, without checking for it.
                            if (!specificName.ContainsKey("LDT"))
                            {
                                throw new BlockLogicException("NameKind LDT-name is mandatory in Namelist. Please specify it!");
                            }

                            // Because all families share the spezifica, this single assignment
                            // gives every family of the element the same name list.
                            internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName = specificName;

                            // Only LibType, LibBasicType and LibInstruction elements register type
                            // info, block numbers, names and classic names. LibOBMasterCopy and
                            // Instruction have their own branches below, and other kinds register
                            // nothing in this case.
                            if ((internalElementNodeElement.IsLibraryElement == "LibType") || (internalElementNodeElement.IsLibraryElement == "LibBasicType") || (internalElementNodeElement.IsLibraryElement == "LibInstruction"))
                            {
                                // Creates the per-family type info bucket for this TypeGuid on
                                // first sight, so the later indexed Add into this table always
                                // finds the key.
                                if (!m_TypeGuidPlcHtTypeInfoHt.ContainsKey(internalElementNodeElement.TypeGuid))
                                {
                                    m_TypeGuidPlcHtTypeInfoHt.Add(internalElementNodeElement.TypeGuid, new PEDictionary<string, TypeInfoContainer>());
                                }

                                // numTest is reused as the out target for every TryParse below.
                                // Only the values parsed in the split loops are passed on.
                                int numTest;

                                // Elements in the "Add New DB" tree must be LibBasicType and must
                                // give at least one of SDT, UDT or FBT as a single integer. Each
                                // kind present registers the VersionGuid for that block class
                                // across all the element's families. Example: SDT "5" with no UDT
                                // or FBT registers BlockClass.Sdt only, while SDT "5 6" fails
                                // Int32.TryParse on the whole string and throws.
                                if (internalElementNodeElement.TreeType == "Add New DB")
                                {
                                    if (internalElementNodeElement.IsLibraryElement != "LibBasicType")
                                    {
                                        throw new BlockLogicException("Currently only for LibBasicType it is possible to specify, if this element is creatable with AddNewDB");
                                    }

                                    // found records whether any of the SDT, UDT or FBT kinds was
                                    // present. It is checked once all three have been tried.
                                    bool found = false;
                                    string sdtNrString;

                                    if (internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName.TryGetValue("SDT", out sdtNrString))
                                    {
                                        // no. of structured DT for PLC family
                                        if (!Int32.TryParse(sdtNrString, out numTest))
                                        {
                                            throw new BlockLogicException("Name of NameKind SDT must be a number. '" + sdtNrString + "' is no number.");
                                        }

                                        StoreVersionGuidForBlocktypeAndPlc(plcFamilyArray, BlockClass.Sdt, internalElementNodeElement);
                                        found = true;
                                    }

                                    string udtNrString;
                                    // The UDT and FBT checks follow the same pattern as SDT and
                                    // register BlockClass.Udt and BlockClass.Fbt respectively.
                                    if (internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName.TryGetValue("UDT", out udtNrString))
                                    {
                                        if (!Int32.TryParse(udtNrString, out numTest))
                                        {
                                            throw new BlockLogicException("Name of NameKind UDT must be a number. '" + udtNrString + "' is no number.");
                                        }

                                        StoreVersionGuidForBlocktypeAndPlc(plcFamilyArray, BlockClass.Udt, internalElementNodeElement);
                                        found = true;
                                    }

                                    string fbtNrString;
                                    if (internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName.TryGetValue("FBT", out fbtNrString))
                                    {
                                        if (!Int32.TryParse(fbtNrString, out numTest))
                                        {
                                            throw new BlockLogicException("Name of NameKind FBT must be a number. '" + fbtNrString + "' is no number.");
                                        }

                                        StoreVersionGuidForBlocktypeAndPlc(plcFamilyArray, BlockClass.Fbt, internalElementNodeElement);
                                        found = true;
                                    }

                                    if (!found)
                                    {
                                        throw new BlockLogicException("Error in Element with VersionGuid: " + internalElementNodeElement.VersionGuid + ". Please specify 'SDT', 'UDT' or 'FBT' as NameKind in SpecificName for a LibBasicType!");
                                    }
                                }

                                // SFB, SFC, FC, FB, SDT, UDT and FBT values are all handled the
                                // same way. The text is split on single spaces, every part must be
                                // an integer, and each number is passed to StoreNumToHt with a
                                // selector naming the per-PLC table it belongs in. Example: SFB "3
                                // 41" calls StoreNumToHt twice, with 3 and then 41. A non-numeric
                                // part throws, naming the kind and the part.
                                string sfbName;
                                if (internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName.TryGetValue("SFB", out sfbName))
                                {
                                    string[] sfbNumbers = sfbName.Split(' ');

                                    foreach (var item in sfbNumbers)
                                    {
                                        if (Int32.TryParse(item, out numTest))
                                        {
                                            // The last argument is true for SFB, SFC, SDT, UDT and
                                            // FBT numbers and false for FC and FB numbers.
                                            StoreNumToHt(plcFamilyArray, numTest, c => c.SfbNumHtTypeGuidHt, internalElementNodeElement.TypeGuid, true);
                                        }
                                        else
                                        {
                                            throw new BlockLogicException("Name of NameKind SFB must be a number. '" + item + "' is no number.");
                                        }
                                    }
                                }

                                string sfcName;

                                if (internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName.TryGetValue("SFC", out sfcName))
                                {
                                    string[] sfcNumbers = sfcName.Split(' ');

                                    foreach (var item in sfcNumbers)
                                    {
                                        if (Int32.TryParse(item, out numTest))
                                        {
                                            StoreNumToHt(plcFamilyArray, numTest, c => c.SfcNumHtTypeGuidHt, internalElementNodeElement.TypeGuid, true);
                                        }
                                        else
                                        {
                                            throw new BlockLogicException("Name of NameKind SFC must be a number. '" + item + "' is no number.");
                                        }
                                    }
                                }

                                string fcName;

                                if (internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName.TryGetValue("FC", out fcName))
                                {
                                    string[] fcNumbers = fcName.Split(' ');

                                    foreach (var item in fcNumbers)
                                    {
                                        if (Int32.TryParse(item, out numTest))
                                        {
                                            // FC numbers pass false as the last argument, as FB
                                            // numbers do.
                                            StoreNumToHt(plcFamilyArray, numTest, c => c.FCNumHtTypeGuidHt, internalElementNodeElement.TypeGuid, false);
                                        }
                                        else
                                        {
                                            throw new BlockLogicException("Name of NameKind FC must be a number. '" + item + "' is no number.");
                                        }
                                    }
                                }

                                string fbName;

                                if (internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName.TryGetValue("FB", out fbName))
                                {
                                    string[] fbNumbers = fbName.Split(' ');

                                    foreach (var item in fbNumbers)
                                    {
                                        if (Int32.TryParse(item, out numTest))
                                        {
                                            StoreNumToHt(plcFamilyArray, numTest, c => c.FBNumHtTypeGuidHt, internalElementNodeElement.TypeGuid, false);
                                        }
                                        else
                                        {
                                            throw new BlockLogicException("Name of NameKind FB must be a number. '" + item + "' is no number.");
                                        }
                                    }
                                }

                                string sdtName;

                                // This runs for every LibType, LibBasicType and LibInstruction
                                // that has an SDT entry. It is separate from the Add New DB check
                                // above, which only validated the whole value as one number, so
                                // several numbers are accepted here.
                                if (internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName.TryGetValue("SDT", out sdtName))
                                {
                                    string[] sdtNumbers = sdtName.Split(' ');

                                    foreach (var item in sdtNumbers)
                                    {
                                        if (Int32.TryParse(item, out numTest))
                                        {
                                            StoreNumToHt(plcFamilyArray, numTest, c => c.SDTNumHtTypeGuidHt, internalElementNodeElement.TypeGuid, true);
                                        }
                                        else
                                        {
                                            throw new BlockLogicException("Name of NameKind SDT must be a number. '" + item + "' is no number.");
                                        }
                                    }
                                }

                                string udtName;

                                if (internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName.TryGetValue("UDT", out udtName))
                                {
                                    string[] udtNumbers = udtName.Split(' ');

                                    foreach (var item in udtNumbers)
                                    {
                                        if (Int32.TryParse(item, out numTest))
                                        {
                                            StoreNumToHt(plcFamilyArray, numTest, c => c.UDTNumHtTypeGuidHt, internalElementNodeElement.TypeGuid, true);
                                        }
                                        else
                                        {
                                            throw new BlockLogicException("Name of NameKind UDT must be a number. '" + item + "' is no number.");
                                        }
                                    }
                                }

                                string fbtName;

                                if (internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName.TryGetValue("FBT", out fbtName))
                                {
                                    string[] fbtNumbers = fbtName.Split(' ');

                                    foreach (var item in fbtNumbers)
                                    {
                                        if (Int32.TryParse(item, out numTest))
                                        {
                                            StoreNumToHt(plcFamilyArray, numTest, c => c.FBTNumHtTypeGuidHt, internalElementNodeElement.TypeGuid, true);
                                        }
                                        else
                                        {
                                            throw new BlockLogicException("Name of NameKind FBT must be a number. '" + item + "' is no number.");
                                        }
                                    }
                                }


                                // TypeGuid and VersionGuid must differ, because the type tables
                                // and version tables below are keyed by them separately.
                                if (internalElementNodeElement.TypeGuid == internalElementNodeElement.VersionGuid)
                                {
                                    throw new BlockLogicException("TypeGuid and VersionGuid are equal: '" + internalElementNodeElement.TypeGuid + "'");
                                }

                                // For each family, LibType elements first get a
                                // VersionInfoContainer keyed by VersionGuid. Then the type info
                                // for the TypeGuid is either checked against this version or
                                // created.
                                foreach (var item in plcFamilyArray)
                                {
                                    if (internalElementNodeElement.IsLibraryElement == "LibType")
                                    {
                                        // The code treats a null result from the single-argument
                                        // TryGetValue as an absent VersionGuid, which is how it
                                        // recognises the first sighting for this family.
                                        IDictionary<Guid, VersionInfoContainer> versionGuidVersionInfoHt = GetPlcInfo(item).VersionGuidVersionInfoHt;
                                        VersionInfoContainer vic = versionGuidVersionInfoHt.TryGetValue(internalElementNodeElement.VersionGuid);
                                        if (vic == null)
                                        {
                                            // On the first sighting, the string resource location
                                            // comes from the element and the tooltip id comes from
                                            // the last language spezifica read.
                                            vic = new VersionInfoContainer();
                                            vic.StringResourceAssembly = internalElementNodeElement.StringResourceAssembly;
                                            vic.StringResourceName = internalElementNodeElement.StringResourceName;
                                            vic.ToolTipResId = internalElementLangSpezifica.ToolTipResId;
                                            // The container is stored under the VersionGuid in
                                            // this family's version table, so later elements of
                                            // the same version find it.
                                            versionGuidVersionInfoHt.Add(internalElementNodeElement.VersionGuid, vic);
                                        }
                                        else if (m_WorkingApplicationId == "CreateSysLib" || m_WorkingApplicationId == "MergeSysLib")
                                        {
                                            if (vic.StringResourceAssembly != internalElementNodeElement.StringResourceAssembly)
                                            {
                                                throw new BlockLogicException("Different setting for StringResourceAssembly for VersionGuid '" + internalElementNodeElement.VersionGuid + "' and PLC '" + item + "' within the XML File!");
                                            }

                                            if (vic.StringResourceName != internalElementNodeElement.StringResourceName)
                                            {
                                                throw new BlockLogicException("Different setting for StringResourceName for VersionGuid '" + internalElementNodeElement.VersionGuid + "' and PLC '" + item + "' within the XML File!");
                                            }

                                            if (vic.ToolTipResId != internalElementLangSpezifica.ToolTipResId)
                                            {
                                                throw new BlockLogicException("Different setting for ToolTipResId for VersionGuid '" + internalElementNodeElement.VersionGuid + "' and PLC '" + item + "' within the XML File!");
                                            }
                                        }
                                    }

                                    TypeInfoContainer typeInfoContainer;
                                    // Existing type info must keep Version and VersionGuid in
                                    // one-to-one correspondence for each family. Example: if
                                    // version "1.0" is stored with guid G1, an element with
                                    // version "1.0" and guid G2 throws at the first check, and an
                                    // element with guid G1 and version "2.0" throws at the second.
                                    // Pairs that are new are added in both directions.
                                    if (TryGetTypeInfo(item, internalElementNodeElement.TypeGuid, out typeInfoContainer))
                                    {
                                        Guid versionGuid;

                                        if (typeInfoContainer.DisplayVersionVersionGuidHt.TryGetValue(internalElementNodeElement.Version, out versionGuid))
                                        {
                                            if (internalElementNodeElement.VersionGuid != versionGuid)
                                            {
                                                // DisplayVersion not unique?
                                                throw new BlockLogicException("Version-Guid:" + internalElementNodeElement.VersionGuid + " for Element: " +
                                                    internalElementNodeElement.ArgumentValue + " not equal with stored Version-Guid:" +
                                                    GetTypeInfo(item, internalElementNodeElement.TypeGuid).DisplayVersionVersionGuidHt[internalElementNodeElement.Version] +
                                                    " for Version " + internalElementNodeElement.Version + " and PLC " + item);
                                            }
                                        }
                                        else
                                        {
                                            typeInfoContainer.DisplayVersionVersionGuidHt.Add(internalElementNodeElement.Version, internalElementNodeElement.VersionGuid);
                                        }

                                        string displayVersion;

                                        if (typeInfoContainer.VersionGuidDisplayVersionHt.TryGetValue(internalElementNodeElement.VersionGuid, out displayVersion))
                                        {
                                            if (internalElementNodeElement.Version != displayVersion)
                                            {
                                                // DisplayVersion not unique?
                                                throw new BlockLogicException("DisplayVersion " + internalElementNodeElement.Version + " for Version-Guid: " + internalElementNodeElement.VersionGuid +
                                                    " and PLC " + item + " not equal with stored DisplayVersion: " +
                                                    GetTypeInfo(item, internalElementNodeElement.TypeGuid).VersionGuidDisplayVersionHt[internalElementNodeElement.VersionGuid]);
                                            }
                                        }
                                        else
                                        {
                                            typeInfoContainer.VersionGuidDisplayVersionHt.Add(internalElementNodeElement.VersionGuid, internalElementNodeElement.Version);
                                        }

                                        // The library element kind for a TypeGuid must be the same
                                        // in all elements that share it, for each family.
                                        if (internalElementNodeElement.IsLibraryElement != typeInfoContainer.IsLibraryElement)
                                        {
                                            throw new BlockLogicException("Type of library element:" +
                                                internalElementNodeElement.IsLibraryElement + " for Type-Guid: " + internalElementNodeElement.TypeGuid +
                                                " and PLC " + item + " not equal with stored type of library element:" +
                                                typeInfoContainer.IsLibraryElement);
                                        }
                                    }
                                    else
                                    {
                                        // The first element with this TypeGuid for this family
                                        // seeds the type info from the element itself.
                                        m_TypeGuidPlcHtTypeInfoHt[internalElementNodeElement.TypeGuid].Add(item, new TypeInfoContainer(internalElementNodeElement));
                                    }
                                }

                                // The LDT name is stored in upper case (invariant culture) for all
                                // families. It goes into the failsafe table when Type is "F" in
                                // any case and into the default table otherwise. Example:
                                // "myBlock" with Type "f" is stored in the failsafe table as
                                // "MYBLOCK".
                                StoreElementName(plcFamilyArray, internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName["LDT"].ToUpperInvariant(), internalElementNodeElement, internalElementNodeElement.Type.ToUpperInvariant() == "F" ? m_PlcFailsafeNsNameHtTypeGuidHt : m_PlcDefaultNsNameHtTypeGuidHt);

                                string classicName;
                                // Classic names are optional. The value is trimmed and split on
                                // single spaces, and an empty part, which arises from two adjacent
                                // spaces, is rejected. Example: "ABC  DEF" splits into
                                // ["ABC","","DEF"] and throws, while "ABC DEF" stores ABC and DEF.
                                if (internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName.TryGetValue("Classic", out classicName))
                                {
                                    classicName = classicName.Trim();
                                    string[] classicNameArray = classicName.Split(' ');

                                    if (classicNameArray.Contains("") || classicNameArray.Contains(" "))
                                        throw new BlockLogicException("Error while parsing SpecificName 'Classic': '" + classicName + "' - contains too much whitespaces");

                                    foreach (var className in classicNameArray)
                                    {
                                        // Each classic name goes in upper case into the
                                        // classic-name table and into the duplicate-classic-name
                                        // table of the namespace chosen by Type. As for the LDT
                                        // name, "F" selects the failsafe tables.
                                        StoreElementClassicName(plcFamilyArray, className.ToUpperInvariant(), internalElementNodeElement, internalElementNodeElement.Type.ToUpper(CultureInfo.InvariantCulture) == "F" ? m_PlcFailsafeNsClassicNameHtTypeGuidHt : m_PlcDefaultNsClassicNameHtTypeGuidHt, internalElementNodeElement.Type.ToUpperInvariant() == "F" ? m_PlcFailsafeNsDuplicateClassicNameHtTypeGuidHt : m_PlcDefaultNsDuplicateClassicNameHtTypeGuidHt);
                                    }

                                    // A double quote anywhere in the Classic value is rejected.
                                    // This check runs after the names have been stored.
                                    if (classicName.Contains('"'))
                                        throw new BlockLogicException("Error while parsing SpecificName 'Classic': '" + classicName + "'");
                                }
                            }
                            else
                        if (internalElementNodeElement.IsLibraryElement == "LibOBMasterCopy")
                            {
                                // In library scope, the families of an OB master copy must be all
                                // classic or all non-classic, and each family is compared with the
                                // first one. Example: families ["A","B"] where only A is classic
                                // throws.
                                if (IsLibraryScope)
                                {
                                    bool isClassic = IsClassicPlcByFamily(familyName);
                                    foreach (var item in plcFamilyArray)
                                    {
                                        if (isClassic != IsClassicPlcByFamily(item))
                                            throw new BlockLogicException("Mix of classic and plus targetcontext for Mastercopy '" + internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName["LDT"] + "'. This is not possible!");
                                    }
                                }


                                string obName;

                                // OB numbers are read per family. Families of one Family element
                                // share the spezifica, so they all read the same OB value. Each
                                // space-separated number is parsed with Int32.Parse, which throws
                                // FormatException for non-numeric text, and the number must not
                                // already be in the table GetPlcInfo returns for that family.
                                foreach (var familyNameItem in plcFamilyArray)
                                {
                                    if (internalElementNodeElement.PlcSpecificaHt[familyNameItem].SpecificName.TryGetValue("OB", out obName))
                                    {
                                        PEDictionary<int, ObInfoContainer> obNumHtObInfoHt = GetPlcInfo(familyNameItem).ObNumHtObInfoHt;

                                        string[] obNrs = obName.Split(' ');

                                        foreach (var item in obNrs)
                                        {
                                            int obNr = Int32.Parse(item);

                                            if (!obNumHtObInfoHt.ContainsKey(obNr))
                                            {
                                                // The new OB entry takes the help file and string
                                                // resources from the element, and the help and
                                                // tooltip ids from the last language spezifica read.
                                                var obInfoContainer = new ObInfoContainer();
                                                obInfoContainer.HelpFile = internalElementNodeElement.HelpFile;
                                                obInfoContainer.HelpId = internalElementLangSpezifica.HelpId;
                                                obInfoContainer.StringResourceAssembly = internalElementNodeElement.StringResourceAssembly;
                                                obInfoContainer.StringResourceName = internalElementNodeElement.StringResourceName;
                                                obInfoContainer.ToolTipResId = internalElementLangSpezifica.ToolTipResId;

                                                obNumHtObInfoHt.Add(obNr, obInfoContainer);
                                            }
                                            else
                                            {
                                                // The OB number must be unique
                                                throw new BlockLogicException("OBNumber '" + obNr.ToString() + "' for PLC '" + familyNameItem + "' not unique in Library");
                                            }
                                        }

                                    }
                                }
                            }
                            else
                        if (internalElementNodeElement.IsLibraryElement == "Instruction")
                            {
                                // Instruction keywords are the upper-cased LDT name. They are
                                // registered for each programming language found in the first
                                // family's LangSpezificaHt. A keyword may repeat within a language
                                // only with the same VersionGuid. Example: keyword "XYZ" first
                                // mapped to G1 under language L throws if it is later seen under L
                                // with G2.
                                string keywordName = internalElementNodeElement.PlcSpecificaHt[familyName].SpecificName["LDT"].ToUpperInvariant();

                                foreach (var plangName in internalElementNodeElement.PlcSpecificaHt[familyName].LangSpezificaHt.Keys)
                                {
                                    IDictionary<string, Guid> nameVersionGuidHt;
                                    Guid versionGuid;
                                    if (m_PLangNameHtVersionGuidHt.TryGetValue(plangName, out nameVersionGuidHt))
                                    {
                                        if (nameVersionGuidHt.TryGetValue(keywordName, out versionGuid))
                                        {
                                            if (versionGuid != internalElementNodeElement.VersionGuid)
                                                throw new BlockLogicException("The Name '" + keywordName + "' for PLanguage '" + plangName + "' has differnt Version-Guids: 1) " + versionGuid + " and 2) " + internalElementNodeElement.VersionGuid);
                                        }
                                        else
                                        {
                                            nameVersionGuidHt.Add(keywordName, internalElementNodeElement.VersionGuid);
                                        }
                                    }
                                    else
                                    {
                                        // The first keyword for a language creates that language's
                                        // inner table.
                                        m_PLangNameHtVersionGuidHt.Add(plangName, new PEDictionary<string, Guid>());
                                        m_PLangNameHtVersionGuidHt[plangName].Add(keywordName, internalElementNodeElement.VersionGuid);
                                    }
                                }
                            }


                            // Steps off the closing NameList tag. Without this step the switch
                            // would match NameList again and repeat all the registration above.
                            reader.Read();
                            break;
                        case "PartList":

                            // Read PartList
                            while (!((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == "PartList")))
                            {
                                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "Part"))
                                {
                                    // Each Part is keyed by its S7CodeBlockName attribute in the
                                    // first family's PartSpecificaHt, which is created on the
                                    // first Part.
                                    string s7CodeBlockName = reader.GetAttribute("S7CodeBlockName");

                                    InternalElementPart internalElementP = new InternalElementPart();

                                    if (internalElementNodeElement.PlcSpecificaHt[familyName].PartSpecificaHt == null)
                                    {
                                        internalElementNodeElement.PlcSpecificaHt[familyName].PartSpecificaHt = new PEDictionary<string, InternalElementPart>();
                                    }

                                    internalElementNodeElement.PlcSpecificaHt[familyName].PartSpecificaHt.Add(s7CodeBlockName, internalElementP);

                                    // for Compiling purposes the InstanceDB is read
                                    reader.Read();

                                    if (reader.Name == "InstanceDB")
                                    {
                                        internalElementP.DBDefaultNameResID = reader.GetAttribute("DefaultNameResID");
                                        reader.Read();
                                    }


                                    // For LibType and LibBasicType, the code block name is stored
                                    // for all families. The part is then compared with the part
                                    // stored under the same VersionGuid and block name, or it
                                    // becomes that stored part if none exists yet.
                                    if (internalElementNodeElement.IsLibraryElement == "LibType" || internalElementNodeElement.IsLibraryElement == "LibBasicType")
                                    {
                                        StoreS7CodeBlockName(plcFamilyArray, s7CodeBlockName, internalElementNodeElement.TypeGuid);

                                        IDictionary<string, InternalElementPart> commonLibInfoVersionDibInternalElementPartHt;
                                        if (VersionGuidCommonLibInfoS7CodeBlockNameHtInternalElementPartHt.TryGetValue(internalElementNodeElement.VersionGuid, out commonLibInfoVersionDibInternalElementPartHt))
                                        {
                                            InternalElementPart targetPart;
                                            if (commonLibInfoVersionDibInternalElementPartHt.TryGetValue(s7CodeBlockName, out targetPart))
                                            {
                                                 // CommonLibInfoIsEqual receives the block name and
                                                 // the library-scope flag for its comparison with the
                                                 // stored part.
                                                 internalElementP.CommonLibInfoIsEqual(targetPart, s7CodeBlockName, this.IsLibraryScope);
                                            }
                                            else
                                            {
                                                commonLibInfoVersionDibInternalElementPartHt.Add(s7CodeBlockName, internalElementP);
                                            }
                                        }
                                        else
                                        {
                                            // The first part for a VersionGuid creates that
                                            // version's inner table, keyed by code block name.
                                            VersionGuidCommonLibInfoS7CodeBlockNameHtInternalElementPartHt.Add(internalElementNodeElement.VersionGuid, new PEDictionary<string, InternalElementPart>());
                                            VersionGuidCommonLibInfoS7CodeBlockNameHtInternalElementPartHt[internalElementNodeElement.VersionGuid].Add(s7CodeBlockName, internalElementP);
                                        }
                                    }
                                }
                                else
                                {
                                    // Non-Part nodes inside PartList are skipped one at a time.
                                    reader.Read();
                                }
                            }

                            // Moves off the closing PartList tag.
                            reader.Read();
                            break;
                        case "NeededSFCs":
                            // The NeededSFCs and NeededSFBs texts are converted by
                            // Read_Element_NeededSfx and stored on the shared spezifica.
                            internalElementNodeElement.PlcSpecificaHt[familyName].NeededSfCs = Read_Element_NeededSfx(reader.ReadString());
                            reader.Read();
                            break;
                        case "NeededSFBs":
                            internalElementNodeElement.PlcSpecificaHt[familyName].NeededSfBs = Read_Element_NeededSfx(reader.ReadString());
                            reader.Read();
                            break;
                        case "OptionalUsedSFCs":
                            {
                                string optionalSFCs = reader.ReadString();
                                // The optional SFC and SFB lists and the needed data types keep
                                // the space-split text as it is. NeededSDTs is stored as the raw
                                // array.
                                internalElementNodeElement.PlcSpecificaHt[familyName].OptionalUsedSfCs = new List<string>(optionalSFCs.Split(' '));
                                reader.Read();
                                break;
                            }
                        case "OptionalUsedSFBs":
                            {
                                string optionalSFBs = reader.ReadString();
                                internalElementNodeElement.PlcSpecificaHt[familyName].OptionalUsedSfBs = new List<string>(optionalSFBs.Split(' '));
                                reader.Read();
                                break;
                            }
                        case "NeededDataTypes":
                            {
                                string dts = reader.ReadString();
                                internalElementNodeElement.PlcSpecificaHt[familyName].NeededDataTypes = new List<string>(dts.Split(' '));
                                reader.Read();
                                break;
                            }
                        case "NeededSDTs":
                            {
                                string nsdts = reader.ReadString();
                                internalElementNodeElement.PlcSpecificaHt[familyName].NeededSdTs = nsdts.Split(' ');
                                reader.Read();
                                break;
                            }
                        case "NeededFeatures":
                            {
                                Dictionary<string, bool> neededBooleanFeatures = new Dictionary<string, bool>();
                                Dictionary<string, InternalElementIntegerFeature> neededIntegerFeatures = new Dictionary<string, InternalElementIntegerFeature>();

                                // Boolean and integer features are collected into fresh
                                // dictionaries and assigned only when non-empty, so an empty
                                // NeededFeatures element leaves the spezifica's existing values
                                // untouched.
                                Read_Element_NeededFeatures(reader, "NeededFeatures", neededBooleanFeatures, neededIntegerFeatures);

                                if (neededBooleanFeatures.Count > 0)
                                {
                                    internalElementNodeElement.PlcSpecificaHt[familyName].NeededBooleanFeatures = neededBooleanFeatures;
                                }

                                if (neededIntegerFeatures.Count > 0)
                                {
                                    internalElementNodeElement.PlcSpecificaHt[familyName].NeededIntegerFeatures = neededIntegerFeatures;
                                }

                                reader.Read();
                                break;
                            }
                        case "ForbidFurthermoreUse":
                            {
                                // ES Version for checking
                                internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUseEsMajorVersion = 11;
                                // The three version fields start at a preset default version. That
                                // default is used when no StartingWithEsVersion attribute is
                                // given.
                                internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUseEsMinorVersion = 0;
                                internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUseEsSpVersion = 0;

                                // to annotate Forbid-Operations of the future
                                string startingWithEsVersion = reader.GetAttribute("StartingWithEsVersion");
                                // The attribute must have exactly three dot-separated parts, each
                                // parsed with Int32.Parse. Example: "12.1.0" sets major 12, minor
                                // 1 and sp 0. "12.1" or "12" throws BlockLogicException, and
                                // "12.x.0" throws FormatException from Int32.Parse.
                                if (!string.IsNullOrEmpty(startingWithEsVersion))
                                {
                                    if (startingWithEsVersion.Contains('.'))
                                    {
                                        string[] version = startingWithEsVersion.Split('.');
                                        if (3 != version.Length)
                                        {
                                            throw new BlockLogicException("Attibut value '" + startingWithEsVersion + "' of StartingWithEsVersion in ForbidFurthermoreUse has an invalid format!");
                                        }

                                        internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUseEsMajorVersion = Int32.Parse(version[0]);
                                        internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUseEsMinorVersion = Int32.Parse(version[1]);
                                        internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUseEsSpVersion = Int32.Parse(version[2]);
                                    }
                                    else
                                    {
                                        throw new BlockLogicException("Attibut value '" + startingWithEsVersion + "' of StartingWithEsVersion in ForbidFurthermoreUse has an invalid format!");
                                    }
                                }

                                // The stated version is compared with the current ES version field
                                // by field, major first. Example: with a current version of 12.1.0
                                // and a stated version of 12.2.0, the majors are equal and the
                                // stated minor is greater, so the block counts as a future
                                // condition.
                                if ((internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUseEsMajorVersion > m_EsMajorVersion) ||
                                    (internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUseEsMajorVersion == m_EsMajorVersion &&
                                     internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUseEsMinorVersion > m_EsMinorVersion) ||
                                    (internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUseEsMajorVersion == m_EsMajorVersion &&
                                     internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUseEsMinorVersion == m_EsMinorVersion &&
                                     internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUseEsSpVersion > m_EsSpVersion))
                                {
                                    // A future condition is skipped up to its closing tag and
                                    // never stored, so ForbidFurthermoreUse stays unset for this
                                    // element's families. The version fields keep the stated
                                    // future values. In the CreateSysLib and MergeSysLib modes a
                                    // future condition is an error instead.
                                    while (!((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == "ForbidFurthermoreUse")))
                                    {
                                        reader.Read();
                                    }

                                    //While building the system library do not allow to specify future condtitions for forbid opertations
                                    if (m_WorkingApplicationId == "CreateSysLib" || m_WorkingApplicationId == "MergeSysLib")
                                    {
                                        throw new BlockLogicException("ForbidFurthermoreUse-StartingWithEsVersion '" + startingWithEsVersion +
                                            "' is higher than the current ES Version '" + m_EsMajorVersion.ToString() + "." + m_EsMinorVersion.ToString() + "." + m_EsSpVersion.ToString() +
                                            "'. It is not possible to annotate future versions. Annotate it, when version is developed!");
                                    }

                                    // Steps off the closing tag before leaving the case early.
                                    reader.Read();
                                    break;
                                }

                                IDictionary<string, bool> forbidFurthermoreUseBooleanFeatures = new PEDictionary<string, bool>();
                                IDictionary<string, InternalElementIntegerFeature> forbidFurthermoreUseIntegerFeatures = new PEDictionary<string, InternalElementIntegerFeature>();

                                // For a current or past version, the features are read the same
                                // way as NeededFeatures. A ForbidFurthermoreUseConditions object
                                // is created only if at least one feature was found, and each
                                // dictionary is attached only if it is non-empty.
                                Read_Element_NeededFeatures(reader, "ForbidFurthermoreUse", forbidFurthermoreUseBooleanFeatures, forbidFurthermoreUseIntegerFeatures);

                                if (forbidFurthermoreUseBooleanFeatures.Count > 0 || forbidFurthermoreUseIntegerFeatures.Count > 0)
                                {
                                    internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUse = new ForbidFurthermoreUseConditions();
                                    if (forbidFurthermoreUseBooleanFeatures.Count > 0)
                                    {
                                        internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUse.ForbidFurthermoreUseBooleanFeatures = forbidFurthermoreUseBooleanFeatures;
                                    }
                                    if (forbidFurthermoreUseIntegerFeatures.Count > 0)
                                    {
                                        internalElementNodeElement.PlcSpecificaHt[familyName].ForbidFurthermoreUse.ForbidFurthermoreUseIntegerFeatures = forbidFurthermoreUseIntegerFeatures;
                                    }
                                }

                                reader.Read();
                                break;
                            }
                        case "CompatibilityKeys":
                            {
                                // CompatibilityKeys are handled by Read_Element_CompatibilityKeys
                                // for the first family.
                                Read_Element_CompatibilityKeys(reader, familyName, internalElementNodeElement);
                                reader.Read();
                                break;
                            }
                        default:
                            // Any other node, including text, whitespace and unknown elements, is
                            // passed over one node at a time.
                            reader.Read();
                            break;
                    }
                }

                // After the whole PLC element is read, LibType, LibBasicType and LibInstruction
                // spezifica are compared per family with the one first registered for the same
                // VersionGuid. Repeated descriptions of one version must therefore agree, and the
                // first occurrence becomes the reference.
                if ((internalElementNodeElement.IsLibraryElement == "LibType") ||
                    (internalElementNodeElement.IsLibraryElement == "LibBasicType") ||
                    ((internalElementNodeElement.IsLibraryElement == "LibInstruction")))
                {
                    // This iterates the families from the Family element, so these kinds require
                    // Family to have been read.
                    foreach (var plcSpecific in plcFamilyArray)
                    {

                        IDictionary<string, InternalElementPLCSpezifica> plcFamiliyInternalElementPlcSpezificaHt;

                        // VersionGuidCommonLibInfoPLCFamilyHtInternalElementPLCSpezificaHt wird nur zum Vergleichen wg. Inkonsistenzen beim Mergen benötigt 
                        if (VersionGuidCommonLibInfoPLCFamilyHtInternalElementPLCSpezificaHt.TryGetValue(internalElementNodeElement.VersionGuid, out plcFamiliyInternalElementPlcSpezificaHt))
                        {
                            InternalElementPLCSpezifica targetPLCSpezifica;
                            if (plcFamiliyInternalElementPlcSpezificaHt.TryGetValue(plcSpecific, out targetPLCSpezifica))
                            {
                                // CommonLibInfoIsEqual receives the VersionGuid, the family and
                                // the library-scope flag for its comparison.
                                internalElementNodeElement.PlcSpecificaHt[plcSpecific].CommonLibInfoIsEqual(targetPLCSpezifica, internalElementNodeElement.VersionGuid, plcSpecific, this.IsLibraryScope);
                            }
                            else
                            {
                                plcFamiliyInternalElementPlcSpezificaHt.Add(plcSpecific, internalElementNodeElement.PlcSpecificaHt[plcSpecific]);
                            }
                        }
                        else
                        {
                            // The first sighting of a VersionGuid creates its inner table, keyed
                            // by family.
                            VersionGuidCommonLibInfoPLCFamilyHtInternalElementPLCSpezificaHt.Add(internalElementNodeElement.VersionGuid, new PEDictionary<string, InternalElementPLCSpezifica>());
                            VersionGuidCommonLibInfoPLCFamilyHtInternalElementPLCSpezificaHt[internalElementNodeElement.VersionGuid].Add(plcSpecific, internalElementNodeElement.PlcSpecificaHt[plcSpecific]);
                        }

                        // Save ForbidFurthermoreUseConditions
                        if (internalElementNodeElement.TreeType.ToLowerInvariant() != ExternalsTreeType)
                        {
                            // Unless the element's tree type, lower-cased, equals
                            // ExternalsTreeType, non-null forbid conditions are stored per family
                            // under the VersionGuid. Since families share the spezifica, every
                            // family stores the same object.
                            ForbidFurthermoreUseConditions ffuc = internalElementNodeElement.PlcSpecificaHt[plcSpecific].ForbidFurthermoreUse;
                            if (ffuc != null)
                            {
                                var targetFamilyVersionGuidHtForbidFurthermoreUseConditionsHt = this.GetPlcInfo(plcSpecific).FamilyVersionGuidHtForbidFurthermoreUseConditionsHt;
                                var versionGuid = internalElementNodeElement.VersionGuid;
                                // A VersionGuid that already has conditions for this family keeps
                                // its first conditions, and later ones are not stored.
                                if (!targetFamilyVersionGuidHtForbidFurthermoreUseConditionsHt.ContainsKey(versionGuid))
                                {
                                    targetFamilyVersionGuidHtForbidFurthermoreUseConditionsHt.Add(versionGuid, ffuc);
                                }
                            }
                        }
                    }
                }
            }
    }
}
