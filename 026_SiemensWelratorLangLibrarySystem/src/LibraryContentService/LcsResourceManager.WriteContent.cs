/*
 * Serializes a tree of palette, folder, category and element nodes to XML, and can merge and sort
 * such trees before writing them. WriteOptimizedContent drives the main path: it creates a fresh
 * manager, CombineContent copies this manager's palettes into it while reusing matching palettes,
 * folders and categories, SortContent orders every level by TreeSortString, and WriteContent
 * writes each palette as nested UIResource, UILibFolder, UILibCategory and UILibElement elements.
 * The per-library SwitchMinor table is merged along with the nodes because WriteContentElement
 * looks up each element's LibGuid in it. The *Begin helpers open an element and leave it open, so
 * their callers must close it. WriteLibrarySummary and ReadPrivateCompiler stand apart and read or
 * write only their own data.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Library.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Toolbox.DotNet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    internal sealed partial class LcsResourceManager : ILCSResourceManagerPrivate, ILCSResourceManagerInternal, IDlc
    {
        public void WriteContentElement(InternalElementNode internalElementNode, XmlTextWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (internalElementNode == null)
            {
                throw new ArgumentNullException("internalElementNode");
            }
            // Attributes have to be written before WriteContentCommonPart adds the first child
            // element, because XmlWriter accepts attributes only while the start tag is still
            // open.
            writer.WriteStartElement("UILibElement");
            // Guids are written in the default hyphenated form and upper-cased, so the same Guid
            // always produces the same text in every attribute of this file.
            writer.WriteAttributeString("TypeGUID", internalElementNode.TypeGuid.ToString().ToUpperInvariant());
            if (internalElementNode.LocalCommandId != null)
            {
                writer.WriteAttributeString("CommandID", internalElementNode.LocalCommandId);
            }
            if (internalElementNode.ArgumentValue != null)
            {
                writer.WriteAttributeString("ArgumentValue", internalElementNode.ArgumentValue);
            }
            if (internalElementNode.LocalArgumentKey != null)
            {
                writer.WriteAttributeString("ArgumentKey", internalElementNode.LocalArgumentKey);
            }
            writer.WriteAttributeString("Type", internalElementNode.Type);
            // A DefaultFavourite of -1 leaves the attribute out; any other value, zero included,
            // is written as a number.
            if (internalElementNode.DefaultFavourite != -1)
            {
                writer.WriteAttributeString("DefaultFavourite", internalElementNode.DefaultFavourite.ToString());
            }
            // HelpFile and Type are written even when they are null; an XmlWriter writes a null
            // attribute value as an empty string.
            writer.WriteAttributeString("HelpFile", internalElementNode.HelpFile);
            // Adds the optional StringResource element and the Visualization element directly
            // under UILibElement, ahead of Versions.
            WriteContentCommonPart(internalElementNode, writer);
            // Versions and Version stay open until the three closing calls at the end of the
            // method, so everything from DerivedFrom down to AdditionalArguments ends up inside
            // this single Version element.
            writer.WriteStartElement("Versions");
            writer.WriteStartElement("Version");
            writer.WriteAttributeString("VersionGUID", internalElementNode.VersionGuid.ToString().ToUpperInvariant());
            writer.WriteAttributeString("SubMinorVersion", internalElementNode.SubMinorVersion.ToString());
            writer.WriteAttributeString("DisplayVersion", internalElementNode.Version);
            if (internalElementNode.IsLibraryElement != null)
            {
                writer.WriteAttributeString("IsLibraryElement", internalElementNode.IsLibraryElement);
            }
            // A major version of 11 writes no NeededEsVersion at all, even if the minor or SP part
            // is non-zero.
            if (internalElementNode.NeededEsMajorVersion != 11)
            {
                string versionSuffix = "";
                // The minor and SP parts are appended only if at least one of them is non-zero.
                // Examples: 12/0/0 gives "12", 12/1/0 gives "12.1.0" and 12/0/3 gives "12.0.3".
                if (internalElementNode.NeededEsMinorVersion != 0 || internalElementNode.NeededEsSpVersion != 0)
                {
                    versionSuffix = "." + internalElementNode.NeededEsMinorVersion + "." + internalElementNode.NeededEsSpVersion;
                }
                writer.WriteAttributeString("NeededEsVersion", internalElementNode.NeededEsMajorVersion + versionSuffix);
            }
            // Each map entry is keyed by a version Guid and holds a type Guid. Both are written as
            // attributes of one Element, so the number of entries equals the number of Element
            // children.
            if (internalElementNode.DerivedFromVersionTypeGuidHt != null)
            {
                writer.WriteStartElement("DerivedFrom");
                foreach (Guid key in internalElementNode.DerivedFromVersionTypeGuidHt.Keys)
                {
                    writer.WriteStartElement("Element");
                    writer.WriteAttributeString("TypeGuid", internalElementNode.DerivedFromVersionTypeGuidHt[key].ToString().ToUpperInvariant());
                    writer.WriteAttributeString("VersionGuid", key.ToString().ToUpperInvariant());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            // PLCFeature is always written, as an empty element if PlcSpecificaHt has no keys.
            // PlcSpecificaHt itself must not be null, because its Keys are read without a check.
            writer.WriteStartElement("PLCFeature");
            foreach (string key2 in internalElementNode.PlcSpecificaHt.Keys)
            {
                // A PLC entry whose own EqualPlCs list contains its own key is skipped. Every
                // other entry, including one with a null EqualPlCs, produces one PLC element.
                if (internalElementNode.PlcSpecificaHt[key2].EqualPlCs == null || !internalElementNode.PlcSpecificaHt[key2].EqualPlCs.Contains(key2))
                {
                    writer.WriteStartElement("PLC");
                    // NeededLanguageLevel is written only when it is above 1, so values of 0 and 1
                    // produce the same output.
                    if (internalElementNode.PlcSpecificaHt[key2].NeededLl > 1)
                    {
                        writer.WriteAttributeString("NeededLanguageLevel", internalElementNode.PlcSpecificaHt[key2].NeededLl.ToString());
                    }
                    writer.WriteStartElement("Family");
                    // The Family text is the key followed by each equal PLC, separated by spaces.
                    // For key "A" with EqualPlCs {"B","C"} the text is "A B C".
                    var stringBuilder = new StringBuilder();
                    stringBuilder.Append(key2);
                    if (internalElementNode.PlcSpecificaHt[key2].EqualPlCs != null)
                    {
                        foreach (string equalPlC in internalElementNode.PlcSpecificaHt[key2].EqualPlCs)
                        {
                            stringBuilder.Append(" ");
                            stringBuilder.Append(equalPlC);
                        }
                    }
                    writer.WriteString(stringBuilder.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement("ProgrammingLanguages");
                    // ProgrammingLanguages follows the same rule as the PLC loop: a language entry
                    // that lists its own key in EqualLangs is skipped, and every other entry is
                    // written once with the equal languages joined into its Name.
                    foreach (string key3 in internalElementNode.PlcSpecificaHt[key2].LangSpezificaHt.Keys)
                    {
                        if (internalElementNode.PlcSpecificaHt[key2].LangSpezificaHt[key3].EqualLangs == null || !internalElementNode.PlcSpecificaHt[key2].LangSpezificaHt[key3].EqualLangs.Contains(key3))
                        {
                            writer.WriteStartElement("Language");
                            var stringBuilder2 = new StringBuilder();
                            stringBuilder2.Append(key3);
                            if (internalElementNode.PlcSpecificaHt[key2].LangSpezificaHt[key3].EqualLangs != null)
                            {
                                foreach (string equalLang in internalElementNode.PlcSpecificaHt[key2].LangSpezificaHt[key3].EqualLangs)
                                {
                                    stringBuilder2.Append(" ");
                                    stringBuilder2.Append(equalLang);
                                }
                            }
                            // Name is built the same way as the Family text: for key "X" with
                            // EqualLangs {"Y"} it becomes "X Y".
                            writer.WriteAttributeString("Name", stringBuilder2.ToString());
                            // A HelpId of -1 means no HelpID attribute. The resource IDs below are
                            // written only when they are non-null.
                            if (internalElementNode.PlcSpecificaHt[key2].LangSpezificaHt[key3].HelpId != -1)
                            {
                                writer.WriteAttributeString("HelpID", internalElementNode.PlcSpecificaHt[key2].LangSpezificaHt[key3].HelpId.ToString());
                            }
                            if (internalElementNode.PlcSpecificaHt[key2].LangSpezificaHt[key3].ToolTipResId != null)
                            {
                                writer.WriteAttributeString("ToolTipResID", internalElementNode.PlcSpecificaHt[key2].LangSpezificaHt[key3].ToolTipResId);
                            }
                            if (internalElementNode.PlcSpecificaHt[key2].LangSpezificaHt[key3].Description != null)
                            {
                                writer.WriteAttributeString("DescriptionResID", internalElementNode.PlcSpecificaHt[key2].LangSpezificaHt[key3].Description);
                            }
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                    writer.WriteStartElement("NameList");
                    // Each SpecificName entry becomes one SpecificName element, whose NameKind is
                    // the dictionary key and whose Name is the value. SpecificName must not be
                    // null.
                    foreach (string key4 in internalElementNode.PlcSpecificaHt[key2].SpecificName.Keys)
                    {
                        writer.WriteStartElement("SpecificName");
                        writer.WriteAttributeString("NameKind", key4);
                        writer.WriteAttributeString("Name", internalElementNode.PlcSpecificaHt[key2].SpecificName[key4]);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    // Each Part is named by its key. It contains an InstanceDB child only when
                    // DBDefaultNameResID is non-null, and otherwise stays an empty Part element.
                    if (internalElementNode.PlcSpecificaHt[key2].PartSpecificaHt != null)
                    {
                        writer.WriteStartElement("PartList");
                        foreach (string key5 in internalElementNode.PlcSpecificaHt[key2].PartSpecificaHt.Keys)
                        {
                            writer.WriteStartElement("Part");
                            writer.WriteAttributeString("S7CodeBlockName", key5);
                            if (internalElementNode.PlcSpecificaHt[key2].PartSpecificaHt[key5].DBDefaultNameResID != null)
                            {
                                writer.WriteStartElement("InstanceDB");
                                if (internalElementNode.PlcSpecificaHt[key2].PartSpecificaHt[key5].DBDefaultNameResID != null)
                                {
                                    writer.WriteAttributeString("DefaultNameResID", internalElementNode.PlcSpecificaHt[key2].PartSpecificaHt[key5].DBDefaultNameResID);
                                }
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    // The Needed* and OptionalUsed* collections are each written through the
                    // shared dictionary or list helper under their own element name, and only when
                    // they are non-null. The list-typed ones are converted with ToArray first.
                    if (internalElementNode.PlcSpecificaHt[key2].NeededSfCs != null)
                    {
                        WriteContentElementDict(writer, "NeededSFCs", internalElementNode.PlcSpecificaHt[key2].NeededSfCs);
                    }
                    if (internalElementNode.PlcSpecificaHt[key2].NeededSfBs != null)
                    {
                        WriteContentElementDict(writer, "NeededSFBs", internalElementNode.PlcSpecificaHt[key2].NeededSfBs);
                    }
                    if (internalElementNode.PlcSpecificaHt[key2].NeededSdTs != null)
                    {
                        WriteContentElementList(writer, "NeededSDTs", internalElementNode.PlcSpecificaHt[key2].NeededSdTs);
                    }
                    if (internalElementNode.PlcSpecificaHt[key2].OptionalUsedSfCs != null)
                    {
                        WriteContentElementList(writer, "OptionalUsedSFCs", internalElementNode.PlcSpecificaHt[key2].OptionalUsedSfCs.ToArray());
                    }
                    if (internalElementNode.PlcSpecificaHt[key2].OptionalUsedSfBs != null)
                    {
                        WriteContentElementList(writer, "OptionalUsedSFBs", internalElementNode.PlcSpecificaHt[key2].OptionalUsedSfBs.ToArray());
                    }
                    if (internalElementNode.PlcSpecificaHt[key2].NeededDataTypes != null)
                    {
                        WriteContentElementList(writer, "NeededDataTypes", internalElementNode.PlcSpecificaHt[key2].NeededDataTypes.ToArray());
                    }
                    // NeededFeatures is opened when at least one of the two feature maps is
                    // non-null. Boolean features come first, then integer features.
                    if (internalElementNode.PlcSpecificaHt[key2].NeededBooleanFeatures != null || internalElementNode.PlcSpecificaHt[key2].NeededIntegerFeatures != null)
                    {
                        writer.WriteStartElement("NeededFeatures");
                        if (internalElementNode.PlcSpecificaHt[key2].NeededBooleanFeatures != null)
                        {
                            foreach (string key6 in internalElementNode.PlcSpecificaHt[key2].NeededBooleanFeatures.Keys)
                            {
                                writer.WriteStartElement("BooleanFeature");
                                writer.WriteAttributeString("Name", key6);
                                // bool.ToString gives "True" or "False", and the invariant
                                // lower-casing turns these into "true" or "false".
                                writer.WriteAttributeString("Value", internalElementNode.PlcSpecificaHt[key2].NeededBooleanFeatures[key6].ToString().ToLower(CultureInfo.InvariantCulture));
                                writer.WriteEndElement();
                            }
                        }
                        if (internalElementNode.PlcSpecificaHt[key2].NeededIntegerFeatures != null)
                        {
                            foreach (string key7 in internalElementNode.PlcSpecificaHt[key2].NeededIntegerFeatures.Keys)
                            {
                                writer.WriteStartElement("IntegerFeature");
                                writer.WriteAttributeString("Name", key7);
                                writer.WriteAttributeString("Relation", internalElementNode.PlcSpecificaHt[key2].NeededIntegerFeatures[key7].Relation);
                                writer.WriteAttributeString("Value", internalElementNode.PlcSpecificaHt[key2].NeededIntegerFeatures[key7].Value.ToString());
                                writer.WriteEndElement();
                            }
                        }
                        writer.WriteEndElement();
                    }
                    // ForbidFurthermoreUse contains the same BooleanFeature and IntegerFeature
                    // child layout as NeededFeatures, but its values come from the
                    // ForbidFurthermoreUse object.
                    if (internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUse != null)
                    {
                        writer.WriteStartElement("ForbidFurthermoreUse");
                        // StartingWithEsVersion is left out only for the exact version 11.0.0. Any
                        // other version is written with all three parts, for example 11.0.1 or
                        // 12.0.0.
                        if (internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUseEsMajorVersion != 11 || internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUseEsMinorVersion != 0 || internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUseEsSpVersion != 0)
                        {
                            writer.WriteAttributeString("StartingWithEsVersion", internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUseEsMajorVersion + "." + internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUseEsMinorVersion + "." + internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUseEsSpVersion);
                        }
                        if (internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUse.ForbidFurthermoreUseBooleanFeatures != null)
                        {
                            foreach (string key8 in internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUse.ForbidFurthermoreUseBooleanFeatures.Keys)
                            {
                                writer.WriteStartElement("BooleanFeature");
                                writer.WriteAttributeString("Name", key8);
                                writer.WriteAttributeString("Value", internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUse.ForbidFurthermoreUseBooleanFeatures[key8].ToString().ToLower(CultureInfo.InvariantCulture));
                                writer.WriteEndElement();
                            }
                        }
                        if (internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUse.ForbidFurthermoreUseIntegerFeatures != null)
                        {
                            foreach (string key9 in internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUse.ForbidFurthermoreUseIntegerFeatures.Keys)
                            {
                                writer.WriteStartElement("IntegerFeature");
                                writer.WriteAttributeString("Name", key9);
                                writer.WriteAttributeString("Relation", internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUse.ForbidFurthermoreUseIntegerFeatures[key9].Relation);
                                writer.WriteAttributeString("Value", internalElementNode.PlcSpecificaHt[key2].ForbidFurthermoreUse.ForbidFurthermoreUseIntegerFeatures[key9].Value.ToString());
                                writer.WriteEndElement();
                            }
                        }
                        writer.WriteEndElement();
                    }
                    // CompatibilityKeys is a two-column array: column 0 holds the key and column 1
                    // the value. GetUpperBound(0) is the last row index, so a zero-row array
                    // (upper bound -1) writes an empty CompatibilityKeys element.
                    if (internalElementNode.PlcSpecificaHt[key2].CompatibilityKeys != null)
                    {
                        writer.WriteStartElement("CompatibilityKeys");
                        for (int i = 0; i <= internalElementNode.PlcSpecificaHt[key2].CompatibilityKeys.GetUpperBound(0); i++)
                        {
                            writer.WriteStartElement("CompatibilityKey");
                            writer.WriteAttributeString("Key", internalElementNode.PlcSpecificaHt[key2].CompatibilityKeys[i, 0]);
                            writer.WriteAttributeString("Value", internalElementNode.PlcSpecificaHt[key2].CompatibilityKeys[i, 1]);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            // Closes PLCFeature. The elements that follow are siblings of it inside Version.
            writer.WriteEndElement();
            if (internalElementNode.DlcServiceID != null)
            {
                writer.WriteStartElement("DLCServiceID");
                writer.WriteString(internalElementNode.DlcServiceID);
                writer.WriteEndElement();
            }
            writer.WriteStartElement("CreatedByLibVersion");
            writer.WriteAttributeString("LibGUID", internalElementNode.LibGuid.ToString().ToUpperInvariant());
            writer.WriteAttributeString("DisplayVersion", internalElementNode.CreatedByLibVersion);
            // SwitchMinor is written only when the stored flag is true, and then always as "true".
            // A false flag and an omitted attribute therefore give the same output.
            if (m_LibGuidSwitchMinorHt[internalElementNode.LibGuid])
            {
                writer.WriteAttributeString("SwitchMinor", m_LibGuidSwitchMinorHt[internalElementNode.LibGuid].ToString().ToLowerInvariant());
            }
            writer.WriteEndElement();
            // UsingByLibVersionList must not be null, because its Count is read. An empty list
            // writes no UsingByLibVersion element at all.
            if (0 < internalElementNode.UsingByLibVersionList.Count)
            {
                WriteContentElementList(writer, "UsingByLibVersion", internalElementNode.UsingByLibVersionList.ToArray());
            }
            // AdditionalArguments uses the same two-column key/value array layout as
            // CompatibilityKeys.
            if (internalElementNode.AdditionalArguments != null)
            {
                writer.WriteStartElement("AdditionalArguments");
                for (int j = 0; j <= internalElementNode.AdditionalArguments.GetUpperBound(0); j++)
                {
                    writer.WriteStartElement("AdditionalArgument");
                    writer.WriteAttributeString("Key", internalElementNode.AdditionalArguments[j, 0]);
                    writer.WriteAttributeString("Value", internalElementNode.AdditionalArguments[j, 1]);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            // Closes Version, then Versions, then UILibElement, in the reverse of the order in
            // which they were opened.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the children shared by folders, categories and elements. StringResource is
        /// written only when both the assembly and the resource name are non-null. Visualization is
        /// always written, with the two icon indexes as numbers and TreeSortString as SortKey.
        /// </summary>
        private static void WriteContentCommonPart(InternalNode internalNode, XmlTextWriter writer)
        {
            if (internalNode.LocalStringResourceAssembly != null && internalNode.LocalStringResourceName != null)
            {
                writer.WriteStartElement("StringResource");
                writer.WriteAttributeString("Assembly", internalNode.LocalStringResourceAssembly);
                writer.WriteAttributeString("ResourceName", internalNode.LocalStringResourceName);
                writer.WriteEndElement();
            }
            writer.WriteStartElement("Visualization");
            writer.WriteAttributeString("NameResID", internalNode.NameResId);
            writer.WriteAttributeString("SmallIconIndex", internalNode.SmallIconIndex.ToString());
            writer.WriteAttributeString("BigIconIndex", internalNode.BigIconIndex.ToString());
            writer.WriteAttributeString("SortKey", internalNode.TreeSortString);
            if (internalNode.LocalImageResourceID != null)
            {
                writer.WriteAttributeString("ImageResource", internalNode.LocalImageResourceID);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Opens a UILibCategory element and writes its common children, then leaves the element
        /// open. The caller writes the category's elements into it and must then close it, as
        /// WriteContentUILibFolder does.
        /// </summary>
        public void WriteContentCategoryBegin(InternalNode internalCategoryStructureNode, XmlTextWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            writer.WriteStartElement("UILibCategory");
            WriteContentCommonPart(internalCategoryStructureNode, writer);
        }

        /// <summary>
        /// Opens a UILibFolder element with its optional attributes and common children, then
        /// leaves it open for nested folders, categories and elements. WriteContentUILibFolder
        /// closes it.
        /// </summary>
        public void WriteContentFolderBegin(InternalStructureNode internalFolderStructureNode, XmlTextWriter writer)
        {
            if (internalFolderStructureNode == null)
            {
                throw new ArgumentNullException("internalFolderStructureNode");
            }
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            // The optional attributes must come before WriteContentCommonPart, because that helper
            // starts child elements.
            writer.WriteStartElement("UILibFolder");
            if (internalFolderStructureNode.CommandId != null)
            {
                writer.WriteAttributeString("CommandID", internalFolderStructureNode.CommandId);
            }
            if (internalFolderStructureNode.ArgumentKey != null)
            {
                writer.WriteAttributeString("ArgumentKey", internalFolderStructureNode.ArgumentKey);
            }
            if (internalFolderStructureNode.ToolTipResId != null)
            {
                writer.WriteAttributeString("ToolTipResID", internalFolderStructureNode.ToolTipResId);
            }
            WriteContentCommonPart(internalFolderStructureNode, writer);
        }

        /// <summary>
        /// Opens the UIResource root element of one palette, with the palette's TreeType and
        /// optional image resource. WriteContent closes it after all of its folders have been
        /// written.
        /// </summary>
        private static void WriteContentStrutureBegin(InternalNode internalPaletteNode, XmlTextWriter writer)
        {
            writer.WriteStartElement("UIResource");
            writer.WriteAttributeString("Palette", internalPaletteNode.TreeType);
            if (internalPaletteNode.ImageResourceID != null)
            {
                writer.WriteAttributeString("ImageResource", internalPaletteNode.ImageResourceID);
            }
        }

        /// <summary>
        /// Two palettes count as the same when both TreeType and ImageResourceID are equal. Nothing
        /// else about the palettes is compared.
        /// </summary>
        private static bool ComparePaletteNodeInformation(InternalNode internalNode, InternalNode searchNode)
        {
            if (internalNode.TreeType == searchNode.TreeType && internalNode.ImageResourceID == searchNode.ImageResourceID)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Two structure nodes match only when every listed display field is equal, including the
        /// structure type, so a folder never matches a category. The string fields are compared by
        /// value.
        /// </summary>
        private static bool CompareStructureNodeInformation(InternalStructureNode internalStructureNode, InternalStructureNode searchStructureNode)
        {
            if (internalStructureNode.NameResId == searchStructureNode.NameResId && internalStructureNode.CommandId == searchStructureNode.CommandId && internalStructureNode.ArgumentKey == searchStructureNode.ArgumentKey && internalStructureNode.ToolTipResId == searchStructureNode.ToolTipResId && internalStructureNode.TreeSortString == searchStructureNode.TreeSortString && internalStructureNode.StructureType == searchStructureNode.StructureType && internalStructureNode.BigIconIndex == searchStructureNode.BigIconIndex && internalStructureNode.LocalImageResourceID == searchStructureNode.LocalImageResourceID && internalStructureNode.SmallIconIndex == searchStructureNode.SmallIconIndex && internalStructureNode.LocalStringResourceAssembly == searchStructureNode.LocalStringResourceAssembly && internalStructureNode.LocalStringResourceName == searchStructureNode.LocalStringResourceName)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Places a copy of the element into the merged tree. With a category source and no
        /// matching category, a new CATEGORY node is first built under parentSearchNode from the
        /// source category and the element goes into it. With no category source at all, the
        /// element is attached directly to parentSearchNode.
        /// </summary>
        private static void PerformCombineContentEntry(InternalStructureNode internalCategoryStructureNode, InternalElementNode internalElementNode, InternalStructureNode parentSearchNode, InternalStructureNode searchCategoryStructureNode)
        {
            if (internalCategoryStructureNode != null && searchCategoryStructureNode == null)
            {
                searchCategoryStructureNode = new InternalStructureNode(parentSearchNode, LCSStructureTypes.CATEGORY, internalCategoryStructureNode.LcsResourceManager, internalCategoryStructureNode);
            }
            // This branch is taken whenever a category exists at this point, whether it was
            // matched by the caller or just created above.
            if (searchCategoryStructureNode != null)
            {
                new InternalElementNode(searchCategoryStructureNode, internalElementNode.LcsResourceManager, internalElementNode);
                return;
            }
            new InternalElementNode(parentSearchNode, internalElementNode.LcsResourceManager, internalElementNode);
        }

        /// <summary>
        /// Merges one element, optionally wrapped in a category, under parentSearchNode. It reuses
        /// the first child category whose display fields match the source category, and otherwise
        /// lets PerformCombineContentEntry create one.
        /// </summary>
        private static void CombineContentEntry(InternalStructureNode parentSearchNode, InternalStructureNode internalCategoryStructureNode, InternalElementNode internalElementNode)
        {
            bool categoryFound = false;
            InternalStructureNode internalStructureNode = null;
            // The loop variable is reassigned on every pass, so after a loop with no match it
            // holds the last child, or null. The flag below is therefore what decides whether a
            // category was actually found.
            foreach (InternalNode internalNode in parentSearchNode.InternalNodeList)
            {
                internalStructureNode = (internalNode as InternalStructureNode);
                if (internalCategoryStructureNode != null && internalStructureNode != null && CompareStructureNodeInformation(internalCategoryStructureNode, internalStructureNode))
                {
                    categoryFound = true;
                    break;
                }
            }
            if (!categoryFound)
            {
                internalStructureNode = null;
            }
            PerformCombineContentEntry(internalCategoryStructureNode, internalElementNode, parentSearchNode, internalStructureNode);
            // The empty-category check applies only to a category found by the loop above. A
            // category created inside PerformCombineContentEntry is not visible here, because the
            // local variable still holds null.
            if (internalStructureNode != null && internalStructureNode.InternalNodeList.Count == 0)
            {
                parentSearchNode.InternalNodeList.Remove(internalStructureNode);
            }
        }

        /// <summary>
        /// Orders nodes by TreeSortString using string.Compare with the current culture. A null
        /// sort string comes before any non-null one.
        /// </summary>
        private static int CompareNodesByTreeSortString(InternalNode internalNodeX, InternalNode internalNodeY)
        {
            return string.Compare(internalNodeX.TreeSortString, internalNodeY.TreeSortString);
        }

        /// <summary>
        /// Writes a folder recursively. Child folders recurse, any other structure node is written
        /// as a category of elements, and element nodes are written directly. The folder element
        /// opened at the start is closed at the end.
        /// </summary>
        public void WriteContentUILibFolder(XmlTextWriter writer, InternalStructureNode internalStructureNode)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            WriteContentFolderBegin(internalStructureNode, writer);
            foreach (InternalNode internalNode in internalStructureNode.InternalNodeList)
            {
                var internalStructureNode2 = internalNode as InternalStructureNode;
                var internalElementNode = internalNode as InternalElementNode;
                if (internalStructureNode2 != null)
                {
                    // Any structure node that is not a FOLDER is treated as a category.
                    if (internalStructureNode2.StructureType == LCSStructureTypes.FOLDER)
                    {
                        WriteContentUILibFolder(writer, internalStructureNode2);
                        continue;
                    }
                    WriteContentCategoryBegin(internalStructureNode2, writer);
                    {
                        // The foreach casts each child to InternalElementNode, so a category whose
                        // children are not all element nodes throws InvalidCastException here.
                        foreach (InternalElementNode internalElementNode2 in internalStructureNode2.InternalNodeList)
                        {
                            WriteContentElement(internalElementNode2, writer);
                        }
                        // Closes the UILibCategory element that WriteContentCategoryBegin left
                        // open.
                        writer.WriteEndElement();
                        continue;
                    }
                }
                if (internalElementNode != null)
                {
                    WriteContentElement(internalElementNode, writer);
                }
            }
            // Closes the UILibFolder element that WriteContentFolderBegin opened.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one palette as a UIResource element containing one UILibFolder subtree for each
        /// top-level child.
        /// </summary>
        public void WriteContent(XmlTextWriter writer, InternalNode internalPaletteNode)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (internalPaletteNode == null)
            {
                throw new ArgumentNullException("internalPaletteNode");
            }
            WriteContentStrutureBegin(internalPaletteNode, writer);
            // The foreach casts each top-level child to InternalStructureNode, so a palette's
            // direct children must all be structure nodes.
            foreach (InternalStructureNode internalStructureNode in internalPaletteNode.InternalNodeList)
            {
                WriteContentUILibFolder(writer, internalStructureNode);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Sorts the child lists of every node in the given list by TreeSortString. Nested folders
        /// are handled through the recursive call, and categories have their element lists sorted
        /// in place.
        /// </summary>
        public void SortContentUILibFolder(List<InternalNode> internalFolderNodeParentList)
        {
            if (internalFolderNodeParentList == null)
            {
                throw new ArgumentNullException("internalFolderNodeParentList");
            }
            foreach (InternalNode internalNode in internalFolderNodeParentList)
            {
                // Sorting happens before the inner loop runs, and the inner loop sorts only child
                // lists, so the list being enumerated is never changed while it is enumerated.
                internalNode.InternalNodeList.Sort(CompareNodesByTreeSortString);
                foreach (InternalNode internalNode2 in internalNode.InternalNodeList)
                {
                    var internalStructureNode = internalNode2 as InternalStructureNode;
                    var internalElementNode = internalNode2 as InternalElementNode;
                    if (internalStructureNode != null)
                    {
                        if (internalStructureNode.StructureType == LCSStructureTypes.FOLDER)
                        {
                            // The recursive call sorts the child list of every sibling in
                            // internalNode.InternalNodeList again, which takes the sorting one
                            // level deeper into each folder.
                            SortContentUILibFolder(internalNode.InternalNodeList);
                        }
                        else
                        {
                            internalStructureNode.InternalNodeList.Sort(CompareNodesByTreeSortString);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts the palettes of the given manager and then every level below them, each by
        /// TreeSortString, before anything is written.
        /// </summary>
        public void SortContent(LcsResourceManager myLcsResourceManager)
        {
            if (myLcsResourceManager == null)
            {
                throw new ArgumentNullException("myLcsResourceManager");
            }
            myLcsResourceManager.InternalPaletteNodeList.Sort(CompareNodesByTreeSortString);
            foreach (InternalNode internalNode in myLcsResourceManager.InternalPaletteNodeList)
            {
                internalNode.InternalNodeList.Sort(CompareNodesByTreeSortString);
                SortContentUILibFolder(internalNode.InternalNodeList);
            }
        }

        /// <summary>
        /// Merges one source folder into parentSearchNode. It reuses a matching child folder or
        /// creates a new FOLDER node from the source, then merges the source folder's child
        /// folders, categories and elements into that target. A target folder that is still empty
        /// at the end is removed from parentSearchNode.
        /// </summary>
        public void CombineContentUILibFolder(LcsResourceManager myLcsResourceManager, InternalNode parentSearchNode, InternalStructureNode internalStructureNode)
        {
            InternalStructureNode structureNode = null;
            bool folderFound = false;
            if (myLcsResourceManager == null)
            {
                throw new ArgumentNullException("myLcsResourceManager");
            }
            if (parentSearchNode == null)
            {
                throw new ArgumentNullException("parentSearchNode");
            }
            if (internalStructureNode == null)
            {
                throw new ArgumentNullException("internalStructureNode");
            }
            // The search runs from the end of the list, so when several children match, the last
            // one is reused. For a list [F1, X, F1'] where both F1 and F1' match, F1' is chosen.
            for (int i = parentSearchNode.InternalNodeList.Count; i > 0; i--)
            {
                structureNode = (parentSearchNode.InternalNodeList[i - 1] as InternalStructureNode);
                if (structureNode != null && CompareStructureNodeInformation(internalStructureNode, structureNode))
                {
                    folderFound = true;
                    break;
                }
            }
            if (!folderFound)
            {
                if (internalStructureNode == null)
                {
                    throw new ArgumentNullException("internalStructureNode");
                }
                // The new node is built with parentSearchNode as its parent and the source folder
                // as its template. Whether it is empty is checked once merging has finished.
                structureNode = new InternalStructureNode(parentSearchNode, LCSStructureTypes.FOLDER, internalStructureNode.LcsResourceManager, internalStructureNode);
            }
            foreach (InternalNode internalNode in internalStructureNode.InternalNodeList)
            {
                var internalStructureNode2 = internalNode as InternalStructureNode;
                var internalElementNode = internalNode as InternalElementNode;
                if (internalStructureNode2 != null)
                {
                    if (internalStructureNode2.StructureType == LCSStructureTypes.FOLDER)
                    {
                        // Child folders are merged recursively into the target folder, so the
                        // whole depth of the source tree is combined.
                        CombineContentUILibFolder(myLcsResourceManager, structureNode, internalStructureNode2);
                    }
                    else
                    {
                        // Each element of a source category is merged on its own.
                        // CombineContentEntry finds or creates the matching category in the target
                        // folder for each of them.
                        foreach (InternalElementNode internalElementNode2 in internalStructureNode2.InternalNodeList)
                        {
                            CombineContentEntry(structureNode, internalStructureNode2, internalElementNode2);
                        }
                    }
                }
                else if (internalElementNode != null)
                {
                    // internalStructureNode2 is always null in this branch, so CombineContentEntry
                    // receives no category and attaches the element directly to the target folder.
                    CombineContentEntry(structureNode, internalStructureNode2, internalElementNode);
                }
            }
            // Applies to both a reused folder and a newly created one. A source folder that
            // contributed no nodes leaves nothing behind in the target.
            if (structureNode.InternalNodeList.Count == 0)
            {
                parentSearchNode.InternalNodeList.Remove(structureNode);
            }
        }

        /// <summary>
        /// Merges this manager's palettes and SwitchMinor flags into the given target manager.
        /// Palettes are matched by TreeType and ImageResourceID, and their folders are merged one
        /// at a time. The SwitchMinor table is merged afterwards, so any throw leaves the target's
        /// node tree already changed.
        /// </summary>
        public void CombineContent(LcsResourceManager myLcsResourceManager)
        {
            InternalNode internalNode = null;
            if (myLcsResourceManager == null)
            {
                throw new ArgumentNullException("myLcsResourceManager");
            }
            foreach (InternalNode internalNode2 in InternalPaletteNodeList)
            {
                bool paletteFound = false;
                // As with folders, the search runs backwards and the last matching palette in the
                // target list is reused.
                for (int i = myLcsResourceManager.InternalPaletteNodeList.Count; i > 0; i--)
                {
                    internalNode = myLcsResourceManager.InternalPaletteNodeList[i - 1];
                    if (ComparePaletteNodeInformation(internalNode2, internalNode))
                    {
                        paletteFound = true;
                        break;
                    }
                }
                if (!paletteFound)
                {
                    // The new palette is built with a null parent and added to the target's
                    // palette list here, so later folder merges can reuse it.
                    internalNode = new InternalNode(null, internalNode2.LcsResourceManager, internalNode2);
                    myLcsResourceManager.InternalPaletteNodeList.Add(internalNode);
                }
                // Each top-level child of a palette is cast to InternalStructureNode, the same
                // requirement WriteContent has.
                foreach (InternalStructureNode internalStructureNode in internalNode2.InternalNodeList)
                {
                    CombineContentUILibFolder(myLcsResourceManager, internalNode, internalStructureNode);
                }
                // A palette that still has no children after merging is removed, whether it was
                // reused or just created.
                if (internalNode.InternalNodeList.Count == 0)
                {
                    myLcsResourceManager.InternalPaletteNodeList.Remove(internalNode);
                }
            }
            // Copies each library's SwitchMinor flag into the target. The same Guid with the same
            // flag is accepted, but the same Guid with a different flag is treated as an error.
            // Because the palettes above are merged first, every element written later can find
            // its LibGuid in the target's table.
            foreach (Guid key in m_LibGuidSwitchMinorHt.Keys)
            {
                bool existingSwitchMinor;
                if (!myLcsResourceManager.m_LibGuidSwitchMinorHt.TryGetValue(key, out existingSwitchMinor))
                {
                    myLcsResourceManager.m_LibGuidSwitchMinorHt.Add(key, m_LibGuidSwitchMinorHt[key]);
                }
                else if (existingSwitchMinor != m_LibGuidSwitchMinorHt[key])
                {
                    throw new BlockLogicException("The attribut SwitchMinor of library with LibGUID'" + key.ToString() + "' is stored inconsistently!");
                }
            }
        }

        /// <summary>
        /// Writes a LibrarySummary element with one Library entry for each LibGuid-to-GenGuid pair,
        /// followed by an optional MetaInfo list. A null meta list writes no MetaInfo, while an
        /// empty one throws. That exception happens after the Library elements have already gone to
        /// the writer.
        /// </summary>
        public void WriteLibrarySummary(XmlWriter writer, Dictionary<Guid, Guid> libGuidGenGuidHt, List<string> metaListInSysLib)
        {
            if (libGuidGenGuidHt == null)
            {
                throw new ArgumentNullException("libGuidGenGuidHt");
            }
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            writer.WriteStartElement("LibrarySummary");
            foreach (Guid key in libGuidGenGuidHt.Keys)
            {
                writer.WriteStartElement("Library");
                writer.WriteAttributeString("LibGuid", key.ToString().ToUpperInvariant());
                writer.WriteAttributeString("GenGuid", libGuidGenGuidHt[key].ToString().ToUpperInvariant());
                writer.WriteEndElement();
            }
            if (metaListInSysLib != null)
            {
                if (metaListInSysLib.Count == 0)
                {
                    throw new BlockLogicException("A library without meta is not expected!");
                }
                writer.WriteStartElement("MetaInfo");
                foreach (string value in metaListInSysLib)
                {
                    writer.WriteStartElement("Meta");
                    writer.WriteAttributeString("Name", value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Produces the merged and sorted output. A new manager is created on the same
        /// WorkingContext, filled by CombineContent, ordered by SortContent and then written
        /// palette by palette. This manager's own node tree is only read during the merge.
        /// </summary>
        public void WriteOptimizedContent(XmlTextWriter writer)
        {
            var myLcsResourceManager = new LcsResourceManager(WorkingContext);
            CombineContent(myLcsResourceManager);
            // Sorting must come after combining, because combining appends new folders, categories
            // and elements to the end of their lists.
            SortContent(myLcsResourceManager);
            foreach (InternalNode internalPaletteNode in myLcsResourceManager.InternalPaletteNodeList)
            {
                // Writing goes through the new manager, because WriteContentElement reads the
                // SwitchMinor table that CombineContent filled in the new manager.
                myLcsResourceManager.WriteContent(writer, internalPaletteNode);
            }
        }

        /// <summary>
        /// Fills the private-compiler map from the current reader position up to the closing
        /// PrivateCompilers tag. Every PrivateCompiler element it meets adds its Name attribute as
        /// the key and its Base attribute as the value.
        /// </summary>
        public void ReadPrivateCompiler(XmlReader reader)
        {
            // The map is replaced before the null check, so earlier entries are dropped even when
            // the call then throws.
            m_PrivateCompilerDict = new PEDictionary<string, string>();
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            // The loop stops with the reader on the PrivateCompilers end tag and does not move
            // past it, so the caller's next Read continues after that tag.
            while (reader.NodeType != XmlNodeType.EndElement || !(reader.Name == "PrivateCompilers"))
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "PrivateCompiler")
                {
                    // GetAttribute returns null for a missing attribute, so a PrivateCompiler
                    // element without a Base attribute stores a null value.
                    m_PrivateCompilerDict.Add(reader.GetAttribute("Name"), reader.GetAttribute("Base"));
                }
                reader.Read();
            }
        }
    }
}
