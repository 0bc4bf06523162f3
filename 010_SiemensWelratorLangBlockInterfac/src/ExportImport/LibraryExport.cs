/*
 * Writes a block declaration's interface as library XML. Export first turns off extension memory
 * and marks the declaration as having non-volatile infrastructure. It then picks an exporter by
 * block family: data type, function, or function block for every other non-DB family. It runs that
 * exporter and turns the two caught export exceptions into a false result. The exporters share a
 * base that writes the temp section first, then every other section, recursing through each member
 * and calling per-aspect write hooks that the subclasses override. ObjectAllocationInfo writes the
 * size element for each family, and SerializeDeclaration builds a separate flat Declaration XML
 * string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;

using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Core.Exceptions;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.Core.Services.XmlExportImport.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.ValueHandling;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.BlockInterface.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.Toolbox.Extensions;
using Siemens.Welrator.Lang.BlockInterface.XmlExportImportService;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.Expressions;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.LibraryServices.Client.Interface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberView;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using BlockTypeFamily = Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block.BlockTypeFamily;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    internal static class LibraryExport
    {
        // may throw
        public static bool Export(IDeclaration       decl,
                                  XmlExportInfo info)
        {
            // Extension memory are not exported
            ExtensionMemoryManager extMgr = decl.StorageManager.GetExtensionMemoryManager(create:true);
            // Passing create:true asks for the manager to be created if needed. Switching it off
            // keeps extension memory out of the output.
            if ( extMgr != null ) extMgr.IsActivated = false;

            // From a library block's point of view, it always has non-volatile infrastructure.
            // However, it is possible to export library elements with PLCopen memory hint
            // and with SFC Integration blob.
            decl.Update(MemberProperty.NonvolatileInfrastructure);

            // These changes to the declaration happen before the try block, so they stay in place
            // after the call whether export succeeds, returns false or throws. Only the two caught
            // exception types become false; any other exception reaches the caller.
            try
            {
                BlockInterfaceExporter XWriter = Create(decl,
                                                        info);
                // Create returns null only for data blocks, so a DB yields false and nothing is
                // written.
                if (XWriter == null)
                    return false;

                XWriter.Export();
            }
            catch (ExportImportException)
            {
                return false;
            }
            catch (LibraryInvalidFeatureException)
            {
                // Raised from WriteBulkValue when a member carries a bulk value, so such a block
                // exports as false instead of throwing.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Private to this class and caught only in Export, so it ends a library export without
        /// surfacing to Export's callers.
        /// </summary>
        [Serializable]
        private sealed class LibraryInvalidFeatureException :
            BlockInterfaceException
        {
            public LibraryInvalidFeatureException(string msg)
                : base(msg)
            {
            }

            public LibraryInvalidFeatureException(string message, Exception innerException)
                : base(message, innerException)
            {
            }

            public LibraryInvalidFeatureException()
            {
            }
        }

        /// <summary>
        /// Both arguments are checked before anything else, so null throws ArgumentNullException
        /// even for a DB. A DB then returns null before the family switch is reached.
        /// </summary>
        private static BlockInterfaceExporter Create(IDeclaration       decl,
                                                     XmlExportInfo exportInfo)
        {
            if (decl == null)
                throw new ArgumentNullException("decl");
            if (exportInfo == null)
                throw new ArgumentNullException("exportInfo");

            if (decl.IsDB)
                return null;


            // DATA_TYPE and FUNCTION get their own exporters. Every other family, not only
            // FUNCTION_BLOCK, falls to the function block exporter.
            switch (decl.BlockTypeFamily)
            {

                case BlockTypeFamily.DATA_TYPE:
                    return new DatatypeLibraryExporter(decl,
                                                       exportInfo);

                case BlockTypeFamily.FUNCTION:
                    return new FunctionLibraryExporter(decl,
                                                       exportInfo);

                default:
                    return new FunctionBlockLibraryExporter(decl,
                                                            exportInfo);

            }
        }

        /// <summary>
        /// Serializes the interface of the given en- or decapsulated block to XML
        /// </summary>
        /// <param name="decl"> an en- or decapsulated block interface </param>
        /// <param name="libRef">the library reverence </param>
        /// <returns> the blockinterface in XML </returns>
        public static string SerializeDeclaration(this IDeclaration decl, LibBlockRef libRef)
        {
            // The capacity only preallocates; the builder grows as needed.
            var sb     = new System.Text.StringBuilder(2048);
            // The writer must be disposed before the builder is read, so everything written is
            // flushed into it by the time it is formatted at the end.
            using (var writer = XmlWriter.Create(sb))
            {
                writer.WriteStartElement("Declaration");

                writer.WriteAttribute("Name",         decl.Name);
                writer.WriteAttribute("VersionGuid",  libRef.VersionGuid);
                writer.WriteAttribute("PartName",     libRef.PartName);
                // All trailing digits are stripped from the version text: for example "V1.0.12"
                // becomes "V1.0.", while a version ending in a non-digit is left unchanged.
                var stVersion = libRef.Version.TrimEnd('1', '2', '3', '4', '5', '6', '7', '8', '9', '0');
                writer.WriteAttribute("Version",      stVersion);
                writer.WriteAttribute("InterfaceModified", decl.BlockTimestamps.InterfaceModified);
                writer.WriteAttribute("StructureModified", decl.BlockTimestamps.StructureModified);

                // ObjectAllocationInfo throws ArgumentException for families other than function,
                // function block and data type, so this method throws for those.
                ObjectAllocationInfo.Write(decl, writer);

                var memberView = decl.CreateStructuralView(
                    // in general, we want to serialize all the parts of a block. However, contrary
                    // to datablocks, libblocks _do_ contain values. They shouldn't, but they do,
                    // so: don't serialize them, if you don't have to. Switch this off, if you have
                    // to deal with instances or variablesources, or if you're going to serialize
                    // precompiled types. In which case, they'll have their set-points resolved by
                    // ValuedMemberVisitor, and be treated as if it wasn't a library.
                    ViewElements.AllExceptValues);

                // Each member the view enumerates becomes one Member element directly under
                // Declaration; unlike WalkLine, nothing here recurses into submembers.
                foreach (var m in memberView)
                {
                    writer.WriteStartElement("Member");
                    writer.WriteAttribute("Name", m.Name);
                    writer.WriteAttribute("Id", m.Id);
                    var typeData = m.TypeData;
                    writer.WriteAttribute("Type",
                                          typeData.IsExternalType ? typeData.LibBlockRef?.PartName : typeData.DisplayName);
                    // The set-point value is written only when it is not null or empty, so members
                    // without one get no Value attribute.
                    var value = m.GetValue(ValueSource.SetPoint);
                    if (value.IsNotNullOrEmpty())
                        writer.WriteAttribute("Value", value);

                    // Offsets are left out for temp members and void-typed members. Otherwise they
                    // are written only when the block is symbolic-only or is not a DB.
                    if (m.Section != Section.TEMP && !typeData.IsType(TypeClass.Void))
                    {
                        if (decl.SymbolicAccessOnly || decl.BlockType != BlockClass.DB)
                            BlockInterfaceExporter.OffsetExporter.Write(m, writer);
                    }
                    writer.WriteEndElement();    // of Member
                }

                writer.WriteEndElement();    // Declaration
            }

            return sb.PrettyPrint();
        }

        /// <summary>
        /// Shared exporter logic: Declaration and MemberView expose the fields of
        /// BlockInterfaceExporter. Each write hook below decides which library attributes a member
        /// gets.
        /// </summary>
        [DebuggerDisplay("LibExporter={Declaration}")]
        private abstract class LibraryExporterBase :
            BlockInterfaceExporter
        {
            protected IDeclaration Declaration
            {
                get { return _blockInterface; }
            }

            protected IMemberStructuralView MemberView
            {
                get { return _BlockInterfaceStructureView; }
            }

            protected LibraryExporterBase(IDeclaration       blockInterface,
                                          XmlExportInfo info)
                : base(blockInterface,
                       info)
            {
                // Values are switched off in the structural view for every exporter built on this
                // base. Value output therefore comes only from WriteValues and from the base-value
                // block in Export.
                MemberView.SwitchViewElements(ViewElements.Values, false);
            }

            /// <summary>
            /// WriteBase may add attributes to the Interface element. It must therefore run before
            /// ObjectAllocationInfo writes the first child element, because XmlWriter rejects
            /// attributes once element content has started.
            /// </summary>
            public override void Export()
            {
                _XW.WriteStartElement("Interface");
                _XW.WriteAttribute("Version", "V13.0.1.0");

                _XW.WriteAttribute("CodeReadOnly", Declaration.MemberFlags.Has(
                                       DOLInternal.Members.MemberFlags.S7_ReadOnly));

                var baseValues = WriteBase();

                ObjectAllocationInfo.Write(Declaration, _XW);

                // The temp section is emitted first and only when it has children. The loop below
                // skips TEMP, so it is never written twice.
                IMemberContainer sectionView = MemberView.GetSection(Section.TEMP, false);

                if (sectionView != null && sectionView.ChildrenCount != 0)
                    WalkSection(sectionView);

                // Top-level entries of the view are walked as sections, each producing an element
                // named after it.
                foreach (var member in MemberView)
                {
                    if (member.Section != Section.TEMP)
                        WalkSection(member);
                }

                // Only the function block exporter returns non-null here, and only when its base
                // member has values. Those values go in a trailing Values element inside
                // Interface.
                if (baseValues != null)
                {
                    // use a new XmlElemnt to collect baseMember value information
                    // otherwise we destroy the highly valued memberview :-/
                    _XW.WriteStartElement("Values");
                    foreach (var elem in baseValues)
                    {
                        WriteLiteralValue(elem.Key, elem.Value, AldeDorExportOptions.Default);
                    }
                    _XW.WriteEndElement(); // Values
                }
                _XW.WriteEndElement(); // Interface
            }

            /// <summary>
            /// The element is named sectionName when given, otherwise the section's own name, and
            /// holds one WalkLine tree per child.
            /// </summary>
            protected void WalkSection(IMemberContainer section,
                                       string           sectionName = null)
            {
                _XW.WriteStartElement(sectionName ?? section.Name);

                foreach (var member in section)
                    WalkLine(member);

                _XW.WriteEndElement();     // section
            }

            /// <summary>
            /// Submembers are written inside the member's element, after its own data and before
            /// its values, so the XML nests the same way the member tree does.
            /// </summary>
            private void WalkLine(IMember member)
            {
                _XW.WriteStartElement("Member");
                WriteName(member);
                WriteTypedata(member);
                WriteATMember(member);
                WriteLocalId(member);
                WriteRuntimeID(member);
                WriteRemanence(member);
                WriteAccessibility(member);
                WriteSetPoint(member, AldeDorExportOptions.Default);
                WriteUserFlags(member, AldeDorExportOptions.Default);
                WriteDimensions(member);
                WriteComments(member, AldeDorExportOptions.Default);
                // Same offset rule as in SerializeDeclaration: never for temp members, and for a
                // DB only when it is symbolic-only.
                if (member.Section != Section.TEMP)
                {
                    if (Declaration.SymbolicAccessOnly || Declaration.BlockType != BlockClass.DB)
                        WriteOffsets(member);
                }
                WritePayload(member);

                foreach (var submember in member)
                {
                    WalkLine(submember);
                }
                WriteValues(member, AldeDorExportOptions.Default);
                _XW.WriteEndElement();     // member
            }

            /// <summary>
            /// The default writes nothing and returns null, so Export adds no base attributes and
            /// no Values block.
            /// </summary>
            protected virtual IDictionary<IMember, Value> WriteBase()
            {
                return null;
            }

            /// <summary>
            /// Volatile members get no remanence attribute; every other remanence is handed to the
            /// base writer.
            /// </summary>
            protected override void WriteRemanence(IMember member)
            {
                // only remanent members of block familiy
                if (member.Remanence == ParameterArea.Volatile)
                    return;
                // complain here, in case this information is necessary
                base.WriteRemanence(member);
            }

            /// <summary>
            /// Public is left out, so only members with other accessibility get an attribute.
            /// </summary>
            protected override void WriteAccessibility(IMember member)
            {
                if (member.Accessibility == Accessibility.Public)
                    return;
                base.WriteAccessibility(member);
            }

            /// <summary>
            /// Writes a RuntimeID only for struct-kind runtime ids and only when
            /// WritePlusAttributes allows it. Every other member gets none from this hook.
            /// </summary>
            protected override void WriteRuntimeID(IMember member)
            {
                // if this is an NCO library, then skip this function entirely
                if (Declaration.Features.SimplifiedArrayRIdAllocation)
                    return;

                var typeData = member.TypeData;
                if (typeData.RId.Kind == Types.DOLExternal.RuntimeId.RIdKind.Struct && WritePlusAttributes(member))
                {
                    Types.DOLExternal.RuntimeId.RId2 rId = typeData.GetCurrentRId();
                    // When the high part of the current id is one of the three listed values, the
                    // id's own text is written. Otherwise the fixed MissingStructRuntimeIDString
                    // text goes into the attribute.
                    var strRId = ((ushort)rId.High == 0x0209 || (ushort)rId.High == 0x0200 || (ushort)rId.High == 0x0201) ?
                        rId.ToString() : XmlExportConstants.MissingStructRuntimeIDString;
                    _XW.WriteAttribute("RuntimeID", strRId);
                }
            }

            /// <summary>
            /// Fixed attribute texts used in the exporter.
            /// </summary>
            private static class XmlExportConstants
            {
                public const string MissingStructRuntimeIDString = "TODO: Please ask IECPL/SPL for a RuntimeID for this struct!";
                public const string MissingExternalTypeRuntimeIDString = "TODO: Please assign correct VersionGUID for this external type!";
            }

            /// <summary>
            /// Each set flag writes a fixed payload pair. Note that a set S7_Visible flag writes
            /// the value "false".
            /// </summary>
            protected override void WritePayload(IMember member)
            {
                var line = member.GetLine();
                if (line.Has(MemberFlags.S7_Visible))
                    WritePayload("S7_Visible", "false");
                if (line.Has(MemberFlags.S7_ReadOnly))
                    WritePayload("S7_ReadOnly", "true");
                if (line.Has(MemberFlags.Mandatory))
                    WritePayload("Mandatory", "true");
                if (line.Has(MemberFlags.S7_NoComplexAccess))
                    WritePayload("S7_NoComplexAccess", "true");
 
                // write payload which was imported
                var tokens = LineUtilities.PayloadTokens(line);
                // Imported payload tokens are written back, except keys already written from flags
                // or as HMI attributes. This avoids duplicate payload entries; the listed keys are
                // dropped even when the matching flag is not set, except S7_NoComplexAccess, which
                // is dropped only when its flag is set.
                if (tokens != null)
                {
                    foreach (var token in tokens)
                    {
                        switch (token.Key)
                        {   // exclude data which is exported as attributed already
                            case "HmiVisible":
                            case "HmiAccessible":
                            case "HmiReadOnly":
                            case "S7_Visible":
                            case "Mandatory":
                            case "S7_ReadOnly":
                            case "S7_NoComplexAccess" when line.Has(MemberFlags.S7_NoComplexAccess):
                                break;
                            default:
                                WritePayload(token.Key, token.Value);
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// Values are written only for first-level members, under a "Values" element, with
            /// default values skipped; nested members return without output.
            /// </summary>
            protected override void WriteValues(IMember member,
                                                AldeDorExportOptions exportOptions,
                                                string                 enclosingElementName = "",
                                                bool                   skipDefaultValues    = false,
                                                bool                   sortValues           = false)
            {
                // don't check whether the member has values *here*, since
                // this changes XML output
                if (member.FirstLevelMember != member)
                    return;

                base.WriteValues(member, exportOptions, "Values", /*skipdefault*/ true, sortValues);
            }

            protected override void WriteTypedata(IMember member)
            {
                // Written as the library importer reads it: the type in DataType; a library block
                // type (multi-instance or block type) also by its version's GUID in DataTypeRef and
                // its part name in DataTypeName, with its operand type in DataType.
                var typeData = member.TypeData;
                var libblock = typeData.IsExternalType ? typeData.LibBlockRef : null;
                if (libblock == null)
                {
                    _XW.WriteAttribute("DataType", typeData.DisplayName);
                    return;
                }
                _XW.WriteAttribute("DataType", typeData.OperandType.ToString());
                // The version GUID is upper-cased, so it differs from Guid.ToString's lowercase
                // form.
                _XW.WriteAttribute("DataTypeRef", libblock.VersionGuid.ToString().ToUpperInvariant());
                _XW.WriteAttribute("DataTypeName", libblock.PartName);
            }

            protected override void WriteBulkValue(IMember member, BulkValue value,
                                                   AldeDorExportOptions exportOptions)
            {
                // Bulk values cannot be expressed in the library format. This exception aborts the
                // whole export, and Export catches it and returns false.
                throw new LibraryInvalidFeatureException("library export does not support bulk values, member: " + member.Name);
            }

            protected override void WriteConstantValue(IMember member, ConstantValue value,
                                                       AldeDorExportOptions exportOptions)
            {
                WriteLiteralValue(member, value, exportOptions);
            }

            /// <summary>
            /// Comments come from the original comment source, and cultures are written in
            /// ascending LCID order with empty entries skipped. The Comments wrapper appears only
            /// when more than one culture exists, counting empty ones. For example, English with
            /// text and German empty gives Comments containing one Comment. A single culture gives
            /// a bare Comment, and several cultures that are all empty write nothing.
            /// </summary>
            protected override void WriteComments(IMember member, AldeDorExportOptions exportOptions)
            {
                CoreTextAttribute contentCoreText = member.GetComments(CommentSource.Original, false);
                if (contentCoreText == null || contentCoreText.GetAllCultures().Length == 0)
                    return;

                var wroteComments = false;
                var count = contentCoreText.GetAllCultures().Length;

                // sort by CultureInfo.LCID
                foreach (var cultureInfo in contentCoreText.GetAllCultures().OrderBy(ci => ci.LCID))
                {
                    var comment = contentCoreText[cultureInfo];
                    if (comment.IsNullOrEmpty())
                        continue;

                    if (!wroteComments && count > 1)
                    {
                        _XW.WriteStartElement("Comments");
                        wroteComments = true;
                    }

                    _XW.WriteStartElement("Comment");
                    _XW.WriteAttributeString("CultureName", cultureInfo.Name);
                    _XW.WriteString(comment);
                    _XW.WriteEndElement();
                }

                if (wroteComments)
                    _XW.WriteEndElement();
            }

            protected override void WriteUserFlags(IMember member, AldeDorExportOptions options)
            {
                // any flags which can be controlled by the user are never present in
                // libraries, and must be deleted in the library export, so possibly
                // difference in flags are not regarded as a conflict
                if (member.Section == Section.TEMP)
                    return;

                // UserVisible is written only as false and UserReadOnly only as true, the latter
                // never for a DB. Absent attributes therefore mean visible and writable.
                var flags = member.GetLine();
                if (!flags.Has(MemberFlags.D_Visible))
                    _XW.WriteAttributeString("UserVisible", "false");
                if (flags.Has(MemberFlags.D_ReadOnly) && Declaration.BlockType != BlockClass.DB)
                    _XW.WriteAttributeString("UserReadOnly", "true");

                // IN_OUT members get the user flags but no HMI attributes.
                if (member.Section == Section.IN_OUT)
                    return;

                // For members that are not AspOnly, a missing Vis1 gives HmiAccessible false and
                // suppresses HmiVisible. Only when Vis1 is present does a missing Vis2 give
                // HmiVisible false. HmiReadOnly depends on Vis3 regardless of accessibility.
                if (member.Accessibility != Accessibility.AspOnly)
                {
                    if (!flags.Has(MemberFlags.Vis1))
                        _XW.WriteAttributeString("HmiAccessible", "false");
                    else if (!flags.Has(MemberFlags.Vis2))
                        _XW.WriteAttributeString("HmiVisible", "false");
                }
                if (flags.Has(MemberFlags.Vis3))
                {
                    _XW.WriteAttributeString("HmiReadOnly", "true");
                }
            }

            /// <summary>
            /// The default differs by type. For external types other than DTL, only a changeable
            /// variable source that is not a set point writes SetPoint false. For every other type,
            /// only a set point writes SetPoint true.
            /// </summary>
            protected override void WriteSetPoint(IMember member,
                                                  AldeDorExportOptions exportOptions)
            {
                if (member.TypeData.IsExternalTypeExceptOfDtl())
                {
                    // write it for member which are of external type or element of
                    // a structure but not for structure
                    if (member.IsChangeable(MemberProperty.IsVariableSource) && !member.SetPoint)
                        _XW.WriteAttribute("SetPoint", "false");
                }
                else
                {
                    if (member.SetPoint)
                        _XW.WriteAttribute("SetPoint", "true");
                }
            }
        }

        /// <summary>
        /// Writes a single "Neutral" section holding the whole member view, preceded by the
        /// structure sizes. It writes no CodeReadOnly, no base, no separate temp section and no
        /// remanence.
        /// </summary>
        private sealed class DatatypeLibraryExporter :
            LibraryExporterBase
        {
            public DatatypeLibraryExporter(IDeclaration       blockInterface,
                                           XmlExportInfo info)
                : base(blockInterface,
                       info)
            {
            }

            /// <summary>
            /// Replaces the base Export completely, so WriteBase and the base-value block are never
            /// used for data types.
            /// </summary>
            public override void Export()
            {
                _XW.WriteStartElement("Interface");
                _XW.WriteAttribute("Version", "V13.0.1.0");

                ObjectAllocationInfo.Write(Declaration, _XW);

                // Offsets no longer necessary here, for members are Templates`
                // pseudo structure
                WalkSection(MemberView, "Neutral");

                _XW.WriteEndElement();     // Interface
            }

            protected override void WriteRemanence(IMember member)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Function exports omit remanence and local ids, and RETURN members get no dimensions.
        /// </summary>
        private sealed class FunctionLibraryExporter :
            LibraryExporterBase
        {
            internal FunctionLibraryExporter(IDeclaration       blockInterface,
                                             XmlExportInfo info)
                : base(blockInterface,
                       info)
            {
            }

            protected override void WriteRemanence(IMember member)
            {
                // do nothing
            }

            protected override void WriteDimensions(IMember member)
            {
                if (member.Section != Section.RETURN)
                    base.WriteDimensions(member);
            }

            protected override void WriteLocalId(IMember member)
            {
                // do nothing
            }
        }

        /// <summary>
        /// The only exporter with base support. It also writes remanence only for non-classic PLCs.
        /// </summary>
        private sealed class FunctionBlockLibraryExporter :
            LibraryExporterBase
        {
            internal FunctionBlockLibraryExporter(IDeclaration       blockInterface,
                                                  XmlExportInfo info)
                : base(blockInterface,
                       info)
            {
            }

            /// <summary>
            /// Without a base member, nothing is written and null is returned. Otherwise Base and
            /// BaseName attributes go onto the Interface element, plus HideMembers when the root
            /// part lacks D_Visible.
            /// </summary>
            protected override IDictionary<IMember, Value> WriteBase()
            {
                IXmlPartRoot rootPart = Declaration.RootPart;
                var baseLine = rootPart.BaseMember;
                if (baseLine == null)
                    return null;

                var typeData = baseLine.TypeData;

                var libblock = typeData.LibBlockRef;
                _XW.WriteAttribute("Base", libblock.VersionGuid.ToString().ToUpperInvariant());
                _XW.WriteAttribute("BaseName", libblock.PartName);
                if (!rootPart.Data.MemberFlags.Has(MemberFlags.D_Visible))
                    _XW.WriteAttribute("HideMembers", "true");

                // Values are collected for the base member's id path. An empty or missing
                // collection returns null, so Export then writes no Values block.
                var valueCollection = Declaration.ValueAccess.GetValuesByMatchingIdPath(MemberID.BaseMember, /*includeValueSetId*/true);
                if (valueCollection == null || valueCollection.Count == 0)
                    return null;

                var values = new PEDictionary<IMember, Value>(valueCollection.Count);

                // A data view over all elements is used for the lookup because the structural view
                // has values switched off.
                var dataView = MemberView.CreateDataView(ViewElements.All);
                foreach (var pair in valueCollection)
                {
                    // ValueCollections return the value with the matching mid.
                    // However, we need mutually exclusive flags here, that is, we
                    // need to look up the exact value given in ValueCollection
                    // for the given member
                    var m = dataView.Find(new MemberID(pair.Key));
                    values.Add(m, pair.Value);
                }

                return values;
            }

            protected override void WriteRemanence(IMember member)
            {
                // Classic PLC function blocks get no remanence attribute at all; other PLCs use
                // the base rule that skips volatile members.
                if (!Declaration.IsClassicPLC)
                    base.WriteRemanence(member);
            }
        }

        /// <summary>
        /// Writes one size element per block family and throws ArgumentException for any other
        /// family. Both Export and SerializeDeclaration rely on it.
        /// </summary>
        internal static class ObjectAllocationInfo
        {
            public static void Write(IDeclaration decl, XmlWriter writer)
            {
                if (decl == null)
                    throw new System.ArgumentNullException(nameof(decl));

                switch (decl.BlockTypeFamily)
                {
                    case DOLInternal.Block.BlockTypeFamily.FUNCTION:
                        // only FC could be symbolic only
                        if (decl.SymbolicAccessOnly || decl.BlockType != BlockClass.DB)
                        {
                            var blockLayout = new BlockMemoryLayout(decl);
                            if (blockLayout.LocalStackUnpaddedSize != 0)
                            {
                                writer.WriteStartElement("BlockSizes");
                                writer.WriteAttribute("LStackBitsize", blockLayout.LocalStackUnpaddedSize);
                                writer.WriteEndElement();
                            }
                        }
                        break;
                    // A function block always writes BlockSizes. TComBitsize is added only when it
                    // is nonzero and the PLC is not classic.
                    case DOLInternal.Block.BlockTypeFamily.FUNCTION_BLOCK:
                        {
                            writer.WriteStartElement("BlockSizes");
                            var blockLayout = new BlockMemoryLayout(decl);
                            writer.WriteAttribute("ClassicBitsize", blockLayout.ClassicAreaSize,
                                                                    /*defaultValue*/0);
                            writer.WriteAttribute("RetainBitsize", blockLayout.RetainAreaSize,
                                                                    /*defaultValue*/0);
                            writer.WriteAttribute("VolatileBitsize", blockLayout.VolatileAreaSize,
                                                                    /*defaultValue*/0);
                            if (blockLayout.TComSize != 0 && !decl.IsClassicPLC)
                                writer.WriteAttribute("TComBitsize", blockLayout.TComSize);
                            writer.WriteAttribute("LStackBitsize", blockLayout.LocalStackUnpaddedSize,
                                                                    /*defaultValue*/0);
                            writer.WriteEndElement();
                        }
                        break;
                    // A data type always writes StructureSizes with the padded physical size, the
                    // TCom size and the widest member's bit size.
                    case DOLInternal.Block.BlockTypeFamily.DATA_TYPE:
                        {
                            writer.WriteStartElement("StructureSizes");
                            var datatype = (new UDTMemoryLayout(decl)).Datatype;
                            writer.WriteAttribute("PaddedBitsize", datatype.GetSize(MemoryLayoutKind.Physical).PaddedBitSize);
                            writer.WriteAttribute("TComBitsize", datatype.TComSize);
                            writer.WriteAttribute("WidestMemberBitsize", datatype.WidestMemberBitSize);
                            writer.WriteEndElement();
                        }
                        break;
                    default:
                        throw new System.ArgumentException("ObjectAllocationInfo: unsupported blocktype " + decl.BlockType.ToString());
                }
            }
        }
    } // class LibraryExport
} // namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
