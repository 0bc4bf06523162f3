/*
 * Holds one Part element of a network in Openness XML and moves it between XML, validation and the
 * network model. Import fills the object from a reader. An Equation, an Instance and a part
 * sequence are each optional and are tracked with their own defined flags. CheckOnOpnsImport
 * validates the parsed object, and Create turns it into an instruction part on the network writer,
 * with instruction data, the ENO setting, an instance reference and sequence and equation content.
 * Create stores the part's UId in the shared CreateDependency, where the instance creation reads
 * it as the parent UId.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.SourceTarget;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.SourceTarget.LADFBDFunctionBlock;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.IdentManager;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Every member reads Attributes without a null check, so any PartOpns passed in must come from
    /// Import or have Attributes set.
    /// </summary>
    internal class PartOpns
    {
        public PartAttributesOpns Attributes { get; set; }
        public EquationOpns Equation { get; set; }
        public bool IsEquationDefined { get; set; }
        public InstanceOpns Instance { get; set; }
        public bool IsInstanceDefined { get; set; }
        public PartSequenceGOpns PartSequenceG { get; set; }
        public bool IsPartSequenceGDefined { get; set; }

        /// <summary>
        /// The reader must be on the Part start tag. The parentUId argument is replaced by the
        /// part's own UId at once, so errors in the children name the part.
        /// </summary>
        internal static PartOpns Import(System.Xml.XmlReader xmlReader, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Undefined, String parentUId = "")
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            var partOpns = new PartOpns();
            partOpns.Attributes = PartAttributesOpns.Import(xmlReader, language);
            var isFirstElement = true;
            parentUId = partOpns.Attributes.UId.ToString();

            // The loop ends at once only when the reader sits on an empty Part element. For a
            // non-empty Part the condition stays true even on the closing Part tag, since
            // IsEmptyElement is false for end tags, so reading goes on until Read returns false at
            // the end of input.
            while (!xmlReader.IsEmptyElement || xmlReader.Name != "Part")
            {
                if (!xmlReader.Read())
                    break;

                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "Equation")
                    {
                        // At most one Equation is allowed, and it must come before any part
                        // sequence. A second Equation, or an Equation after a sequence, raises the
                        // invalid-tag error.
                        if (partOpns.IsEquationDefined || partOpns.IsPartSequenceGDefined)
                        {
                            throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidTagOrAttribute", "Equation", "Tag", parentUId);
                        }
                        partOpns.Equation = EquationOpns.Import(xmlReader, parentUId);
                        partOpns.IsEquationDefined = true;
                    }   
                    else if ( xmlReader.Name == "Instance")
                    {
                        // ImportInstance throws unless this is the first child element of the
                        // part.
                        PartOpns.ImportInstance(xmlReader, isFirstElement, partOpns, language);
                    }
                    else
                    {
                        // Any element other than Equation or Instance is read as a part sequence.
                        // A later sequence replaces an earlier one, and a sequence carrying an
                        // invisible list is rejected.
                        partOpns.PartSequenceG = PartSequenceGOpns.Import(xmlReader, parentUId);

                        if (partOpns.PartSequenceG.IsInvisibleListDefined)
                        {
                            throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongInvisible", parentUId);
                        }
                        
                        partOpns.IsPartSequenceGDefined = true;
                    }

                    // This is cleared after every child element, so an Instance met after any
                    // other element is rejected.
                    isFirstElement = false;
                }
            }
            return partOpns;
        }

        /// <summary>
        /// The network writer, the dependency and its ident data factory are required. Adds a new
        /// instruction part that carries the part's UId.
        /// </summary>
        internal static void Create(CreateDependency dependency, PartOpns partOpns, Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange.IExchangeNetEOM eomNetWriter)
        {
            if (dependency == null)
            {
                throw new ArgumentNullException("dependency");
            }
            if (dependency.FactoryForIdentData == null)
            {
                throw new ArgumentException("null == dependency.FactoryForIdentData", "dependency");
            }
            if (partOpns == null)
            {
                throw new ArgumentNullException("partOpns");
            }

            if (eomNetWriter == null)
            {
                throw new ArgumentNullException("eomNetWriter");
            }

            IExchangeInstructionPartEOM eomPart = eomNetWriter.AddInstructionPart();
            eomPart.AddUId(partOpns.Attributes.UId);

            // The dependency is shared state. From here on, its parentUId is this part's UId, both
            // for SetInstanceDB and for anything called later with the same dependency.
            dependency.parentUId = partOpns.Attributes.UId.ToString();
            // The version is passed only when it is defined, otherwise null. The third argument
            // says whether DisabledENO was given at all, while its value is applied separately
            // below.
            IIdentDataEOM instructionData = dependency.FactoryForIdentData.CreateInstructionDataForImport(
                partOpns.Attributes.Name,
                partOpns.Attributes.IsVersionDefined ? partOpns.Attributes.Version : null,
                (bool?)partOpns.Attributes.IsDisabledENODefined);

            eomPart.AddInstructionData(instructionData);
            // DisabledENO defaults to false when the attribute is absent.
            bool disabledENO = false;
            if(partOpns.Attributes.IsDisabledENODefined)
            {
                disabledENO = partOpns.Attributes.DisabledENO;
            }
            eomPart.AddDisableENO(disabledENO);

            SetInstanceDB(dependency, partOpns, eomPart);

            // The sequence is created whenever the reference is set, whatever
            // IsPartSequenceGDefined says, while the equation depends on its flag.
            if (partOpns.PartSequenceG != null)
            {

                PartSequenceGOpns.Create(dependency, partOpns.PartSequenceG, eomPart);
            }

            if (partOpns.IsEquationDefined)
            {
                EquationOpns.Create(partOpns.Equation, eomPart);
            }
        }

        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, PartOpns partOpns, ProgrammingLanguage language = ProgrammingLanguage.Undefined)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (partOpns == null)
            {
                throw new ArgumentNullException("partOpns");
            }
            xmlWriter.WriteStartElement("Part");
            PartAttributesOpns.Export(xmlWriter, flags, partOpns.Attributes, language);

            // An Instance is written first, as it must be the first child, followed by an
            // Equation when one is defined.
            if (partOpns.IsInstanceDefined)
            {
                // The instance takes the export language before writing its own XML.
                partOpns.Instance.Language = language;
                partOpns.Instance.Export(xmlWriter, flags);
            }
            if (partOpns.IsEquationDefined)
            {
                EquationOpns.Export(xmlWriter, flags, partOpns.Equation, language);
            }

            // The part sequence is written last, after any Instance and Equation, which matches
            // the order Import accepts.
            if (partOpns.IsPartSequenceGDefined)
            {
                PartSequenceGOpns.Export(xmlWriter, flags, partOpns.PartSequenceG, language);
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Validation for after Import: Name is required, the Equation is checked against the
        /// part's UId, and template values of type AnyInteger must hold integer text.
        /// </summary>
        internal static void CheckOnOpnsImport(PartOpns partOpns)
        {
            if (partOpns == null)
            {
                throw new ArgumentNullException("partOpns");
            }

            if (String.IsNullOrEmpty(partOpns.Attributes.Name))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingName", "Part", partOpns.Attributes.UId.ToString());
            }

            if (partOpns.IsEquationDefined)
            {
                EquationOpns.CheckOnOpnsImport(partOpns.Equation, partOpns.Attributes.UId.ToString());
            }

            //template value an int-Typ hat aber an string gebunden ist
            if (partOpns.IsPartSequenceGDefined && 
                partOpns.PartSequenceG != null && 
                partOpns.PartSequenceG.IsTemplateValueListDefined && 
                partOpns.PartSequenceG.TemplateValueList != null)
            {
                foreach (TemplateValueOpns tpvOpns in partOpns.PartSequenceG.TemplateValueList)
                {
                     int value;
                    // For example, a value of "8" parses and passes, while "N" does not and raises
                    // the not-supported template value error. This cast assumes each template
                    // value's Attributes is a TemplateValueAttributesOpns.
                    if (tpvOpns.Attributes != null && 
                        ((TemplateValueAttributesOpns)tpvOpns.Attributes).Type == TemplateType.AnyInteger /*und ist kein Literal*/ &&
                         !int.TryParse(tpvOpns.Value, out value))
                    {
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedTemplateValueType",
                            ((TemplateValueAttributesOpns)tpvOpns.Attributes).Name, tpvOpns.Value, partOpns.Attributes.UId.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Rejects an Instance that is not the first child, then builds InstanceOpns from a subtree
        /// reader of the element, with the owning part's UId as parent.
        /// </summary>
        public static void ImportInstance(System.Xml.XmlReader xmlReader, bool isFirstElement, PartOpns instructionRef, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language)
        {
            if (!isFirstElement)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidTagOrAttribute", "Instance", "Tag", instructionRef.Attributes.UId.ToString());
            }

            XmlReader subTreeReader = xmlReader.ReadSubtree();
            subTreeReader.MoveToContent();
            ICalculateInterface instance = new InstanceLogicV15();
            // V15 instance logic is the default, and V14 SP1 logic is used only when the XML
            // declares schema version V1.
            if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
            {
                instance = new InstanceLogicV14SP1();
            }
            instructionRef.Instance = new InstanceOpns(instance, subTreeReader, instructionRef.Attributes.UId.ToString(), 0, language);
            instructionRef.IsInstanceDefined = true;
        }

        /// <summary>
        /// Does nothing unless the part has an Instance. Otherwise it needs the dependency and its
        /// CompileUnit, resolves the instance's ident data and attaches it to the instruction part
        /// as an instance reference.
        /// </summary>
        private static void SetInstanceDB(CreateDependency dependency, PartOpns instructionRefOpns,  IExchangeInstructionPartEOM newInstructionPart)
        {
            if (instructionRefOpns.IsInstanceDefined)
            {
                if (dependency == null)
                {
                    throw new ArgumentNullException("dependency");
                }
                if (dependency.CompileUnit == null)
                {
                    throw new ArgumentException("dependency.CompileUnit == null", "dependency");
                }

                // ParentUid comes from dependency.parentUId, which Create has just set to this
                // part's UId, so SetInstanceDB must run after that assignment.
                CreateParameters createParameter = new CreateParameters()
                {
                    Dependency = dependency,
                    Uid = instructionRefOpns.Instance.SymbolTInstanceT.Attributes.UId,
                    OperationID = 0,
                    ParentUid = dependency.parentUId
                };
                // Scope is mandatory for an instance, and a missing Scope raises the
                // missing-attribute error before any creation is tried.
                if (instructionRefOpns.Instance.SymbolTInstanceT.Attributes.IsScopeDefined)
                {
                    createParameter.Scope = instructionRefOpns.Instance.SymbolTInstanceT.Attributes.Scope;
                }
                else
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", "Scope", "Instance", dependency.parentUId.ToString());
                }

                IIdentDataEOM instInstanceData = InstanceOpns.Create(instructionRefOpns.Instance, createParameter,dependency.CompileUnit.ProgrammingLanguage);
                // A null result is reported as a wrong scope in LAD/FBD languages and as an ident
                // that cannot be found in all other languages.
                if (instInstanceData == null)
                {
                    if (OpnsStaticHelper2.IsKopFup(dependency.CompileUnit.ProgrammingLanguage))
                    {
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongScope", instructionRefOpns.ToString(), createParameter.Scope.ToString(), dependency.parentUId);
                        
                    }
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_IdentNotFound", instructionRefOpns.ToString(), dependency.parentUId);
                }
                // The reference reuses the instance symbol's UId and carries the resolved ident
                // data.
                var eomInstanceReference = newInstructionPart.AddInstanceReference();
                eomInstanceReference.AddUId(createParameter.Uid);
                eomInstanceReference.AddIdentData(instInstanceData);
            }
        }
    }
}
