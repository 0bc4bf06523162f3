/*
 * Serializes an IFLDInternalFamily into an FLDInternalFamily XML element through the helpers of
 * XmlWriterBase. WriteFLDInternalFamily is the only public entry point. It rejects null, then
 * writes these parts in order: the Version and Name attributes, a GenericInterface element with
 * template variables and default parameters, and a CodeGenerations element for those defaults.
 * Last comes a PlcArray with one Target per target override, each followed by its own
 * CodeGenerations. CodeGenerations flattens each parameter's map from fragment type to method into
 * triples and emits them grouped by fragment type.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Family
{
    /// <summary>
    /// Writes the Family in FamilyLib schema version 1.1
    /// </summary>
    class FamilyXmlWriter : XmlWriterBase
    {
        /// <summary>
        /// The XmlWriter is handed to XmlWriterBase, and every method here writes through the base
        /// helpers.
        /// </summary>
        public FamilyXmlWriter(XmlWriter xmlWriter)
            : base(xmlWriter)
        { }

        void WriteNodeFLDInternalFamilyElement(IFLDInternalFamily fLDInternalFamily, bool isRootElement)
        {
            // Only the root element carries the FamilyLib namespace; a family nested inside
            // another document uses the overload without a namespace.
            using (var x1 = isRootElement ? WriteStartElement("FLDInternalFamily", "http://schemas.example/2015/10/Plc/BlockLogic/FLDiagram/PartLibProxy/FamilyLib") : WriteStartElement("FLDInternalFamily"))
            {
                // The attributes are written before GenericInterface and PlcArray so they belong
                // to FLDInternalFamily itself; the version text is fixed at V1.1 whatever the
                // input holds.
                WriteAttributeString("Version", "V1.1");
                WriteAttributeString("Name", fLDInternalFamily.FamilyName);
                WriteNodeGenericInterface(fLDInternalFamily);
                WriteNodePLCArray(fLDInternalFamily);
            }
        }

        /// <summary>
        /// Creates the <CodeGenerations> element. This is a dictionary in the form:
        /// FragmentType, ParameterName, MethodName
        /// </summary>
        /// <param name="libraryParameterInfos"></param>
        void WriteNodeCodeGenerations(IInternalFamilyLibraryParameterInfo[] libraryParameterInfos)
        {
            // First build flat Dictionary. It makes the XML-Schema simpler
            if (libraryParameterInfos == null || libraryParameterInfos.Length == 0)
                return;

            // Each triple pairs one fragment type with a parameter name and a method name. For
            // example, parameter P whose map holds one key naming a fragment type, with value M,
            // yields exactly one triple. Keys are parsed case-insensitively, and a key that is not
            // a FragmentType name makes Enum.Parse throw out of this method.
            List<Tuple<FragmentType, string, string>> mTList = new List<Tuple<FragmentType, string, string>>();
            foreach (IInternalFamilyLibraryParameterInfo lpi in libraryParameterInfos)
            {
                IDictionary<string, string> cgDic = lpi.CodeGeneration;
                // A parameter whose map is null or empty contributes nothing.
                if (cgDic != null && cgDic.Count > 0)
                {
                    foreach (KeyValuePair<string, string> cg in cgDic)
                    {
                        FragmentType ft = (FragmentType)Enum.Parse(typeof(FragmentType), cg.Key, true);
                        string cgv = cg.Value;
                        string pname = lpi.Name;
                        mTList.Add(new Tuple<FragmentType, string, string>(ft, pname, cgv));
                    }
                }
            }

            // If no parameter contributed a triple, no CodeGenerations element is written at all,
            // not even an empty one.
            if (mTList.Count > 0)
            {
                using (WriteStartElement("CodeGenerations"))
                {
                    // Create sorted order by FragMentType, to be able to validate the result against an XML-Schema
                    foreach (FragmentType ft in Enum.GetValues(typeof(FragmentType)))
                    {
                        // The whole list is rescanned for every fragment type. Output is therefore
                        // grouped in the value order Enum.GetValues returns, and triples of the
                        // same type keep their list order.
                        foreach (Tuple<FragmentType, string, string> tuple in mTList)
                        {
                            if (tuple.Item1 == ft)
                            {
                                using (WriteStartElement("CodeGeneration"))
                                {
                                    WriteAttributeString("FragmentType", tuple.Item1.ToString());
                                    WriteAttributeString("ParameterName", tuple.Item2);
                                    WriteAttributeString("MethodName", tuple.Item3);
                                }
                            }
                        }
                    }
                }
            }
        }

        void WriteNodePLCArray(IFLDInternalFamily fLDInternalFamily)
        {
            // A null or empty override map produces no PlcArray element.
            if (fLDInternalFamily.LibraryParameterInfoTargetOverride != null && fLDInternalFamily.LibraryParameterInfoTargetOverride.Count > 0)
            {
                using (WriteStartElement("PlcArray"))
                {
                    foreach (KeyValuePair<string, IInternalFamilyLibraryParameterInfo[]> pair in fLDInternalFamily.LibraryParameterInfoTargetOverride)
                    {
                        using (WriteStartElement("Target"))
                        {
                            WriteAttributeString("Name", pair.Key);
                            // pair.Value must not be null, because WriteNodeParameters enumerates
                            // it directly; the mapper supplies an array, possibly empty, for every
                            // key.
                            WriteNodeParameters(pair.Value);
                        }
                        // This CodeGenerations is written after the Target element closes, so it
                        // follows Target as its sibling inside PlcArray.
                        WriteNodeCodeGenerations(pair.Value);
                    }
                }
            }
        }

        void WriteNodeGenericInterface(IFLDInternalFamily fLDInternalFamily)
        {
            // Null and empty arrays both count as length zero. GenericInterface is written only
            // when at least one list has entries, and then only the non-empty children appear.
            int templateLen = fLDInternalFamily.TemplateVariables == null ? 0 : fLDInternalFamily.TemplateVariables.Length;
            int libLen = fLDInternalFamily.LibraryParameterInfo == null ? 0 : fLDInternalFamily.LibraryParameterInfo.Length;
            if (templateLen > 0 || libLen > 0)
            {
                using (WriteStartElement("GenericInterface"))
                {
                    if (templateLen > 0)
                    {
                        WriteNodeTemplateVariables(fLDInternalFamily.TemplateVariables);
                    }
                    if (libLen > 0)
                    {
                        WriteNodeParameters(fLDInternalFamily.LibraryParameterInfo);
                    }
                }
            }
            // This call sits outside the GenericInterface block, so it runs even when
            // GenericInterface was skipped; WriteNodeCodeGenerations returns at once on a null or
            // empty array.
            WriteNodeCodeGenerations(fLDInternalFamily.LibraryParameterInfo);
        }

        void WriteNodeParameters(IInternalFamilyLibraryParameterInfo[] libraryParameterInfos)
        {
            // Parameters is opened even for an empty array, which gives an empty element.
            using (WriteStartElement("Parameters"))
            {
                foreach (IInternalFamilyLibraryParameterInfo param in libraryParameterInfos)
                {
                    using (WriteStartElement("Parameter"))
                    {
                        WriteNodeParameter(param);
                    }
                }
            }
        }

        void WriteNodeParameter(IInternalFamilyLibraryParameterInfo parameter)
        {
            // The extra attributes go on the Parameter element opened by WriteNodeParameters,
            // after whatever the base writer emits for the parameter.
            base.WriteNodeParameter(parameter);
            // For backwards compatibility, do not write pinDirection, if it is Undefined.
            if (parameter.PinDirection != PinDirection.Undefined)
            {
                WriteAttributeString("PinDirection", parameter.PinDirection.ToString());
            }
            // Cardinality is omitted when it is null, empty or only whitespace.
            if (!string.IsNullOrWhiteSpace(parameter.Cardinality))
            {
                WriteAttributeString("Cardinality", parameter.Cardinality.ToString());
            }
            // A null AccessKind omits XRefAccessKind; otherwise the enum name is written.
            if (parameter.AccessKind.HasValue)
            {
                WriteAttributeString("XRefAccessKind", parameter.AccessKind.Value.ToString());
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null family; otherwise it returns true, since result
        /// is never changed, and failures while writing surface as exceptions.
        /// </summary>
        public bool WriteFLDInternalFamily(IFLDInternalFamily fLDInternalFamily, bool isRootElement)
        {
            bool result = true;
            if (fLDInternalFamily == null)
            {
                throw new ArgumentNullException("fLDInternalFamily");
            }
            WriteNodeFLDInternalFamilyElement(fLDInternalFamily, isRootElement);
            return result;
        }
    }
}
