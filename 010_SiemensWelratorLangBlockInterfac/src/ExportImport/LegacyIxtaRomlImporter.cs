/*
 * Imports a block interface from XML into an existing declaration. Import makes a fresh importer
 * and runs DoImport inside a library-version-change scope; DoImport caches the declaration, its
 * comment manager, a structural view over all sections and the import info, then walks the
 * document inside one storage transaction. ExtractFromInterfaceType dispatches on element names to
 * sections, base blocks, multi-instance start values and comments, extension memory settings and
 * tracking data. Members are read recursively: ExtractFromMemberElement creates a member or
 * matches an existing one by name, and ReadMemberSubTree reads its dimensions, nested members,
 * values, comments and attributes. All methods share one forward-only XmlReader, so each leaves it
 * at or near its element's end tag for the caller's loop to continue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Opns;
using Siemens.Automation.Opns.CoreObjectHandling.Extensions;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Automation.Opns.ObjectModel.Core;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.AcDc;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Converter;
using Siemens.Welrator.Lang.BlockInterface.Converter.MemberContainer;
using Siemens.Welrator.Lang.BlockInterface.Core.Config;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.VSInfo;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.CrossReferenceInfo;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.RuntimeId;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.BlockInterface.SPL;
using Siemens.Welrator.Lang.BlockInterface.Symbols;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Attributes;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.ControlBlock;
using Siemens.Welrator.Lang.PLInternal.DebugServices;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.StringOperations;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IPI;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.Alarm;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.TisObject;
using Siemens.Welrator.PlcLanguages.Utilities.Core;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    /// <summary>
    /// This class implements the XML import functionality of the PLCLanguages.
    /// 
    /// The importer assumes a schema-valid XML document.
    /// </summary>
    internal sealed class LegacyIxtaRomlImporter
    {
        /// <summary>
        /// Set once per import by DoImport; the declaration is the target of every change and
        /// supplies the storage, value and comment managers used below.
        /// </summary>
        private IDeclaration m_Declaration;
        /// <summary>
        /// Structural view over all sections of the declaration; CheckOrCreateOBInputSection
        /// replaces it after changing an OB's sections, so later section lookups see the added
        /// sections.
        /// </summary>
        private IMemberStructuralView m_View;
        private CommentPartManager m_CommentPartManager;
        /// <summary>
        /// Only its Mode is read, to decide whether the user read-only, user deletable and comment
        /// read-only flags of members are taken from the XML.
        /// </summary>
        private XmlImportInfo m_ImportInfo;

        /// <summary>
        /// Maps the "old" version guid (prior V13) to their "new" and identical version guids as in V13.
        /// </summary>
        private readonly PEDictionary<Guid, Guid> NonU_To_U_VersionGuid_Mapping =
            new PEDictionary<Guid, Guid>
            {
                {new Guid("94B08780-92F6-4131-B8A8-2FF18888BCD1"), new Guid("23340085-9F72-463e-9A3C-E91FC40F917A")},
                {new Guid("37E1C05E-223E-46CF-8A1A-D51CD9B5D7DB"), new Guid("0CF98446-8DD9-4271-9284-F96AE219E07E")},
                {new Guid("BA3B1C80-2261-4B07-A5BE-E73A201DE4AD"), new Guid("BAB51A54-1EC6-4699-95B0-366E4DC1BA8C")},
                {new Guid("95A4510D-AE47-4AE1-9FCD-CBD5F947528B"), new Guid("C2C64DA8-6281-4E63-B1A6-DD789A6DD4DC")},
                {new Guid("54124AA6-3B0B-4635-A073-60379296182C"), new Guid("DCBFCA58-4819-49D0-89DD-28F5FA64E502")},
                {new Guid("20E659ED-BE59-437d-9DAD-B54922A74813"), new Guid("39D9A14E-1852-4d6c-9C0D-086791F9B1FF")},
                {new Guid("CCC93D0B-02A8-4843-BB20-F3409EA64958"), new Guid("8912E8DF-C0AE-4986-9D6E-34D8C60C0C6D")},
                {new Guid("5F7B867B-9FE8-4F73-A526-87DD2A5A7AD7"), new Guid("9748C0CD-445D-4D6D-BFEF-AEEA73A065FE")},
                {new Guid("193E6C8C-49AD-41D7-A489-C787C53C2266"), new Guid("9BE4C175-55FD-48D3-9F89-49F280A0ADF9")},
                {new Guid("1D235D5B-5A99-4C32-BBB2-C1351E731786"), new Guid("0741E1AC-B371-4BB9-8DE2-43B3489CFD18")},
            };

        /// <summary>
        /// Instances come only from Import, so the cached fields belong to exactly one import run.
        /// </summary>
        private LegacyIxtaRomlImporter()
        {
        }

        public static void Import(IDeclaration declaration, XmlReader xmlReader, XmlImportInfo info)
        {
            // A new importer per call keeps the cached declaration, view and managers of one
            // import from reaching another.
            var importer = new LegacyIxtaRomlImporter();
            // The scope from EnableLibVersionChange stays active for the whole walk and is
            // disposed when DoImport returns or throws.
            using (GlobalContext.EnableLibVersionChange())
            {
                importer.DoImport(declaration, xmlReader, info);
            }
        }

        void DoImport(IDeclaration declaration, XmlReader xmlReader, XmlImportInfo info)
        {
            // Every later step reads these fields, so they are set before the first element is
            // handled.
            m_Declaration = declaration;
            // Comments found under members are written through this manager.
            m_CommentPartManager = declaration.CommentManager;
            // get all sections
            m_View = declaration.CreateStructuralView(ViewElements.AllSections);
            // Kept for the Mode check in ExtractFromMemberElement.
            m_ImportInfo = info;
            // All declaration changes made during the walk happen inside this transaction, which
            // the using disposes once the walk ends or fails.
            using (var operation = ((IDeclarationStorage)declaration).Transaction())
            {
                // The reader may start anywhere before the Interface element; WalkDeclaration
                // scans forward until it finds one.
                WalkDeclaration(xmlReader);
            }
        }

        /// <summary>
        /// Scans the whole remaining document and hands each Interface start element to
        /// ExtractFromInterfaceType, which returns on the matching end tag; Read then continues
        /// after it.
        /// </summary>
        void WalkDeclaration(XmlReader xmlReader)
        {
            // The do-while tests the current node before the first Read, so a reader already
            // placed on Interface is handled too.
            do
            {
                // IsStartElement moves past whitespace and comments first, so those nodes never
                // stop the scan.
                if (xmlReader.IsStartElement() && xmlReader.Name == "Interface")
                {
                    ExtractFromInterfaceType(xmlReader, "Interface");
                }
            } while (xmlReader.Read());
        }

        /// <summary>
        /// Handles a Base element of the interface: finds or creates the root's "Base" member, then
        /// hands the subtree to ReadBaseSubtree to fill its values.
        /// </summary>
        void ExtractFromBaseElement(XmlReader xmlReader)
        {
            // An empty Base element has no sections to read, so the base set up by
            // ExtractInterfaceAttributes is left as it is.
            if (xmlReader.IsEmptyElement)
            {
                return; // nothing to do!!! / FB is not based on another FB
            }
            IMember baseMember;
            // An existing base member is reused, so its declared sections are matched rather than
            // rebuilt.
            baseMember = ((Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberRoot)this.m_View).Children["Base"];
            if (baseMember == null)
            {
                // Without an existing base, SetBase is called with the BaseName text and the
                // lookup is repeated to get the new member.
                var baseReference = xmlReader.GetAttribute("BaseName");
                ((Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberRoot)this.m_View).SetBase(baseReference);

                baseMember = ((Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberRoot)this.m_View).Children["Base"];
            }
            //removed the call to ReadToDescendant because of a missing element error during import
            //so loop until its closing tag is reached (see loop in ReadBaseSubtree)
            ReadBaseSubtree(xmlReader, baseMember);
        }

        // read over the base interface and sets all startvalues and identifiers
        // since the interface is set from scratch in BIPart a specialised reader is used (not AddMember, corp...)
        void ReadBaseSubtree(XmlReader xmlReader, IMember baseMember)
        {
            //Loop over it because a lot of nested elements that should be supported
            while (xmlReader.Read())
            {
                // Ends this level on the first Base end tag; a nested Base is handled by the
                // recursive call, which consumes its own end tag first.
                if (xmlReader.Name.Equals("Base") && xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }

                // A nested non-empty Base describes the base of this base, so its name must match
                // the type name of baseMember.Base.
                if (xmlReader.IsStartElement() && xmlReader.Name == "Base" && !xmlReader.IsEmptyElement)
                {
                    var baseOfBase = baseMember.Base;
                    var baseName = xmlReader.GetAttribute("BaseName");
                    // The comparison ignores case and the double quotes around the stored type
                    // name; for example a stored "\"FbA\"" matches BaseName "fba".
                    if (!baseName.Equals(((Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberBase)baseOfBase).TypeName.RemoveDoubleQuotes(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        throw new ExportImportException("invalid base: should have been named: " + baseName + ", but found: " + ((IMemberBase)baseOfBase).TypeName.RemoveDoubleQuotes());
                    }

                    // Recursion follows the chain of bases one level per nested Base element.
                    ReadBaseSubtree(xmlReader, baseOfBase);
                }
                else if (xmlReader.IsStartElement() && xmlReader.Name.Equals("Section"))
                {
                    // A section without a name or without a counterpart in the base member is
                    // passed over; its Member elements are then read by this outer loop, which
                    // acts only on Base and Section start tags, so they change nothing.
                    var sectionName = xmlReader.GetAttribute("Name");
                    if (String.IsNullOrEmpty(sectionName))
                    {
                        continue;
                    }
                    var section = baseMember.Children[sectionName];
                    if (section == null)
                    {
                        continue;
                    }

                    // Reads the members of one base section until its end tag.
                    while (xmlReader.Read())
                    {
                        if (xmlReader.Name.Equals("Section") && xmlReader.NodeType == XmlNodeType.EndElement)
                        {
                            break;
                        }

                        if (xmlReader.IsStartElement() && xmlReader.Name.Equals("Member"))
                        {
                            // createMembers is false, so each Member only matches an existing
                            // member of the section by name and fills its values and comments;
                            // unmatched members are read past.
                            ExtractFromMemberElement(section, xmlReader, false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads one Interface (or equivalent) element until the end tag named elementName: first
        /// its Base attributes, then each child element, dispatched by name. Member and section
        /// handlers consume their own subtrees, so this loop sees their end tags only as nodes to
        /// pass.
        /// </summary>
        void ExtractFromInterfaceType(XmlReader xmlReader, string elementName)
        {
            // Base and BaseName on the Interface element itself are applied before any child is
            // read.
            ExtractInterfaceAttributes(xmlReader);

            bool isEndOfInterfaceSubtree = false;
            // Set from ProcessSection when a section has no counterpart in the declaration; the
            // next pass then skips that whole section instead of reading into it.
            bool isNeutralSectionProcessed = false;
            while (!isEndOfInterfaceSubtree)
            {
                if(isNeutralSectionProcessed)
                {
                    //Skip the complete old OB neutral section, if any.
                    //e.g. the old format """<Neutral><Member Name="ANZ_F_TIMER" Datatype="BYTE" /><Member Name="ANZ_F_TIMER" Datatype="BYTE" />...</Neutral>"""
                    isNeutralSectionProcessed = false;
                    // The reader is still on the unmatched section's start tag, so Skip moves to
                    // the node after its end tag, and that node is handled in this same pass
                    // without another Read.
                    xmlReader.Skip();
                }
                else if( !xmlReader.Read() )
                {
                    // Read returns false only at the end of the stream, which also ends the loop.
                    break;
                }
                if (xmlReader.IsStartElement())
                {
                    #region MultiinstanceData

                    if ("MultiinstanceData" == xmlReader.Name) // old loader code
                    {
                        // Only the presence of StaticSectionAlignmentV13 matters; any value, even
                        // an empty one, switches on the V13 offset calculation.
                        m_Declaration.StorageManager.UseV13OffsetCalculation =
                            xmlReader.GetAttribute("StaticSectionAlignmentV13") != null;
                        // The direct Name checks after each Read expect no whitespace nodes
                        // between these elements; otherwise the Values and OverwriteComments
                        // blocks are not entered.
                        xmlReader.Read();

                        if ("Values" == xmlReader.Name)
                        {
                            // The data view covers all sections, so the Path of each StartValue
                            // may point at any member of the declaration.
                            MemberDataView data = Utilities.CreateDataView(m_Declaration,
                                                                           ViewElements.AllSections);
                            xmlReader.Read();
                            while (xmlReader.Name == "StartValue")
                            {
                                // Each path is resolved independently; a member that cannot be
                                // found is reported as a possible lost start value.
                                string path = xmlReader.GetAttribute("Path");
                                var memberId = new MemberID(path);
                                var member = data.FindPrivate(memberId);
                                if (member == null)
                                {
                                    string messsage =
                                        "Interface - Possible loss of start value in " + m_Declaration.Name +
                                        ", cannot find member with path " + path;
                                    LogMessage(messsage);
                                }
                                // The start value is still passed on with the MemberID built from
                                // the path; a null member only skips the array index completion in
                                // SetStartValueFromXml.
                                SetStartValueFromXml(xmlReader, member, memberId, m_Declaration.ValueAccess);
                                // SetStartValueFromXml has read the element's text, so one Read
                                // reaches the next sibling; the loop ends at the first node not
                                // named StartValue.
                                xmlReader.Read();
                            }
                            // Passes the Values end tag so OverwriteComments can be checked next.
                            if ("Values" == xmlReader.Name)
                            {
                                xmlReader.Read();
                            }
                        }
                        if ("OverwriteComments" == xmlReader.Name)
                        {
                            // OverwriteComments groups Comment elements by member Path; each group
                            // is applied to the member found in a view over all sections.
                            MemberDataView mdd = Utilities.CreateDataView(m_Declaration,
                                                                          ViewElements.AllSections);
                            xmlReader.Read();
                            while (xmlReader.Name == "Comments")
                            {
                                // The end tag of OverwriteComments cannot match Comments, but a
                                // Comments end tag left here would otherwise be read as a new
                                // group.
                                if (!xmlReader.IsStartElement())
                                {
                                    break;
                                }

                                string path = xmlReader.GetAttribute("Path");
                                Member member = null;
                                // A missing or empty Path leaves member null, which is logged and
                                // makes the following comments be read but not stored.
                                if (!path.IsNullOrEmpty())
                                {
                                    var memberId = new MemberID(path);
                                    member = mdd.FindPrivate(memberId);
                                }
                                if (member == null)
                                {
                                    string messsage =
                                        "Interface - Possible loss of comment in " + m_Declaration.Name +
                                        ", cannot find member with path " + path;
                                    LogMessage(messsage);
                                }
                                xmlReader.Read();
                                while (xmlReader.Name == "Comment")
                                {
                                    // The overload taking an IMember ignores a null member, so
                                    // comments of an unresolved path are dropped without an error.
                                    ExtractFromCommentTypeType(member, xmlReader,
                                                               m_Declaration.CommentManager);
                                    xmlReader.Read();
                                }

                                // Passes the Comments end tag so the while condition sees the next
                                // group or the OverwriteComments end tag.
                                if ("Comments" == xmlReader.Name)
                                {
                                    xmlReader.Read();
                                }
                            }
                        }
                    }
                    #endregion MultiinstanceData
                    #region ExtensionMemory

                    else if ("ExtensionMemory" == xmlReader.Name)
                    {
                        // The argument true is passed to GetExtensionMemoryManager; when no
                        // manager comes back, the element is ignored and the loop reads on.
                        var mgr = ((IStorageManagerBase)m_Declaration.StorageManager).GetExtensionMemoryManager(true);
                        if (mgr == null)
                        {
                            continue;
                        }
                        var str = xmlReader.GetAttribute("VolatileSize");
                        if (!string.IsNullOrEmpty(str))
                        {
                            // Convert.ToInt32 throws FormatException for text that is not an
                            // integer, which aborts the import.
                            mgr.VolatileSize = Convert.ToInt32(str);
                        }
                        str = xmlReader.GetAttribute("RetainEnabled");
                        if (!string.IsNullOrEmpty(str))
                        {
                            // IsTrue decides the flag; the attribute is only applied when present
                            // and non-empty.
                            mgr.RetainEnabled = str.IsTrue();
                        }
                        str = xmlReader.GetAttribute("RetainSize");
                        // This continue only ends the branch early; a missing RetainSize keeps the
                        // manager's current value.
                        if (string.IsNullOrEmpty(str))
                        {
                            continue;
                        }
                        mgr.RetainSize = Convert.ToInt32(str);
                    }
                    #endregion ExtensionMemory
                    #region Base

                    else if ("Base" == xmlReader.Name)
                    {
                        //A datablock does not support instantiating another block.
                        //Thus no pre-existing base info can exist that could be unintentionally restored.
                        ExtractInterfaceAttributes(xmlReader);
                        // The Base element's own Base and BaseName attributes were applied just
                        // before, so ExtractFromBaseElement normally finds the base member already
                        // in place.
                        ExtractFromBaseElement(xmlReader);
                    }
                    #endregion Base
                    #region DatablockSizes

                    else if ("DatablockSizes" == xmlReader.Name)
                    {
                        // no need to return, since the DB is already created and no SS can be created by the user anyhow
                    }
                    #endregion DatablockSizes
                    #region StructureSizes

                    else if ("StructureSizes" == xmlReader.Name)
                    {
                        // no need to return, since the FB is already created and no SS can be created by the user anyhow
                    }
                    #endregion StructureSizes
                    #region LStack

                    else if ("LStack" == xmlReader.Name)
                    {
                        // no need to return, is calculated when needed anyway
                    }
                    #endregion
                    #region Section

                    else if ("Section" == xmlReader.Name)
                    {
                        // A Section without Name makes ProcessSection throw ArgumentNullException.
                        string sectionName = xmlReader.GetAttribute("Name");
                        // The return value tells the next pass whether to skip this section
                        // unread.
                        isNeutralSectionProcessed = ProcessSection(xmlReader, sectionName);
                    }
                    #endregion Section
                    #region Member because old declarations are sometimes missing this new tag

                    else if ("Member" == xmlReader.Name)
                    {
                        // For a non-DB block whose view has exactly one child, bare Member
                        // elements go to the Temp section, which GetSection is asked to create
                        // when missing; other blocks match them directly under the root view.
                        if (m_Declaration.BlockTypeFamily != BlockTypeFamily.DB && m_View.ChildrenCount == 1)
                        {
                            var section = ((IMemberContainer)m_View).GetSection(Section.Temp, true);
                            // If GetSection still returns null, the root view takes the members
                            // instead.
                            var sectionContainer = (IMemberContainer)section ?? m_View;
                            // createMembers is false on both paths, so bare Member elements only
                            // update members that already exist with the same name.
                            ExtractFromMemberElement(sectionContainer, xmlReader, false);
                        }
                        else
                        {
                            ExtractFromMemberElement(m_View, xmlReader, false);
                        }
                    }
                    #endregion Member
                    #region Tracking

                    else if ("Tracking" == xmlReader.Name)
                    {
                        // Tracking data is stored in the version data of the declaration's root
                        // part.
                        TrackingGuidManager.ReadFromXml(xmlReader, m_Declaration.RootPart.VersionData);
                    }

                    #endregion Tracking
                    #region MemberSections

                    else
                    {
                        // Element names equal to section names are the older layout of sections;
                        // they are processed like Section elements with the element name as
                        // section name, and any other element is ignored.
                        switch (xmlReader.Name)
                        {
                            case "Input":
                            case "InOut":
                            case "Output":
                            case "Static":
                            case "Return":
                            case "Temp":
                            case "Neutral":
                                isNeutralSectionProcessed = ProcessSection(xmlReader, xmlReader.Name);
                                break;
                            default:
                                break;
                        }
                    }
                    #endregion MemberSections
                }
                else if (XmlNodeType.EndElement == xmlReader.NodeType && elementName == xmlReader.Name)
                {
                    // Only an end tag named like the element passed in ends the walk; end tags of
                    // nested elements are passed.
                    isEndOfInterfaceSubtree = true;
                }
            }
        }
        /// <summary>
        /// Applies the Base and BaseName attributes of the current element as the base block of the
        /// root view; instance DBs are left unchanged.
        /// </summary>
        void ExtractInterfaceAttributes(XmlReader xmlReader)
        {
            if (m_Declaration.IsInstanceDB)
            {
                return;
            }
            
            // Both attributes are read from the current element, which is either Interface or
            // Base.
            var baseReference = xmlReader.GetAttribute("Base");
            var baseName = xmlReader.GetAttribute("BaseName");

            //Set base block not for a datablock, since it does not support instantiating block.
            if (baseReference.IsNotEmpty())
            {
                // A Base reference without BaseName is rejected, while BaseName alone sets nothing
                // here.
                if (baseName.IsEmpty())
                {
                    string message = $"The Base attribute (value={baseReference}) requires that the BaseName attribute is also specified.";
                    throw new ExportImportException(message);
                }
                ((Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberRoot)m_View).SetBase(LibBlockRef.BuildStringRepresentation(baseReference, baseName, null));
            }
        }
        /// <summary>
        /// Maps a section name to a container and reads its members. Returns true only when an
        /// instance DB has no Temp or Constant section to hold the members, so the caller skips
        /// that XML section; every other unknown name throws.
        /// </summary>
        bool ProcessSection(XmlReader xmlReader, string sectionName)
        {
            bool isNoGenericSection = false;
            
            if ( string.IsNullOrEmpty(sectionName) )
            {
                throw new ArgumentNullException(nameof(sectionName));
            }

            // For OBs this may add a section and always rebuilds m_View, so the lookup below uses
            // the rebuilt view.
            CheckOrCreateOBInputSection(sectionName);

            IMemberContainer sectionMember;
           
            // Neutral and None (any case) hold members directly under the root, so the view itself
            // is the container.
            if ("Neutral".Equals(sectionName, StringComparison.OrdinalIgnoreCase) || "None".Equals(sectionName, StringComparison.OrdinalIgnoreCase))
            {
                sectionMember = m_View;
            }
            else
            {
                sectionMember = FindSectionMemberByName(m_View, sectionName);
            }

            if (sectionMember != null)
            {
                ExtractFromSectionElement(sectionMember, sectionName, xmlReader);
            }
            else
            {
                // These names are compared with case; for example "temp" in an instance DB does
                // not match and throws.
                if ((m_Declaration.IsInstanceDB)
                    && ((sectionName == "Temp") || (sectionName == "Constant"))
                    )
                {
                    // instance DBs may contain temp and constant sections which are not
                    // part of the XMLBlockPart duration of the whole import process. To handle such interfaces properly
                    // we have to set this flag, in order to skip all the following members of this sections
                    // until the section ends.
                    isNoGenericSection = true;
                }
                else
                {
                    // BaseURI identifies the source document in the message.
                    throw new ExportImportException("Failed to get Section " + sectionName + ". Error occured at " + xmlReader.BaseURI + ".");
                }
            }
            
            return isNoGenericSection;
        }

        /// <summary>
        /// For OBs, adds the section named by sectionName when its Section value is 1, 2 or 3, and
        /// then recreates the structural view; other block types are left untouched.
        /// </summary>
        void CheckOrCreateOBInputSection(string sectionName)
        {
            /* Add the OB section names "Initial_Call" and "Remanence" if they are missing.
                * A XML datafile may contain a Neutral-Automatic section. */
            if (m_Declaration.BlockType == BlockClass.OB)
            {
                // TryParseSection turns the name into a Section value; its integer value decides
                // both whether and where the section is added.
                Section section = sectionName.TryParseSection();
                XmlBlockPart xmlRootPart = (XmlBlockPart)m_Declaration.RootPart;

                int sectionIndex = (int)section;
                // Example: a section whose value is 2 is added at index 1 of the root part, value
                // 1 at index 0, while any value outside 1 to 3 adds nothing.
                if (sectionIndex >= 1 && sectionIndex <= 3)
                {
                    xmlRootPart.AddSection(section, sectionIndex - 1);
                }

                // The view is recreated on every call for an OB, even when no section was added,
                // so m_View never misses a section added to the root part.
                m_View = m_Declaration.CreateStructuralView(ViewElements.AllSections);
            }
        }

        /// <summary>
        /// Returns the first child of parent whose name matches sectionName without regard to case,
        /// or null when none does.
        /// </summary>
        static IMember FindSectionMemberByName(IMemberContainer parent, string sectionName)
        {
            foreach (IMember child in parent)
            {
                if (child.Name.Equals(sectionName, StringComparison.OrdinalIgnoreCase))
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads Member elements of one section until an end tag named Section or named like the
        /// section, so both the Section layout and the older per-section elements are closed
        /// correctly.
        /// </summary>
        void ExtractFromSectionElement(IMemberContainer sectionMember, string sectionName, XmlReader xmlReader)
        {
            // In the None section every Member describes the return value, which already exists as
            // the container's first child; it only gets its type and subtree, never a new member.
            bool isEndElem = sectionName == Section.None.AsString();

            // An empty section element has no children and no end tag, so nothing is read.
            bool skipSubTree = xmlReader.IsEmptyElement;
            while (!(skipSubTree) && xmlReader.Read())
            {
                if (xmlReader.IsStartElement())
                {
                    if ("Member" == xmlReader.Name)
                    {
                        if (isEndElem)
                        {
                            var member = sectionMember.Children[0];
                            if (member == null)
                            {
                                throw new ExportImportException("Failed to find the return member!");
                            }
                            ExtractFromMemberElementReturnMember(xmlReader, member);
                        }
                        else
                        {
                            // Decided per member, because whether the section's members may be
                            // created depends on the block type and the container's properties.
                            var doCreateMembers = DoCreateMembersFor(sectionMember);
                            ExtractFromMemberElement(sectionMember, xmlReader, doCreateMembers);
                        }
                    }
                }
                else if (XmlNodeType.EndElement == xmlReader.NodeType)
                {
                    // Other end tags, such as those of unknown child elements, do not end the
                    // section.
                    skipSubTree = ("Section" == xmlReader.Name || sectionName == xmlReader.Name);
                }
            }
        }

        /// <summary>
        /// Determines whether the members below the given container are created during the import.
        /// </summary>
        bool DoCreateMembersFor(IMemberContainer item)
        {
            if (item == null) 
                throw new ArgumentNullException(nameof(item));

            bool createMember;
            switch (m_Declaration.BlockType)
            {
                // DBs: Undef throws, global DBs may create members, and every other DB type only
                // matches members already present.
                case BlockClass.DB:
                    switch (m_Declaration.DatablockType)
                    {
                        case DatablockType.Undef:
                            throw new ExportImportException("Don't know how to handle DB of type Undef (Name=" + m_Declaration.Name + ")");
                        case DatablockType.Global:
                            createMember = true;
                            // A container that is not an IMember, such as the root view, keeps
                            // true in a global DB.
                            if (item is IMember)
                            {
                                // IsChangeable for the Calculated property decides; a member whose
                                // calculated content cannot change gets no new children.
                                createMember = ((IMemberBase)item).IsChangeable(MemberProperty.Calculated);

                                var typeData = item.TypeData;
                                // Arrays of external types never get new element members in a
                                // global DB, even if changeable.
                                if (typeData.IsArray && typeData.ElementType.IsExternalType)
                                {
                                    createMember = false;
                                }
                            }
                            break;
                        default:
                            createMember = false;
                            break;
                    }
                    break;
                case BlockClass.FB:
                case BlockClass.FC:
                case BlockClass.SFB:
                    // FB, FC and SFB allow creation unless the container is a member whose
                    // calculated content cannot change.
                    createMember = true;
                    if (item is IMember)
                    {
                        createMember = ((IMemberBase)item).IsChangeable(MemberProperty.Calculated);
                    }
                    break;
                default:
                    // All remaining block types apply both rules: the changeability check and the
                    // array of external type check.
                    createMember = ((IMemberBase)item).IsChangeable(MemberProperty.Calculated);

                    if (item.TypeData.IsArray
                        && item.TypeData.ElementType.IsExternalType)
                    {
                        createMember = false;
                    }
                    break;
            }
            return createMember;
        }

        /// <summary>
        /// Updates the existing return member: sets its type from the Member attributes and reads
        /// its subtree.
        /// </summary>
        void ExtractFromMemberElementReturnMember(XmlReader xmlReader, IMember retvalMember)
        {
            // Taken before any read, because ReadMemberSubTree must not read on when the element
            // has no end tag.
            bool isEndElem = xmlReader.IsEmptyElement;

            retvalMember.TypeName = GetType(xmlReader);

            // Computed after the type change, so the decision reflects the new type.
            var doCreateMembers = DoCreateMembersFor(retvalMember);
            ReadMemberSubTree(retvalMember, xmlReader, isEndElem, doCreateMembers);
        }

        /// <summary>
        /// Builds the type text of a Member from its attributes: Datatype, else DataType, unless
        /// DataTypeRef is present, which must be a GUID and needs DataTypeName. Example:
        /// DataTypeRef "G" and DataTypeName "Motor" give "G:Motor" when G passes IsGuid.
        /// </summary>
        static string GetType(System.Xml.XmlReader xmlReader)
        {
            var type = xmlReader.GetAttribute("Datatype") ?? xmlReader.GetAttribute("DataType");
            var xtype = xmlReader.GetAttribute("DataTypeRef");
            // A present DataTypeRef, even empty, replaces any Datatype value and makes
            // DataTypeName mandatory.
            if (xtype != null)
            {
                type = xmlReader.GetAttribute("DataTypeRef");
                var name = xmlReader.GetAttribute("DataTypeName");
                if (!string.IsNullOrEmpty(name))
                {
                    if (!type.IsGuid())
                    {
                        throw new ExportImportException("The DataTypeRef " + type + " is not a GUID");
                    }
                    type = type + ":" + name;
                }
                else
                {
                    throw new ExportImportException("when DataTypeRef is specified, then DataTypeName is needed also. It is the name of the part. ");
                }
            }

            // Missing or empty type text in all attributes aborts the import.
            if (string.IsNullOrEmpty(type))
            {
                throw new ExportImportException("No datatype found");
            }

            return type;
        }

        /// <summary>
        /// Handles one Member element: collects its attributes in a CreationParamEx, then adds it
        /// to parent when createMembers is true or matches an existing child by name otherwise,
        /// applies DB-specific settings and reads its subtree. The reader ends on this member's end
        /// tag, or stays on an empty element.
        /// </summary>
        void ExtractFromMemberElement(IMemberContainer parent, System.Xml.XmlReader xmlReader, bool createMembers)
        {
            // Taken before any read; an empty element has no end tag, so the subtree reader must
            // not run.
            bool isEndElem = xmlReader.IsEmptyElement;
            var memberName = xmlReader.GetAttribute("Name");
            if (memberName.IsNullOrEmpty())
            {
                throw new ExportImportException("Missing name for member under " + parent.Name);
            }

            string memberType = GetType(xmlReader);

            // take care of z some SF, this Member is already there, auto generated
            bool skipCreation = parent.IsSection 
                    && Utilities.IsOBSystemSection(((IMember)(parent)).Section)
                    && (m_Declaration.BlockType == BlockClass.OB);

            // In an OB system section an existing member of that name is kept as it is, and the
            // method returns with the reader still on this Member start tag.
            if (skipCreation && (parent.Children[memberName] != null))
            {
              return;  // no need to create them again, since this section is already there with its autogenerated Members!
            }

            // Attributes are gathered here first and are only applied when the member is created
            // or copied to a matched member below.
            var member = new CreationParamEx(memberName, memberType);

            string memberOverlayName = xmlReader.GetAttribute("OverlayMemberName");
            // Only the presence of OverlayMemberName matters; its value is not compared with any
            // name.
            if (createMembers && !string.IsNullOrEmpty(memberOverlayName))
            {
                IMember overlaidMember = null;

                // Searches backwards for the nearest preceding child that is not itself an
                // overlay. Example: with children A and B, where B overlays A, the new member
                // overlays A.
                for (int ixChild = parent.Children.Count - 1; ixChild >= 0; ixChild--)
                {
                    var potentialCandidate = parent.Children[ixChild];
                    if ((potentialCandidate != null) && (!potentialCandidate.IsOverlayMember))
                    {
                        overlaidMember = potentialCandidate;
                        break;
                    }
                }

                if (null == overlaidMember)
                {
                    throw new InvalidOperationException("failed to find overlaid member");
                }
                else
                {
                    member.OverlayMember = overlaidMember;
                }
            }
            
            string str = xmlReader.GetAttribute("Accessibility");
            if (str != null)
            {
                // Enum.Parse here is case sensitive and throws for an unknown name.
                member.MemberAccessibility =
                    (Accessibility)Enum.Parse(typeof(Accessibility), str);
            }
            str = xmlReader.GetAttribute("Remanence");
            if (str != null)
            {
                // On a declaration that is not symbolic-only, any Remanence value, including
                // NonRetain, gives Retain.
                if (!m_Declaration.SymbolicAccessOnly)
                {
                    member.Remanence =ParameterArea.Retain;
                }
                else if ("SETINIDB".Equals(str.ToUpperInvariant()) 
                    || "SETINDB".Equals(str.ToUpperInvariant()))
                {
                    member.Remanence = ParameterArea.Retain;
                }
                else if ("NonRetain".Equals(str) || "Unknown".Equals(str))
                {
                    member.Remanence = ParameterArea.NonRetain;
                }
                else
                {
                    // Other text is parsed ignoring case; for example "nonretain" in lower case
                    // reaches this call, and an unknown name throws.
                    member.Remanence = (ParameterArea)Enum.Parse(typeof(ParameterArea), str, true);
                }
            }

            if (m_ImportInfo.Mode != XmlExportImportMode.SimpleExport) // V2.2 for have access to attribute in tooltips
            {
                str = xmlReader.GetAttribute("UserReadOnly");
                if (!string.IsNullOrEmpty(str))
                {
                    bool value;
                    // bool.TryParse accepts only true or false in any case; other text such as "1"
                    // leaves the default of the creation parameters.
                    if (bool.TryParse(str, out value))
                    {
                        member.IsUserReadOnly = value;
                    }
                }

                str = xmlReader.GetAttribute("UserDeletable");
                if (!string.IsNullOrEmpty(str))
                {
                    bool value;
                    if (bool.TryParse(str, out value))
                    {
                        member.IsUserDeletable = value;
                    }
                }

                str = xmlReader.GetAttribute("CommentUserReadOnly");
                if (!string.IsNullOrEmpty(str))
                {
                    bool value;
                    if (bool.TryParse(str, out value))
                    {
                        member.IsCommentUserReadOnly = value;
                    }
                }
            }

            // The visibility and HMI flags below are read in every mode, unlike the three flags
            // above.
            str = xmlReader.GetAttribute("UserVisible");
            if (!string.IsNullOrEmpty(str))
            {
                bool value;
                if (bool.TryParse(str, out value))
                {
                    member.IsUserVisible = value;
                }
            }

            str = xmlReader.GetAttribute("HmiVisible");
            if (!string.IsNullOrEmpty(str))
            {
                bool value;
                if (bool.TryParse(str, out value))
                {
                    member.IsHMIVisible = value;
                }
            }

            str = xmlReader.GetAttribute("HmiAccessible");
            if (!string.IsNullOrEmpty(str))
            {
                bool value;
                if (bool.TryParse(str, out value))
                {
                    member.IsHMIRelevant = value;
                }
            }

            str = xmlReader.GetAttribute("HmiReadonly");
            if (!string.IsNullOrEmpty(str))
            {
                bool value;
                if (bool.TryParse(str, out value))
                {
                    member.IsHMIReadOnly = value;
                }
            }

            str = xmlReader.GetAttribute("SetPoint");
            if (!string.IsNullOrEmpty(str))
            {
                bool value;
                if (bool.TryParse(str, out value))
                {
                    member.SetPoint = value;
                }
            }

            // localId is taken from LId only when no non-empty Lid attribute exists; otherwise it
            // stays 0 and no local id is set for this member.
            var localId = 0;
            str = xmlReader.GetAttribute("Lid");
            if (string.IsNullOrEmpty(str))
            {
                localId = xmlReader.ParseIntAttribute("LId", 0, false);
            }
            // A missing InternalID gives 0.
            member.Id = xmlReader.ParseUIntAttribute("InternalID", 0);

            if (skipCreation)
            {
                // do not verify the attribute, since may overridden some automatically generated value here
                // furher more these attributes have been anyhow already set via TIA and thus must not be modified here
                // "IEC_Timer", "NextSeqAndMatch", "RowSupvActiveAck", "IEC_Counter"
                // see also the check in BlockLoadHelper.HandleLegacyDataExchange, how to generate them automatically 
                member.IsUserDeletable = false;
                // These two values override whatever UserDeletable and UserReadOnly said in the
                // XML.
                member.IsUserReadOnly = true;
            }

            IMember newMember = null;
            if (createMembers)
            {
                // AddChild turns the collected parameters into the new member, whose type data
                // decides the extra handling below.
                newMember = parent.AddChild(member);
                var typeData = newMember.TypeData;
                // For external types, ExternalTypeName and ExternalTypeNumber renumber and rename
                // the referenced library block; a number missing from the XML is passed as 0.
                if (typeData.IsExternalType)
                {
                    string extProgName = xmlReader.GetAttribute("ExternalTypeName");
                    if (extProgName.IsNotEmpty())
                    {
                        var libBlock = typeData.GetExternalType();

                        if (libBlock != null)
                        {
                            int extProgNumber = xmlReader.ParseIntAttribute("ExternalTypeNumber", 0, false);

                            PLCLibraryUtilities.RenumberAndRenameLibBlockDuringImport(libBlock, extProgNumber, extProgName);
                        }
                    }
                    // -1 means no SubPartIndex attribute; any other value is stored for this
                    // member's line in the external type manager chosen by whether the type is a
                    // reference.
                    int actualSubpart = xmlReader.ParseIntAttribute("SubPartIndex", -1, false);
                    if (actualSubpart != -1)
                    {
                        var extTypeMgr =
                            m_Declaration.StorageManager.Root.GetExternalTypeManager(typeData.IsReference);
                        extTypeMgr.SetSubPartIndex(newMember.GetLine(), actualSubpart);
                    }
                }

                else if (typeData.IsPlainStruct() && m_Declaration.PlcFamily == PlcFamily.Plc1500)
                {
                    // load & check the db_uid struct_idx:

                    var ridString = xmlReader["AOS_RId"] ?? xmlReader["TypeRID"];// backwards compatible
                    // The struct id is read from AOS_RId, or TypeRID when AOS_RId is missing.
                    if (ridString.IsNotNullOrEmpty())
                    {
                        RId2 newRid = RId2.Parse(ridString);
                        // Only a valid id whose struct index differs from the current one is
                        // imported; an equal index keeps the type unchanged.
                        if ( newRid.IsValid && typeData.RId.StructIndex != newRid.StructIndex)
                        { // import a new struct type:
                            // for the moment all other codepathes are legacy and no cross checks are done

                            var result = ((ITypeDataPrivate)typeData).ImportRId(newMember.GetLine().ContainingPart, newRid);
                            // A block number error from ImportRId is accepted and the import
                            // continues; every other result except Ok aborts it.
                            if (result != RidChangeResult.StructRidBlockNumberError && result != RidChangeResult.Ok)
                            {
                                throw new BlockInterfaceException(
                                    string.Format("{0}/{1}: cannot switch to rid={2}: {3}", m_Declaration, newMember,
                                        newRid, result));
                            }
                        }
                    }
                }
            }
            else
            {
                // Matching ignores case and takes the first child with that name.
                foreach (var item in parent)
                {
                    if (item.Name.Equals(member.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        newMember = item;
                        break;
                    }
                }

                // When there is no match, the rest of this Member element is read past, up to its
                // own end tag at the same depth, so no nested value reaches another member. An
                // empty Member element has no end tag, so nothing is read past.
                if (newMember == null)
                {
                    var depth = xmlReader.Depth;
                    while (!isEndElem && !(((xmlReader.Name == "Member") && (xmlReader.NodeType == XmlNodeType.EndElement) && (xmlReader.Depth == depth)) || xmlReader.EOF))
                    {
                        xmlReader.Read();
                    }
                    return;
                }
            }

            // repair for V2.2
            var bArrayOfDBUDT = false;
            // Gets the library adapter used for internal id, local id and, in dimensions, padded
            // size changes.
            var libService = newMember.GetService<IMemberLibraryAdapter>();
            // Only matched members of DBs reach this block; created members keep the attributes
            // given at creation.
            if (!createMembers && (m_Declaration.BlockTypeFamily == BlockTypeFamily.DB))
            {
                // Only members directly below the root of the DB are adjusted; nested members keep
                // their ids and HMI flags.
                if (newMember.MemberID.Depth == 1)
                {
                    // ignore the internal id if false set due to none unique internal id bug
                    if (newMember.Id != member.Id)
                    {
                        libService.SetInternalId(newMember, member.Id);
                    }

                    // For a DB kept only in load memory, HMI flags on the THIS member are not
                    // applied; any difference is logged as lost instead.
                    if (m_Declaration.OnlyStoreInLoadMemory()
                        && (newMember.GetLine().Name == "THIS"))
                    {
                        if (   (member.IsHMIRelevant != newMember.IsHmiAccessible)
                            || (member.IsHMIVisible != newMember.IsHmiVisible)
                            || (member.IsHMIReadOnly != newMember.IsHmiReadonly)
                            )
                        {
                            string messsage =
                                "Interface - Loss of HMI attribute settings in ArrayDB " + m_Declaration.Name +
                                ", DB is unlinked";
                            LogMessage(messsage);
                        }
                    }
                    else
                    {
                        MemberUtilities.SetHmiFlags(newMember,
                            member.IsHMIRelevant,  member.IsHMIVisible,  member.IsHMIReadOnly);
                    }
                    // Marks this member so its local id is set below even though it was not
                    // created.
                    bArrayOfDBUDT = true;
                }
            }
            // read down the member subtree    
            var doCreateMembers = createMembers && DoCreateMembersFor(newMember);
            // Reads the nested elements of the member; returns with the reader on this member's
            // end tag.
            ReadMemberSubTree(newMember, xmlReader, isEndElem, doCreateMembers);
            // A zero local id is never written; it stands for an absent LId.
            if ((createMembers || bArrayOfDBUDT) && (localId != 0))
            {
                // THIS-member and array members of distributed blocks import have no LId. NortaVel-Radar Scout uses non-zero LIds.
                // Using the same LId also for the first index based element of arrays allows the use
                // of "the same" PLCTags in Radar Scout. Behind the scenes PLCTags use "arrayname[5,5]"
                // while NortaVel uses "arrayname[5][5]" as point names.
                libService.SetLocalId((uint)localId);
            }
        }

        /// <summary>
        /// Reads the child elements of one Member until the Member end tag, applying each known
        /// element to member. The checks are separate ifs, so after a handler moves the reader the
        /// node it lands on is tested again by the later checks in the same pass.
        /// </summary>
        void ReadMemberSubTree(IMember member, System.Xml.XmlReader xmlReader, bool endOfElement, bool createMembers)
        {
            // Values, start values and bulk values all go through the declaration's value manager.
            IValuePartManager valueStorage = m_Declaration.ValueAccess;
            while (!(endOfElement) && xmlReader.Read())
            {
                if (xmlReader.IsStartElement() && xmlReader.Name == "AlarmInfo")
                {
                    // The alarm synchronizer reads the AlarmInfo element for this member.
                    var alarmSynchronizer = m_Declaration.StorageManager.GetAlarmSynchronizer();
                    alarmSynchronizer.ImportAlarmXml(member, xmlReader);
                }

                if (xmlReader.IsStartElement() && xmlReader.Name == "SystemTestInfo")
                {
                    // Skip moves to the following sibling, which the later checks in this pass may
                    // still handle.
                    xmlReader.Skip();
                }

                #region AdditionalTypeInfo  // since V2.2

                if (xmlReader.IsStartElement() && xmlReader.Name == "AdditionalTypeInfo")
                {
                    string refStr;
                    // Instance DBs keep their type; only the block number adjustment below applies
                    // to them.
                    if (!m_Declaration.IsInstanceDB)
                    {
                        refStr = xmlReader.ParseStringAttribute("DataTypeRef", "");
                        if (refStr.IsNotEmpty())
                        {
                            var ltr = LibBlockRef.ParseReference(refStr);
                            // A reference that ParseReference cannot read aborts the import.
                            if (ltr == null)
                            {
                                throw new FormatException("Cannot parse DataTypeRef: " + refStr);
                            }
                            ITypeData typeData = member.TypeData;
                            // Guid.Empty stands for a type without a library reference, so any
                            // parsed version guid then counts as different.
                            Guid currentVersion = typeData.LibBlockRef != null
                                ? (Guid)typeData.LibBlockRef.VersionGuid
                                : Guid.Empty;
                            if (ltr.VersionGuid != currentVersion)
                            {
                                // When the version id may change, the old external type is first
                                // renamed to a unique name, a version guid listed in the mapping
                                // is replaced by its mapped guid when the current guid is one of
                                // the mapped values, and the member's type name becomes the new
                                // reference.
                                if (member.IsChangeable(MemberProperty.VersionId))
                                {
                                    var coreObject = typeData.GetExternalType();

                                    if (coreObject != null)
                                    {
                                        // V11 blocks or prerelease block versions will be renamed.
                                        var oldName = coreObject.GetName();
                                        // GetUniqueName receives the old name, so the renamed
                                        // block keeps a name based on it.
                                        var candiattedName = ((IBlockFactorySupport)m_Declaration.PLC.Factory).GetUniqueName(oldName, BlockClass.UNKNOWN, null);
                                        coreObject.SetName(candiattedName);
                                    }

                                    // map non-u to u versions
                                    if (NonU_To_U_VersionGuid_Mapping.ContainsKey(ltr.VersionGuid) &&
                                        NonU_To_U_VersionGuid_Mapping.Values.Contains(currentVersion))
                                    {
                                        // map this version guid!
                                        refStr = LibBlockRef.BuildStringRepresentation(
                                            NonU_To_U_VersionGuid_Mapping[ltr.VersionGuid].ToString(),
                                            ltr.PartName, null);
                                    }

                                    // keep the array declaration of the current type
                                    var newTypeName = refStr;
                                    var displayName = typeData.DisplayName;
                                    string arrayPrefix;
                                    // ParseArray returns null dimensions for a non-array type; for
                                    // an array, arrayPrefix holds the array part of the display
                                    // name, which is put before the new reference.
                                    var arrayDimensions = TypeParser.ParseArray(ref displayName, out arrayPrefix);
                                    if (arrayDimensions != null)
                                    {
                                        newTypeName = arrayPrefix + refStr;
                                    }
                                    
                                    // Setting TypeName switches the member to the new library
                                    // version.
                                    member.TypeName = newTypeName;
                                    
                                }
                            }
                        }
                    }
                    // Read for every block type, including instance DBs.
                    refStr = xmlReader.GetAttribute("ExportTimeLibBlockNumber");
                    if (!string.IsNullOrEmpty(refStr))
                    {
                        // adopt block number to actual version
                        var mtd = member.TypeData;
                        var coreObject = mtd.GetExternalType();
                        // Only applies when the external type exists and has a target; int.Parse
                        // throws for text that is not a number.
                        if (coreObject?.GetTarget() != null)
                        {
                            var iCPLObject = coreObject.GetIECPLObject();
                            var blockNumber = int.Parse(refStr);
                            // Example: a library block numbered 5 with ExportTimeLibBlockNumber 7
                            // is renumbered to 7 and keeps its name.
                            if (iCPLObject.Number != blockNumber)
                            {          
                                PLCLibraryUtilities.RenumberAndRenameLibBlockDuringImport(coreObject, blockNumber, iCPLObject.Name);
                            }
                        }
                    }
                    // Skip leaves the AdditionalTypeInfo subtree; the following node is checked
                    // below in the same pass.
                    xmlReader.Skip();
                }

                #endregion AdditionalTypeInfo

                if (xmlReader.IsStartElement())
                {
                    // Dimensions only change the type of members created in this import.
                    if (createMembers && ("Dimensions" == xmlReader.Name))
                    {
                        ParseAndProcessDimensions(member, xmlReader);
                    }
                    #region Member

                    else if ("Member" == xmlReader.Name)
                    {
                        // Nested members go through the same handler, which returns on their own
                        // end tags, so the Member end tag that stops this loop is this member's.
                        ExtractFromMemberElement(member, xmlReader, createMembers);
                    }

                    #endregion  "Member"
                    #region InitValue
                    else if ("InitValue" == xmlReader.Name)
                    {
                        // ReadString takes the element's text; empty text leaves the value
                        // unchanged.
                        var initValue = xmlReader.ReadString();
                        if (!string.IsNullOrEmpty(initValue))
                        {
                            valueStorage.SetValue(member, initValue);
                        }
                    }
                    #endregion InitValue
                    #region Values
                    else if ("Value" == xmlReader.Name)
                    {
                        // For members that cannot hold a value the text is not read; the loop
                        // passes over it node by node.
                        if (member.CanHaveValue())
                        {
                            var value = xmlReader.ReadString();
                            if (!string.IsNullOrEmpty(value))
                            {
                                valueStorage.SetValue(member, value);
                            }
                        }
                    }
                    #endregion Values
                    #region StartValues old
                    else if ("StartValues" == xmlReader.Name)
                    {
                        // The old layout: StartValue elements with an Index attribute relative to
                        // this member.
                        ExtractAndSetStartValues(member, xmlReader, valueStorage);
                    }
                    #endregion StartValues Old
                    #region ArrayStartValues Old
                    else if ("ArrayStartValues" == xmlReader.Name)
                    {
                        // ArrayStartValues carries full member paths and uses this member's type
                        // for index completion.
                        ExtractAndSetArrayStartValues(member, xmlReader, valueStorage);
                    }
                    #endregion ArrayStartValues Old
                    #region StartValues new
                    else if ("StartValue" == xmlReader.Name)
                    {
                        // The newer layout: the start value belongs to this member's own id.
                        SetStartValueFromXml(xmlReader, member, member.MemberID, valueStorage);
                    }
                    #endregion StartValues new
                    #region Comment support
                    else if ("Comment" == xmlReader.Name)
                    {
                        ExtractFromCommentTypeType(member, xmlReader, m_CommentPartManager);
                    }
                    #endregion Comment support
                    #region ArrayComments support
                    else if (xmlReader.Name == "ArrayComments")
                    {
                        // Array comments carry full paths, so they need only the comment manager,
                        // not this member.
                        ExtractAndSetArrayComments(xmlReader, m_CommentPartManager);
                    }
                    #endregion ArrayComments support
                    #region UserDefinedAttributes support
                    else if (xmlReader.Name == "UserDefinedAttributes")
                    {
                        ExtractAndSetUserAttributes(member, xmlReader);
                    }
                    #endregion UserDefinedAttributes support
                    #region other RT4 attributes
                    else if (xmlReader.Name.Equals("PayLoadString"))
                    {
                        // old file does have a AttributeValue and newer Value
                        var paraName = xmlReader.GetStringAttribute("Name");
                        // since BETA2010 SimpleDataExport the value attribute was renamed
                        var paraVal = xmlReader.GetStringAttribute("AttributeValue");
                        // The value is taken from AttributeValue, or from Value when that is
                        // missing or empty.
                        if (String.IsNullOrEmpty(paraVal))
                        {
                            paraVal = xmlReader.GetStringAttribute( "Value");
                        }

                        // S7_ReadOnly sets the code read-only flag, but not for members inside a
                        // library type.
                        if ("S7_ReadOnly".Equals(paraName)) // RT PLC_NO_CODE_VIEW_IMPL
                        {
                            var attr = member.GetService<IParameterAttributesInternal>();
                            if (!member.GetLine().Context.InsideLibraryType)
                            {
                                attr.IsCodeReadOnly = paraVal.IsTrue();
                            }
                        }
                        else
                        {   // for code views while import
                            var line = member.GetLine();
                            var ciUserAttributesInternal = !line.Context.InsideLibraryType;
                            // Both flags are true only outside library types; when no PayLoad
                            // dictionary is returned the entry is dropped.
                            var payload = ((ILine)line).GetToken<PEDictionary<string, string>>("PayLoad",
                                ciUserAttributesInternal, ciUserAttributesInternal);
                            if (payload != null)
                            {
                                payload[paraName] = paraVal;
                            }
                        }
                    }
                    #endregion other RT4 attributes
                }
                else if (XmlNodeType.EndElement == xmlReader.NodeType && "Member" == xmlReader.Name)
                {
                    // Only a Member end tag ends this member; end tags of other child elements are
                    // passed over.
                    endOfElement = true;
                }
            }
        }

        /// <summary>
        /// Stores the start value at the reader's current element for itemId: non-constant bulk
        /// values as bytes decoded from hex text, constants by their ConstantName, all others as
        /// text. Array members whose id has no indices get the lower bounds of every dimension.
        /// </summary>
        static void SetStartValueFromXml(XmlReader reader, IMember item, MemberID itemId, IValuePartManager vs)
        {
            var isConstant = false;
            var isConstantStr = reader.GetAttribute("IsConstant");
            if (isConstantStr != null)
            {
                // Convert.ToBoolean accepts true or false in any case and throws for other text.
                isConstant = Convert.ToBoolean(isConstantStr);
            }
            
            var isBulkValue = false;
            var isBulkValueStr = reader.GetAttribute("IsBulkValue");
            if (isBulkValueStr != null)
            {
                isBulkValue = Convert.ToBoolean(isBulkValueStr);
            }
            
            string value;
            // A value marked both constant and bulk takes the plain text path below.
            if (!isConstant && isBulkValue)
            {
                // Byte is the bulk type when BulkValueType is missing.
                var bulkvaluetype = TypeClass.Byte;
                var bulkvaluetypeStr = reader.GetAttribute("BulkValueType");
                if (bulkvaluetypeStr != null)
                {
                    bulkvaluetype = OperandTypeUtilites.AsOperandType(bulkvaluetypeStr);
                }

                value = reader.ReadString();
                // Two hex digits form one byte. Example: "0A1F" gives a two-byte buffer of 0x0A
                // and 0x1F; with odd length such as "0A1" the buffer has one byte and the last
                // digit is not used.
                var buffer = new byte[value.Length / 2];
                for (int i = 0; i < value.Length - 1; i += 2)
                {
                    // byte.Parse throws for characters that are not hex digits.
                    buffer[i / 2] = byte.Parse(value.Substring(i, 2), NumberStyles.HexNumber);
                }
                vs.SetBulkValue(itemId, buffer, bulkvaluetype);
            }
            else
            {
                if (isConstant && !isBulkValue)
                {
                    // The constant is stored by name, so the element text is read only to move the
                    // reader on.
                    var constantName = reader.GetAttribute("ConstantName");
                    reader.ReadString(); //no need to store this constant value again
                    value = constantName;
                }
                else
                {
                    value = reader.ReadString();
                }

                // A null item, as passed from ExtractAndSetStartValues, skips the index
                // completion.
                if ((item != null) && (item.TypeData.IsArray))
                {
                    var indicesList = itemId.LastIndexNoClone;
                    if ((indicesList == null) || (indicesList.Length == 0))
                    {
                        // Example: for an array with bounds 1 to 5 and 0 to 3, the id is completed
                        // with the indices 1 and 0.
                        var firstIndicesList = (from dim in item.TypeData.ArrayDimensions
                            select dim.LowerBound).ToArray();
                        // Without indices in the id, a new list with one slot per array dimension
                        // is used; its last slot receives the lower bounds.
                        var indicesArray= itemId.IndicesArray ?? new int[firstIndicesList.Length][];
                        indicesArray[indicesArray.Length - 1] = firstIndicesList;
                        if (itemId.IdPathArray.Length != indicesArray.Length)
                        {   
                            //valueStoraged could not being added for array itemName.
                            //happens if there are initial values start values available, which no longer can be set out of this interface
                            //because they are not part of this interface anymore
                            return;
                        }
                        itemId = new MemberID( itemId.IdPathArray, indicesArray);
                    }
                }
                // Non-bulk values always go through SetValue with the final id.
                vs.SetValue(itemId, value);
            }
        }

        /// <summary>
        /// Reads a Dimensions element and rewrites the member's type as an array of its current
        /// type, using the Bounds entries in document order. Example: two valid Bounds entries and
        /// type Int give "array [" plus both bounds strings joined by a comma plus "] of Int".
        /// </summary>
        static void ParseAndProcessDimensions(IMember member, XmlReader xmlReader)
        {
            if (xmlReader.IsEmptyElement)
            {
                throw new ExportImportException("An empty dimension is not allowed in the schema!");
            }
            if (!xmlReader.IsStartElement())
            {
                throw new ExportImportException("The xml-reader is not positioned at a start element!");
            }

            // The adapter is needed for the padded element size taken from the first dimension.
            var libService = (IMemberLibraryAdapter)member.GetService(typeof(IMemberLibraryAdapter));
            // The loop ends on the end tag with this element's name.
            string dimensionElement = xmlReader.Name;
            var dimensionInformations = new List<Dimension>();
            while (xmlReader.Read())
            {
                // Reset for every node, so bounds never carry over from one Bounds element to the
                // next.
                int? lowerBound = null;
                int? upperBound = null;
                int? elemLength = null;
                if (xmlReader.IsStartElement() && "Bounds" == xmlReader.Name)
                {
                    int value;
                    if (int.TryParse(xmlReader.GetAttribute("Lower"), out value))
                    {
                        lowerBound = value;
                    }
                    if (int.TryParse(xmlReader.GetAttribute("Upper"), out value))
                    {
                        upperBound = value;
                    }
                    if (int.TryParse(xmlReader.GetAttribute("ElemLength"), out value))
                    {
                        // it is a padded element length and may be ignored once set
                        elemLength = value;
                    }
                    // A Bounds entry missing Lower or Upper, or with text that is not an integer,
                    // is silently left out.
                    if (lowerBound.HasValue && upperBound.HasValue)
                    {
                        dimensionInformations.Add(new Dimension(lowerBound.Value, upperBound.Value, elemLength));
                    }
                }
                if (XmlNodeType.EndElement == xmlReader.NodeType && dimensionElement == xmlReader.Name)
                {
                    break;
                }
            }

            // A Dimensions element without any complete Bounds entry aborts the import.
            if (dimensionInformations.Count == 0)
            {
                throw new ExportImportException("The dimensions element did not contain any valid bounds entries at all!");
            }

            // Only the first dimension's ElemLength is used.
            if (dimensionInformations[0].ElementLength != null)
            {
                var dimensionElemLen = (uint)dimensionInformations[0].ElementLength;

                // The actual member padded bit size member must reflect the attributes ElemLength in all parts of V13.
                libService.SetPaddedElementBitsize(dimensionElemLen, false);
            }

            var buildTypeName = new StringBuilder();
            foreach (var dimensionInformation in dimensionInformations)
            {
                if (buildTypeName.Length > 0)
                {
                    buildTypeName.Append(",");
                }
                buildTypeName.Append(dimensionInformation.ArrayBoundsString);
            }

            buildTypeName.Insert(0, "array [");
            buildTypeName.Append("] of ");
            // The current type name becomes the element type, so it must already be set when
            // Dimensions is read.
            buildTypeName.Append(member.TypeName);

            member.TypeName = buildTypeName.ToString();
        }

        /// <summary>
        /// Reads an ArrayComments element: each non-empty Comments group with a Path sets its
        /// Comment children on the member id built from that path. The loop returns on the
        /// ArrayComments end tag.
        /// </summary>
        static void ExtractAndSetArrayComments(XmlReader xmlReader, CommentPartManager commentPartManager)
        {
            if (xmlReader.IsStartElement() && (xmlReader.Name.Equals("ArrayComments")))
            {
                if (xmlReader.IsEmptyElement)
                {
                    // An empty ArrayComments has no end tag, so reading on would leave the
                    // element.
                    return;
                }
                do
                {
                    if ((xmlReader.NodeType.Equals(XmlNodeType.EndElement)) && (xmlReader.Name.Equals("ArrayComments")))
                    {
                        break;
                    }
                    else
                    {
                        if (xmlReader.NodeType.Equals(XmlNodeType.Element) && xmlReader.Name.Equals("Comments"))
                        {
                            // An empty Comments element has no children, so it is passed over and
                            // the following groups are read as usual.
                            if (xmlReader.IsEmptyElement)
                            {
                                continue;
                            }
                            // A group without a Path is not entered; its Comment children are then
                            // met by this outer loop, which handles only Comments elements, so
                            // they are dropped.
                            var path = xmlReader.GetAttribute("Path");

                            if (!string.IsNullOrEmpty(path))
                            {
                                MemberID memberId = new MemberID(path);

                                do
                                {
                                    if ((xmlReader.NodeType.Equals(XmlNodeType.EndElement)) && (xmlReader.Name.Equals("Comments")))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if ((xmlReader.NodeType.Equals(XmlNodeType.Element)) &&
                                            (xmlReader.Name.Equals("Comment")))
                                        {
                                            // Comments for array elements are addressed by
                                            // MemberID, so no member object is needed.
                                            ExtractFromCommentTypeType(memberId, xmlReader, commentPartManager);
                                        }
                                    }
                                }
                                while (xmlReader.Read());
                            }
                        }
                    }
                }
                while (xmlReader.Read());
            }
        }

        /// <summary>
        /// Reads an ArrayStartValues element: every StartValue with a non-empty Path sets its value
        /// on the id built from that path, and member supplies the array type for index completion.
        /// Returns on the ArrayStartValues end tag.
        /// </summary>
        static void ExtractAndSetArrayStartValues(IMember member, XmlReader xmlReader, IValuePartManager vs)
        {
            if (xmlReader.IsStartElement() && (xmlReader.Name.Equals("ArrayStartValues") && !xmlReader.IsEmptyElement))
            {
                do
                {
                    if (xmlReader.NodeType.Equals(XmlNodeType.EndElement))
                    {
                        if (xmlReader.Name.Equals("ArrayStartValues"))
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (xmlReader.IsStartElement() &&
                            (xmlReader.Name.Equals("StartValue")))
                        {
                            string startvaluePath = xmlReader.GetAttribute("Path");

                            if (!string.IsNullOrEmpty(startvaluePath))
                            {
                                MemberID indexedMemberId = new MemberID(startvaluePath);
                                SetStartValueFromXml(xmlReader, member, indexedMemberId, vs);
                            }
                        }
                    }
                }
                while (xmlReader.Read());
            }
        }

        /// <summary>
        /// Reads the old StartValues layout: each StartValue with an Index becomes a start value on
        /// this member's path with that index appended. Example: a member id whose text is P and
        /// Index 3 give the path P[3].
        /// </summary>
        static void ExtractAndSetStartValues(IMember member, XmlReader xmlReader, IValuePartManager vs)
        {
            if (member == null)
            {
                throw new ArgumentNullException(nameof(member));
            }

            // Empty StartValues elements have no end tag, so nothing is read.
            bool isEndElem = xmlReader.IsEmptyElement;

            var pathToCurrent = member.MemberID.ToString();

            while (!isEndElem && xmlReader.Read())
            {
                if (xmlReader.IsStartElement())
                {
                    if ("StartValue" == xmlReader.Name)
                    {
                        var index = xmlReader.GetAttribute("Index");
                        // A StartValue without Index is passed over.
                        if (index != null)
                        {
                            string startvaluePath = (pathToCurrent == null)
                                                     ? "[" + index + "]"
                                                     : pathToCurrent + "[" + index + "]";
                            // No member is passed, so the index from the XML is used as it is.
                            SetStartValueFromXml(xmlReader, null, new MemberID(startvaluePath), vs);
                        }
                    }
                }
                else if (XmlNodeType.EndElement == xmlReader.NodeType)
                {
                    // The loop stops at the first end tag it reads itself.
                    isEndElem = true;
                }
            }
        }

        /// <summary>
        /// Sets one Comment on memberId: CultureName is mandatory, the text comes from the Text
        /// attribute or else from the element content, and empty text stores nothing. new
        /// CultureInfo throws for a culture name it does not know.
        /// </summary>
        static void ExtractFromCommentTypeType(MemberID memberId, System.Xml.XmlReader xmlReader, CommentPartManager commentPartManager)
        {
            var lang = xmlReader.GetAttribute("CultureName");
            if (lang == null)
            {
                throw new InvalidOperationException("The culture-name attribute must not be null!");
            }

            var content = xmlReader.GetAttribute("Text");
            if (String.IsNullOrEmpty(content))
            {
                content = xmlReader.ReadString();
            }

            if (!string.IsNullOrEmpty(content))
            {
                System.Globalization.CultureInfo ci = new CultureInfo(lang);
                commentPartManager.SetComment(memberId, content, ci);
            }
        }

        /// <summary>
        /// Unresolved members are passed as null; their comments are not stored and the element is
        /// not read.
        /// </summary>
        static void ExtractFromCommentTypeType(IMember member, System.Xml.XmlReader xmlReader, CommentPartManager commentPartManager)
        {
            if (member != null)
            {
                ExtractFromCommentTypeType(member.MemberID, xmlReader, commentPartManager);
            }
        }

        /// <summary>
        /// Reads a UserDefinedAttributes element and sets each named UserAttribute to its text
        /// through the member's user attribute service. Returns on the UserDefinedAttributes end
        /// tag; attributes without a name are passed over.
        /// </summary>
        static void ExtractAndSetUserAttributes(IMember member, System.Xml.XmlReader xmlReader)
        {
            if (xmlReader.IsStartElement() && (xmlReader.Name.Equals("UserDefinedAttributes") && !xmlReader.IsEmptyElement))
            {
                var userAttributeService = (IUserAttributeService)member.GetService(typeof(IUserAttributeService));
                do
                {
                    if (xmlReader.NodeType.Equals(XmlNodeType.EndElement))
                    {
                        if (xmlReader.Name.Equals("UserDefinedAttributes"))
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (xmlReader.IsStartElement() &&
                            (xmlReader.Name.Equals("UserAttribute")))
                        {
                            string userAttributeName = xmlReader.GetAttribute("Name");

                            if (!string.IsNullOrEmpty(userAttributeName))
                            {
                                string userAttributeValue = xmlReader.ReadString();

                                if (userAttributeValue != null)
                                {
                                    userAttributeService.SetAttributeValue(userAttributeName, userAttributeValue);
                                }
                            }
                        }
                    }
                }
                while (xmlReader.Read());
            }
        }

        /// <summary>
        /// Reports a message as an error through the declaration's feedback service and flushes it;
        /// the import continues after this call.
        /// </summary>
        void LogMessage(string messageText)
        {
            var fs = m_Declaration.GetService<IFeedbackService>();
            // The message is logged in the service's default context with class Error.
            var msgCell = fs.DefaultContext.LogDirect(MessageClass.Error, 0, 0, messageText, null, true, null);
            fs.DefaultContext.FlushDelayed(msgCell);

        }
    }
}
