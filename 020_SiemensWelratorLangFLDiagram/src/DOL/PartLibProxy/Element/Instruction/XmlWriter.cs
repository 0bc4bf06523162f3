/*
 * Serializes one FBD instruction as the PartElement XML that the instruction reader parses back.
 * WriteInstruction writes the element with a fixed Version of V1.0, the display text as Name and
 * both GUIDs, then nests a GenericInterface holding the template variables and parameters. Each
 * using block closes its element when disposed, which keeps the nesting correct. Parameter
 * attributes are written by the base class, and TemplateOperation is appended here.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Instruction
{
    internal class XmlWriter : XmlWriterBase
    {
        public XmlWriter(System.Xml.XmlWriter xmlWriter)
            : base(xmlWriter)
        {
        }

        #region private methods

        private void WriteNodePartElement(IFLDInstruction fldInstruction)
        {
            using (WriteStartElement("PartElement"))
            {
                WriteAttributeString("Version", "V1.0");
                WriteAttributeString("Name", fldInstruction.Display());
                WriteAttributeString("TypeGuid", fldInstruction.LibraryObjectId.ToString());
                WriteAttributeString("VerisonGuid", fldInstruction.VersionId.ToString());

                WriteNodeGenericInterface(fldInstruction);
            }
        }

        private void WriteNodeGenericInterface(IFLDInstruction fldInstruction)
        {
            // A null list counts as zero entries; when both counts are zero the GenericInterface
            // element is left out entirely, and the reader then leaves both lists empty.
            int templateParameterCount = (fldInstruction.TemplateParameterInfo == null) ? 0 : fldInstruction.TemplateParameterInfo.Count;
            int parameterCount = (fldInstruction.LibraryParameterInfo == null) ? 0 : fldInstruction.LibraryParameterInfo.Count;

            if (templateParameterCount > 0 || parameterCount > 0)
            {
                using (WriteStartElement("GenericInterface"))
                {
                    if (templateParameterCount > 0)
                    {
                        WriteNodeTemplateVariables(fldInstruction.TemplateParameterInfo);
                    }

                    if (parameterCount > 0)
                    {
                        WriteNodeParameters(fldInstruction);
                    }
                }
            }
        }

        private void WriteNodeParameters(IFLDInstruction fldInstruction)
        {
            using (WriteStartElement("Parameters"))
            {
                // The foreach casts each entry to IFLDLibraryParameterInfo, so a list holding
                // another ILibraryParameterInfo implementation throws InvalidCastException.
                foreach (IFLDLibraryParameterInfo parameter in fldInstruction.LibraryParameterInfo)
                {
                    using (WriteStartElement("Parameter"))
                    {
                        WriteNodeParameter(parameter);
                    }
                }
            }
        }

        // TemplateOperation
        private void WriteNodeParameter(IFLDLibraryParameterInfo parameter)
        {
            base.WriteNodeParameter(parameter);

            // Null and empty operations are omitted, which matches the property getter's empty
            // default.
            if (!string.IsNullOrEmpty(parameter.TemplateReferenceOperation))
            {
                WriteAttributeString("TemplateOperation", parameter.TemplateReferenceOperation);
            }
        }

        #endregion private methods

        #region public methods

        public bool WriteInstruction(IFLDInstruction fldInstruction)
        {
            // Always returns true; a null instruction throws before anything is written.
            bool res = true;

            if (fldInstruction == null)
            {
                throw new ArgumentNullException("fldInstruction");
            }

            WriteNodePartElement(fldInstruction);

            return res;
        }

        #endregion public methods
    }
}
