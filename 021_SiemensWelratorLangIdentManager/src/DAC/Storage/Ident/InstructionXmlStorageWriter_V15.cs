/*
 * Serializes instruction ident data to XML after the inherited ident fields. StoreIdentData lets
 * the base writer emit the common part first. It then opens an INSTD element, writes its scalar
 * attributes and appends three child sections in fixed order: template parameters (TPI), library
 * parameters (LPI) and instruction usages (IUS). Each section helper writes one container element
 * and one child per entry, so an empty collection still yields an empty container.
 * StoreExternalLink routes external links through the library-blocks relation.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using Interfaces;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockInterface.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentGeneralTypes;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;
    using System.Xml;
    using TemplatePos = Siemens.Welrator.Lang.Model.Idents.TemplatePos;
    using TemplateParameter = Siemens.Welrator.Lang.Model.Idents.TemplateParameter;
    using static XRefConvert;
    using TypeConverter = Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.TypeConverter;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Toolbox;

    internal class InstructionXmlStorageWriter_V15 : IdentXmlStorageWriter_V15
    {
        /// <summary>
        /// Single shared writer; the protected constructor blocks creation from outside while still
        /// allowing derived writers.
        /// </summary>
        public static readonly InstructionXmlStorageWriter_V15 Instance = new InstructionXmlStorageWriter_V15();

        protected InstructionXmlStorageWriter_V15()
        {
        }

        public override void StoreIdentData(IRequiredDataAndServicesForStore requierements)
        {
            // The base call comes first so the inherited ident data lands in the stream before
            // INSTD; XmlWriter is forward-only, so this order is fixed in the output.
            base.StoreIdentData(requierements);
            // The cast throws InvalidCastException when IdentData is not TempInstructionData, so
            // this writer must only be given instruction data.
            var tempInstructionData = (TempInstructionData)requierements.IdentData;
            XmlWriter writer = requierements.XmlWriter;
            writer.WriteStartElement("INSTD");
            // Stays empty when PLCArray is null or has zero length: for null the null-conditional
            // turns the test into null > 0, which is false, so LoadAsXmlDocument is never called
            // on missing data.
            string plcArray = "";
            if (tempInstructionData.PLCArray?.Length > 0)
            {
                // The whole PLC array document is stored as its OuterXml text inside a single
                // attribute value; XmlWriter escapes the markup characters in it.
                plcArray = tempInstructionData.PLCArray.LoadAsXmlDocument().OuterXml;
            }
            // Every scalar attribute must be written here, before any child element, because
            // XmlWriter rejects WriteAttributeString once element content has started.
            writer.WriteAttributeString("V", tempInstructionData.VersionId.ToString());
            writer.WriteAttributeString("LO", tempInstructionData.LibraryObjId.ToString());
            writer.WriteAttributeString("T", tempInstructionData.InstanceType);
            // DN is omitted only for a null default name; an empty string is still written as an
            // empty attribute.
            if (tempInstructionData.InstanceDefaultName != null)
            {
                writer.WriteAttributeString("DN", tempInstructionData.InstanceDefaultName);
            }
            if (plcArray.IsNotNullOrEmpty())
            {
                writer.WriteAttributeString("PLC", plcArray);
            }

            writer.WriteAttributeString("SI", Siemens.Welrator.Lang.Toolbox.EnumConverter.ToString(tempInstructionData.SymbolInformation));
            writer.WriteAttribute("L", tempInstructionData.InstanceLocal, false);
            writer.WriteAttribute("G", tempInstructionData.InstanceGlobal, false);
            writer.WriteAttribute("B", tempInstructionData.IsBuiltIn, false);

            Write_TemplateParameterInfo(writer, tempInstructionData);
            Write_LibraryParameterInfo(writer, tempInstructionData);
            Write_InstructionUsage(writer, tempInstructionData);
            // Closes INSTD; each helper closes its own container element, so the nesting balances
            // at this point.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Delegates to the shared base routine with the relation fixed to
        /// RelationIdentifier.LibraryBlocks, so every external link of an instruction goes through
        /// that relation.
        /// </summary>
        public override FixedIndex StoreExternalLink(IIdent ident, IFixedIndexLinkCollectionService linkCollectionService)
        {
            return StoreExternalLinkInternal(ident, linkCollectionService, RelationIdentifier.LibraryBlocks);
        }

        private void Write_InstructionUsage(XmlWriter writer, TempInstructionData tempInstructionData)
        {
            writer.WriteStartElement("IUS");
            // InstructionUsage is enumerated as key/value pairs: the key supplies NetId and UId,
            // and the value supplies the compiler selector, the implementation details and the
            // optional template values.
            foreach (var instructionUsage in tempInstructionData.InstructionUsage)
            {
                writer.WriteStartElement("IU");

                writer.WriteAttributeString("NId", instructionUsage.Key.NetId.ToString());
                writer.WriteAttributeString("UId", instructionUsage.Key.UId.ToString());
                writer.WriteAttributeString("PS", instructionUsage.Value.PrivateCompilerSelector);
                writer.WriteAttributeString("I", Siemens.Welrator.Lang.Toolbox.EnumConverter.ToString(instructionUsage.Value.InstructionImplementationDetails.Implementation));
                writer.WriteAttributeString("NR", instructionUsage.Value.InstructionImplementationDetails.BlockNumber.ToString());
                writer.WriteAttributeString("N", instructionUsage.Value.InstructionImplementationDetails.OriginalPartName);


                // TV children are written only when TemplateValues is non-null; a null or empty
                // list leaves IU with attributes only. They come after every IU attribute, as
                // XmlWriter requires.
                if (instructionUsage.Value.TemplateValues != null)
                {
                    foreach (TemplateValue templateValue in instructionUsage.Value.TemplateValues)
                    {
                        writer.WriteStartElement("TV");
                        writer.WriteAttributeString("N", templateValue.Name);
                        writer.WriteAttributeString("V", templateValue.Value);
                        writer.WriteAttributeString("T", Siemens.Welrator.Lang.Toolbox.EnumConverter.ToString(templateValue.Type));
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private void Write_LibraryParameterInfo(XmlWriter writer, TempInstructionData tempInstructionData)
        {
            writer.WriteStartElement("LPI");

            // A null LibraryParameterInfo still produces an empty LPI element, so the container is
            // present in every INSTD.
            if (tempInstructionData.LibraryParameterInfo != null)
            {
                // The collection is enumerated through a CoreArray cast; each element must be a
                // LibParameter or the foreach conversion throws.
                foreach (LibParameter item in (CoreArray)tempInstructionData.LibraryParameterInfo)
                {
                    writer.WriteStartElement("LP");

                    writer.WriteAttributeString("CRD", item.Cardinality);
                    // Flags, Section and Type are held as raw values on LibParameter and are cast
                    // to InterfaceFlags, Section and TypeClass before EnumConverter turns them
                    // into strings.
                    writer.WriteAttributeString("F", Siemens.Welrator.Lang.Toolbox.EnumConverter.ToString((InterfaceFlags)item.Flags));
                    writer.WriteAttributeString("N", item.Name);
                    writer.WriteAttributeString("S", Siemens.Welrator.Lang.Toolbox.EnumConverter.ToString((Section)item.Section));
                    // TR is optional and is left out for a null template reference.
                    if (item.TemplateReference != null)
                    {
                        writer.WriteAttributeString("TR", item.TemplateReference);
                    }
                    writer.WriteAttributeString("T", Siemens.Welrator.Lang.Toolbox.EnumConverter.ToString((TypeClass)item.Type));
                    writer.WriteAttributeString("TN", item.TypeName);
                    writer.WriteAttributeString("C", item.UICommentId.ToString());
                    writer.WriteAttributeString("RID", item.UsedRID.ToString());

                    // Each LP always gets the three payload containers PBS, PIS and PSS, in that
                    // order, even when a list is empty. The payload lists are cast and enumerated
                    // directly, so they must be non-null.
                    writer.WriteStartElement("PBS");
                    foreach (PayLoadBool b in (CoreArray)item.UsedPayLoadBool)
                    {
                        writer.WriteStartElement("PB");
                        writer.WriteAttributeString("N", b.Name);

                        writer.WriteAttribute("V", b.Value, false);

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("PIS");
                    foreach (PayLoadInt i in (CoreArray)item.UsedPayLoadInt)
                    {
                        writer.WriteStartElement("PI");
                        writer.WriteAttributeString("N", i.Name);
                        writer.WriteAttribute("V", i.Value, 0);

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    writer.WriteStartElement("PSS");
                    foreach (PayLoadString s in (CoreArray)item.UsedPayLoadString)
                    {
                        writer.WriteStartElement("PS");
                        writer.WriteAttributeString("N", s.Name);
                        writer.WriteAttributeString("V", s.Value);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    // Closes LP after its three payload containers.
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private void Write_TemplateParameterInfo(XmlWriter writer, TempInstructionData tempInstructionData)
        {
            writer.WriteStartElement("TPI");

            // Unlike LibraryParameterInfo, TemplateParameter is cast and enumerated without a null
            // guard, so it must be non-null when this runs.
            foreach (TemplateParameter item in (CoreArray)tempInstructionData.TemplateParameter)
            {
                writer.WriteStartElement("TP");

                writer.WriteAttributeString("MX", item.Max.ToString());
                writer.WriteAttributeString("MN", item.Min.ToString());
                writer.WriteAttributeString("N", item.Name);
                // Pos is cast to the TemplatePos enum aliased at the top before conversion, while
                // Type is passed to EnumConverter as it is.
                writer.WriteAttributeString("P", Siemens.Welrator.Lang.Toolbox.EnumConverter.ToString((TemplatePos)item.Pos));
                writer.WriteAttributeString("T", Siemens.Welrator.Lang.Toolbox.EnumConverter.ToString(item.Type));
                // V is the only WriteAttribute call in this writer that passes true as the third
                // argument; the boolean attributes in the other methods pass false.
                writer.WriteAttribute("V", item.Visible, true);
                
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
