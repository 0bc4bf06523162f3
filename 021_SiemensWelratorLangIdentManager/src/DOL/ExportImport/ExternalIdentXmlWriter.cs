/*
 * Serializes ident objects to XML through visitor double dispatch: WriteXml builds one instance
 * and calls Accept, which routes to the matching Visit_ method. Each Visit_ method writes an
 * element, its attributes and then its children. Type information goes through
 * WriteOperandSoftwareTypeToXml and WriteImTypeToXml. Child elements are AccessObject entries or
 * nested idents that the ident manager's XmlExportImport.GetXmlForIdent writes into the same
 * XmlWriter. Visit_BlockAccess, Visit_TypeOperand, Visit_CodeBlockOperand and Visit_DBBlock do not
 * open their own element, so callers must keep the order of start element, then every attribute,
 * then children. The instance holds the writer, the tag repository, the optional usage info and
 * the type string serializer for one export.
 */
using System;
using System.Globalization;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOL.ComSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.ValueParser;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.IdentIR;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Serialization;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using PlcXmlConvert = Siemens.Welrator.PlcLanguages.XmlUtilities.XmlConvert;
using BlockAccess = Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.BlockAccess;
using AccessModifiers = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
    /// <summary>
    /// Serializes an <see cref="IIdent"/> to the external XML format
    /// </summary>
    internal sealed class ExternalIdentXmlWriter : IdentVisitorBase
    {
        /// <summary>
        /// The single output target shared by every Visit_ method and helper; nested idents
        /// exported through GetXmlForIdent write into this same writer, which is what makes them
        /// child elements of the element currently open.
        /// </summary>
        private readonly XmlWriter m_Writer;
        /// <summary>
        /// Built once in the constructor; turns an IImType into the format and value pair that is
        /// written as TDF/TD, or as ATDF/ATD for array types.
        /// </summary>
        public IImTypeStringSerializer ImTypeStringSerializer { get; }

        /// <summary>
        /// Optional; only forwarded to the instruction writer in Visit_Instruction, where it may be
        /// null.
        /// </summary>
        private readonly IdentUsageInfo m_UsageInfo;

        /// <summary>
        /// Consulted only by Visit_SimpleAccess, to resolve a tag by the access name.
        /// </summary>
        private readonly IEamtzTagRepository m_TagSubsystemRepository;

        /// <summary>
        /// writer and tagRepository are required and throw ArgumentNullException when null;
        /// typeSerializerFactory may be null, in which case the string serializer receives a null
        /// SPL serializer, and no type factory is passed in any case.
        /// </summary>
        public ExternalIdentXmlWriter(XmlWriter writer, IEamtzTagRepository tagRepository, ISplTypeSerializerFactory typeSerializerFactory, IdentUsageInfo usageInfo = null)
        {
            m_Writer = writer ?? throw new ArgumentNullException(nameof(writer));
            m_UsageInfo = usageInfo;
            m_TagSubsystemRepository = tagRepository ?? throw new ArgumentNullException(nameof(tagRepository));
            ImTypeStringSerializer = new ImTypeStringSerializer(typeFactory: null, splTypeStringSerializer: typeSerializerFactory?.GetSerializer<ISplTypeStringSerializer>());
        }

        /// <summary>
        /// Builds a visitor for one export and lets the ident choose its Visit_ method through
        /// Accept; only writer is checked here, not the ident.
        /// </summary>
        internal static void WriteXml(IIdentPrivate i, XmlWriter writer, IEamtzTagRepository eamtzTagRepository, ISplTypeSerializerFactory typeSerializerFactory, IdentUsageInfo identUsageInfo = null)
        {
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));
            i.Accept(new ExternalIdentXmlWriter(writer, eamtzTagRepository, typeSerializerFactory, identUsageInfo));
        }

        /// <summary>
        /// Writes the shared identity attributes onto whatever element is currently open on writer,
        /// so it must be called after WriteStartElement and before any child element; it is static
        /// and uses no visitor state.
        /// </summary>
        internal static void WriteIdentAttributes(IIdentPrivate i, XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));
            var name = GetIdentName(i);
            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("Scope", i.Scope.ToString());
            writer.WriteAttributeString("RefId", i.RefId.ToString());
            // A Valid state is expressed by leaving the attribute out; any other state is written
            // as its underlying numeric value rather than its enum name.
            if (i.IdentState != IdentStates.Valid) 
            {
                writer.WriteAttributeString("IdentState", ((long)i.IdentState).ToString()); 
            }
            // Written only when true, so the attribute, when present, always reads "True".
            if (i.FailSafe)
            {
                writer.WriteAttributeString("FailSafe", i.FailSafe.ToString()); 
            }
        }

        /// <summary>
        /// Picks the raw Name or the legacy display text, then XML-encodes the result. The exact
        /// type checks on SimpleAccess and Ident send subclasses of those two to the legacy
        /// display, while the "is" checks also accept subclasses. A Constant uses its Name only in
        /// Permanent scope and otherwise falls through to the legacy display.
        /// </summary>
        private static string GetIdentName(IIdentPrivate i)
        {
            string name;
            if (i.GetType() == typeof(SimpleAccess) ||
                i is TypeOperand ||
                i is NamedValueIdent ||
                i is NamedValueTypeIdent ||
                i is LocalConstant ||
                (i is Constant && i.Scope == OperandScope.Permanent) ||
                i.GetType() == typeof(Ident))
            {
                name = i.Name;
            }
            else
            {
                // The cast throws InvalidCastException for an ident that does not implement
                // IIdentDisplay.
                name = ((IIdentDisplay)i).GetLegacyDisplay();
            }
            return PlcXmlConvert.Instance.EncodeName(name);
        }

        public override void Visit_Ident(IIdent ident)
        {
            m_Writer.WriteStartElement("Ident");
            m_Writer.WriteEndElement();
        }
        public override void Visit_Operand(IOperand ident)
        {
            throw new NotImplementedException("There should not be an IdentExport of an Operand ident");
        }
        /// <summary>
        /// Writes the UTC timestamps, the creation id and the block type, then one Parameter child
        /// per block parameter, then the nested XML of the block's type operand, all inside one
        /// BlockInterfaceInfo element.
        /// </summary>
        public override void Visit_BlockInterfaceInfo(IBlockInterfaceInfo ident2)
        {
            var ident = (IBlockInterfaceInfoPrivate)ident2;
            m_Writer.WriteStartElement("BlockInterfaceInfo");
            m_Writer.WriteAttributeString("ParameterModifiedTS", XmlConvert.ToString(ident.ParameterModified, XmlDateTimeSerializationMode.Utc));
            m_Writer.WriteAttributeString("StructureModifiedTS", XmlConvert.ToString(ident.StructureModified, XmlDateTimeSerializationMode.Utc));
            // InvariantCulture keeps the number free of culture-specific formatting.
            m_Writer.WriteAttributeString("CreationId", ident.CreationId.ToString(CultureInfo.InvariantCulture));
            m_Writer.WriteAttributeString("BlockType", ident.BlockType.ToString());

            // A null parameter list only drops the Parameter children; the type operand is still
            // appended.
            if (ident.BlockParameterInfos != null)
            {
                foreach (var item in ident.BlockParameterInfos)
                {
                    m_Writer.WriteStartElement("Parameter");
                    m_Writer.WriteAttributeString("Name", item.Name);

                    m_Writer.WriteAttributeString("Section", item.Section.ToString());

                    // Undefined omits the attribute, None is written as "undef", and every other
                    // area is written under its enum name.
                    if (item.Area != ParameterArea.Undefined)
                        m_Writer.WriteAttributeString("Area", item.Area == ParameterArea.None ? "undef" : item.Area.ToString());

                    m_Writer.WriteAttributeString("Type", item.Type.TypeClass.ToString());
                    
                    // Omitted only when the flags equal exactly DefaultValueModified;
                    // DefaultValueModified combined with any other flag is still written.
                    if (item.InterfaceFlags != InterfaceFlags.DefaultValueModified)
                        m_Writer.WriteAttributeString("InterfaceFlags", item.InterfaceFlags.ToString());

                    // The cast requires each parameter info to implement
                    // IBlockParameterInfoPrivate, because the public interface does not expose
                    // ImType.
                    WriteImTypeToXml(((IBlockParameterInfoPrivate)item).ImType);

                    m_Writer.WriteEndElement();
                }
            }

            // The nested ident lands after all Parameter children because it is written into the
            // same writer; the cast throws if the manager does not implement
            // IIdentManagerExternal.
            var i2 = ((IIdentManagerExternal)ident2.IdentManager).XmlExportImport;
            i2.GetXmlForIdent(m_Writer, ident.TypeOperandRefId, -1);
            m_Writer.WriteEndElement();
        }
        public override void Visit_Label(ILabel ident)
        {
            m_Writer.WriteStartElement("Label");
            m_Writer.WriteEndElement();
        }
        /// <summary>
        /// Global, local and literal constants and pointer-typed addresses all route here; the cast
        /// requires the runtime object to be a Constant.
        /// </summary>
        public override void Visit_Constant(IConstant ident2)
        {
            Constant ident = (Constant)ident2;
            m_Writer.WriteStartElement("Constant");
            WriteConstantAttributesToXml(ident);
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Writes attributes only, so the caller must have an element open with no children written
        /// yet; Visit_Constant and Visit_NamedValueIdent both rely on it.
        /// </summary>
        private void WriteConstantAttributesToXml(Constant ident)
        {
            WriteOperandSoftwareTypeToXml(ident.Type);
            m_Writer.WriteAttributeString("Format", ident.ConstantFormat.ToString());
            ConstantValueUtilities.WriteInitInfoIntoAttribute(ident.ConstantValue, ident.Type.TypeClass, m_Writer);

            // For String constants the value comes from ConstantValue.ValueString; every other
            // type class uses StringValue.
            m_Writer.WriteAttributeString("ValueString",
                ident.Type.TypeClass != TypeClass.String ?
                ident.StringValue :
                ident.ConstantValue.ValueString);

            // Zero flags are expressed by omission.
            if (ident.FormatFlags != 0)
            {
                m_Writer.WriteAttributeString("FormatFlags", ident.FormatFlags.ToString());
            }
            WriteImTypeToXml(ident.ImType);
        }

        public override void Visit_GlobalConstant(IGlobalConstant ident)
        {
            Visit_Constant(ident);
        }

        public override void Visit_LocalConstant(ILocalConstant ident)
        {
            Visit_Constant(ident);
        }

        public override void Visit_LiteralConstant(ILiteralConstant ident)
        {
            Visit_Constant(ident);
        }

        /// <summary>
        /// After the type attributes, the ident referenced by InstanceRefID is appended as the only
        /// child of Alarm.
        /// </summary>
        public override void Visit_Alarm(IAlarm ident2)
        {
            Alarm ident = (Alarm)ident2;
            m_Writer.WriteStartElement("Alarm");
            m_Writer.WriteAttributeString("BlockParameterInfoName", ident.BlockParameterInfoName);
            WriteOperandSoftwareTypeToXml(ident.Type);
            WriteImTypeToXml(ident.ImType);
            var i = (IIdentManagerExternal)ident.BaseIdentManagerPrivate;
            i.XmlExportImport.GetXmlForIdent(m_Writer, ident.InstanceRefID, -1);
            m_Writer.WriteEndElement();
        }
        public override void Visit_WelratorStorage(ISimaticStorage ident2)
        {
            SimaticStorage ident = (SimaticStorage)ident2;
            m_Writer.WriteStartElement("WelratorStorage");
            m_Writer.WriteAttributeString("AccessModifier", ident.AccessModifier.ToString());
            // AccessObject children follow the AccessModifier attribute, as XmlWriter requires
            // attributes before child elements.
            WriteXmlAccessObjects(ident.AccessObjects, ident);
            m_Writer.WriteEndElement();
        }
        /// <summary>
        /// Writes attributes and access objects, then closes an element it never opened.
        /// GlobalAccess and DataTypeAccess open their element first and then call this, so any new
        /// caller must do the same.
        /// </summary>
        public override void Visit_BlockAccess(IBlockAccess ident2)
        {
            BlockAccess ident = (BlockAccess)ident2;
            m_Writer.WriteAttributeString("AbsOffset", ident.AbsOffset.ToString());
            m_Writer.WriteAttributeString("AccessModifier", ident.AccessModifier.ToString());
            WriteOperandSoftwareTypeToXml(ident.Type);
            WriteImTypeToXml(ident.ImType);
            WriteXmlAccessObjects(ident.AccessObjects, ident);
            m_Writer.WriteEndElement();
        }
        /// <summary>
        /// DbNumber and AccessedArea are written before delegating, because all attributes have to
        /// precede the first AccessObject child written by Visit_BlockAccess.
        /// </summary>
        public override void Visit_GlobalAccess(IGlobalAccess ident2)
        {
            GlobalAccess ident = (GlobalAccess)ident2;
            m_Writer.WriteStartElement("GlobalAccess");
            m_Writer.WriteAttributeString("DbNumber", ident.DBNumber.ToString());

            // Only None is lowercased, giving "none"; every other area keeps its enum casing.
            var accessedArea = (ident.AccessedArea == ParameterArea.None)
                             ? ident.AccessedArea.ToString().ToLowerInvariant()
                             : ident.AccessedArea.ToString();

            m_Writer.WriteAttributeString("AccessedArea", accessedArea);
            Visit_BlockAccess(ident);
        }
        public override void Visit_DataTypeAccess(IDataTypeAccess ident)
        {
            m_Writer.WriteStartElement("DataTypeAccess");
            Visit_BlockAccess(ident);
        }
        /// <summary>
        /// Writes the same attributes and children as Visit_BlockAccess, but opens and closes its
        /// own element.
        /// </summary>
        public override void Visit_InterfaceAccess(IInterfaceAccess ident2)
        {
           InterfaceAccess ident = (InterfaceAccess)ident2;
            m_Writer.WriteStartElement("InterfaceAccess");
            m_Writer.WriteAttributeString("AbsOffset", ident.AbsOffset.ToString());
            m_Writer.WriteAttributeString("AccessModifier", ident.AccessModifier.ToString());
            WriteOperandSoftwareTypeToXml(ident.Type);
            WriteImTypeToXml(ident.ImType);
            WriteXmlAccessObjects(ident.AccessObjects, ident);
            m_Writer.WriteEndElement();
        }
        /// <summary>
        /// Writes the four offsets with invariant formatting, then the access objects, then the
        /// ident referenced by MfbUDTRefId as the last child.
        /// </summary>
        public override void Visit_MultInstAccess(IMultInstAccess ident2)
        {
            MultInstAccess ident = (MultInstAccess)ident2;
            m_Writer.WriteStartElement("MultiInstanceAccess");
            m_Writer.WriteAttributeString("ClassicAbsOffset", ident.ClassicAbsOffset.ToString(CultureInfo.InvariantCulture));
            m_Writer.WriteAttributeString("RetainAbsOffset", ident.RetainAbsOffset.ToString(CultureInfo.InvariantCulture));
            m_Writer.WriteAttributeString("VolatileAbsOffset", ident.VolatileAbsOffset.ToString(CultureInfo.InvariantCulture));
            m_Writer.WriteAttributeString("AbsOffset", ident.AbsOffset.ToString(CultureInfo.InvariantCulture));
            m_Writer.WriteAttributeString("AccessModifier", ident.AccessModifier.ToString());
            WriteOperandSoftwareTypeToXml(ident.Type);
            WriteImTypeToXml(ident.ImType);
            WriteXmlAccessObjects(ident.AccessObjects, ident);
            var identManager = (IIdentManagerExternal)ident.BaseIdentManagerPrivate;
            identManager.XmlExportImport.GetXmlForIdent(m_Writer, ident.MfbUDTRefId, -1);
            m_Writer.WriteEndElement();
        }
        /// <summary>
        /// Writes no AccessModifier. Its access objects come from the interface access ident: an
        /// InterfaceAccess contributes all of its access objects, a plain Ident contributes one
        /// AccessObject built from its name alone, and anything else contributes none.
        /// </summary>
        public override void Visit_IndirectDbAccess(IIndirectDBAccess ident2)
        {
            IndirectDBAccess ident = (IndirectDBAccess)ident2;
            m_Writer.WriteStartElement("IndirectDBAccess");
            m_Writer.WriteAttributeString("AbsOffset", ident.AbsOffset.ToString());
            WriteOperandSoftwareTypeToXml(ident.Type);
            WriteImTypeToXml(ident.ImType);
            var intfIdent = ident.GetInterfaceAccessIdent();
            var intfAccessIdent = intfIdent as InterfaceAccess;
            if (intfAccessIdent != null) {
                WriteXmlAccessObjects(intfAccessIdent.AccessObjects, intfAccessIdent);
            }
            else
            {
                var idIdent = intfIdent as Ident;
                if (idIdent != null) {
                    WriteXmlAccessObject(new AccessObject(idIdent.Name, null, DerefFlags.None), idIdent);
                }
            }
            m_Writer.WriteEndElement();
        }
        /// <summary>
        /// When the access has a modifier and its name resolves to a tag, the Type, TypeName, RId
        /// and TD values come from the tag's TypeAndBitsize. In every other case they come from the
        /// ident's own Type and ImType.
        /// </summary>
        public override void Visit_SimpleAccess(ISimpleAccess ident2)
        {
            SimpleAccess ident = (SimpleAccess)ident2;
            m_Writer.WriteStartElement("SimpleAccess");
            IImType lowestNameResolvedTag = null;
            bool writeOST = true;
            if (ident.AccessModifier != AccessModifiers.None)
            {
                IImTag tagResult = null;
                // A null or empty name skips the lookup, so the ident's own types are used.
                if (!string.IsNullOrEmpty(ident.Name))
                {
                    tagResult = m_TagSubsystemRepository.FindTagByName(ident.Name);
                }
                if (tagResult != null)
                {
                    lowestNameResolvedTag = tagResult.TypeAndBitsize;
                    m_Writer.WriteAttributeString("Type", lowestNameResolvedTag.TypeClass.ToString());
                    m_Writer.WriteAttributeString("TypeName", lowestNameResolvedTag.Name);
                    m_Writer.WriteAttributeString("RId", lowestNameResolvedTag.Rid.ToString(CultureInfo.InvariantCulture));
                    writeOST = false;
                }
            }
            // writeOST stays true when there is no modifier, no name or no matching tag.
            if (writeOST) { WriteOperandSoftwareTypeToXml(ident.Type); }           
            m_Writer.WriteAttributeString("Range", ident.Range.ToString());
            m_Writer.WriteAttributeString("AbsOffset", ident.AbsOffset.ToString(CultureInfo.InvariantCulture));
            m_Writer.WriteAttributeString("AccessModifier", ident.AccessModifier.ToString());
            m_Writer.WriteAttributeString("SimpleAccessModifier", SimpleAccessModifierXmlValueConvert.ToXmlValue(ident.SimAccModifier));

            // Uses the same source as the Type/TypeName/RId attributes, so the type attributes and
            // TD stay consistent.
            WriteImTypeToXml(writeOST ? ident.ImType : lowestNameResolvedTag);
            m_Writer.WriteEndElement();
        }
        public override void Visit_StructuredTagAccess(IStructuredTagAccess ident2)
        {
            StructuredTagAccess ident = (StructuredTagAccess)ident2;
            m_Writer.WriteStartElement("StructuredTagAccess");
            m_Writer.WriteAttributeString("AbsOffset", ident.AbsOffset.ToString(CultureInfo.InvariantCulture));
            m_Writer.WriteAttributeString("Range", ident.Range.ToString());
            m_Writer.WriteAttributeString("AccessModifier", ident.AccessModifier.ToString());
            m_Writer.WriteAttributeString("SimpleAccessModifier", SimpleAccessModifierXmlValueConvert.ToXmlValue(ident.SimAccModifier));
            // Reads AccessObjects[0], so the array must hold at least one entry; an empty array
            // throws IndexOutOfRangeException.
            m_Writer.WriteAttributeString("UDTName", ident.AccessObjects[0].Type.Name);
            WriteOperandSoftwareTypeToXml(ident.Type);
            WriteImTypeToXml(ident.ImType);
            WriteXmlAccessObjects(ident.AccessObjects, ident);
            m_Writer.WriteEndElement();
        }
        public override void Visit_Expression(IExpression ident)
        {
            m_Writer.WriteStartElement("Expression");
            m_Writer.WriteAttributeString("BRIVOBEX_UId", ident.BRIVOBEX_UID.ToString());
            // The attribute is written only when the nullable ConstantValue has a value.
            if (ident.ConstantValue.HasValue)
            {
                m_Writer.WriteAttributeString("ConstantValue", ident.ConstantValue.Value.ToString());
            }
            WriteOperandSoftwareTypeToXml(ident.Type);
            // The cast to Expression is needed because ImType is not reached through IExpression.
            var expr = (Expression)ident;
            WriteImTypeToXml(expr.ImType);
            m_Writer.WriteEndElement();
        }
        public override void Visit_ThisBlock(IThisBlock ident)
        {
            m_Writer.WriteStartElement("ThisBlock");
            m_Writer.WriteEndElement();
        }
        public override void Visit_DirectType(IDirectType ident)
        {
            m_Writer.WriteStartElement("DirectType");
            m_Writer.WriteAttributeString("TypeRId", ident.TypeRId.ToString(CultureInfo.InvariantCulture));
            DirectType dtIdent = (DirectType)ident;
            WriteImTypeToXml(dtIdent.ImType);
            m_Writer.WriteEndElement();
        }
        /// <summary>
        /// Adds ParameterModifiedTS after the type-operand attributes on the element the caller has
        /// open; FBBlock, FCBlock, CBBlock, MTHBlock and OBBlock each open their own element before
        /// calling this.
        /// </summary>
        public override void Visit_CodeBlockOperand(ICodeBlockOperand ident)
        {
            Visit_TypeOperand(ident);
            m_Writer.WriteAttributeString("ParameterModifiedTS", XmlConvert.ToString(ident.ParameterModified, XmlDateTimeSerializationMode.Utc));
        }
        public override void Visit_FBBlock(IFBBlock ident)
        {
            m_Writer.WriteStartElement("FBBlock");
            // FBBlock writes InterfaceModifiedTS before the code-block attributes and CBBlock
            // writes it after them; the attribute order differs but the set is the same.
            m_Writer.WriteAttributeString("InterfaceModifiedTS", XmlConvert.ToString(ident.InterfaceModified, XmlDateTimeSerializationMode.Utc));
            Visit_CodeBlockOperand(ident);
            var fbBlock = (FBBlock)ident;
            WriteImTypeToXml(fbBlock.ImType);
            m_Writer.WriteEndElement();
        }
        public override void Visit_FBTBlock(IFBTBlock ident)
        {
            m_Writer.WriteStartElement("FBTBlock");
            // Unlike the code blocks, this uses the plain type-operand attributes, without
            // ParameterModifiedTS.
            Visit_TypeOperand(ident);
            var fbtBlock = (FBTBlock)ident;
            WriteImTypeToXml(fbtBlock.ImType);
            m_Writer.WriteEndElement();
        }
        public override void Visit_FCBlock(IFCBlock ident)
        {
            m_Writer.WriteStartElement("FCBlock");
            Visit_CodeBlockOperand(ident);
            var fcBlock = (FCBlock)ident;
            WriteImTypeToXml(fcBlock.ImType);
            m_Writer.WriteEndElement();
        }
        public override void Visit_CBBlock(ICBBlock ident)
        {
            m_Writer.WriteStartElement("CBBlock");
            Visit_CodeBlockOperand(ident);
            m_Writer.WriteAttributeString("InterfaceModifiedTS", XmlConvert.ToString(ident.InterfaceModified, XmlDateTimeSerializationMode.Utc));
            CBBlock cbBlock = (CBBlock)ident;
            WriteImTypeToXml(cbBlock.ImType);
            m_Writer.WriteEndElement();
        }
        public override void Visit_MTHBlock(IMTHBlock ident)
        {
            m_Writer.WriteStartElement("MTHBlock");
            Visit_CodeBlockOperand(ident);
            MTHBlock mthBlock = (MTHBlock)ident;
            WriteImTypeToXml(mthBlock.ImType);
            m_Writer.WriteEndElement();
        }

        public override void Visit_OBBlock(IOBBlock ident)
        {
            m_Writer.WriteStartElement("OBBlock");
            Visit_CodeBlockOperand(ident);
            OBBlock obBlock = (OBBlock)ident;
            WriteImTypeToXml(obBlock.ImType);
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Writes attributes only, with no element of its own: DepDBBlock and AufDBBlock open the
        /// element before calling this and close it afterwards.
        /// </summary>
        public override void Visit_DBBlock(IDBBlock ident)
        {
            Visit_TypeOperand(ident);
            m_Writer.WriteAttributeString("InterfaceModifiedTS", XmlConvert.ToString(ident.InterfaceModified, XmlDateTimeSerializationMode.Utc));
            DBBlock dbBlockBase = (DBBlock)ident;
            WriteImTypeToXml(dbBlockBase.ImType);
        }

        public override void Visit_DepDBBlock(IDepDBBlock ident)
        {
            m_Writer.WriteStartElement("DepDBBlock");
            Visit_DBBlock(ident);
            m_Writer.WriteEndElement();
        }

        public override void Visit_DataTypeBlock(IDataTypeBlock ident)
        {
            m_Writer.WriteStartElement("DataTypeBlock");
            Visit_TypeOperand(ident);
            m_Writer.WriteAttributeString("InterfaceModifiedTS", XmlConvert.ToString(ident.InterfaceModified, XmlDateTimeSerializationMode.Utc));
            // The Rid is cast to int before invariant formatting.
            m_Writer.WriteAttributeString("TypeRId", ((int)ident.Type.Rid).ToString(CultureInfo.InvariantCulture));
            DataTypeBlock dataTypeBlock = (DataTypeBlock)ident;
            WriteImTypeToXml(dataTypeBlock.ImType);
            m_Writer.WriteEndElement();
        }

        public override void Visit_AufDBBlock(IAufDBBlock ident)
        {
            m_Writer.WriteStartElement("AufDBBlock");
            Visit_DBBlock(ident);
            m_Writer.WriteEndElement();
        }

        public override void Visit_Instruction(IInstruction ident2)
        {
            // Instruction export is delegated entirely to InstructionIfrWriter, which receives the
            // usage info passed to the constructor.
            var instr = new InstructionIfrWriter((Instruction)ident2);
            instr.WriteXml(m_Writer, m_UsageInfo);
        }
        public override void Visit_ReferenceOperand(IReferenceOperand ident)
        {
            m_Writer.WriteStartElement("ReferenceOperand");
            ReferenceOperand ropInt = (ReferenceOperand)ident;
            WriteImTypeToXml(ropInt.ImType);
            // The "as" cast gives null when the manager returns nothing or a non-Ident, which
            // leads to an empty ReferencedIdent child.
            var refIdent = ident.IdentManager.Get(ident.ReferenceOperandRefId) as Ident;
            WriteXmlReferenceObject(refIdent);
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// A null or empty array writes nothing; each entry is cast to AccessObject, which throws
        /// for any other IAccessObject implementation.
        /// </summary>
        private void WriteXmlAccessObjects(IAccessObject[] accessObjects, Ident i)
        {
            if (accessObjects == null || accessObjects.Length == 0)
            {
                return;
            }

            foreach (var accessObject in accessObjects)
            {
                WriteXmlAccessObject((AccessObject) accessObject, i);
            }
        }

        /// <summary>
        /// Writes one AccessObject element: the encoded name, the type class, the optional
        /// ArrayType and DerefFlags, then TD and ATD, then the nested index idents as children.
        /// </summary>
        private void WriteXmlAccessObject(AccessObject accessObject, Ident i)
        {
            m_Writer.WriteStartElement("AccessObject");
            m_Writer.WriteAttributeString("Name", PlcXmlConvert.Instance.EncodeName(accessObject.Name));
            m_Writer.WriteAttributeString("Type", accessObject.Type.TypeClass.ToString());

            // ArrayType is written only for the Any type class.
            if (TypeClass.Any == accessObject.Type.TypeClass) {
                m_Writer.WriteAttributeString("ArrayType", accessObject.ArrayType.TypeClass.ToString());
            }

            // DerefFlags are omitted when their uint value is zero.
            if (0 != (uint)accessObject.DerefFlagsValue)
            {
                m_Writer.WriteAttributeString("DerefFlags", accessObject.DerefFlagsValue.ToString());
            }
            WriteImTypeToXml(accessObject.ImType);
            WriteArrayTypeToXml(accessObject.ArrayImType);
            WriteXmlAccessObjectIndices(accessObject, m_Writer, i);
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Always emits a ReferencedIdent element; it stays empty when the ident is null or no
        /// export-capable manager can be found for it.
        /// </summary>
        private void WriteXmlReferenceObject(Ident i)
        {
            m_Writer.WriteStartElement("ReferencedIdent");
            var identManager = i == null ? null : GetXmlExportIdentManager(i);
            if (identManager == null) { m_Writer.WriteEndElement(); return; }
            identManager.XmlExportImport.GetXmlForIdent(m_Writer, i.RefId, -1);
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Appends one nested ident per entry of RefIdIndices, in order. Nothing is written when
        /// the list is null or no manager is found. The manager is taken from the owning ident i,
        /// not from the access object.
        /// </summary>
        private void WriteXmlAccessObjectIndices(IAccessObject accessObject, XmlWriter xmlWriter, Ident i)
        {
            if (accessObject.RefIdIndices == null)
            {
                return;
            }

            var identManager = GetXmlExportIdentManager(i);
            if (identManager == null){ return; }

            foreach (var idx in accessObject.RefIdIndices)
            {
                identManager.XmlExportImport.GetXmlForIdent(xmlWriter, idx, -1);
            }
        }

        /// <summary>
        /// Returns the ident's manager when it implements IIdentManagerExternal; otherwise the
        /// proxy of a TmpIdentManager; otherwise null.
        /// </summary>
        private static IIdentManagerExternal GetXmlExportIdentManager(Ident i)
        {
            var provider = ((IIdent)i).IdentManager;
            var identManager = provider as IIdentManagerExternal;
            if (identManager == null)
            {
                var tmpIdentManager = provider as TmpIdentManager;
                if (tmpIdentManager != null)
                {
                    identManager = tmpIdentManager.TmpIdentManagerProxy;
                }
            }
            return identManager;
        }

        /// <summary>
        /// Writes attributes only, onto the element opened by the calling block visitor; it never
        /// opens or closes an element, so it must run before any child is written.
        /// </summary>
        public override void Visit_TypeOperand(ITypeOperand ident)
        {
            m_Writer.WriteAttributeString("BlockNumber", ident.Number.ToString());
            m_Writer.WriteAttributeString("BlockType", ident.BlockType.ToString());
            WriteOperandSoftwareTypeToXml(ident.Type);
            m_Writer.WriteAttributeString("StructureModifiedTS", XmlConvert.ToString(ident.StructureModified, XmlDateTimeSerializationMode.Utc));
            m_Writer.WriteAttributeString("TrackingGuid", ((ITypeOperandPrivate)ident).TrackingGuid.ToString());
            // Empty GUIDs are expressed by omitting TypeObjectId and VersionId.
            if (ident.TypeGUID != Guid.Empty)
            {
                m_Writer.WriteAttributeString("TypeObjectId", ident.TypeGUID.ToString());
            }
            if (ident.VersionGUID != Guid.Empty)
            {
                m_Writer.WriteAttributeString("VersionId", ident.VersionGUID.ToString());
            }
            // Written only when true, so the attribute, when present, reads "True".
            if(((ITypeOperandInternal)ident).HasNamespace)
            {
                m_Writer.WriteAttributeString("HasNamespace", ((ITypeOperandInternal)ident).HasNamespace.ToString());
            }
        }

        public override void Visit_NamedValueIdent(INamedValueIdent ident)
        {
            m_Writer.WriteStartElement("NamedValue");
            m_Writer.WriteAttributeString("NamedValueTypeName", ident.NamedValueTypeName);
            m_Writer.WriteAttributeString("NamedValueTypeRefId", ident.NamedValueTypeRefId.ToString());
            // The cast requires the named value to be a Constant at runtime, so it can reuse the
            // constant attribute writer.
            Constant constantIdent = (Constant)ident;
            WriteConstantAttributesToXml(constantIdent);
            m_Writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the outer NamedValueType attributes first, then a single DefaultValue child
        /// carrying the source text, the data type and the init-info attributes.
        /// </summary>
        public override void Visit_NamedValueTypeIdent(INamedValueTypeIdent namedValueTypeIdent)
        {
            m_Writer.WriteStartElement("NamedValueType");
            m_Writer.WriteAttributeString("Type", namedValueTypeIdent.Type.TypeClass.ToString());
            m_Writer.WriteAttributeString("TypeRId", namedValueTypeIdent.TypeRId.ToString());
            m_Writer.WriteAttributeString("AccessQualifier", ((INamedValueTypeIdentInternal)namedValueTypeIdent).AccessQualifier.ToString());
            // DefaultValue is dereferenced without a null check, so it must be set.
            IInitInfo defaultValue = namedValueTypeIdent.DefaultValue;
            m_Writer.WriteStartElement("DefaultValue");
            m_Writer.WriteAttributeString("SourceDefaultValue", namedValueTypeIdent.SourceDefaultValue);
            m_Writer.WriteAttributeString("Type", defaultValue.DataType.ToString());
            WriteInitInfoAttributesToXml(defaultValue, defaultValue.ValueString);
            m_Writer.WriteEndElement();
            m_Writer.WriteEndElement();
        }
        /// <summary>
        /// Mirrors WriteConstantAttributesToXml for an IInitInfo: valueString is used for
        /// non-string types and initInfo.ValueString for String. Visit_NamedValueTypeIdent passes
        /// defaultValue.ValueString, so both branches give the same text there.
        /// </summary>
        private void WriteInitInfoAttributesToXml(IInitInfo initInfo, string valueString)
        {
            m_Writer.WriteAttributeString("Format", initInfo.ConstantFormat.ToString());
            ConstantValueUtilities.WriteInitInfoIntoAttribute(initInfo, initInfo.DataType, m_Writer);

            m_Writer.WriteAttributeString("ValueString",
                initInfo.DataType != TypeClass.String ?
                valueString :
                initInfo.ValueString);

            if (initInfo.ConstantFormatFlags != 0)
            {
                m_Writer.WriteAttributeString("FormatFlags", initInfo.ConstantFormatFlags.ToString());
            }
        }
        public override void Visit_Address(IAddress ident2)
        {
            Address ident = (Address)ident2;
            // Pointer-typed addresses are exported as a Constant element; all others become an
            // Address element with the ident referenced by WelratorStorageRefID nested inside.
            if (ident.Type.TypeClass == TypeClass.Pointer)
            {
                Visit_Constant(ident2);
            }
            else
            {
                m_Writer.WriteStartElement("Address");
                WriteOperandSoftwareTypeToXml(ident.Type);
                WriteImTypeToXml(ident.ImType);
                var i = (IIdentManagerExternal)ident.BaseIdentManagerPrivate;
                i.XmlExportImport.GetXmlForIdent(m_Writer,ident.WelratorStorageRefID, -1);
                m_Writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes three attributes onto the open element; RId is the Rid cast to int, formatted
        /// with the current culture.
        /// </summary>
        internal void WriteOperandSoftwareTypeToXml(ISplSwType ost)
        {
            m_Writer.WriteAttributeString("Type", ost.TypeClass.ToString());
            m_Writer.WriteAttributeString("TypeName", ost.Name);
            m_Writer.WriteAttributeString("RId", ((int)ost.Rid).ToString());
        }

        /// <summary>
        /// TD is always written, while TDF is written only when the format differs from "OST", so a
        /// missing TDF corresponds to "OST".
        /// </summary>
        internal void WriteImTypeToXml(IImType imType)
        {
            var serializerData = ImTypeStringSerializer.Serialize(imType);
            if(serializerData.DataTypeFormat != "OST")
                m_Writer.WriteAttributeString("TDF", serializerData.DataTypeFormat);
            m_Writer.WriteAttributeString("TD", serializerData.DataTypeValue);
        }

        internal void WriteArrayTypeToXml(IImType imType)
        {
            // Undef array types write nothing, so access objects without an array type carry no
            // ATD or ATDF.
            if (imType.IsUndefType) { return; }

            var serializerData = ImTypeStringSerializer.Serialize(imType);
            if(serializerData.DataTypeFormat != "OST")
                m_Writer.WriteAttributeString("ATDF", serializerData.DataTypeFormat);
            m_Writer.WriteAttributeString("ATD", serializerData.DataTypeValue);
        }
    }
}
