/*
 * Keeps one process-wide registry of OPC UA nodes for an XML export, keyed by each node's local id
 * string, plus a list of the nodes that need an entry in the Aliases element. Initialize must run
 * first: it stores the PLC name, CP name and server URI from the settings, creates both
 * collections anew and fills them with standard reference types, data types and objects, then the
 * SiemensStandard types, reference types, variable types and the PLC and CP nodes with their
 * device properties. During export, callers look nodes up with GetKnownNode or GetKnownNodeIfExist
 * and add their own with AddUserNode. At the end, FinalWriteUsedAliases writes the Aliases element
 * and FinalCheckOfExportStates reports each non-standard node still waiting to be exported. Every
 * registration funnels through AddNewNode, which rejects duplicate ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
	/// <summary>
	/// All members are static, so the registry is shared by every caller in the process; a second
	/// Initialize replaces both collections and with them every node added before, user nodes
	/// included.
	/// </summary>
	internal static class OpcUAKnownNodes
	{
      /// <summary>
      /// Maps a node's local id string to its node object. The Dictionary uses its default
      /// comparer, which is case-sensitive, so "BYTE" from the SiemensStandard types and "Byte"
      /// from the UA standard types are separate keys and do not collide. It is null until
      /// Initialize runs, and any lookup before then fails with a NullReferenceException.
      /// </summary>
      private static IDictionary<String, AbstractOpcUANode> m_KnownOpcNodes;
      /// <summary>
      /// Subset of the registered nodes that FinalWriteUsedAliases writes out, held in the order
      /// AddNewNode appended them until they are sorted at write time. A node lands here when it
      /// was registered with needAlias set or when its own HasAlias is true, and it appears at most
      /// once because AddNewNode refuses a second node with the same id.
      /// </summary>
      private static IList<AbstractOpcUANode> m_NodesRequiringAlias;

      /// <summary>
      /// Set to true only as the last step of Initialize, so a run that throws in one of the
      /// population steps never reaches the assignment; nothing in this class sets it back to
      /// false.
      /// </summary>
      public static bool IsInitialized { get; private set; }

      /// <summary>
      /// Taken from OPCSettings.PLCName in Initialize and used there as both the local id and the
      /// display name of the PLC object node, so it must be non-null and must not equal any id
      /// already registered, such as "Objects" or a type name, or registration throws.
      /// </summary>
      public static String PlcName { get; private set; }
      /// <summary>
      /// Read from the settings in Initialize and used as the id, display name and parent of the CP
      /// object and its device property nodes. The setter is public, but assigning a new value
      /// after Initialize does not rename anything: the CP node stays keyed under the value it had
      /// when InitializeSiemensStandardNodes ran.
      /// </summary>
      public static String OpcUaCpName { get; set; }
      /// <summary>
      /// Copied from OPCSettings.LocalServerURI on each Initialize and exposed read-only to other
      /// code.
      /// </summary>
      public static String LocalServerURI { get; private set; }

      #region GetKnownNode
      /// <summary>
      /// Strict lookup for nodes an export depends on: returns the registered node or throws
      /// OpcException with CC_OPC_UA_EXPORT_FAILED when the id is unknown. The exception carries
      /// only the message id, not the id that was asked for.
      /// </summary>
      public static AbstractOpcUANode GetKnownNode(String nodeIdLocal)
      {
         return GetKnownNode(nodeIdLocal, true);
      }

      /// <summary>
      /// Tolerant lookup that returns null for an unknown id instead of throwing. AddNewNode relies
      /// on it to detect duplicates before inserting.
      /// </summary>
      public static AbstractOpcUANode GetKnownNodeIfExist(String nodeIdLocal)
      {
         return GetKnownNode(nodeIdLocal, false);
      }

      /// <summary>
      /// Shared body of both lookups; the flag chooses between returning null and throwing when the
      /// id is absent.
      /// </summary>
      private static AbstractOpcUANode GetKnownNode(String nodeIdLocal, bool throwErrorIfNotExist)
      {
         AbstractOpcUANode opcUANode = null;
         // TryGetValue leaves opcUANode null on a miss, which the check below tests. A null id
         // makes Dictionary throw ArgumentNullException here, before the flag is considered, so
         // neither public lookup accepts null.
         m_KnownOpcNodes.TryGetValue(nodeIdLocal, out opcUANode);

         // the node should exist in the dictionary for a later export - alert, if not
         if ((null == opcUANode) && throwErrorIfNotExist)
         {
            // Raised only for the strict lookup: GetKnownNode("NoSuchType") throws when no node
            // was registered under that key, while GetKnownNodeIfExist("NoSuchType") returns null.
            OpcException opcException = new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            throw opcException;
         }

         return opcUANode;
      }
      #endregion GetKnownNode

      /// <summary>
      /// Registers a node built outside this class during the export. The node is stored under its
      /// own NodeIdLocal and with needAlias false, so it joins the alias list only if its HasAlias
      /// property is true.
      /// </summary>
      public static void AddUserNode(AbstractOpcUANode newUserDefinedNode)
      {
         if (null == newUserDefinedNode)
            throw new ArgumentNullException("newUserDefinedNode");

         // The duplicate check happens here so that a user node clashing with an existing id
         // raises the export-failure OpcException instead of the InvalidOperationException
         // AddNewNode would throw. For example, a user node whose NodeIdLocal is "Boolean" is
         // refused because InitializeOpcTypes already registered that key.
         if (false == m_KnownOpcNodes.ContainsKey(newUserDefinedNode.NodeIdLocal))
         {
            AddNewNode(newUserDefinedNode.NodeIdLocal, newUserDefinedNode, false);
         }
         else
         {
            // Same exception and message id as a failed strict lookup, so callers see one
            // export-failure message for both cases.
            OpcException opcException = new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            throw opcException;
         }
      }

      /// <summary>
      /// Prepares the registry for one export, and must run before any lookup, AddUserNode or final
      /// write, since the collections are created here. In the call order below, the PLC and CP
      /// names are stored before InitializeSiemensStandardNodes uses them, and the type keys that
      /// later nodes name as data types, such as "STRING", "LocalizedText" and "EnumValueType", are
      /// registered before those nodes.
      /// </summary>
      public static void Initialize(OPCSettings settings)
      {
         // A null settings object is reported as InvalidOperationException; nothing has been
         // changed yet at that point, so the previous registry stays as it was.
         if (null == settings)
            throw new InvalidOperationException("settings");

         PlcName = settings.PLCName;
         OpcUaCpName = settings.CpName;
         LocalServerURI = settings.LocalServerURI;

         // Fresh collections on every call: nodes from an earlier export, user nodes included, are
         // dropped rather than merged, and running the population steps again against the old
         // dictionary would throw on the first id already present.
         m_KnownOpcNodes = new Dictionary<String, AbstractOpcUANode>();
         m_NodesRequiringAlias = new List<AbstractOpcUANode>();

         // All three UA steps register their nodes as standard nodes, so FinalCheckOfExportStates
         // never reports any of them.
         InitializeOpcRefences();
         InitializeOpcTypes();
         InitializeOpcStandardNodes();

         // The reference types, structured types, variable types and the PLC and CP nodes
         // registered from here on are not standard nodes and are therefore checked by
         // FinalCheckOfExportStates, while the elementary types from
         // InitializeSiemensElementaryTypes are registered as standard and skipped.
         InitializeSiemensReferences();
         InitializeSiemensElementaryTypes();
         InitializeSiemensStructuredTypes();
         InitializeSiemensStructuredTypes_VariableTypes();
         // user-defined structured types and corresponding variables - will be added during XDD export

         InitializeSiemensStandardNodes();
         // user-defined objects and variables - will be added during XDD export   


         IsInitialized = true;
      }

      /// <summary>
      /// Writes the Aliases element for every node collected in m_NodesRequiringAlias, sorted by
      /// numeric id. It writes nothing at all, not even an empty element, when Initialize has not
      /// run or the list is empty. Nodes registered after this call do not appear, so it belongs
      /// after the last AddUserNode.
      /// </summary>
      public static void FinalWriteUsedAliases(XmlWriter xmlWriter)
      {
         if ((null == m_NodesRequiringAlias) ||
             (0 == m_NodesRequiringAlias.Count))
            return;

         xmlWriter.WriteStartElement("Aliases");

         // Sorts ascending by NumericNodeIdLocal; LINQ orderby is stable, so nodes with equal
         // numbers keep the order in which AddNewNode appended them. For example, nodes appended
         // with numbers 45, 1 and 12 are written as 1, 12, 45.
         IOrderedEnumerable<AbstractOpcUANode> orderedAlias = from aliasNode in m_NodesRequiringAlias
                                                              orderby aliasNode.NumericNodeIdLocal
                                                              select aliasNode;
         // Each node writes its own alias entry; the entry's element name and content come from
         // ExportAlias, not from this class.
         foreach (AbstractOpcUANode aliasNode in orderedAlias)
         {
            aliasNode.ExportAlias(xmlWriter);
         }

         // Closes the Aliases element opened above; the early return keeps start and end balanced
         // because neither is written for an empty list.
         xmlWriter.WriteEndElement();
      }

      /// <summary>
      /// Reports nodes that were marked for export but never written. It scans all registered
      /// nodes, skips those flagged as standard, and for each one still in ToBeExported passes an
      /// ERROR message to WriteCommentForMessages on the same writer; None, AlreadyExported and any
      /// other state produce nothing. The messages follow the dictionary's enumeration order, which
      /// Dictionary does not promise to be insertion order.
      /// </summary>
      public static void FinalCheckOfExportStates(XmlWriter xmlWriter)
      {
         foreach (AbstractOpcUANode node in m_KnownOpcNodes.Values)
         {
            // Standard nodes are never reported, whatever their export state; this covers the UA
            // reference types, UA data types, UA standard nodes and the elementary types.
            if (true == node.IsStandardNode)
               continue;

            String messageType = "ERROR";
            String messageText = "";

            switch (node.ExportState)
            {
               case OpcConstants.ExportState.None:
                  break;

               case OpcConstants.ExportState.ToBeExported: // still needed to be exported!
                  messageType = "ERROR";
                  // The text names the node by NodeId and DisplayName and repeats the state name;
                  // a node with DisplayName "WelratorStructures" still in ToBeExported yields text
                  // ending in "(WelratorStructures) is needed to be exported (current ExportState:
                  // ToBeExported) !".
                  messageText = "The node \"" + node.NodeId + "\" (" + node.DisplayName + ") is needed to be exported (current ExportState: " + node.ExportState.ToString() + ") !";

                  AbstractOpcUANodeBase.WriteCommentForMessages(xmlWriter, messageType, messageText, true);

                  break;

               case OpcConstants.ExportState.AlreadyExported:
                  break;

               default:
                  break;
            }
         }
      }

      #region Initialization
      /// <summary>
      /// Registers eight standard reference types, all with needAlias true and as standard nodes,
      /// so each of them is listed in the Aliases element. The bool after the description is the
      /// symmetric flag and the string after it the inverse name; HasModellingRule is the only one
      /// given an empty inverse name, and Organizes, HasSubtype, HasProperty and HasComponent are
      /// the four passed true for symmetric.
      /// </summary>
      private static void InitializeOpcRefences()
      {
         AddOpcReferenceTypesToDictionary(OpcConstants.UAStandard.References.Organizes,
                                          "The type for hierarchical references that are used to organize nodes.",
                                          true,
                                          "OrganizedBy",
                                          true);

         AddOpcReferenceTypesToDictionary(OpcConstants.UAStandard.References.HasModellingRule,
                                          "The type for references from instance declarations to modelling rule nodes.",
                                          false,
                                          "",
                                          true);

         AddOpcReferenceTypesToDictionary(OpcConstants.UAStandard.References.HasEncoding,
                                          "The type for references from data type nodes to to data type encoding nodes.",
                                          false,
                                          "EncodingOf",
                                          true);

         AddOpcReferenceTypesToDictionary(OpcConstants.UAStandard.References.HasDescription,
                                          "The type for references from data type encoding nodes to data type description nodes.",
                                          false,
                                          "DescriptionOf",
                                          true);

         AddOpcReferenceTypesToDictionary(OpcConstants.UAStandard.References.HasTypeDefinition,
                                          "The type for references from a instance node its type defintion node.",
                                          false,
                                          "TypeDefinitionOf",
                                          true);

         AddOpcReferenceTypesToDictionary(OpcConstants.UAStandard.References.HasSubtype,
                                          "The type for non-looping hierarchical references that are used to define sub types.",
                                          true,
                                          "HasSupertype",
                                          true);

         AddOpcReferenceTypesToDictionary(OpcConstants.UAStandard.References.HasProperty,
                                          "The type for non-looping hierarchical reference from a node to its property.",
                                          true,
                                          "PropertyOf",
                                          true);

         AddOpcReferenceTypesToDictionary(OpcConstants.UAStandard.References.HasComponent,
                                          "The type for non-looping hierarchical reference from a node to its component.",
                                          true,
                                          "ComponentOf",
                                          true);
      }

      /// <summary>
      /// Registers the four SiemensStandard variable reference types HasInOutVar, HasInputVar,
      /// HasOutputVar and HasLocalVar in namespace "3" with aliases, as non-standard nodes. Each is
      /// then given a reference to HasComponent through HasSubtype with the flag false, the same
      /// form InitializeSiemensStructuredTypes uses to tie WelratorStructures to Structure.
      /// </summary>
      private static void InitializeSiemensReferences()
      {
         OpcUAReferenceTypeNode hasinoutvarNode = AddSiemensReferenceTypesToDictionary(OpcConstants.SiemensStandard.References.HasInOutVar,
                                                                                       "",
                                                                                       true,
                                                                                       "",
                                                                                       true);
         // HasComponent and HasSubtype, named here by enum, were registered by
         // InitializeOpcRefences, which Initialize runs before this method.
         hasinoutvarNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.References.HasComponent,
                                                               OpcConstants.UAStandard.References.HasSubtype,
                                                               false));

         OpcUAReferenceTypeNode hasinputvarNode = AddSiemensReferenceTypesToDictionary(OpcConstants.SiemensStandard.References.HasInputVar,
                                                                                       "",
                                                                                       true,
                                                                                       "",
                                                                                       true);
         hasinputvarNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.References.HasComponent,
                                                               OpcConstants.UAStandard.References.HasSubtype,
                                                               false));

         OpcUAReferenceTypeNode hasoutvarNode = AddSiemensReferenceTypesToDictionary(OpcConstants.SiemensStandard.References.HasOutputVar,
                                                                                     "",
                                                                                     true,
                                                                                     "",
                                                                                     true);
         hasoutvarNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.References.HasComponent,
                                                               OpcConstants.UAStandard.References.HasSubtype,
                                                               false));

         OpcUAReferenceTypeNode haslocalvarNode = AddSiemensReferenceTypesToDictionary(OpcConstants.SiemensStandard.References.HasLocalVar,
                                                                                       "",
                                                                                       true,
                                                                                       "",
                                                                                       true);
         haslocalvarNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.References.HasComponent,
                                                               OpcConstants.UAStandard.References.HasSubtype,
                                                               false));
      }

      /// <summary>
      /// Wraps AddReferenceTypeToDictionary for UA standard reference types: the enum name becomes
      /// both local id and display name, the enum value becomes the numeric id, the namespace is
      /// empty and the node is always flagged as standard.
      /// </summary>
      private static void AddOpcReferenceTypesToDictionary(OpcConstants.UAStandard.References opcReferenceType,
                                                           String description = "",
                                                           Boolean symmetric = false,
                                                           String inverseName = "",
                                                           Boolean needAlias = false)
      {
         // Because the key is the enum name, HasSubtype is stored as "HasSubtype", the same string
         // other nodes build with ToString when they name that reference type; renaming an enum
         // member changes the key on both sides together.
         String nodeIdLocal = opcReferenceType.ToString();
         String displayName = nodeIdLocal;
         Int32 referencedOperator = (int)opcReferenceType;

         AddReferenceTypeToDictionary(nodeIdLocal,
                                      displayName,
                                      String.Empty,
                                      referencedOperator,
                                      description,
                                      symmetric,
                                      inverseName,
                                      needAlias,
                                      true);
      }

      /// <summary>
      /// Same pattern as AddOpcReferenceTypesToDictionary but for SiemensStandard reference types:
      /// namespace "3", not standard, and the created node is returned so the caller can attach its
      /// supertype reference.
      /// </summary>
      private static OpcUAReferenceTypeNode AddSiemensReferenceTypesToDictionary(OpcConstants.SiemensStandard.References siemensReferenceType,
                                                                                 String description = "",
                                                                                 Boolean symmetric = false,
                                                                                 String inverseName = "",
                                                                                 Boolean needAlias = false)
      {
         String nodeIdLocal = siemensReferenceType.ToString();
         String displayName = nodeIdLocal;

         // 3.ToString() yields the namespace string "3"; the final false registers these reference
         // types as non-standard nodes.
         OpcUAReferenceTypeNode result = AddReferenceTypeToDictionary(nodeIdLocal,
                                                                      displayName,
                                                                      3.ToString(),
                                                                      (int)siemensReferenceType,
                                                                      description,
                                                                      symmetric,
                                                                      inverseName,
                                                                      needAlias,
                                                                      false);
         return result;
      }

      /// <summary>
      /// Common end point of both reference-type helpers: it builds the OpcUAReferenceTypeNode with
      /// the given flags and stores it through AddNewNode, which throws InvalidOperationException
      /// if the id is already registered.
      /// </summary>
      private static OpcUAReferenceTypeNode AddReferenceTypeToDictionary(String nodeIdLocal,
                                                                         String displayName,
                                                                         String nameSpace,
                                                                         Int32 referenceTypeNodeId,
                                                                         String description = "",
                                                                         Boolean symmetric = false,
                                                                         String inverseName = "",
                                                                         Boolean needAlias = false,
                                                                         Boolean isStandardNode = false)
      {
         OpcUAReferenceTypeNode newReferenceType = new OpcUAReferenceTypeNode(nodeIdLocal,
                                                                              displayName,
                                                                              nameSpace,
                                                                              (UInt32)referenceTypeNodeId,
                                                                              description,
                                                                              symmetric,
                                                                              inverseName,
                                                                              isStandardNode);

         AddNewNode(nodeIdLocal, newReferenceType, needAlias);

         return newReferenceType;
      }

      /// <summary>
      /// Registers the UA data types by enum name, each in the empty namespace, with an alias and
      /// as a standard node; 29 are plain data types and EnumValueType is the one structured type,
      /// whose three fields are filled in here.
      /// </summary>
      private static void InitializeOpcTypes()
      {
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.Boolean);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.SByte);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.Byte);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.Int16);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.UInt16);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.Int32);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.UInt32);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.Int64);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.UInt64);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.Float);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.Double);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.DateTime);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.String);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.ByteString);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.Guid);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.XmlElement);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.NodeId);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.ExpandedNodeId);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.QualifiedName);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.LocalizedText);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.StatusCode);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.Structure);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.Number);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.Integer);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.UInteger);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.Image);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.ServerState);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.DefaultXML);
         AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.Enumeration);

         // The as cast relies on AddTypeToDictionary building an OpcUAStructuredDataTypeNode when
         // isStructuredDataType is true, which the third argument requests; the field type names
         // Int64 and LocalizedText are keys registered earlier in this method.
         OpcUAStructuredDataTypeNode enumValueType = AddOpcTypeToDictionary(OpcConstants.UAStandard.Types.EnumValueType,
                                                                            "A mapping between a value of an enumerated type and a name and description.",
                                                                            true) as OpcUAStructuredDataTypeNode;

         // Fields are appended in call order, so the definition lists Value, DisplayName and
         // Description in that sequence.
         enumValueType.Definitions.AddFields("Value",
                                             OpcConstants.UAStandard.Types.Int64.ToString(),
                                             -1,
                                             "The value of the enumeration.");
         enumValueType.Definitions.AddFields("DisplayName",
                                             OpcConstants.UAStandard.Types.LocalizedText.ToString(),
                                             -1,
                                             "Human readable name for the value.");
         enumValueType.Definitions.AddFields("Description",
                                             OpcConstants.UAStandard.Types.LocalizedText.ToString(),
                                             -1,
                                             "A description of the value.");
         // Set only after all three fields are added, marking the structure definition as
         // finished.
         enumValueType.IsCompletelyDefined = true;
      }

      /// <summary>
      /// Registers the elementary types through the string overload of AddSiemensTypeToDictionary,
      /// which places them in the empty namespace as standard nodes without a requested alias, each
      /// under the number given. Numbers repeat across names, for example BYTE, USINT and CHAR all
      /// get 3 and STRING and WSTRING both get 12; that is allowed because AddNewNode rejects
      /// duplicate names, not duplicate numbers.
      /// </summary>
      private static void InitializeSiemensElementaryTypes()
      {
         // Only the enum member's name is used as the key here; the numeric id is the literal
         // passed next, not the enum's own value.
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.BOOL.ToString(), 1);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.BBOOL.ToString(), 100);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.BYTE.ToString(), 3);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.WORD.ToString(), 5);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.DWORD.ToString(), 7);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.LWORD.ToString(), 9);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.SINT.ToString(), 2);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.USINT.ToString(), 3);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.DINT.ToString(), 6);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.INT.ToString(), 4);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.UINT.ToString(), 5);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.UDINT.ToString(), 7);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.LINT.ToString(), 8);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.ULINT.ToString(), 9);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.REAL.ToString(), 10);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.LREAL.ToString(), 11);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.TIME.ToString(), 6);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.DATE.ToString(), 4);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.S5TIME.ToString(), 5);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.DATE_AND_TIME.ToString(), 13);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.TIME_OF_DAY.ToString(), 7);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.CHAR.ToString(), 3);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.WCHAR.ToString(), 5);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.STRING.ToString(), 12);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.WSTRING.ToString(), 12);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.TIMER.ToString(), 5);
         AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types.COUNTER.ToString(), 5);
      }

      /// <summary>
      /// Builds the WelratorOperatingState enumeration type with its EnumValues property, and the
      /// two abstract structured types WelratorStructures and WelratorSystemStructures. The
      /// enumeration's names and numbers appear twice, once as data type definition fields and once
      /// as the property's value, and the two lists must stay identical in names, numbers and
      /// order.
      /// </summary>
      private static void InitializeSiemensStructuredTypes()
      {
         // welrator operating state
         OpcUAStructuredDataTypeNode welratorOperatingState = AddSiemensStructuredTypeToDictionary(OpcConstants.SiemensStandard.Types.WelratorOperatingState,
                                                                                                  "",
                                                                                                  "WelratorOperatingState");

         // add a node for Welrator operating state
         OpcUAVariableNode welratorOperatingState_Enums = AddSiemensStandardNodeToDictionary(OpcConstants.SiemensStandard.Nodes.WelratorOperatingState_EnumValues,
                                                                                            OpcConstants.OpcUANodeTypes.UAVariable,
                                                                                            "EnumValues",
                                                                                            "WelratorOperatingState",
                                                                                            "The human readable strings associated with the values of an enumerated value (when values have no sequence).",
                                                                                            "EnumValueType",
                                                                                            0.ToString()) as OpcUAVariableNode;
         // Links the type to its EnumValues property with a HasProperty reference flagged true;
         // the property node gets the matching HasProperty reference back to the type flagged
         // false further down, so the relation is recorded at both ends.
         welratorOperatingState.References.Add(new OpcUAReferenceNode(OpcConstants.SiemensStandard.Types.WelratorOperatingState_EnumValues,
                                                                     OpcConstants.UAStandard.References.HasProperty,
                                                                     true));

         // Makes the type an Enumeration subtype, naming both the UA type and the reference type
         // by their enum strings, with the flag false as for the other supertype links.
         welratorOperatingState.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Types.Enumeration.ToString(),
                                                                     OpcConstants.UAStandard.References.HasSubtype.ToString(),
                                                                     false));

         // welrator operating state enum definition
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("NotSupported", "0", ""));
         // Numbers are given as strings and are not contiguous, since 2, 5 and 7 are absent, so
         // each entry carries its number explicitly; a new state needs an unused number and an
         // entry in both this list and the value list below.
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("StopFwUpdate", "1", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("StopSelfInitialization", "3", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("Stop", "4", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("Startup", "6", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("Run", "8", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("RunRedundant", "9", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("Halt", "10", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("LinkUp", "11", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("Update", "12", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("Defective", "13", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("ErrorSearch", "14", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("NoPower", "15", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("CiR", "16", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("STOPwithoutODIS", "17", ""));
         welratorOperatingState.Definitions.AddFields(new OpcUaDataTypeDefinitionFieldEnumValue("RunODIS", "18", ""));
         // Marks the enumeration definition finished once all 16 values are added.
         welratorOperatingState.IsCompletelyDefined = true;

         // welrator operating state node
         welratorOperatingState_Enums.References.Add(new OpcUAReferenceNode(OpcConstants.SiemensStandard.Types.WelratorOperatingState,
                                                                           OpcConstants.UAStandard.References.HasProperty,
                                                                           false));
         
         // The property also points to the Mandatory modelling rule and to PropertyType as its
         // type definition, both registered by InitializeOpcStandardNodes, which Initialize runs
         // earlier.
         welratorOperatingState_Enums.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.Mandatory,
                                                                           OpcConstants.UAStandard.References.HasModellingRule,
                                                                           true));
         
         welratorOperatingState_Enums.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.PropertyType,
                                                                           OpcConstants.UAStandard.References.HasTypeDefinition,
                                                                           true));
         // Welrator OperatingState Values
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("NotSupported", "0", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         // Each value entry repeats a name and number from the definition above and is tagged with
         // the DefaultXML encoding name and the EnumValueType type name, both registered by
         // InitializeOpcTypes.
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("StopFwUpdate", "1", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("StopSelfInitialization", "3", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("Stop", "4", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("Startup", "6", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("Run", "8", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("RunRedundant", "9", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("Halt", "10", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("LinkUp", "11", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("Update", "12", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("Defective", "13", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("ErrorSearch", "14", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("NoPower", "15", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("CiR", "16", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("STOPwithoutODIS", "17", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         welratorOperatingState_Enums.Value.AddValue(new OpcUaVariableValueEnumElement("RunODIS", "18", "DefaultXML", OpcConstants.UAStandard.Types.EnumValueType.ToString(), ""));
         // The value object of the property, not the property node itself, is marked ToBeExported
         // here; FinalCheckOfExportStates only inspects the ExportState of registered nodes.
         welratorOperatingState_Enums.Value.ExportState = OpcConstants.ExportState.ToBeExported;


         // WelratorStructures
         OpcUAStructuredDataTypeNode welratorStructures = AddSiemensStructuredTypeToDictionary(OpcConstants.SiemensStandard.Types.WelratorStructures,
                                                                                              "User program defined types (during the declaration of the PLC structured data type).",
                                                                                              "WelratorStructures",
                                                                                              true);
         // Declared abstract by the final true above and tied to Structure by a HasSubtype
         // reference; no fields are added, and it is marked completely defined at once.
         welratorStructures.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Types.Structure.ToString(),
                                                                 OpcConstants.UAStandard.References.HasSubtype.ToString(),
                                                                 false));
         welratorStructures.IsCompletelyDefined = true;


         // WelratorSystemStructures
         OpcUAStructuredDataTypeNode welratorSystemStructures = AddSiemensStructuredTypeToDictionary(OpcConstants.SiemensStandard.Types.WelratorSystemStructures,
                                                                                                    "Pre defined data structures that are defined and that can be used multiple times within the program.",
                                                                                                    "WelratorSystemStructures",
                                                                                                    true);
         // Built the same way as WelratorStructures: abstract, Structure subtype, no fields added,
         // marked completely defined.
         welratorSystemStructures.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Types.Structure.ToString(),
                                                                       OpcConstants.UAStandard.References.HasSubtype.ToString(),
                                                                       false));
         welratorSystemStructures.IsCompletelyDefined = true;
      }

      /// <summary>
      /// Shortcut to the enum overload of AddSiemensTypeToDictionary that requests a structured
      /// type with alias as a non-standard node in namespace "3". A negative enum value overrides
      /// those flags as that overload describes, and one below -2500 makes the result null because
      /// nothing is registered.
      /// </summary>
      private static OpcUAStructuredDataTypeNode AddSiemensStructuredTypeToDictionary(OpcConstants.SiemensStandard.Types siemensTypeId,
                                                                                      String description,
                                                                                      String displayName,
                                                                                      Boolean isAbstract = false)
      {
         OpcUAStructuredDataTypeNode result = AddSiemensTypeToDictionary(siemensTypeId,
                                                                         description,
                                                                         displayName,
                                                                         true,
                                                                         false,
                                                                         isAbstract,
                                                                         true) as OpcUAStructuredDataTypeNode;
         return result;
      }

      /// <summary>
      /// Registers the two variable types WelratorStructuresType and WelratorSystemStructuresType,
      /// each carrying its matching structured data type by name and declared a subtype of
      /// BaseDataVariableType, with alias, abstract and completely defined.
      /// </summary>
      private static void InitializeSiemensStructuredTypes_VariableTypes()
      {
         AddSiemensVariableTypeToDictionary(OpcConstants.SiemensStandard.Types.WelratorStructuresType,
                                            OpcConstants.SiemensStandard.Types.WelratorStructures,
                                            String.Empty,
                                            "WelratorStructuresType",
                                            OpcConstants.UAStandard.Nodes.BaseDataVariableType.ToString(),
                                            true,
                                            true,
                                            true);

         AddSiemensVariableTypeToDictionary(OpcConstants.SiemensStandard.Types.WelratorSystemStructuresType,
                                            OpcConstants.SiemensStandard.Types.WelratorSystemStructures,
                                            String.Empty,
                                            "WelratorSystemStructuresType",
                                            OpcConstants.UAStandard.Nodes.BaseDataVariableType.ToString(),
                                            true,
                                            true,
                                            true);
      }

      /// <summary>
      /// Creates a UAVariableType node in namespace "3" whose data type is the name of a
      /// SiemensStandard type and adds a HasSubtype reference, flag false, to the given supertype
      /// id. A negative variable type enum value makes it return null without registering anything.
      /// </summary>
      private static OpcUAVariableTypeNode AddSiemensVariableTypeToDictionary(OpcConstants.SiemensStandard.Types siemensVariableTypeId,
                                                                              OpcConstants.SiemensStandard.Types siemensDataTypeId,
                                                                              String description,
                                                                              String displayName,
                                                                              String referredSubTypeNodeIdLocal,
                                                                              Boolean needAlias = false,
                                                                              Boolean isAbstract = false,
                                                                              bool isCompletelyDefined = true)
      {
         String nodeIdLocal = siemensVariableTypeId.ToString();

         // Empty or whitespace display names fall back to the enum name, so an empty string for
         // WelratorStructuresType would display as "WelratorStructuresType".
         if (String.IsNullOrWhiteSpace(displayName))
            displayName = nodeIdLocal;

         int siemensVariableTypeNodeId = (int)siemensVariableTypeId;

         // Values below -2500 and values from -2500 to -1 both return null, so only non-negative
         // enum values produce a node and reach the UInt32 cast below unchanged.
         if (siemensVariableTypeNodeId < -2500)
            return null;

         if (siemensVariableTypeNodeId < 0)
         {
            return null;
         }

         String nameSpace = 3.ToString();

         // The data type is stored as the enum name, for example "WelratorStructures", which is
         // the key InitializeSiemensStructuredTypes registered that structured type under.
         String dataTypeNodeId = siemensDataTypeId.ToString();

         Boolean isCustomNode = false;

         // isCustomNode fills the isStandardNode slot, so these variable types are non-standard
         // and FinalCheckOfExportStates inspects them; the parent id is empty because the variable
         // type branch does not use one.
         OpcUAVariableTypeNode newVariableTypeNode = AddOpcUANodeToDictionary(nodeIdLocal,
                                                                               (UInt32)siemensVariableTypeNodeId,
                                                                               nameSpace,
                                                                               String.Empty,
                                                                               displayName,
                                                                               OpcConstants.OpcUANodeTypes.UAVariableType,
                                                                               description,
                                                                               String.Empty,
                                                                               dataTypeNodeId,
                                                                               needAlias,
                                                                               isCustomNode,
                                                                               isAbstract,
                                                                               isCompletelyDefined) as OpcUAVariableTypeNode;
         // Supertype link by id string; the caller passes BaseDataVariableType's name, registered
         // earlier by InitializeOpcStandardNodes.
         newVariableTypeNode.References.Add(new OpcUAReferenceNode(referredSubTypeNodeIdLocal,
                                                                   OpcConstants.UAStandard.References.HasSubtype.ToString(),
                                                                   false));

         return newVariableTypeNode;
      }

      /// <summary>
      /// Registers one UA data type under its enum name in the empty namespace with its enum value
      /// as numeric id, always with alias and as a standard node; isStructuredDataType picks the
      /// node class, and the node is returned so EnumValueType can receive its fields.
      /// </summary>
      private static OpcUADataTypeNode AddOpcTypeToDictionary(OpcConstants.UAStandard.Types opcTypeId,
                                                              String description = "",
                                                              Boolean isStructuredDataType = false)
      {
         String nodeIdLocal = opcTypeId.ToString();
         String nameSpace = String.Empty;
         Int32 typeNodeId = (int)opcTypeId;

         OpcUADataTypeNode newOpcDataType = AddTypeToDictionary(nodeIdLocal,
                                                                nameSpace,
                                                                typeNodeId,
                                                                "",
                                                                description,
                                                                true,
                                                                true,
                                                                false,
                                                                isStructuredDataType);
         return newOpcDataType;
      }

      /// <summary>
      /// Registers a SiemensStandard type by enum. The numeric id is typeId when non-zero and the
      /// enum value otherwise, and the namespace starts as "3". A negative id is taken as a UA
      /// standard type: the namespace becomes empty, the sign is dropped and the node is forced to
      /// standard without alias. For example, an enum value of -12 with typeId 0 registers the enum
      /// name with id 12 in the empty namespace.
      /// </summary>
      private static OpcUADataTypeNode AddSiemensTypeToDictionary(OpcConstants.SiemensStandard.Types siemensTypeId,
                                                                  String description,
                                                                  String displayName = "",
                                                                  Boolean needAlias = false,
                                                                  Boolean isStandardNode = false,
                                                                  Boolean isAbstract = false,
                                                                  Boolean isStructuredDataType = false,
                                                                  Int32 typeId = 0)
      {
         String nodeIdLocal = siemensTypeId.ToString();
         Int32 refIdentifier = 0 == typeId ? (Int32)siemensTypeId : typeId;
         String nameSpace = 3.ToString();

         // Ids below -2500 register nothing and return null, which
         // AddSiemensStructuredTypeToDictionary passes on to its caller.
         if (refIdentifier < -2500)
            return null;
         else if (refIdentifier < 0)
         {
            nameSpace = String.Empty;
            refIdentifier *= -1;

            OpcConstants.UAStandard.Types opcTypeId;

            // The now positive number is run through Enum.TryParse for the UA type enum; the
            // RecoverableException text carries that number.
            if (false == Enum.TryParse<OpcConstants.UAStandard.Types>(refIdentifier.ToString(), out opcTypeId))
            {
               throw new RecoverableException("Unknown OPC UA type definition (" + refIdentifier.ToString() + ") referred!");
            }
            else
            {  // refers to the OPC UA standard
               // Overrides the caller's flags: such a type counts as a standard node and enters
               // the alias list only if the node itself reports HasAlias.
               isStandardNode = true;
               needAlias = false;
            }
         }

         OpcUADataTypeNode newSiemensDataType = AddTypeToDictionary(nodeIdLocal,
                                                                    nameSpace,
                                                                    refIdentifier,
                                                                    displayName,
                                                                    description,
                                                                    needAlias,
                                                                    isStandardNode,
                                                                    isAbstract,
                                                                    isStructuredDataType);

         return newSiemensDataType;
      }

      /// <summary>
      /// String overload used for the elementary types: it registers the given name under the given
      /// number in the empty namespace, always as a standard node without a requested alias, and
      /// builds a structured node only if isStructuredDataType is set.
      /// </summary>
      private static OpcUADataTypeNode AddSiemensTypeToDictionary(String nodeIdLocal,
                                                                  int dataTypeID,
                                                                  String description = "",
                                                                  String displayName = "",
                                                                  Boolean needAlias = false,
                                                                  Boolean isStandardNode = false,
                                                                  Boolean isAbstract = false,
                                                                  Boolean isStructuredDataType = false,
                                                                  Int32 typeId = 0)
      {
         OpcUADataTypeNode newSiemensDataType = AddTypeToDictionary(nodeIdLocal,
                                                                    String.Empty,
                                                                    dataTypeID,
                                                                    displayName,
                                                                    description,
                                                                    false,
                                                                    true,
                                                                    isAbstract,
                                                                    isStructuredDataType);
         return newSiemensDataType;
      }

      /// <summary>
      /// Lowest type helper: picks the node class from isStructuredDataType, casts the id to UInt32
      /// and stores the node through AddNewNode, which throws on an id already in use.
      /// </summary>
      private static OpcUADataTypeNode AddTypeToDictionary(String nodeIdLocal,
                                                           String nameSpace,
                                                           int dataTypeNodeId,
                                                           String displayName = "",
                                                           String description = "",
                                                           Boolean needAlias = false,
                                                           Boolean isStandardNode = false,
                                                           Boolean isAbstract = false,
                                                           Boolean isStructuredDataType = false)
      {
         // This fallback uses IsNullOrWhiteSpace, so a display name of "  " is replaced by the
         // local id here, whereas AddOpcUANodeToDictionary only replaces null or empty names.
         if (String.IsNullOrWhiteSpace(displayName))
            displayName = nodeIdLocal;

         OpcUADataTypeNode newOpcDataType = null;
         if (isStructuredDataType)
         {
            newOpcDataType = new OpcUAStructuredDataTypeNode(nodeIdLocal,
                                                             displayName,
                                                             nameSpace,
                                                             (UInt32)dataTypeNodeId,
                                                             description,
                                                             isStandardNode,
                                                             isAbstract);
         }
         else
         {
            newOpcDataType = new OpcUADataTypeNode(nodeIdLocal,
                                                   displayName,
                                                   nameSpace,
                                                   (UInt32)dataTypeNodeId,
                                                   description,
                                                   isStandardNode,
                                                   isAbstract);
         }
         // The node is stored under nodeIdLocal as passed, which is the same string the node was
         // constructed with just above.
         AddNewNode(nodeIdLocal, newOpcDataType, needAlias);

         return newOpcDataType;
      }

      /// <summary>
      /// Registers the UA standard nodes other nodes refer to: BaseDataType, the variable types
      /// BaseDataVariableType, BaseVariableType and PropertyType, the modelling-rule and object
      /// nodes, and four _DI nodes in namespace "2". It is public; calling it again after
      /// Initialize throws InvalidOperationException at the first node, because every id is already
      /// registered.
      /// </summary>
      public static void InitializeOpcStandardNodes()
      {
         #region General UAStandard Objects
         // Goes through the UADataType branch of AddOpcUANodeToDictionary, which always builds the
         // node as standard and abstract with an empty description.
         AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.BaseDataType,
                                        OpcConstants.OpcUANodeTypes.UADataType);

         // Both base variable types and PropertyType name BaseDataType as their data type, whose
         // key is its enum name, registered one call earlier.
         AbstractOpcUANode baseDataVariableTypeNode = AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.BaseDataVariableType,
                                                                                     OpcConstants.OpcUANodeTypes.UAVariableType,
                                                                                     false,
                                                                                     OpcConstants.UAStandard.Nodes.BaseDataType.ToString());

         AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.BaseVariableType,
                                        OpcConstants.OpcUANodeTypes.UAVariableType,
                                        false,
                                        OpcConstants.UAStandard.Nodes.BaseDataType.ToString());
         // Links BaseDataVariableType to BaseVariableType through HasSubtype with the flag false,
         // the form used throughout this class for supertype links.
         baseDataVariableTypeNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.BaseVariableType,
                                                                        OpcConstants.UAStandard.References.HasSubtype,
                                                                        false));

         AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.PropertyType,
                                        OpcConstants.OpcUANodeTypes.UAVariableType,
                                        false,
                                        OpcConstants.UAStandard.Nodes.BaseDataType.ToString());

         // Optional, Mandatory and OptionalPlaceholder are built as objects; Mandatory is the
         // modelling rule that the WelratorOperatingState EnumValues property points to.
         AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.Optional,
                                        OpcConstants.OpcUANodeTypes.UAObject);
         AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.Mandatory,
                                        OpcConstants.OpcUANodeTypes.UAObject);
         AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.OptionalPlaceholder,
                                        OpcConstants.OpcUANodeTypes.UAObject);

         AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.BaseObjectType,
                                        OpcConstants.OpcUANodeTypes.UAObject);

         AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.Objects,
                                        OpcConstants.OpcUANodeTypes.UAObject);

         AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.FolderType,
                                        OpcConstants.OpcUANodeTypes.UAObject);
         #endregion General UAStandard Objects

         #region UAStandard UA% Object
         // The true flag sends these four nodes to namespace "2"; DeviceSet_DI and DeviceType_DI
         // become the organizer and type definition of the CP node created in
         // InitializeSiemensStandardNodes.
         AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.DeviceSet_DI,
                                        OpcConstants.OpcUANodeTypes.UAObject,
                                        true);
         AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.DeviceType_DI,
                                        OpcConstants.OpcUANodeTypes.UAObjectType,
                                        true);         
         AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.FunctionalGroupType_DI,
                                        OpcConstants.OpcUANodeTypes.UAObject,
                                        true);
         AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes.BlockType_DI,
                                        OpcConstants.OpcUANodeTypes.UAObjectType,
                                        true);

         #endregion UAStandard UA% Object
      }

      /// <summary>
      /// Creates the PLC object under Objects in namespace "3" and the CP object under DeviceSet_DI
      /// in namespace "2", both keyed by their names from the settings with numeric id 0, then
      /// eight read-only device property variables under the CP. It is public and throws
      /// InvalidOperationException on a second call, as do PLC and CP names that equal each other
      /// or any registered id.
      /// </summary>
      public static void InitializeSiemensStandardNodes()
      {
         // PLC name - the name of the project
         AbstractOpcUANode plcNameNode = AddOpcUANodeToDictionary(PlcName,
                                                                  0,
                                                                  3.ToString(),
                                                                  String.Empty,
                                                                  PlcName,
                                                                  OpcConstants.OpcUANodeTypes.UAObject,
                                                                  "The PLC instance which supports you with OPC UA functionality.",
                                                                  "Objects",
                                                                  String.Empty,
                                                                  false,
                                                                  false,
                                                                  false,
                                                                  true);
         // The PLC object is reached from Objects by Organizes with the flag false and typed by
         // FolderType through HasTypeDefinition with the flag true; both targets come from
         // InitializeOpcStandardNodes.
         plcNameNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.Objects,
                                                           OpcConstants.UAStandard.References.Organizes,
                                                           false));
         plcNameNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.FolderType,
                                                           OpcConstants.UAStandard.References.HasTypeDefinition,
                                                           true));

         // CP name - the alias (e.g. PN/IE_1)
         AbstractOpcUANode cpNameNode = AddOpcUANodeToDictionary(OpcUaCpName,
                                                                 0,
                                                                 2.ToString(),
                                                                 String.Empty,
                                                                 OpcUaCpName,
                                                                 OpcConstants.OpcUANodeTypes.UAObject,
                                                                 "The CP instance which supports you with OPC UA functionality.",
                                                                 OpcConstants.UAStandard.Nodes.DeviceSet_DI.ToString(),
                                                                 String.Empty,
                                                                 false,
                                                                 false,
                                                                 false,
                                                                 true);
         // The CP object follows the PLC pattern, with DeviceSet_DI as organizer and DeviceType_DI
         // as type definition.
         cpNameNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.DeviceSet_DI,
                                                          OpcConstants.UAStandard.References.Organizes,
                                                          false));
         cpNameNode.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.DeviceType_DI,
                                                          OpcConstants.UAStandard.References.HasTypeDefinition,
                                                          true));

         // DeviceManual
         AbstractOpcUANode cpNameNode_DeviceManual = AddUadiStandardNodeToDictionary(OpcConstants.SiemensStandard.Nodes.DeviceManual,
                                                                                     OpcConstants.OpcUANodeTypes.UAVariable,
                                                                                     OpcConstants.SiemensStandard.Nodes.DeviceManual.ToString(),
                                                                                     OpcUaCpName,
                                                                                     "Address (pathname in the file system or a URL | Web address) of user manual for the device",
                                                                                     OpcConstants.SiemensStandard.Types.STRING.ToString(),
                                                                                     2.ToString());
         // Each device property is wired in two steps: the CP gets a HasProperty reference to it
         // flagged true, and the property gets PropertyType as type definition. A new property
         // needs the node and both references.
         cpNameNode.References.Add(new OpcUAReferenceNode(OpcConstants.SiemensStandard.Nodes.DeviceManual,
                                                          OpcConstants.UAStandard.References.HasProperty,
                                                          true));
         cpNameNode_DeviceManual.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.PropertyType,
                                                                       OpcConstants.UAStandard.References.HasTypeDefinition, 
                                                                       true));

         // DeviceRevision
         AbstractOpcUANode cpNameNode_DeviceRevision = AddUadiStandardNodeToDictionary(OpcConstants.SiemensStandard.Nodes.DeviceRevision,
                                                                                       OpcConstants.OpcUANodeTypes.UAVariable,
                                                                                       OpcConstants.SiemensStandard.Nodes.DeviceRevision.ToString(),
                                                                                       OpcUaCpName,
                                                                                       "Overall revision level of the device.",
                                                                                       OpcConstants.SiemensStandard.Types.STRING.ToString(),
                                                                                       2.ToString());
         cpNameNode.References.Add(new OpcUAReferenceNode(OpcConstants.SiemensStandard.Nodes.DeviceRevision,
                                                          OpcConstants.UAStandard.References.HasProperty,
                                                          true));
         cpNameNode_DeviceRevision.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.PropertyType,
                                                                         OpcConstants.UAStandard.References.HasTypeDefinition, 
                                                                         true));

         // HardwareRevision
         AbstractOpcUANode cpNameNode_HardwareRevision = AddUadiStandardNodeToDictionary(OpcConstants.SiemensStandard.Nodes.HardwareRevision,
                                                                                         OpcConstants.OpcUANodeTypes.UAVariable,
                                                                                         OpcConstants.SiemensStandard.Nodes.HardwareRevision.ToString(),
                                                                                         OpcUaCpName,
                                                                                         "Revision level of the hardware of the device",
                                                                                         OpcConstants.SiemensStandard.Types.STRING.ToString(),
                                                                                         2.ToString());
         cpNameNode.References.Add(new OpcUAReferenceNode(OpcConstants.SiemensStandard.Nodes.HardwareRevision,
                                                          OpcConstants.UAStandard.References.HasProperty,
                                                          true));
         cpNameNode_HardwareRevision.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.PropertyType,
                                                                           OpcConstants.UAStandard.References.HasTypeDefinition,
                                                                           true));

         // Manufacturer
         AbstractOpcUANode cpNameNode_Manufacturer = AddUadiStandardNodeToDictionary(OpcConstants.SiemensStandard.Nodes.Manufacturer,
                                                                                 OpcConstants.OpcUANodeTypes.UAVariable,
                                                                                 OpcConstants.SiemensStandard.Nodes.Manufacturer.ToString(),
                                                                                 OpcUaCpName,
                                                                                 "Model name of the device",
                                                                                 OpcConstants.UAStandard.Types.LocalizedText.ToString(),
                                                                                 2.ToString());
         // Manufacturer and Model use the UA LocalizedText type, RevisionCounter uses DINT and the
         // other five properties use STRING; all three type keys are registered earlier in
         // Initialize.
         cpNameNode.References.Add(new OpcUAReferenceNode(OpcConstants.SiemensStandard.Nodes.Manufacturer,
                                                          OpcConstants.UAStandard.References.HasProperty,
                                                          true));
         cpNameNode_Manufacturer.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.PropertyType,
                                                                       OpcConstants.UAStandard.References.HasTypeDefinition, 
                                                                       true));

         // Model
         AbstractOpcUANode cpNameNode_Model = AddUadiStandardNodeToDictionary(OpcConstants.SiemensStandard.Nodes.Model,
                                                                          OpcConstants.OpcUANodeTypes.UAVariable,
                                                                          OpcConstants.SiemensStandard.Nodes.Model.ToString(),
                                                                          OpcUaCpName,
                                                                          "Name of the company that manufactured the device.",
                                                                          OpcConstants.UAStandard.Types.LocalizedText.ToString(),
                                                                          2.ToString());
         cpNameNode.References.Add(new OpcUAReferenceNode(OpcConstants.SiemensStandard.Nodes.Model,
                                                          OpcConstants.UAStandard.References.HasProperty,
                                                          true));
         cpNameNode_Model.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.PropertyType,
                                                                OpcConstants.UAStandard.References.HasTypeDefinition, 
                                                                true));

         // RevisionCounter
         AbstractOpcUANode cpNameNode_RevisionCounter = AddUadiStandardNodeToDictionary(OpcConstants.SiemensStandard.Nodes.RevisionCounter,
                                                                                        OpcConstants.OpcUANodeTypes.UAVariable,
                                                                                        OpcConstants.SiemensStandard.Nodes.RevisionCounter.ToString(),
                                                                                        OpcUaCpName,
                                                                                        "An incremental counter indicating the number of times the static data within the Device has been modified.",
                                                                                        OpcConstants.SiemensStandard.Types.DINT.ToString(),
                                                                                        2.ToString());
         cpNameNode.References.Add(new OpcUAReferenceNode(OpcConstants.SiemensStandard.Nodes.RevisionCounter,
                                                          OpcConstants.UAStandard.References.HasProperty,
                                                          true));
         cpNameNode_RevisionCounter.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.PropertyType,
                                                                          OpcConstants.UAStandard.References.HasTypeDefinition, 
                                                                          true));

         // SerialNumber
         AbstractOpcUANode cpNameNode_SerialNumber = AddUadiStandardNodeToDictionary(OpcConstants.SiemensStandard.Nodes.SerialNumber,
                                                                                     OpcConstants.OpcUANodeTypes.UAVariable,
                                                                                     OpcConstants.SiemensStandard.Nodes.SerialNumber.ToString(),
                                                                                     OpcUaCpName,
                                                                                     "Identifier that uniquely identifies, within a manufacturer, a device instance.",
                                                                                     OpcConstants.SiemensStandard.Types.STRING.ToString(),
                                                                                     2.ToString());
         cpNameNode.References.Add(new OpcUAReferenceNode(OpcConstants.SiemensStandard.Nodes.SerialNumber,
                                                          OpcConstants.UAStandard.References.HasProperty,
                                                          true));
         cpNameNode_SerialNumber.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.PropertyType,
                                                                       OpcConstants.UAStandard.References.HasTypeDefinition, 
                                                                       true));

         // SoftwareRevision
         AbstractOpcUANode cpNameNode_SoftwareRevision = AddUadiStandardNodeToDictionary(OpcConstants.SiemensStandard.Nodes.SoftwareRevision,
                                                                                         OpcConstants.OpcUANodeTypes.UAVariable,
                                                                                         OpcConstants.SiemensStandard.Nodes.SoftwareRevision.ToString(),
                                                                                         OpcUaCpName,
                                                                                         "Revision level of the software/firmware of the device",
                                                                                         OpcConstants.SiemensStandard.Types.STRING.ToString(),
                                                                                         2.ToString());
         cpNameNode.References.Add(new OpcUAReferenceNode(OpcConstants.SiemensStandard.Nodes.SoftwareRevision,
                                                          OpcConstants.UAStandard.References.HasProperty,
                                                          true));
         cpNameNode_SoftwareRevision.References.Add(new OpcUAReferenceNode(OpcConstants.UAStandard.Nodes.PropertyType,
                                                                           OpcConstants.UAStandard.References.HasTypeDefinition, 
                                                                           true));
      }


      /// <summary>
      /// Registers a UA standard node under its enum name with the enum value as numeric id, no
      /// description or parent, no alias, standard and completely defined; isOpcUAForDevices
      /// switches the namespace from empty to "2".
      /// </summary>
      private static AbstractOpcUANode AddOpcStandardNodeToDictionary(OpcConstants.UAStandard.Nodes opcNodeId,
                                                                      OpcConstants.OpcUANodeTypes nodeType,
                                                                      Boolean isOpcUAForDevices = false,
                                                                      String dataTypeNodeIdLocal = "")
      {
         String nodeIdLocal = opcNodeId.ToString();
         String displayName = nodeIdLocal;

         String nameSpace = isOpcUAForDevices ? 2.ToString() : String.Empty;

         AbstractOpcUANode newOpcNode = AddOpcUANodeToDictionary(nodeIdLocal,
                                                                 (UInt32)opcNodeId,
                                                                 nameSpace,
                                                                 String.Empty,
                                                                 displayName,
                                                                 nodeType,
                                                                 "",
                                                                 "",
                                                                 dataTypeNodeIdLocal,
                                                                 false,
                                                                 true,
                                                                 false,
                                                                 true);
         return newOpcNode;
      }

      /// <summary>
      /// Registers a SiemensStandard node in namespace "3" as non-standard and completely defined,
      /// without alias.
      /// </summary>
      private static AbstractOpcUANode AddSiemensStandardNodeToDictionary(OpcConstants.SiemensStandard.Nodes siemensNode,
                                                                          OpcConstants.OpcUANodeTypes nodeType,
                                                                          String displayName = "",
                                                                          String parentNodeIdLocal = "",
                                                                          String description = "",
                                                                          String dataTypeNodeIdLocal = "",
                                                                          String alternateNameSpaceIndex = "",
                                                                          Boolean isAbstract = false)
      {
         String nameSpace = 3.ToString();
         // Negative enum values get numeric id 0 while keeping their enum name as key, so values
         // -4 and -9 would both get id 0 yet stay distinct entries; non-negative values become the
         // id unchanged.
         UInt32 nodeId = (UInt32)(siemensNode < 0 ? (OpcConstants.SiemensStandard.Nodes)0 : siemensNode);

         AbstractOpcUANode newOpcNode = AddOpcUANodeToDictionary(siemensNode.ToString(),
                                                                 nodeId,
                                                                 nameSpace,
                                                                 alternateNameSpaceIndex,
                                                                 displayName,
                                                                 nodeType,
                                                                 description,
                                                                 parentNodeIdLocal,
                                                                 dataTypeNodeIdLocal,
                                                                 false,
                                                                 false,
                                                                 isAbstract,
                                                                 true);
         return newOpcNode;
      }

      /// <summary>
      /// Same as AddSiemensStandardNodeToDictionary except that the namespace is "2"; the CP's
      /// device properties are registered through it.
      /// </summary>
      private static AbstractOpcUANode AddUadiStandardNodeToDictionary(OpcConstants.SiemensStandard.Nodes siemensNode,
                                                                       OpcConstants.OpcUANodeTypes nodeType,
                                                                       String displayName = "",
                                                                       String parentNodeIdLocal = "",
                                                                       String description = "",
                                                                       String dataTypeNodeIdLocal = "",
                                                                       String alternateNameSpaceIndex = "",
                                                                       Boolean isAbstract = false)
      {
         String nameSpace = 2.ToString();
         UInt32 nodeId = (UInt32)(siemensNode < 0 ? (OpcConstants.SiemensStandard.Nodes)0 : siemensNode);

         AbstractOpcUANode newOpcNode = AddOpcUANodeToDictionary(siemensNode.ToString(),
                                                                 nodeId,
                                                                 nameSpace,
                                                                 alternateNameSpaceIndex,
                                                                 displayName,
                                                                 nodeType,
                                                                 description,
                                                                 parentNodeIdLocal,
                                                                 dataTypeNodeIdLocal,
                                                                 false,
                                                                 false,
                                                                 isAbstract,
                                                                 true);
         return newOpcNode;
      }

      /// <summary>
      /// Builds the node class that matches nodeType and stores it through AddNewNode. Each branch
      /// uses only the arguments its constructor takes: parentNodeIdLocal reaches only objects and
      /// variables, and dataTypeNodeIdLocal only variable types and variables.
      /// </summary>
      private static AbstractOpcUANode AddOpcUANodeToDictionary(String nodeIdLocal,
                                                                UInt32 nodeId,
                                                                String nameSpaceIndex,
                                                                String alternateNameSpaceIndex,
                                                                String displayName,
                                                                OpcConstants.OpcUANodeTypes nodeType,
                                                                String description,
                                                                String parentNodeIdLocal,
                                                                String dataTypeNodeIdLocal,
                                                                bool needAlias,
                                                                bool isStandardNode,
                                                                bool isAbstract,
                                                                bool isCompletelyDefined)
      {
         // Only null or empty names fall back to the local id; a whitespace name is kept, unlike
         // in AddTypeToDictionary.
         if (String.IsNullOrEmpty(displayName))
            displayName = nodeIdLocal;

         AbstractOpcUANode newOpcNode = null;
         switch (nodeType)
         {
            case OpcConstants.OpcUANodeTypes.UAObject:
            {
               newOpcNode = new OpcUAObjectNode(nodeIdLocal,
                                                displayName,
                                                nameSpaceIndex,
                                                nodeId,
                                                parentNodeIdLocal,
                                                description,
                                                isStandardNode);
               break;
            }
            case OpcConstants.OpcUANodeTypes.UAObjectType:
            {
               newOpcNode = new OpcUAObjectTypeNode(nodeIdLocal,
                                                    displayName,
                                                    nameSpaceIndex,
                                                    nodeId,
                                                    description,
                                                    isStandardNode,
                                                    isAbstract);
               break;
            }
            case OpcConstants.OpcUANodeTypes.UAVariableType:
            {
               // Only this branch passes isCompletelyDefined on; variable types also take
               // isAbstract, as object types do.
               newOpcNode = new OpcUAVariableTypeNode(nodeIdLocal,
                                                      displayName,
                                                      nameSpaceIndex,
                                                      nodeId,
                                                      dataTypeNodeIdLocal,
                                                      description,
                                                      -1/*valueRank*/,
                                                      null,
                                                      isStandardNode,
                                                      isAbstract,
                                                      isCompletelyDefined);
               break;
            }
            case OpcConstants.OpcUANodeTypes.UAVariable:
            {
               // Every variable built here is read-only, and variables are the only kind that
               // receive alternateNameSpaceIndex, which the EnumValues property sets to "0" and
               // the CP's device properties set to "2".
               newOpcNode = new OpcUAVariableNode(nodeIdLocal,
                                                  displayName,
                                                  nameSpaceIndex,
                                                  alternateNameSpaceIndex,
                                                  nodeId,
                                                  dataTypeNodeIdLocal,
                                                  parentNodeIdLocal,
                                                  description,
                                                  OpcConstants.VariableAccessLevel.ReadOnly,
                                                  -1/*valueRank*/,
                                                  null,
                                                  isStandardNode);
               break;
            }
            case OpcConstants.OpcUANodeTypes.UADataType:
            {
               // Data types made here do not use the description, standard or abstract arguments:
               // they are always standard and abstract with an empty description.
               newOpcNode = new OpcUADataTypeNode(nodeIdLocal,
                                                  displayName,
                                                  nameSpaceIndex,
                                                  nodeId,
                                                  "",
                                                  true,
                                                  true);
               break;
            }
            default:
            {
               // An unsupported node type throws before AddNewNode, so nothing is registered for
               // it.
               throw new NotImplementedException("Unknown OPC UA Node type: " + nodeType.ToString());
            }
         }
         AddNewNode(nodeIdLocal, newOpcNode, needAlias);

         return newOpcNode;
      }

      /// <summary>
      /// The only place that writes to both collections: it rejects null, refuses an id that is
      /// already registered, stores the node, and appends it to the alias list when the caller asks
      /// or the node reports HasAlias.
      /// </summary>
      private static void AddNewNode(String nodeIdLocal, AbstractOpcUANode newOpcNode, bool needAlias)
      {
         if (null == newOpcNode)
            throw new ArgumentNullException("newOpcNode");

         // is there already a similar node defined
         if (null != GetKnownNodeIfExist(nodeIdLocal))
         {
            // Duplicates throw instead of overwriting, so no registration can silently replace a
            // node; the message names the clashing id. AddUserNode checks first and throws its own
            // OpcException, so user nodes never reach this line with a taken id.
            throw new InvalidOperationException("There is already such a node (" + nodeIdLocal + ") defined in the known Node List!");
         }

         // The key is the nodeIdLocal argument, not read back from the node, so the lookup key is
         // exactly what the caller passed.
         m_KnownOpcNodes[nodeIdLocal] = newOpcNode;

         // For example, a UA data type from AddOpcTypeToDictionary passes needAlias true and is
         // always listed, while a user node passes false and is listed only if its HasAlias is
         // true.
         if (needAlias || newOpcNode.HasAlias)
         {
            m_NodesRequiringAlias.Add(newOpcNode);
         }
      }
      #endregion Initialization
	}
}
