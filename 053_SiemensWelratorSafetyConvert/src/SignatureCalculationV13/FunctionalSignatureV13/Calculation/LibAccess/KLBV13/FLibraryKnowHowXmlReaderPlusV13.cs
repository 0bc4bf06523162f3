/*
 * Parses a knowledge-base XML document about library blocks into the data set passed to
 * OnSetDataSet, filling its input list and its output map. OnCanReadXmlStructure accepts only one
 * root tag and version. OnUseXmlReader then walks the document and hands each top-level section to
 * a reader method that gets its own subtree reader, and those methods descend into nested subtrees
 * the same way. Propagation macros and macro tables go into two private dictionaries, while each
 * propagation read from an output is queued. The queued propagations are linked to their macro
 * selectors only after the whole document is read, so the sections may appear in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.DataSets;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Tia.KnowHow;
using Siemens.Welrator.Safety.Tia.KnowHow.Reader;
using Siemens.Welrator.Safety.Tia.KnowHow.Utilities;
using PropagationExpectationType = Siemens.Welrator.Safety.Interface.KnowHow.PropagationExpectationType;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess.KLBV13
{
   /// <summary>
   /// Holds the parse state of one document: the target data set, plus the queue, tables and
   /// selectors used by the deferred linking step at the end of OnUseXmlReader.
   /// </summary>
   internal sealed class FLibraryKnowHowXmlReaderPlusV13 : KnowHowReaderAbstract
   {
      #region Constants

      /// <summary>
      /// Compared against XmlReader.Name, which is the qualified name, so the document must use
      /// exactly this prefix. Another prefix bound to the same namespace URI would match no tag.
      /// </summary>
      private const string XmlNamespace                       = "kb:";
      /// <summary>
      /// Compared by exact string equality in OnCanReadXmlStructure, so any other version text is
      /// rejected, even if it differs only in format.
      /// </summary>
      private const string VersionV12                        = "12.00.00.00.00";
      private const string LkbRootTag                        = "FPlusLibraries";
      private const string InputsTag                         = "Inputs";
      private const string OutputsTag                        = "Outputs";
      private const string InputTag                          = "Input";
      private const string OutputTag                         = "Output";
      /// <summary>
      /// Allowed only as the last character of an input Id; see GetIdEndsWithWildCardFlag.
      /// </summary>
      private const string WildCard                          = "*";
      private const string PropagationMacrosTag              = "PropagationMacros";
      private const string PropagationMacroTablesTag         = "PropagationMacroTables";
      /// <summary>
      /// Relative directory handed to the base class constructor.
      /// </summary>
      private const string FileDirectory = @"Data\S7FP\Convert\KnowledgeBaseV13";

      #endregion Constants

      #region Fields

      /// <summary>
      /// Set by OnSetDataSet and written by ReadInputs and ReadOutputs. It must be non-null before
      /// OnUseXmlReader reads an Inputs or Outputs section, or the first Add throws
      /// NullReferenceException.
      /// </summary>
      private ILibraryDataSetPlusV13                                         m_LkbDataSet;
      /// <summary>
      /// Every Propagation built by ReadPropagation is queued here, because the macro table it
      /// names may be defined later in the document. ResolveLinksToPropagations walks this list
      /// after reading.
      /// </summary>
      private readonly List<Propagation>                                     m_PropagationsToBeLinked       = new List<Propagation>();
      /// <summary>
      /// Keyed by the DataType attribute of each PropagationMacroTable element. A propagation's
      /// PropagationMacroTable text is looked up against these keys with the default case-sensitive
      /// comparison.
      /// </summary>
      private readonly Dictionary<string, List<PropagationMacroSelection>>   m_PropagationMacroTables       = new Dictionary<string, List<PropagationMacroSelection>>();
      /// <summary>
      /// Keyed by macro Id across all four macro categories, so an Id must be unique over
      /// Correction, Propagation, Simulation and Elimination together.
      /// </summary>
      private readonly Dictionary<string, IPropagationMacroSelector>         m_PropagationMacroSelectors    = new Dictionary<string, IPropagationMacroSelector>();
      #endregion Fields

      #region Constructor

      public FLibraryKnowHowXmlReaderPlusV13()
         : base(FileDirectory)
      {}
      #endregion Constructor

      #region Member of 'KnowHowReaderAbstract'

      /// <summary>
      /// Accepts only data sets that implement ILibraryDataSetPlusV13. For any other data set it
      /// returns false and leaves m_LkbDataSet null.
      /// </summary>
      protected override bool OnSetDataSet (IDataSetBase dataSetBase)
      {
         m_LkbDataSet = dataSetBase as ILibraryDataSetPlusV13;
         if (m_LkbDataSet == null)
         {
            return false;
         }
         return true;
      }


      protected override bool ReadingFinished => false;

      /// <summary>
      /// Returns true only when the root tag is "kb:FPlusLibraries" and the version is VersionV12.
      /// Both comparisons are exact and case-sensitive, and null arguments throw
      /// ArgumentNullException instead of returning false.
      /// </summary>
      protected override bool OnCanReadXmlStructure (string topTag, string version)
      {
         if (topTag == null)
         {
            throw new ArgumentNullException(nameof(topTag));
         }
         if (version == null)
         {
            throw new ArgumentNullException(nameof(version));
         }

         if (topTag.Equals($"kb:{LkbRootTag}") &&
             version.Equals(VersionV12))
         {
            return true;
         }
         return false;
      }

      protected override bool OnUseXmlReader (XmlReader xmlReader)
      {
         if (xmlReader == null)
         {
            throw new ArgumentNullException(nameof(xmlReader));
         }
         // The do-while inspects the current node before the first Read, so a reader that is
         // already on an element does not skip it. Unknown elements are ignored. Disposing a
         // subtree reader leaves this outer reader on the section's end element, so the next Read
         // continues with the following sibling instead of re-entering the section.
         do
         {
            if (xmlReader.NodeType == XmlNodeType.Element)
            {
               switch (xmlReader.Name)
               {
                  // The root element itself carries no data; the loop just moves on into its
                  // children.
                  case XmlNamespace + LkbRootTag:
                     break;

                  case XmlNamespace + InputsTag:
                     ReadInputs(xmlReader.ReadSubtree());
                     break;

                  case XmlNamespace + OutputsTag:
                     ReadOutputs(xmlReader.ReadSubtree());
                     break;

                  case XmlNamespace + PropagationMacrosTag:
                     ReadPropagationMacroSections(xmlReader.ReadSubtree());
                     break;

                  case XmlNamespace + PropagationMacroTablesTag:
                     ReadPropagationMacroTables(xmlReader.ReadSubtree());
                     break;
               }
            }
         }
         while (xmlReader.Read());

         // Linking runs only after the whole document is read, because PropagationMacros and
         // PropagationMacroTables may follow the Outputs section. An unknown table name or macro
         // id throws at this point rather than while reading.
         ResolveLinksToPropagations ();

         return true;
      }

      #endregion Member of 'KnowHowReaderAbstract'

      #region Member

      /// <summary>
      /// Reads each Input element of an Inputs section into an ILibElementInput and appends it to
      /// LkbInputs. As in every subtree reader here, the first Read moves the fresh reader onto its
      /// root, which must be the section element itself, or XmlSchemaException is thrown.
      /// </summary>
      private void ReadInputs (XmlReader reader)
      {
         using (reader)
         {
            reader.Read();
            if (!reader.Name.Equals($"{XmlNamespace}{InputsTag}"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadInputs cannot handle passed tag:{0}", reader.Name));
            }

            do
            {
               if (reader.NodeType == XmlNodeType.Element &&
                   reader.Name.Equals($"{XmlNamespace}{InputTag}"))
               {
                  // Example: Id "AB*" gives IdEndsWithWildCard true and Id "AB"; Id "A*B" throws
                  // XmlSchemaException.
                  string inputId              = reader.GetAttribute("Id");
                  bool   idEndsWithWildCard   = GetIdEndsWithWildCardFlag(inputId);
                  inputId                     = RemovePossibleWildCard(inputId, idEndsWithWildCard);
                  // TargetFamilies is split at commas with spaces removed. A missing or empty
                  // Coded attribute counts as false.
                  ILibElementInput libInput = new LibElementInput
                                              {
                                                 Id                   = inputId,
                                                 IdEndsWithWildCard   = idEndsWithWildCard,
                                                 TargetFamilies       = CreateListOfCommaSeperatedValues(reader.GetAttribute("TargetFamilies")),
                                                 IsCoded              = GetBoolAttribute(reader, "Coded"),
                                                 SafetySystemVersion  = reader.GetAttribute("SafetySystemVersion"),
                                                 DisplayVersion       = reader.GetAttribute("DisplayVersion")
                                              };
                  // Moves onto the Input element's text, which is stored as OutputId. ReadOutputs
                  // uses each Output's Id attribute as its key in LkbOutputs.
                  reader.Read();
                  libInput.OutputId = reader.Value;
                  m_LkbDataSet.LkbInputs.Add(libInput);
               }
            }
            while (reader.Read());
         }
      }

      /// <summary>
      /// Returns true when the id contains the wildcard. IndexOf finds the first occurrence, so
      /// requiring it at the last position also means the id holds exactly one wildcard. Examples:
      /// "AB*" gives true, "AB" gives false, and "A*B" or "A**" throw XmlSchemaException.
      /// </summary>
      private bool GetIdEndsWithWildCardFlag (string id)
      {
         if (id.Contains (WildCard))
         {
            if (id.IndexOf(WildCard, StringComparison.InvariantCulture) != id.Length - 1)
            {
               throw new XmlSchemaException(id + " contains a wild card, but does not end with it!");
            }
            return true;
         }
         return false;
      }

      private string RemovePossibleWildCard (string id, bool idEndsWithWildCard)
      {
         if (idEndsWithWildCard)
         {
            // Replace strips every "*", and after GetIdEndsWithWildCardFlag only the trailing one
            // can exist, so "AB*" becomes "AB".
            id = id.Replace(WildCard, string.Empty);
         }
         return id;
      }

      /// <summary>
      /// Splits at commas into at most 25 parts, with the 25th keeping the rest of the string
      /// unsplit, then removes every space from each part. Example: "A, B ,C" gives ["A","B","C"],
      /// and an empty string gives a single empty entry.
      /// </summary>
      private string[] CreateListOfCommaSeperatedValues(string inputString)
      {
         string[] temp   = inputString.Split(new[] { ',' }, 25);
         string[] result = new string[temp.Length];
         for (int i = 0; i < temp.Length; ++i)
         {
            result[i] = temp[i].Replace(" ", string.Empty);
         }
         return result;
      }

      /// <summary>
      /// Builds one ILibElementInfo per Output element and adds it to LkbOutputs under the
      /// element's Id attribute.
      /// </summary>
      private void ReadOutputs (XmlReader reader)
      {
         using (reader)
         {
            reader.Read();
            if (!reader.Name.Equals($"{XmlNamespace}{OutputsTag}"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadOutputs cannot handle passed tag:{0}", reader.Name));

            }

            do
            {
               if (reader.NodeType == XmlNodeType.Element &&
                   reader.Name.Equals($"{XmlNamespace}{OutputTag}"))
               {
                  // The Id attribute is read here, while the reader is still on the Output start
                  // tag and before ReadOutput consumes the element.
                  ILibElementInfo output = new LibElementInfo
                                           {
                                              OutputId = reader.GetAttribute("Id")
                                           };

                  // ReadOutput only assigns properties on the passed object, so the object added
                  // below is the one created above.
                  ReadOutput(reader.ReadSubtree(), ref output);

                  m_LkbDataSet.LkbOutputs.Add(output.OutputId, output);
               }
            }
            while(reader.Read());
         }
      }

      /// <summary>
      /// Hands each known child of one Output element to its reader. Every child kind is optional,
      /// and a repeated child overwrites the properties an earlier one set.
      /// </summary>
      private void ReadOutput (XmlReader reader, ref ILibElementInfo output)
      {
         using (reader)
         {
            reader.Read();
            if (!reader.Name.Equals($"{XmlNamespace}{OutputTag}"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadOutput cannot handle passed tag:{0}", reader.Name));
            }

            do
            {
               if (reader.NodeType == XmlNodeType.Element)
               {
                  switch (reader.Name)
                  {
                     case XmlNamespace + "GUIDs":
                        ReadGuids(reader.ReadSubtree(), output);
                        break;

                     case XmlNamespace + "FunctionalSignatures":
                        output.FunctionalSignatureInfo = ReadFunctionalSignatures(reader.ReadSubtree());
                        break;

                     case XmlNamespace + "Propagations":
                        output.Propagations = ReadPropagations(reader.ReadSubtree());
                        break;

                     case XmlNamespace + "MemberInfos":
                        output.MemberInfos = ReadMemberInfos(reader.ReadSubtree());
                        break;

                     case XmlNamespace + "BlockInfo":
                        output.IsFPlainLibrarySourceBlock = ReadBlockInfo(reader.ReadSubtree());
                        break;
                  }
               }
            }
            while (reader.Read());
         }
      }

      /// <summary>
      /// Copies each GUID element's text into TypeGuid or VersionGuid, chosen by its Type
      /// attribute. Other Type values and a missing attribute are ignored, and a later GUID of the
      /// same Type overwrites an earlier one.
      /// </summary>
      private void ReadGuids (XmlReader reader, ILibElementInfo output)
      {
         using (reader)
         {
            reader.Read();
            if (!reader.Name.Equals($"{XmlNamespace}" + "GUIDs"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadGuids cannot handle passed tag:{0}", reader.Name));
            }

            do
            {
               if (reader.NodeType == XmlNodeType.Element &&
                   reader.Name.Equals($"{XmlNamespace}" + "GUID"))
               {
                  string guidType = reader.GetAttribute("Type");
                  // Moves onto the GUID element's text, so Value is the GUID string.
                  reader.Read();
                  if (guidType == "Type")
                  {
                     output.TypeGuid = reader.Value;
                  }
                  else if (guidType == "Version")
                  {
                     output.VersionGuid = reader.Value;
                  }
               }
            }
            while (reader.Read());
         }
      }

      /// <summary>
      /// Collects the FunctionalSignature and FunctionalSignatureCorrection entries of one section
      /// into a fresh info object. Missing string attributes become empty strings rather than null.
      /// </summary>
      private ILibElementFunctionalSignatureInfo ReadFunctionalSignatures (XmlReader reader)
      {
         ILibElementFunctionalSignatureInfo libElementFunctionalSignatureInfo = new LibElementFunctionalSignatureInfo();
         using (reader)
         {
            reader.Read();
            if (!reader.Name.Equals($"{XmlNamespace}" + "FunctionalSignatures"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadFunctionalSignatures cannot handle passed tag:{0}", reader.Name));
            }

            do
            {
               if (reader.NodeType == XmlNodeType.Element)
               {
                  if (reader.Name.Equals($"{XmlNamespace}" + "FunctionalSignature"))
                  {
                     string extName = reader.GetAttribute("ExtName") ?? string.Empty;
                     string srcType = reader.GetAttribute("SrcType") ?? string.Empty;
                     string dstType = reader.GetAttribute("DstType") ?? string.Empty;

                     // A missing or unparsable OV attribute counts as false instead of failing.
                     // bool.TryParse accepts "true" in any letter case.
                     if (!bool.TryParse(reader.GetAttribute("OV"), out bool isOv))
                     {
                        isOv = false;
                     }

                     reader.Read();

                     // The element text must be an unsigned 32-bit number. For example, "123"
                     // gives 123, while "-1" or "0x10" throw InvalidOperationException.
                     if (!uint.TryParse(reader.Value, out uint value))
                     {
                        throw new InvalidOperationException("The specified functional signature value is not valid uint! " + reader.Value);
                     }

                     ILibElementFunctionalSignature libElementFunctionalSignature = new LibElementFunctionalSignature(extName, value, isOv, srcType, dstType);
                     libElementFunctionalSignatureInfo.FunctionalSignatures.Add(libElementFunctionalSignature);
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}" + "FunctionalSignatureCorrection"))
                  {
                     string signatureType     = reader.GetAttribute("SignatureType") ?? string.Empty;
                     string calculationPath   = reader.GetAttribute("CalculationPath") ?? string.Empty;

                     // The correction value is kept as raw text, unlike the signature value, which
                     // is parsed.
                     reader.Read();
                     string functionalSignatureCorrectionValue = reader.Value;

                     ILibElementFunctionalSignatureCorrection fsc = new LibElementFunctionalSignatureCorrection(calculationPath, signatureType, functionalSignatureCorrectionValue);
                     libElementFunctionalSignatureInfo.Corrections.Add(fsc);
                  }
               }
            }
            while (reader.Read());
         }
         return libElementFunctionalSignatureInfo;
      }

      /// <summary>
      /// For each queued propagation, looks up the macro table it names and assigns its selectors
      /// from that table. The first unknown table name or macro id aborts with XmlSchemaException.
      /// </summary>
      private void ResolveLinksToPropagations()
      {
         foreach (Propagation propagation in m_PropagationsToBeLinked)
         {
            IEnumerable<PropagationMacroSelection> propagationMacroTable = GetPropagationMacroTable (propagation);
            LinkPropagationWithTable(propagationMacroTable, propagation);
         }
      }

      /// <summary>
      /// Splits the children of a Propagations element into Propagation entries and
      /// PropagationExpectation entries, which go to separate places in the result.
      /// </summary>
      private IPropagations ReadPropagations (XmlReader reader)
      {
         Propagations propagations = new Propagations();

         using (reader)
         {
            reader.Read();

            if (!reader.Name.Equals($"{XmlNamespace}" + "Propagations"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadPropagations cannot handle passed tag:{0}", reader.Name));
            }

            do
            {
               if (reader.NodeType == XmlNodeType.Element)
               {
                  // Propagation entries are added through the List<IPropagation> that Propagations
                  // is cast to, while expectations go through AddExpectation.
                  if (reader.Name.Equals($"{XmlNamespace}" + "Propagation"))
                  {
                     ((List<IPropagation>)propagations).Add(ReadPropagation (reader.ReadSubtree()));
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}" + "PropagationExpectation"))
                  {
                     propagations.AddExpectation(ReadPropagationExpectation (reader.ReadSubtree()));
                  }
               }
            }
            while (reader.Read());
         }

         return propagations;
      }

      /// <summary>
      /// Reads one Propagation element. Its attributes are read first, while the reader is on the
      /// start tag, and then the texts of its bSignature and PropagationMacroTable children. The
      /// result is also queued, so its macro selectors are assigned later by
      /// ResolveLinksToPropagations.
      /// </summary>
      private IPropagation ReadPropagation (XmlReader reader)
      {
         Propagation propagation = new Propagation();
         using (reader)
         {
            reader.Read();
            if (!reader.Name.Equals($"{XmlNamespace}" + "Propagation"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadPropagation cannot handle passed tag:{0}", reader.Name));
            }

            propagation.CodedVariable = reader.GetAttribute("CodedVariable");

            // PropagationType is mandatory; a missing attribute throws XmlSchemaException.
            string propagationType = reader.GetAttribute("PropagationType");
            if (propagationType == null)
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "PropagationType is null on passed tag:{0}", reader.Name));
            }

            // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
            // not a PropagationType member.
            propagation.PropagationType = (PropagationType)Enum.Parse(typeof(PropagationType), propagationType);

            // A missing SrcType or DstType maps to Tt_Undefined, while a present value must name a
            // TypeClass member.
            string srcType = reader.GetAttribute("SrcType");
            if (srcType != null)
            {
               propagation.SourceDataType = (TypeClass)Enum.Parse(typeof(TypeClass), srcType);
            }
            else
            {
               propagation.SourceDataType = TypeClass.Tt_Undefined;
            }

            string dstType = reader.GetAttribute("DstType");
            if (dstType != null)
            {
               propagation.DestinationDataType = (TypeClass)Enum.Parse(typeof(TypeClass), dstType);
            }
            else
            {
               propagation.DestinationDataType = TypeClass.Tt_Undefined;
            }


            // The first pass of the do-while sees the Propagation start tag itself, which matches
            // neither child name.
            do
            {
               if (reader.NodeType == XmlNodeType.Element)
               {
                  if (reader.Name.Equals($"{XmlNamespace}" + "bSignature"))
                  {
                     reader.Read();
                     propagation.BSignatureName = reader.Value;
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}" + "PropagationMacroTable"))
                  {
                     reader.Read();
                     propagation.PropagationMacroTable = reader.Value;
                  }
               }
            }
            while (reader.Read());
         }
         // Queued only after the subtree is read, so PropagationMacroTable is already set when
         // linking happens.
         m_PropagationsToBeLinked.Add(propagation);
         return propagation;
      }


      /// <summary>
      /// Reads the CallType text into ExpectationType and the Index text into Index. An absent
      /// child leaves whatever the constructor set, and non-numeric index text such as "a" makes
      /// Int32.Parse throw FormatException.
      /// </summary>
      private IPropagationExpectation ReadPropagationExpectation (XmlReader reader)
      {
         PropagationExpectation propagationExpectation = new PropagationExpectation();
         using (reader)
         {
            reader.Read();
            if (!reader.Name.Equals($"{XmlNamespace}" + "PropagationExpectation"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadPropagation cannot handle passed tag:{0}", reader.Name));
            }

            do
            {
               if (reader.NodeType == XmlNodeType.Element)
               {
                  if (reader.Name.Equals($"{XmlNamespace}" + "CallType"))
                  {
                     reader.Read();
                     propagationExpectation.ExpectationType = (PropagationExpectationType)Enum.Parse(typeof(PropagationExpectationType), reader.Value);
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}" + "Index"))
                  {
                     reader.Read();
                     propagationExpectation.Index = Int32.Parse(reader.Value);
                  }
               }
            }
            while (reader.Read());
         }
         return propagationExpectation;
      }

      /// <summary>
      /// Hands each Correction, Propagation, Simulation or Elimination child to
      /// ReadPropagationMacros and skips any other child. The category is not recorded, since every
      /// macro goes into the same selector dictionary.
      /// </summary>
      private void ReadPropagationMacroSections (XmlReader reader)
      {
         using (reader)
         {
            reader.Read();
            if (!reader.Name.Equals($"{XmlNamespace}{PropagationMacrosTag}"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadPropagationMacroSections cannot handle passed tag:{0}", reader.Name));
            }

            do
            {
               if (reader.NodeType == XmlNodeType.Element)
               {
                  if (reader.Name.Equals($"{XmlNamespace}Correction") ||
                      reader.Name.Equals($"{XmlNamespace}Propagation") ||
                      reader.Name.Equals($"{XmlNamespace}Simulation") ||
                      reader.Name.Equals($"{XmlNamespace}Elimination"))
                  {
                     ReadPropagationMacros(reader.ReadSubtree());
                  }
               }
            }
            while (reader.Read());
         }
      }

      /// <summary>
      /// Its subtree root must be one of the four category elements. Each Macro inside it is read
      /// by ReadPropagationMacro.
      /// </summary>
      private void ReadPropagationMacros (XmlReader reader)
      {
         using (reader)
         {
            reader.Read();
            if (!reader.Name.Equals($"{XmlNamespace}Correction") &&
                !reader.Name.Equals($"{XmlNamespace}Propagation") &&
                !reader.Name.Equals($"{XmlNamespace}Simulation") &&
                !reader.Name.Equals($"{XmlNamespace}Elimination"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadPropagationMacros cannot handle passed tag:{0}", reader.Name));
            }

            do
            {
               if (reader.NodeType == XmlNodeType.Element &&
                   reader.Name.Equals($"{XmlNamespace}Macro"))
               {
                  ReadPropagationMacro(reader.ReadSubtree());
               }
            }
            while (reader.Read());
         }
      }

      /// <summary>
      /// Reads one Macro element into a PropagationMacroSelector stored under its Id. Unlike the
      /// do-while readers, this while loop calls Read first, so it starts with the node after the
      /// Macro start tag.
      /// </summary>
      private void ReadPropagationMacro (XmlReader reader)
      {
         using (reader)
         {
            reader.Read();
            if (!reader.Name.Equals($"{XmlNamespace}Macro"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadPropagationMacro cannot handle passed tag:{0}", reader.Name));
            }

            string id = reader.GetAttribute("Id");

            // The Id is the key that table entries refer to, so a missing or empty Id throws.
            if (String.IsNullOrEmpty(id))
            {
               throw new XmlSchemaException("The macro has no id!");
            }

            // These stay null when their child element is absent, and are passed on as null.
            string versionGuid         = null;
            string privateCompilerType = null;

            while (reader.Read())
            {
               if (reader.NodeType == XmlNodeType.Element)
               {
                  if (reader.Name.Equals($"{XmlNamespace}VersionGUID"))
                  {
                     reader.Read();
                     versionGuid = reader.Value;
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}{"PrivateCompilerSelector"}"))
                  {
                     reader.Read();
                     privateCompilerType = reader.Value;
                  }
               }
            }

            // Dictionary.Add throws ArgumentException when the Id is already registered, including
            // by a macro of another category.
            m_PropagationMacroSelectors.Add(id, new PropagationMacroSelector(privateCompilerType, versionGuid));
         }
      }

      /// <summary>
      /// Hands each PropagationMacroTable child to ReadPropagationMacroTable.
      /// </summary>
      private void ReadPropagationMacroTables(XmlReader reader)
      {
         using (reader)
         {
            reader.Read();
            if (!reader.Name.Equals($"{XmlNamespace}{PropagationMacroTablesTag}"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadPropagationMacroTables cannot handle passed tag:{0}", reader.Name));
            }

            do
            {
               if (reader.NodeType == XmlNodeType.Element &&
                   reader.Name.Equals($"{XmlNamespace}PropagationMacroTable"))
               {
                  ReadPropagationMacroTable(reader.ReadSubtree());
               }
            }
            while (reader.Read());
         }
      }

      /// <summary>
      /// Builds one table, a list of usage-type and macro-id pairs in document order, and stores it
      /// under the table's DataType attribute.
      /// </summary>
      private void ReadPropagationMacroTable(XmlReader reader)
      {
         using (reader)
         {
            reader.Read();
            if (!reader.Name.Equals($"{XmlNamespace}PropagationMacroTable"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadPropagationMacroTable cannot handle passed tag:{0}", reader.Name));
            }

            // This is the key that Propagation elements name in their PropagationMacroTable text.
            string signatureDataType = reader.GetAttribute("DataType");

            if (String.IsNullOrEmpty(signatureDataType))
            {
               throw new XmlSchemaException("The PropagationMacroTable has no dataType!");
            }

            List<PropagationMacroSelection> macroSelections = new List<PropagationMacroSelection>();
            while (reader.Read())
            {
               if (reader.NodeType == XmlNodeType.Element &&
                   reader.Name.Equals($"{XmlNamespace}" + "PropagationMacro"))
               {
                  // UsageType is kept as written and is only compared, case-insensitively, in
                  // LinkPropagationWithTable. An unknown value is therefore rejected only at link
                  // time.
                  string usageType = reader.GetAttribute("UsageType");

                  if (String.IsNullOrEmpty(usageType))
                  {
                     throw new XmlSchemaException("The PropagationMacro has no UsageType!");
                  }

                  // The element text is the Id of a Macro. It is not checked here, only at link
                  // time by GetMacroForId.
                  reader.Read();
                  var macroId = reader.Value;

                  macroSelections.Add(new PropagationMacroSelection(usageType, macroId));
               }
            }
            // A second table with the same DataType makes Dictionary.Add throw ArgumentException.
            m_PropagationMacroTables.Add(signatureDataType, macroSelections);
         }
      }

      /// <summary>
      /// Assigns each table entry to the selector slot named by its usage type, upper-cased with
      /// the invariant culture so "Simulation" and "SIMULATION" both match. If a table lists the
      /// same usage type twice, the later entry wins, and slots with no entry keep their previous
      /// value. Example: entries (Propagation, M1) and (correction, M2) set
      /// PropagationMacroSelector to macro M1 and CorrectionMacroSelector to M2.
      /// </summary>
      private  void LinkPropagationWithTable(IEnumerable<PropagationMacroSelection> macroTable,  Propagation propagation)
      {
         foreach (PropagationMacroSelection macroSelection in macroTable)
         {
            switch (macroSelection.UsageType.ToUpper(CultureInfo.InvariantCulture))
            {
               case "PROPAGATION":
               {
                  propagation.PropagationMacroSelector = GetMacroForId(macroSelection.MacroId);
                  break;
               }
               case "SIMULATION":
               {
                  propagation.SimulationMacroSelector = GetMacroForId(macroSelection.MacroId);
                  break;
               }
               case "CORRECTION":
               {
                  propagation.CorrectionMacroSelector = GetMacroForId(macroSelection.MacroId);
                  break;
               }
               case "ELIMINATION":
               {
                  propagation.EliminationMacroSelector = GetMacroForId(macroSelection.MacroId);
                  break;
               }
               default:
               {
                  throw new XmlSchemaException(macroSelection.UsageType + " is not allowed as usagetype");
               }
            }
         }
      }

      /// <summary>
      /// Immutable pair read from one PropagationMacro element: the usage type as written and the
      /// macro Id it refers to.
      /// </summary>
      private struct PropagationMacroSelection
      {
         public string UsageType { get; }
         public string MacroId { get; }

         public PropagationMacroSelection(string usageType, string macroId)
         {
            UsageType = usageType;
            MacroId = macroId;
         }
      }

      /// <summary>
      /// Returns the table whose DataType equals the propagation's PropagationMacroTable text,
      /// using an exact, case-sensitive key match. When no table matches, it throws
      /// XmlSchemaException.
      /// </summary>
      private IEnumerable<PropagationMacroSelection> GetPropagationMacroTable(Propagation propagation)
      {
         if (!m_PropagationMacroTables.TryGetValue(propagation.PropagationMacroTable, out List<PropagationMacroSelection> macroTable))
         {
            throw new XmlSchemaException("Cannot find a PropagationMacroTable for: " + propagation.PropagationMacroTable);
         }
         return macroTable;
      }

      /// <summary>
      /// Resolves a macro Id to the selector built by ReadPropagationMacro, throwing
      /// XmlSchemaException for an unknown Id.
      /// </summary>
      private IPropagationMacroSelector GetMacroForId (string id)
      {
         if (!m_PropagationMacroSelectors.TryGetValue(id, out IPropagationMacroSelector macroSelector))
         {
            throw new XmlSchemaException("Cannot find a propagation macro for id: " + id);
         }
         return macroSelector;
      }

      /// <summary>
      /// Each child element of MemberInfos names a section. Stripping the prefix gives the
      /// MemberSection member, for example "kb:Input" gives MemberSection.Input, and an unknown
      /// name makes Enum.Parse throw. The members of all sections are flattened into one list.
      /// </summary>
      private IMemberInfos ReadMemberInfos (XmlReader reader)
      {
         List<IMemberInfo> memberInfos = new List<IMemberInfo>();
         using (reader)
         {
            reader.Read();
            if (!reader.Name.Equals($"{XmlNamespace}" + "MemberInfos"))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadMemberInfos cannot handle passed tag:{0}", reader.Name));
            }

            while (reader.Read())
            {
               if (reader.NodeType == XmlNodeType.Element)
               {
                  string            sectionStr = reader.Name.Replace(XmlNamespace, string.Empty);
                  MemberSection section    = (MemberSection)Enum.Parse(typeof(MemberSection), sectionStr);
                  memberInfos.AddRange(ReadMemberInfo(reader.ReadSubtree(), section));
               }
            }
         }
         return new MemberInfos(memberInfos);
      }

      /// <summary>
      /// The first Read lands on the section element and the while loop reads past it, so only its
      /// descendants are examined. Each MemberInfo is built and then checked against the section it
      /// was found in.
      /// </summary>
      private IMemberInfos ReadMemberInfo(XmlReader reader, MemberSection section)
      {
         List<IMemberInfo> memberInfos = new List<IMemberInfo>();

         using (reader)
         {
            reader.Read();

            while (reader.Read())
            {
               if (reader.NodeType == XmlNodeType.Element)
               {
                  if (reader.Name.Equals($"{XmlNamespace}" + "MemberInfo"))
                  {
                     // The Name attribute is taken before ReadMemberInfoSubElements consumes the
                     // element; a missing attribute gives null.
                     string                name                          = reader.GetAttribute("Name");
                     IMemberInfo memberInfo = ReadMemberInfoSubElements(reader.ReadSubtree(), section, name);

                     memberInfos.Add(memberInfo);
                     // Validation runs after the member is added to the local list, but a throw
                     // discards the whole result.
                     ValidateSections(memberInfo, section, reader);
                  }
               }
            }
         }
         return new MemberInfos(memberInfos);
      }

      /// <summary>
      /// Cross-checks a member's OriginalSection against the section element it was listed under.
      /// None skips the check, an InOut section accepts Input, Output or InOut, and every other
      /// section must match exactly. Example: a member under Input with OriginalSection Output
      /// throws, while the same member under InOut passes.
      /// </summary>
      private void ValidateSections(IMemberInfo memberInfo, MemberSection section, XmlReader reader)
      {
         MemberSection originalSection = memberInfo.OriginalSection;

         if (originalSection == MemberSection.None)
         {
            return;
         }

         if (section == MemberSection.InOut)
         {
            if ((originalSection != MemberSection.Input) &&
                (originalSection != MemberSection.Output) &&
                (originalSection != MemberSection.InOut))
            {
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ValidateSections: " +
                                                                      "OriginalSection of '{0}' is not allowed for Section '{1}' for " +
                                                                      "member '{2}'", originalSection, section, memberInfo.Name));
            }
         }
         else if (originalSection != section)
         {
            throw new XmlSchemaException(GetErrorMessage(reader, "Method ValidateSections: " +
                                                                   "OriginalSection of '{0}' is not allowed for Section '{1}' for " +
                                                                   "member '{2}'", originalSection, section, memberInfo.Name));
         }
      }


      /// <summary>
      /// Reads the optional child elements of one MemberInfo into locals that start at the defaults
      /// below, then builds the MemberInfo. Empty text keeps the default; other text must parse, or
      /// Enum.Parse, int.Parse or bool.Parse throws.
      /// </summary>
      private IMemberInfo ReadMemberInfoSubElements (XmlReader reader, MemberSection section, string name)
      {
         CreationConditionEnum  creationCondition         = CreationConditionEnum.Any;
         MemberTypeEnum         memberType                = MemberTypeEnum.Unknown;
         MemberSection          originalSection           = MemberSection.None;
         TypeClass              dataType                  = TypeClass.Tt_Undefined;
         // Stays -1 when no OriginalSectionIndex element carries a value.
         int                    originalSectionIndex      = -1;
         bool                   hmiAccessible             = false;
         bool                   hmiVisible                = false;
         // The only flag that defaults to true: a member is user-visible unless a UserVisible
         // element says otherwise.
         bool                   userVisible               = true;
         string                 defaultValue              = null;
         MultiLanguageString    commentLink               = null;
         WiringRestrictionsEnum commentWiringRestrictions = WiringRestrictionsEnum.NoRestriction;

         using (reader)
         {
            // Steps onto the MemberInfo start tag so that the while loop below begins with its
            // first child.
            reader.Read();

            while (reader.Read())
            {
               if (reader.NodeType == XmlNodeType.Element)
               {
                  if (reader.Name.Equals($"{XmlNamespace}CreationCondition"))
                  {
                     reader.Read();
                     string creationConditionString = reader.Value;
                     if (!string.IsNullOrEmpty(creationConditionString))
                     {
                        creationCondition = (CreationConditionEnum) Enum.Parse(typeof (CreationConditionEnum), creationConditionString);
                     }
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}MemberType"))
                  {
                     reader.Read();
                     string memberTypeString = reader.Value;
                     if (!string.IsNullOrEmpty(memberTypeString))
                     {
                        memberType = (MemberTypeEnum) Enum.Parse(typeof (MemberTypeEnum), memberTypeString);
                     }
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}DataType"))
                  {
                     reader.Read();
                     string dataTypeString = reader.Value;
                     if (!string.IsNullOrEmpty (dataTypeString))
                     {
                        dataType = (TypeClass) Enum.Parse(typeof (TypeClass), dataTypeString);
                     }
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}WiringRestrictions"))
                  {
                     reader.Read();
                     string wiringRestrictionsString = reader.Value;
                     if (!string.IsNullOrEmpty(wiringRestrictionsString))
                     {
                        commentWiringRestrictions = (WiringRestrictionsEnum) Enum.Parse(typeof (WiringRestrictionsEnum), wiringRestrictionsString);
                     }
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}OriginalSection"))
                  {
                     reader.Read();
                     string originalSectionString = reader.Value;
                     if (!string.IsNullOrEmpty(originalSectionString))
                     {
                        originalSection = (MemberSection) Enum.Parse(typeof (MemberSection), originalSectionString);
                     }
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}OriginalSectionIndex"))
                  {
                     reader.Read();
                     string originalSectionIndexString = reader.Value;
                     if (!string.IsNullOrEmpty(originalSectionIndexString))
                     {
                        originalSectionIndex = int.Parse(originalSectionIndexString);
                     }
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}HmiAccessible"))
                  {
                     reader.Read();
                     if (!string.IsNullOrEmpty(reader.Value))
                     {
                        hmiAccessible = bool.Parse(reader.Value);
                     }
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}HmiVisible"))
                  {
                     reader.Read();
                     if (!string.IsNullOrEmpty(reader.Value))
                     {
                        hmiVisible = bool.Parse(reader.Value);
                     }
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}UserVisible"))
                  {
                     reader.Read();
                     if (!string.IsNullOrEmpty(reader.Value))
                     {
                        userVisible = bool.Parse(reader.Value);
                     }
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}DefaultValue"))
                  {
                     reader.Read();
                     if (!string.IsNullOrEmpty(reader.Value))
                     {
                        defaultValue = reader.Value;
                     }
                  }
                  else if (reader.Name.Equals($"{XmlNamespace}CommentTextId"))
                  {
                     reader.Read();
                     // Only non-empty text creates a MultiLanguageString; otherwise commentLink
                     // stays null.
                     if (!string.IsNullOrEmpty(reader.Value))
                     {
                        commentLink = new MultiLanguageString(reader.Value, typeof (FailsafeKnowHowStrings));
                     }
                  }
               }
            }

            // Folds the three booleans into one flags value. Example: no UserVisible element plus
            // HmiAccessible "true" gives IsUserVisible | IsHmiAccessible.
            VariableSettings hmiSetting = VariableSettings.None;
            if (userVisible)   hmiSetting |= VariableSettings.IsUserVisible;
            if (hmiAccessible) hmiSetting |= VariableSettings.IsHmiAccessible;
            if (hmiVisible)    hmiSetting |= VariableSettings.IsHmiVisible;

            IMemberInfo memberInfo = new MemberInfo(name,         // Name
                                                    section,      // MemberSection
                                                    memberType,   // MemberTypeEnum
                                                    originalSection,
                                                    commentWiringRestrictions,
                                                    originalSectionIndex,
                                                    dataType,     // DataType of Member
                                                    hmiSetting,   // HmiAccessible / HmiVisible / UserVisible
                                                    defaultValue,
                                                    commentLink,  // Link to Comment in Textlocator
                                                    creationCondition,
                                                    null);
            return memberInfo;
         }
      }

      /// <summary>
      /// Returns true as soon as an FBlockType element has the exact text
      /// "FPlainLibrarySourceBlock". Returning inside the using still disposes the subtree reader,
      /// which leaves the outer reader at the end of BlockInfo. Any other text, or no FBlockType
      /// element, gives false.
      /// </summary>
      private bool ReadBlockInfo (XmlReader reader)
      {
         using (reader)
         {
            reader.Read();

            if (!reader.Name.Equals($"{XmlNamespace}" + "BlockInfo"))
            { 
               throw new XmlSchemaException(GetErrorMessage(reader, "Method ReadBlockInfo cannot handle passed tag:{0}", reader.Name));
            }

            do
            {
               if (reader.NodeType == XmlNodeType.Element)
               {
                  if (reader.Name.Equals($"{XmlNamespace}" + "FBlockType"))
                  {
                     reader.Read();
                     if (reader.Value == "FPlainLibrarySourceBlock")
                     {
                        return true;
                     }
                  }
               }
            }
            while (reader.Read());
         }
         return false;
      }


      /// <summary>
      /// A missing or empty attribute gives false and "true" in any letter case gives true. Any
      /// other text makes bool.Parse throw FormatException.
      /// </summary>
      private bool GetBoolAttribute(XmlReader reader, string attribute)
      {
         string attributeString = reader.GetAttribute(attribute);
         return !string.IsNullOrEmpty(attributeString) && bool.Parse(attributeString);
      }

      #endregion Member
   }
}
