/*
 * Builds the OPC UA safety communication section of a printout in two phases. A data request reads
 * the CPU from its input dictionary and, when the CPU's feature status is Supported, collects
 * provider, consumer, data type and safety note details into nested dictionaries of display
 * strings filed under the id "FOpc". A layout request reads that data object back from a data
 * table and writes it as XML into a new content item of the document. The XML holds a heading,
 * overview tables, then one key-value table per provider and per consumer, or a short note when no
 * data object exists. The CPU, document, writer and dynamic provider and consumer sets live in
 * properties that each request overwrites.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using OpcUa.Itf.Interfaces.PublicDomainObjects;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Client;
using Siemens.Welrator.Safety.OpcUa.Server;
using Siemens.Welrator.Safety.OpcUa.Shared.Interface;
using Siemens.Welrator.Safety.Printing;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.OpcUa.Base.Printing
{
    /// <summary>
    /// Implements the f_opc printing extension.
    /// </summary>
    public class PrintingExtension : AbstractDlc, ISafetyPrintingExtension
    {
        /// <summary>
        /// Key that links the two phases: the data request returns it next to the extracted object,
        /// and the layout request uses it to find that object in the data table and to name the
        /// content item it creates.
        /// </summary>
        public const string DataObjectId = "FOpc";

		/// <summary>
		/// Set on each layout request and used by it alone; the XML content item is created from it
		/// and added back to it when writing ends.
		/// </summary>
		private IClientContentDocument Document { get; set; }
        /// <summary>
        /// Overwritten on every data and layout request from the "Cpu" input entry; it may be null
        /// when that entry is not a CPU, and the support check treats that case as unsupported.
        /// </summary>
        private IFCpu FCpu { get; set; }
        /// <summary>
        /// The writer that every Write helper targets; it is valid only between its creation and
        /// its hand-back within one layout request.
        /// </summary>
        private XmlWriter XmlWriter { get; set; }

        /// <summary>
        /// Created once in OnPostAttach and reused for every request, so a request that arrives
        /// before attachment would find these helpers unset.
        /// </summary>
        private PrintDataExtractor Extractor { get; set; }
        private PrintDataVisualizer Visualizer { get; set; }
        private PrintDataChecker Checker { get; set; }

        /// <summary>
        /// Filled by ExtractDataObject before the detail dictionaries are built, because the
        /// provider and consumer detail extraction reads these sets to fill the "Dynamic F-IDs
        /// configured" entries.
        /// </summary>
        private HashSet<IFOpcUaProvider> DynamicProviders { get; set; }
        private HashSet<IFOpcUaConsumer> DynamicConsumers { get; set; }
        
        /// <summary>
        /// The constructor is private, so instances cannot be created with new from outside this
        /// class.
        /// </summary>
        private PrintingExtension()
        {}

        /// <summary>
        /// Registers the two services that CoreContext and TreeBuilder later resolve, then creates
        /// the extraction, formatting and checking helpers shared by all requests.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<ICoreContext>(Dlcs.CoreContext);
            Register<ITreeBuilder>(Dlcs.TreeBuilderService);

            // The extractor reads raw values, the visualizer turns them into display strings, and
            // the checker produces the safety notes.
            Extractor = new PrintDataExtractor();
		    Visualizer = new PrintDataVisualizer();
		    Checker = new PrintDataChecker();
        }
        
        /// <summary>
        /// Both properties call Resolve on every access instead of caching, so they depend on the
        /// registrations made in OnPostAttach.
        /// </summary>
        protected ICoreContext CoreContext => Resolve<ICoreContext>();
		private ITreeBuilder TreeBuilder => Resolve<ITreeBuilder>();

        /// <summary>
        /// Data phase: output stays null unless the CPU supports the feature, and even then the
        /// "DataObject" entry can be null when the CPU has no providers and no consumers; the
        /// method returns true unless it throws.
        /// </summary>
        public bool HandleDataRequest(object input, out object output)
        {
            output = null;

            var inputDictionary = (IDictionary<string, object>)input;
            // The indexer throws if the input has no "Cpu" key, while the "as" cast yields null
            // for a value of another type, which IsPrintingSupported then rejects.
            FCpu = inputDictionary["Cpu"] as IFCpu;

            // Only a supported CPU gets extraction, because ExtractDataObject dereferences FCpu
            // and its failsafe program without null checks.
            if (IsPrintingSupported())
            {
                output = new Dictionary<string, object>
                {
                    {"DataObjectId", DataObjectId},
                    {"DataObject", ExtractDataObject()}
                };
            }

            // The result is true in both branches; whether data was produced shows only through
            // output.
            return true;
        }

        /// <summary>
        /// Layout phase: it expects the input keys "Cpu", "Document" and "DataTable", and it writes
        /// the section either way, with full tables when the data table holds a dictionary under
        /// DataObjectId and a "not defined" note otherwise.
        /// </summary>
        public bool HandleLayoutRequest(object input, out object output)
        {
            output = null;

            var inputDictionary = (IDictionary<string, object>)input;
            FCpu = inputDictionary["Cpu"] as IFCpu;
            Document = (IClientContentDocument)inputDictionary["Document"];

            // A missing "DataTable" key throws, and a value that is not a Dictionary<string,
            // object> turns into null, so the TryGetValue call below would fail on it.
            var dataTable = inputDictionary["DataTable"] as Dictionary<string, object>;
            // When the key is absent, TryGetValue leaves dataObject null, which selects the
            // "missing" branch below; the same happens when the data phase stored a null data
            // object.
            dataTable.TryGetValue(DataObjectId, out var dataObject);
            var dataObjectDictionary = dataObject as Dictionary<string, object>;

            // The writer is created before any content is written and stays open until
            // AddClientContentItem at the end, so every element opened below must be closed before
            // then.
            XmlWriter = Document.CreateClientContentItem(DataObjectId);
            
            WriteOpening();

            // Reaching this branch means the data phase stored a non-null object, which it does
            // only when the CPU has at least one provider or consumer.
            if (dataObjectDictionary != null) //printing is supported (by data/cpu)
            {
                var providerDetails = dataObjectDictionary["ProviderDetails"] as
                    List<Dictionary<string, string>>;
                var consumerDetails = dataObjectDictionary["ConsumerDetails"] as
                    List<Dictionary<string, object>>;
                
                // Builds one namespace row per distinct GlobalIndex, keeping the first provider's
                // URI for it; for example, providers with indices "2", "2" and "3" yield two rows,
                // ("2", uri of the first provider) and ("3", its URI).
                var namespaces = providerDetails
                    .DistinctBy(x => x["GlobalIndex"])
                    .Select(x => (x["GlobalIndex"], x["NamespaceUri"]))
                    .ToList();

                var serverDataTypeDetails =
                    dataObjectDictionary["ServerDataTypeDetails"] as
                        Dictionary<string, List<Dictionary<string, string>>>;
                var clientDataTypeDetails =
                    dataObjectDictionary["ClientDataTypeDetails"] as
                        Dictionary<string, List<Dictionary<string, string>>>;

                
                // The order of these calls sets the order of sections in the printout: the level 1
                // heading, the five overviews as level 2 sections, then the per-instance details.
                WriteCommunicationIsPresent();                
                WriteProviderOverview(providerDetails);
                WriteConsumerOverview(consumerDetails);
                WriteNamespaceOverview(namespaces);
                WriteServerDataTypeOverview(serverDataTypeDetails);
                WriteClientDataTypeOverview(clientDataTypeDetails);

                // Details come last and write one key-value table per entry of the same lists the
                // overviews used.
                WriteProviderDetails(providerDetails);
                WriteConsumerDetails(consumerDetails);

            }
            else //printing is unsupported (by data/cpu)
            {
                // The heading is written in this branch as well, so the section title appears even
                // when only the "no communication defined" text follows.
                WriteCommunicationIsMissing();
            }

            WriteEnding();

            // The writer is handed back only after WriteEnding, so the closing marker comment is
            // part of the item.
            Document.AddClientContentItem(XmlWriter);

            return true;
        }

        /// <summary>
        /// Builds the data object from the CPU's failsafe runtime groups; it returns null when the
        /// CPU has no providers and no consumers, so callers must treat a null result as "nothing
        /// to print".
        /// </summary>
        private Dictionary<string, object> ExtractDataObject()
        {
            // Plain trees of the runtime groups are built once here and passed to both dynamic
            // extractions, which avoids building them twice.
            var plainTrees = TreeBuilder.GetPlainTrees(FCpu.FailsafeProgram.Runtimegroups).ToList();

            // These two sets must be assigned before the dictionary below is built, because
            // ExtractProviderDetails and ExtractConsumerDetails read them through the properties
            // rather than through parameters.
            DynamicProviders = Extractor.ExtractDynamicProviders(plainTrees);
			DynamicConsumers = Extractor.ExtractDynamicConsumers(FCpu,plainTrees);
            
			Dictionary<string, object> dataObject = null;
            
            // Materialized only to count them; each Extract method below enumerates
            // FOpcUaProviders or FOpcUaConsumers again on its own.
            var providerList = FCpu.FOpcUaProviders().ToList();
            var consumerList = FCpu.FOpcUaConsumers().ToList();
            
            // A CPU with, for example, zero providers and one consumer still gets a full data
            // object; its provider lists and tables are then empty.
            if (providerList.Count + consumerList.Count > 0)
            {
                // The collection initializer runs these extractions in the order written, and each
                // key here must match the one HandleLayoutRequest reads back.
                dataObject = new Dictionary<string, object>
                {
                    {"ProviderDetails", ExtractProviderDetails()},
                    {"ConsumerDetails", ExtractConsumerDetails()},
                    {"ServerDataTypeDetails", ExtractServerDataTypeDetails()},
                    {"ClientDataTypeDetails", ExtractClientDataTypeDetails()},
                    {"SafetyNotes", ExtractSafetyNotes(DynamicProviders, DynamicConsumers)}
                };
            }
            
            return dataObject;
        }

        /// <summary>
        /// Returns an empty list for an unsupported CPU, otherwise the checker's notes for the CPU
        /// given the dynamic sets; the list is never null.
        /// </summary>
        private List<Dictionary<string, string>> ExtractSafetyNotes(
            HashSet<IFOpcUaProvider> dynamicProviders,
            HashSet<IFOpcUaConsumer> dynamicConsumers)
        {
            var safetyNotes = new List<Dictionary<string, string>>();
            // The support check is repeated here even though the data phase has already checked
            // it.
            if (IsCpuSupported())
            {
                safetyNotes.AddRange(Checker.ReportSafetyNotes(FCpu, Extractor, dynamicProviders, dynamicConsumers));
            }
            return safetyNotes;
        }

        /// <summary>
        /// Printing support is defined solely by CPU support, which gives one place to widen the
        /// condition.
        /// </summary>
        private bool IsPrintingSupported()
        {
            return IsCpuSupported();
        }

        /// <summary>
        /// False for a null CPU, which covers a missing or wrongly typed "Cpu" input entry, and
        /// false for any feature status other than Supported.
        /// </summary>
        private bool IsCpuSupported()
        {
            return FCpu != null && FCpu.FOpcUaFeatureStatus() == FeatureStatus.Supported;
        }

        /// <summary>
        /// Produces one dictionary of display strings per provider in enumeration order; its keys
        /// are the ones WriteProviderOverview and WriteProviderDetails index, so renaming a key
        /// here means renaming it there too.
        /// </summary>
        private List<Dictionary<string, string>> ExtractProviderDetails()
        {
            var providerDetails = new List<Dictionary<string, string>>();
            // Provider members are read with the null-conditional operator, so a null entry passes
            // null values to the visualizer instead of throwing at those reads.
            foreach (var provider in FCpu.FOpcUaProviders().ToList())
            {
                var kvp = new Dictionary<string, string>();
                // The second Visualize argument is a unit suffix; null means no unit, and only
                // ProviderDelay passes one ("µs").
                kvp["Name"] = Visualizer.Visualize(provider?.BrowseName,null);
                kvp["ServerInterface"] = Visualizer.Visualize(Extractor.ExtractProvider_ServerInterface(provider, FCpu), null);
                kvp["NodeId"] = Visualizer.Visualize(provider?.UaNodeId, null);
                kvp["Dynamic F-IDs configured"] = Visualizer.Visualize(Extractor.ExtractProvider_DynamicFIDsConfigured(provider,DynamicProviders), null);
                kvp["SafetyBaseIDConfigured edited manually"] = Visualizer.Visualize(Extractor.ExtractProvider_SafetyBaseIDConfiguredEditedManually(provider), null);
                kvp["OPC UA data type"] = Visualizer.Visualize(Extractor.ExtractProvider_UaSafetyDataType(provider), null);
                kvp["F-compliant PLC data type"] = Visualizer.Visualize(Extractor.ExtractProvider_WelratorSafetyDataType(provider), null);
                kvp["ProviderIdbName"] = Visualizer.Visualize(Extractor.ExtractProvider_ProviderIdbName(provider), null);
                kvp["GlobalIndex"] = Visualizer.Visualize(provider?.GlobalNamespaceIndex,null);
                kvp["NamespaceUri"] = Visualizer.Visualize(provider?.NamespaceUri,null);
                kvp["SafetyData"] = Visualizer.Visualize(provider?.ObjectMapping?.SafetyData, null);
                kvp["NonSafetyData"] = Visualizer.Visualize(provider?.ObjectMapping?.NonSafetyData, null);
                kvp["InputSignals"] = Visualizer.Visualize(provider?.ObjectMapping?.InputSignals, null);
                kvp["OuputSignals"] = Visualizer.Visualize(provider?.ObjectMapping?.OutputSignals, null);
                kvp["SafetyBaseID"] = Visualizer.Visualize(provider?.ObjectMapping?.SafetyBaseId, null);
                kvp["SafetyProviderID"] = Visualizer.Visualize(provider?.ObjectMapping?.SafetyProviderId, null);
                kvp["ProviderIDConfigured"] = Visualizer.Visualize(Extractor.ExtractProvider_ProviderIDConfigured(provider), null);
                kvp["BaseIDConfigured"] = Visualizer.Visualize(Extractor.ExtractProvider_BaseIDConfigured(provider), null);
                kvp["ProviderLevel"] = Visualizer.Visualize(provider?.ProviderLevel, null);
                kvp["StructureSignature"] = Visualizer.Visualize(Extractor.ExtractProvider_StructureSignature(provider), null);
                kvp["StructureSignatureVersion"] = Visualizer.Visualize(provider?.StructureSignatureVersion, null);
                kvp["StructureIdentifier"] = Visualizer.Visualize(provider?.StructureIdentifier, null);
                // The delay is shown with the unit "µs"; all other provider values are shown
                // without a unit.
                kvp["ProviderDelay"] = Visualizer.Visualize(provider?.ProviderDelay, "µs");
                kvp["ServerImplemented"] = Visualizer.Visualize(provider?.ServerImplemented, null);
                kvp["PubSubImplemented"] = Visualizer.Visualize(provider?.PubSubImplemented, null);
                providerDetails.Add(kvp);
            }

            return providerDetails;
        }

        /// <summary>
        /// Like ExtractProviderDetails but with object values: most entries are visualized strings,
        /// while "PassValues" keeps the extractor's raw result, which the writer later reads as a
        /// Dictionary&lt;string, string&gt; of column name to cell text.
        /// </summary>
        private List<Dictionary<string, object>> ExtractConsumerDetails()
        {
            var consumerDetails = new List<Dictionary<string, object>>();
            foreach (var consumer in FCpu.FOpcUaConsumers().ToList())
            {
                // Two entries carry units, ConsumerTimeout in "µs" and ErrorIntervalLimit in
                // "min"; every other entry passes null as the unit.
                var kvp = new Dictionary<string, object>
                {
                    ["Name"] = Visualizer.Visualize(consumer?.BrowseName, null),
                    ["ClientInterface"] = Visualizer.Visualize(Extractor.ExtractConsumer_ClientInterface(consumer, FCpu), null),
                    ["ListName"] = Visualizer.Visualize(Extractor.ExtractConsumer_ListName(consumer, FCpu), null),
                    ["ListEntryName"] = Visualizer.Visualize(consumer?.ListDataNodeName, null),
                    ["ProviderNodeId"] = Visualizer.Visualize(consumer?.OriginNodeId, null),
                    ["Dynamic F-IDs configured"] = Visualizer.Visualize(Extractor.ExtractConsumer_DynamicFIDsConfigured(consumer, DynamicConsumers), null),
                    ["OPC UA data type"] = Visualizer.Visualize(Extractor.ExtractConsumer_UaSafetyDataType(consumer), null),
                    ["F-compliant PLC data type"] = Visualizer.Visualize(Extractor.ExtractConsumer_WelratorSafetyDataType(consumer), null),
                    ["ConsumerIdbName"] = Visualizer.Visualize(Extractor.ExtractConsumer_ConsumerIdbName(consumer), null),
                    ["ProviderIDConfigured"] = Visualizer.Visualize(Extractor.ExtractConsumer_ProviderIDConfigured(consumer), null),
                    ["BaseIDConfigured"] = Visualizer.Visualize(Extractor.ExtractConsumer_BaseIDConfigured(consumer), null),
                    ["ConsumerIDConfigured"] = Visualizer.Visualize(Extractor.ExtractConsumer_ConsumerIDConfigured(consumer), null),
                    ["ProviderLevel"] = Visualizer.Visualize(Extractor.ExtractConsumer_ProviderLevel(consumer), null),
                    ["StructureSignature"] = Visualizer.Visualize(Extractor.ExtractConsumer_StructureSignature(consumer), null),
                    ["StructureSignatureVersion"] = Visualizer.Visualize(consumer?.StructureSignatureVersion, null),
                    ["StructureIdentifier"] = Visualizer.Visualize(consumer.StructureIdentifier, null),
                    ["ConsumerTimeout"] = Visualizer.Visualize(Extractor.ExtractConsumer_ConsumerTimeout(consumer), "µs"),
                    ["OperatorAckNecessary"] = Visualizer.Visualize(Extractor.ExtractConsumer_OperatorAckNecessary(consumer), null),
                    ["ErrorIntervalLimit"] = Visualizer.Visualize(Extractor.ExtractConsumer_ErrorIntervalLimit(consumer), "min"),
                    ["ClientImplemented"] = Visualizer.Visualize(consumer?.ClientImplemented, null),
                    ["PubSubImplemented"] = Visualizer.Visualize(consumer?.PubSubImplemented, null),
                    ["PassValues"] = Extractor.ExtractConsumer_PassValues(consumer)
                };

                consumerDetails.Add(kvp);
            }

            return consumerDetails;
        }

        /// <summary>
        /// Server types come from providers and client types from consumers; both go through the
        /// same de-duplication and table building.
        /// </summary>
        private Dictionary<string, List<Dictionary<string, string>>> ExtractServerDataTypeDetails()
        {
            var dataTypes = GetServerDataTypes().ToList();
            return ExtractDataTypeDetails(dataTypes);
        }

        private Dictionary<string, List<Dictionary<string, string>>> ExtractClientDataTypeDetails()
        {
            var dataTypes = GetClientDataTypes().ToList();
            return ExtractDataTypeDetails(dataTypes);
        }

        /// <summary>
        /// Maps a table title of the form "Name (ConfiguredTypeId)" to one row per direct child, so
        /// nested members of a child are not expanded into rows of their own here; Dictionary.Add
        /// throws if two types yield the same title.
        /// </summary>
        private Dictionary<string, List<Dictionary<string, string>>> ExtractDataTypeDetails(
            List<OpcUaStructuredDataType> dataTypes)
        {
            var dataTypeDetails = new Dictionary<string, List<Dictionary<string, string>>>();

            foreach (var dataType in dataTypes)
            {
                var dataTypeEntryList = new List<Dictionary<string, string>>();
                // Positions start at 1, so a type with three children gets the rows 1, 2 and 3.
                var variableCounter = 1;
                foreach (var variable in dataType.Children)
                {
                    var kvp = new Dictionary<string, string>();
                    kvp["Position"] = Visualizer.Visualize(variableCounter, null);
                    kvp["VariableName"] = Visualizer.Visualize(variable.ParameterName, null);
                    kvp["BaseDataType"] = Visualizer.VisualizeDataType(variable.RuntimeTypeId);
                    // A custom type is shown only when the configured type differs from the
                    // runtime type; an equal pair prints "---", so for example a plain base type
                    // member shows only its base type.
                    kvp["CustomDataType"] = variable.ConfiguredTypeId != variable.RuntimeTypeId
                        ? Visualizer.Visualize(variable.ConfiguredTypeId, null)
                        : "---";

                    dataTypeEntryList.Add(kvp);

                    variableCounter++;
                }

                // The title combines the visualized name and configured type id, so a type with
                // name N and id T becomes the table title "N (T)".
                var dataTypeName = Visualizer.Visualize(dataType?.ParameterName, null);
                var dataTypeId = Visualizer.Visualize(dataType?.ConfiguredTypeId, null);
                var dataTypeDescriptor = $"{dataTypeName} ({dataTypeId})";
                // This key becomes the table title in WriteDataTypeOverview, and dictionary order
                // is the order in which the tables appear.
                dataTypeDetails.Add(dataTypeDescriptor, dataTypeEntryList);
            }

            return dataTypeDetails;
        }

        /// <summary>
        /// Collects the safety data types of all providers that have one and removes duplicates;
        /// providers without a type are skipped.
        /// </summary>
        private IEnumerable<OpcUaStructuredDataType> GetServerDataTypes()
        {
            var providerList = FCpu.FOpcUaProviders();
            // The query is lazy and runs only when GetDistinctDataTypes enumerates it.
            var dataTypes = providerList.Where(p => p.SafetyDataType != null)
                .Select(p => p.SafetyDataType);
				
	        return GetDistinctDataTypes(dataTypes);
        }

        private IEnumerable<OpcUaStructuredDataType> GetClientDataTypes()
        {
            var consumerList = FCpu.FOpcUaConsumers();
            var dataTypes = consumerList.Where(p => p.SafetyDataType != null)
                .Select(p => p.SafetyDataType);
			
	        return GetDistinctDataTypes(dataTypes);
        }

        /// <summary>
        /// Two types count as equal when their full recursive descriptor strings match ordinally;
        /// the first of each group, in provider or consumer order, is kept and the list is
        /// materialized at once.
        /// </summary>
        private IEnumerable<OpcUaStructuredDataType> GetDistinctDataTypes(IEnumerable<OpcUaStructuredDataType> dataTypes)
		{
            // Grouping by descriptor text rather than by reference means two providers that use
            // structurally identical types print a single table.
            return dataTypes
                .GroupBy(d => GetStructureDescriptor(d),StringComparer.Ordinal)
                .Select(d => d.First())
                .ToList();
        }

        /// <summary>
        /// Public entry point that starts the recursion with position 1 and no indentation.
        /// </summary>
        public string GetStructureDescriptor(OpcUaStructuredDataType dataType)
        {
            return GetStructureDescriptor(dataType,1, "");
        }

		/// <summary>
		/// Produces one line per node of the type tree, indented by two spaces per nesting level;
		/// for example, a struct with two scalar children gives three lines, the root at position 1
		/// with no indent and the children at positions 0 and 1 with two spaces each.
		/// </summary>
		private string GetStructureDescriptor(OpcUaStructuredDataType dataType, int positionInParent, string depthPrefix)
		{
			var sb = new StringBuilder();
			
			// Positions and names go through the same visualizer as the printed tables, so the
			// comparison key follows the same formatting.
			var positionStr = Visualizer.Visualize(positionInParent, null);
			
			var name = $"{Visualizer.Visualize(dataType?.ParameterName, null)}";
			var baseDataType = $"{Visualizer.Visualize(dataType?.RuntimeTypeId, null)}";
			// Uses the same "---" rule as ExtractDataTypeDetails, so two types that differ only in
			// whether a member's configured type differs from its runtime type get different
			// descriptors.
			var customDataType = dataType.ConfiguredTypeId != dataType.RuntimeTypeId
				? Visualizer.Visualize(dataType.ConfiguredTypeId, null)
				: "---";
			
			// Each line ends with AppendLine's line break, so lines written at different depths
			// stay separate when concatenated.
			sb.AppendLine($"{depthPrefix}Position={positionStr}; Name={name}; BaseDataType={baseDataType}; CustomDataType={customDataType};");
			
			// Only struct nodes recurse; any other node adds just its own line.
			if (dataType.IsStruct)
			{
				for (int i = 0; i < dataType.Children.Count; i++)
				{
					sb.Append(GetStructureDescriptor(dataType.Children[i],i, $"{depthPrefix}  "));
				}
			}
			
			return sb.ToString();
		}

        #region docx

        /// <summary>
        /// The marker comment is the first thing written into the item, and a page break separates
        /// this section from what precedes it.
        /// </summary>
        private void WriteOpening()
        {
            WriteComment(XmlWriter, @"FOPC.BEGIN");
            WritePageBreak();
        }

        /// <summary>
        /// Writes the level 1 heading that both layout branches start with.
        /// </summary>
        private void WriteCommunicationIsPresent()
        {
            WriteHeader(PrintingResource.ComViaOpc, 1U);
        }

        /// <summary>
        /// Used when no data object was found; writes the same heading followed by one line of
        /// text.
        /// </summary>
        private void WriteCommunicationIsMissing()
        {
			WriteHeader(PrintingResource.ComViaOpc, 1U);
            WriteText(PrintingResource.NoComViaOpcDefined);
        }

        /// <summary>
        /// Four equal 25-width columns; the cell order below must match the leaf order in
        /// RootColumns.
        /// </summary>
        private void WriteProviderOverview(List<Dictionary<string, string>> data)
        {
            WriteHeader(PrintingResource.SafetyProviderOverview, 2U);
            // WriteTable opens the table element, and the Title attribute has to follow at once
            // because XmlWriter accepts attributes only before child content is written.
            WriteTable("Table");
			WriteAttribute("Title", PrintingResource.SafetyProviderInstances);
            WriteElement("RootColumns");
            WriteLeaf("Name", "25");
            WriteLeaf("ProviderIdbName", "25");
            WriteLeaf("ServerInterface", "25");
            WriteLeaf("NodeId", "25");
            WriteEnd();

            // One LeafRow per provider; the final WriteEnd closes the table opened by WriteTable.
            foreach (var rowDict in data)
            {
                WriteElement("LeafRow");
                WriteCell(rowDict["Name"]);
                WriteCell(rowDict["ProviderIdbName"]);
                WriteCell(rowDict["ServerInterface"]);
                WriteCell(rowDict["NodeId"]);
                WriteEnd();
            }

            WriteEnd();
        }

        private void WriteConsumerOverview(List<Dictionary<string, object>> data)
        {
            WriteHeader(PrintingResource.SafetyConsumerOverview, 2U);
            WriteTable("Table");
			WriteAttribute("Title", PrintingResource.SafetyConsumerInstances);
            WriteElement("RootColumns");
            WriteLeaf("Name", "25");
            WriteLeaf("ClientInterface", "25");
            WriteLeaf("ListName", "25");
            WriteLeaf("ListEntryName", "25");
            WriteEnd();

            foreach (var rowDict in data)
            {
                WriteElement("LeafRow");
                WriteCell(rowDict["Name"]);
                WriteCell(rowDict["ClientInterface"]);
                WriteCell(rowDict["ListName"]);
                WriteCell(rowDict["ListEntryName"]);
                WriteEnd();
            }

            WriteEnd();
        }

        /// <summary>
        /// Two columns with widths 25 and 75 holding the namespace index and URI of each tuple
        /// produced in HandleLayoutRequest.
        /// </summary>
        private void WriteNamespaceOverview(List<(string,string)> data)
        {
            WriteHeader(PrintingResource.NamespaceOverview, 2U);
            WriteTable("Table");
			WriteAttribute("Title", PrintingResource.SafetyNamespacesOverview);
            WriteElement("RootColumns");
            WriteLeaf("NamespaceIndex", "25");
            WriteLeaf("NamespaceUri", "75");
            WriteEnd();

            // Item1 is the GlobalIndex and Item2 the NamespaceUri, in the order the tuple was
            // built.
            foreach (var rowTuple in data)
            {
                WriteElement("LeafRow");
                WriteCell(rowTuple.Item1);
                WriteCell(rowTuple.Item2);
                WriteEnd();
            }

            WriteEnd();
        }

        private void WriteServerDataTypeOverview(
            Dictionary<string, List<Dictionary<string, string>>> data)
        {
            WriteHeader(PrintingResource.ProviderUaSafetyDataTypeOverview, 2U);
            WriteDataTypeOverview(data);
        }

        private void WriteClientDataTypeOverview(
            Dictionary<string, List<Dictionary<string, string>>> data)
        {
            WriteHeader(PrintingResource.ConsumerUaSafetyDataTypeOverview, 2U);
            WriteDataTypeOverview(data);
        }

        /// <summary>
        /// Writes one table per data type titled with its dictionary key, and writes nothing when
        /// the dictionary is empty.
        /// </summary>
        private void WriteDataTypeOverview(
            Dictionary<string, List<Dictionary<string, string>>> data)
        {
            foreach (var dataTypeEntry in data)
            {
                WriteTable("Table");
                WriteAttribute("Title", dataTypeEntry.Key);
                WriteElement("RootColumns");
                WriteLeaf("Position", "25");
                WriteLeaf("VariableName", "25");
                WriteLeaf("BaseDataType", "25");
                WriteLeaf("CustomDataType", "25");
                WriteEnd();

                // Looks up the row list by key, which returns the same list as
                // dataTypeEntry.Value.
                foreach(var rowEntry in data[dataTypeEntry.Key])
                {
                    WriteElement("LeafRow");
                    WriteCell(rowEntry["Position"]);
                    WriteCell(rowEntry["VariableName"]);
                    WriteCell(rowEntry["BaseDataType"]);
                    WriteCell(rowEntry["CustomDataType"]);
                    WriteEnd();
                }

                WriteEnd();
            }
        }

        /// <summary>
        /// Writes one key-value table per provider, each holding one root column description and
        /// exactly one LeafRow, so the 23 cells below must stay in step with the 23 leaves of
        /// WriteProviderDetailsRoot.
        /// </summary>
        private void WriteProviderDetails(List<Dictionary<string, string>> data)
        {
            WriteHeader(PrintingResource.SafetyProviderDetails, 2U);

            foreach (var rowDict in data)
            {
                // The Title attribute follows directly, before WriteProviderDetailsRoot writes any
                // child element.
                WriteTable("KeyValue");
                WriteAttribute("Title", rowDict["Name"]);
                // The column descriptions depend on no row data, so every provider table has the
                // same columns.
                WriteProviderDetailsRoot();
                WriteElement("LeafRow");
                WriteCell(rowDict["Name"]);
                WriteCell(rowDict["ServerInterface"]);
                WriteCell(rowDict["NodeId"]);
                WriteCell(rowDict["Dynamic F-IDs configured"]);
                WriteCell(rowDict["SafetyBaseIDConfigured edited manually"]);
                WriteCell(rowDict["OPC UA data type"]);
                WriteCell(rowDict["F-compliant PLC data type"]);
                WriteCell(rowDict["ProviderIdbName"]);
                WriteCell(rowDict["SafetyData"]);
                WriteCell(rowDict["NonSafetyData"]);
                WriteCell(rowDict["InputSignals"]);
                WriteCell(rowDict["OuputSignals"]);
                WriteCell(rowDict["SafetyBaseID"]);
                WriteCell(rowDict["SafetyProviderID"]);
                WriteCell(rowDict["ProviderIDConfigured"]);
                WriteCell(rowDict["BaseIDConfigured"]);
                WriteCell(rowDict["ProviderLevel"]);
                WriteCell(rowDict["StructureSignature"]);
                WriteCell(rowDict["StructureSignatureVersion"]);
                WriteCell(rowDict["StructureIdentifier"]);
                WriteCell(rowDict["ProviderDelay"]);
                WriteCell(rowDict["ServerImplemented"]);
                WriteCell(rowDict["PubSubImplemented"]);
                // The first WriteEnd closes the LeafRow and the second closes the table.
                WriteEnd();
                WriteEnd();
            }
        }

        /// <summary>
        /// Four column groups, each opened by WriteColumnGroup and closed by its own WriteEnd,
        /// inside RootColumns, which the last WriteEnd closes; the leaves carry no width, so
        /// WriteLeaf's default arguments apply.
        /// </summary>
        private void WriteProviderDetailsRoot()
        {
            WriteElement("RootColumns");
            WriteColumnGroup(PrintingResource.General);
            WriteLeaf("Name");
            WriteLeaf("ServerInterface");
            WriteLeaf("NodeId");
            WriteLeaf("Dynamic F-IDs configured");
            WriteLeaf("SafetyBaseIDConfigured edited manually");
            WriteEnd();
            WriteColumnGroup("SafetyData structure definitions");
            WriteLeaf("OPC UA data type");
            WriteLeaf("F-compliant PLC data type");
            WriteEnd();
            WriteColumnGroup("Safety Application Parameter Interface (SAPI)");
            WriteLeaf("ProviderIdbName");
            WriteLeaf("SafetyData");
            WriteLeaf("NonSafetyData");
            WriteLeaf("InputSignals");
            WriteLeaf("OuputSignals");
            WriteLeaf("SafetyBaseID");
            WriteLeaf("SafetyProviderID");
            WriteEnd();
            // These leaf titles carry a "Safety" prefix that the matching data keys lack; the link
            // between title and value rests only on their position.
            WriteColumnGroup("Safety Parameter Interface (SPI)");            
            WriteLeaf("SafetyProviderIDConfigured");
            WriteLeaf("SafetyBaseIDConfigured");
            WriteLeaf("SafetyProviderLevel");
            WriteLeaf("SafetyStructureSignature");
            WriteLeaf("SafetyStructureSignatureVersion");
            WriteLeaf("SafetyStructureIdentifier");
            WriteLeaf("SafetyProviderDelay");
            WriteLeaf("SafetyServerImplemented");
            WriteLeaf("SafetyPubSubImplemented");
            WriteEnd();
            WriteEnd();
        }

        /// <summary>
        /// Same layout as the provider details, but each table's columns end with one extra leaf
        /// per pass value, so consumers with different pass values get different column sets.
        /// </summary>
        private void WriteConsumerDetails(List<Dictionary<string, object>> data)
        {
            WriteHeader(PrintingResource.SafetyConsumerDetails, 2U);

            foreach (var rowDict in data)
            {
                WriteTable("KeyValue");
                // Consumer entries are stored as object, so the title needs a cast; a value that
                // is not a string would throw here.
                WriteAttribute("Title", (string) rowDict["Name"]);
                WriteConsumerDetailsRoot(rowDict);
                WriteElement("LeafRow");
                WriteCell(rowDict["Name"]);
                WriteCell(rowDict["ClientInterface"]);
                WriteCell(rowDict["ListName"]);
                WriteCell(rowDict["ListEntryName"]);
                WriteCell(rowDict["ProviderNodeId"]);
                WriteCell(rowDict["Dynamic F-IDs configured"]);
                WriteCell(rowDict["OPC UA data type"]);
                WriteCell(rowDict["F-compliant PLC data type"]);
                WriteCell(rowDict["ConsumerIdbName"]);
                WriteCell(rowDict["ProviderIDConfigured"]);
                WriteCell(rowDict["BaseIDConfigured"]);
                WriteCell(rowDict["ConsumerIDConfigured"]);
                WriteCell(rowDict["ProviderLevel"]);
                WriteCell(rowDict["StructureSignature"]);
                WriteCell(rowDict["StructureSignatureVersion"]);
                WriteCell(rowDict["StructureIdentifier"]);
                WriteCell(rowDict["ConsumerTimeout"]);
                WriteCell(rowDict["OperatorAckNecessary"]);
                WriteCell(rowDict["ErrorIntervalLimit"]);
                WriteCell(rowDict["ClientImplemented"]);
                WriteCell(rowDict["PubSubImplemented"]);
                // Iterates the same dictionary instance that WriteConsumerDetailsRoot used for the
                // leaf titles, so values line up with the column keys as long as it is not changed
                // in between.
                foreach (var passValue in (Dictionary<string, string>)rowDict["PassValues"])
                    WriteCell(passValue.Value);
                WriteEnd();
                WriteEnd();
            }
        }

        /// <summary>
        /// Takes the row entry because the last column group is built from that consumer's own pass
        /// value keys.
        /// </summary>
        private void WriteConsumerDetailsRoot(Dictionary<string, object> entry)
        {
            WriteElement("RootColumns");
            WriteColumnGroup(PrintingResource.General);
            WriteLeaf("Name");
            WriteLeaf("ClientInterface");
            WriteLeaf("ListName");
            WriteLeaf("ListEntryName");
            WriteLeaf("ProviderNodeId");
            WriteLeaf("Dynamic F-IDs configured");
            WriteEnd();
            WriteColumnGroup("SafetyData structure definitions");
            WriteLeaf("OPC UA data type");
            WriteLeaf("F-compliant PLC data type");
            WriteEnd();
            WriteColumnGroup("Safety Application Parameter Interface (SAPI)");
            WriteLeaf("ConsumerIdbName");
            WriteEnd();
            WriteColumnGroup("Safety Parameter Interface (SPI)");
            WriteLeaf("SafetyProviderIDConfigured");
            WriteLeaf("SafetyBaseIDConfigured");
            WriteLeaf("SafetyConsumerIDConfigured");
            WriteLeaf("SafetyProviderLevel");
            WriteLeaf("SafetyStructureSignature");
            WriteLeaf("SafetyStructureSignatureVersion");
            WriteLeaf("SafetyStructureIdentifier");
            WriteLeaf("SafetyConsumerTimeout");
            WriteLeaf("SafetyOperatorAckNecessary");
            WriteLeaf("SafetyErrorIntervalLimit");
            WriteLeaf("SafetyClientImplemented");
            WriteLeaf("SafetyPubSubImplemented");
            WriteEnd();
            // A consumer with an empty pass value dictionary still gets this group, with no leaves
            // in it.
            WriteColumnGroup("Failsafe substitute values");
            foreach (var passValue in (Dictionary<string, string>)entry["PassValues"])
                WriteLeaf(passValue.Key);
            WriteEnd();
            WriteEnd();
        }
        
		private void WriteColumnGroup(string title)
		{
			BasicPrintContent.WriteColumnGroupDescription(XmlWriter, title);
		}

		/// <summary>
		/// Without a width, it passes the fixed extra arguments "10", "left", "mm" and "true"; with
		/// a width, it passes only that width and leaves the rest to BasicPrintContent.
		/// </summary>
		private void WriteLeaf(string title, string minimumWidth = null)
		{
            if (minimumWidth == null)
            {
                // This path is taken by the key-value detail tables, whose WriteLeaf calls give no
                // width.
                BasicPrintContent.WriteLeafColumnDescription(XmlWriter, title, "10", "left", "mm", "true");
            }
            else
            {
			    BasicPrintContent.WriteLeafColumnDescription(XmlWriter, title, minimumWidth);
            }
		}

		/// <summary>
		/// Entry point for values taken from object dictionaries; only strings can be printed, so a
		/// non-string value, such as a dictionary stored under a key, throws instead of being
		/// written.
		/// </summary>
		private void WriteCell(object objectValue)
		{
			if (objectValue is string value)
			{
				WriteCell(value);
			}
			else
			{
				// A null value also lands here, because the type pattern does not match null.
				throw new InvalidWriteOperationException("Unsupported print format.");
			}
		}

		private void WriteCell(string value)
		{
			BasicPrintContent.WriteTextCellSimpleTextLine(XmlWriter, value);
		}
        
        private void WriteEnding()
        {
            WriteComment(XmlWriter, @"FOPC.END");
        }

        /// <summary>
        /// Opens the table element and leaves it open; each caller must close it with a matching
        /// WriteEnd after its rows.
        /// </summary>
        private void WriteTable(string intendedLayout)
        {
            XmlWriter.WriteStartElement("SingleFragmentTable");
            XmlWriter.WriteAttributeString("IntendedLayout", intendedLayout);
        }

        /// <summary>
        /// Writes a self-contained, empty subsection element whose attributes carry the title and
        /// level; it does not wrap the tables written after it.
        /// </summary>
        private void WriteHeader(string title, uint depth)
        {
            WriteElement("ClientSubsection");
            WriteAttribute("Title", title);
            // The invariant culture keeps the level digits independent of the machine's regional
            // settings.
            WriteAttribute("Level", depth.ToString(CultureInfo.InvariantCulture));
            WriteEnd();
        }

        /// <summary>
        /// Takes the writer as a parameter, while every other helper uses the XmlWriter property.
        /// </summary>
        private void WriteComment(XmlWriter xmlWriter, string comment)
        {
            xmlWriter.WriteComment(comment);
        }

        /// <summary>
        /// Delegates to the shared print content helper so the page break uses the markup that
        /// helper defines.
        /// </summary>
        private void WritePageBreak()
        {
            BasicPrintContent.WritePageBreak(XmlWriter);
        }

        private void WriteText(string value)
        {
            BasicPrintContent.WriteSimpleTextLine(XmlWriter, value);
        }

        /// <summary>
        /// Valid only right after a start element, before any child element or text of that element
        /// is written.
        /// </summary>
        private void WriteAttribute(string name, string value)
        {
            XmlWriter.WriteAttributeString(name, value);
        }

        private void WriteElement(string name)
        {
            XmlWriter.WriteStartElement(name);
        }

        /// <summary>
        /// Closes the innermost open element, so each call pairs with the most recent unclosed
        /// WriteTable or WriteElement.
        /// </summary>
        private void WriteEnd()
        {
            XmlWriter.WriteEndElement();
        }

        #endregion
    }
}
