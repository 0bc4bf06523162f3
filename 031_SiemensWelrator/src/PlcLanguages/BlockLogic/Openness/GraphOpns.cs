namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.BlockHandling.DOLInternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicApi;
    using Siemens.Welrator.PlcLanguages.BlockLogic.EPCL;
    using Siemens.Welrator.PlcLanguages.BlockLogic.FromEOM;
    using Siemens.Welrator.PlcLanguages.BlockLogic.GraphLDStructure;
    using Siemens.Welrator.PlcLanguages.GraphBlockLogic;
    using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Represents description of the complete graph in OPNS model. Can be used to traverse through the SFC graph, which was exported to Xml format.
    /// </summary>
    public class GraphOpns
    {
        /// <summary>
        /// Gets or sets the pre-initialization operation.
        /// </summary>
        public PermanentOperationsTOpns PreOperation { get; set; }

        /// <summary>
        /// Gets or sets the description of the SFC graph and its elements: steps, transitions, alternatives, etc.
        /// </summary>
        public IList<SequenceOpns> Sequences { get; set; }

        /// <summary>
        /// Gets or sets the cyclical operation to execute.
        /// </summary>
        public PermanentOperationsTOpns PostOperation { get; set; }

        /// <summary>
        /// Gets or sets the setting of alarms reactions.
        /// </summary>
        public AlarmsSettingsOpns AlarmsSettings { get; set; }

        /// <summary>
        /// Static, so every Fill call overwrites the value for all GraphOpns instances in the
        /// process.
        /// </summary>
        public static string Version { get; set; }

        /// <summary>
        /// Imports the description of the graph from an XmlReader created from a memory stream that contains the "object description in Xml format".
        /// </summary>
        /// <param name="xmlReader">XmlReader created from a memory stream containing the object description.</param>
        /// <returns>Returns a new <see cref="GraphOpns"/> object.</returns>
        internal static GraphOpns Import(XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            GraphOpns graph = new GraphOpns();

            // Moves from the Graph element to its first child. The children must appear in the
            // fixed order PreOperations, one or more Sequence, PostOperations, AlarmsSettings.
            xmlReader.Read();

            // No parent UId is known at graph level, so error messages carry an empty one.
            string parentUId = string.Empty;

            if (xmlReader.Name != "PreOperations")
            {
                throw new UserException(
                     "FeedbackOpenness",
                     "Openness_FeedBack_MissingNode",
                     (MultilingualText)"PreOperations",
                     (MultilingualText)parentUId);
            }

            XmlReader preOperationsXmlReader = xmlReader.ReadSubtree();

            preOperationsXmlReader.MoveToContent();
            graph.PreOperation = PermanentOperationsTOpns.Import(preOperationsXmlReader, parentUId);

            // Skip leaves the reader on the next sibling, so its name can be checked without a
            // Read.
            xmlReader.Skip();

            // At least one Sequence is required. An empty graph is rejected.
            if (xmlReader.Name != "Sequence")
            {
                throw new UserException(
                     "FeedbackOpenness",
                     "Openness_FeedBack_MissingNode",
                     (MultilingualText)"Sequence",
                     (MultilingualText)parentUId);
            }

            graph.Sequences = new List<SequenceOpns>();

            // Consumes consecutive Sequence siblings. The first element with another name ends the
            // list.
            while (xmlReader.Name == "Sequence")
            {
                XmlReader sequenceXmlReader = xmlReader.ReadSubtree();
                sequenceXmlReader.MoveToContent();
                SequenceOpns sequence = SequenceOpns.Import(sequenceXmlReader, parentUId);
                graph.Sequences.Add(sequence);

                xmlReader.Skip();
            }

            // Sequence references can only be validated after every sequence has been read.
            OpnsStaticHelper2.ValidateSequenceReferences(graph.Sequences);

            if (xmlReader.Name != "PostOperations")
            {
                throw new UserException(
                     "FeedbackOpenness",
                     "Openness_FeedBack_MissingNode",
                     (MultilingualText)"PostOperations",
                     (MultilingualText)parentUId);
            }

            XmlReader postOperationsXmlReader = xmlReader.ReadSubtree();
            postOperationsXmlReader.MoveToContent();
            graph.PostOperation = PermanentOperationsTOpns.Import(postOperationsXmlReader, parentUId);

            xmlReader.Skip();

            if (xmlReader.Name != "AlarmsSettings")
            {
                throw new UserException(
                     "FeedbackOpenness",
                     "Openness_FeedBack_MissingNode",
                     (MultilingualText)"AlarmsSettings",
                     (MultilingualText)parentUId);
            }

            XmlReader alarmsSettingsXmlReader = xmlReader.ReadSubtree();
            alarmsSettingsXmlReader.MoveToContent();
            graph.AlarmsSettings = AlarmsSettingsOpns.Import(alarmsSettingsXmlReader, parentUId);

            xmlReader.Skip();

            return graph;
        }

        ///  <summary>
        ///  Exports the description of the graph to an XmlWriter which writes to an output stream that contains the graph description.
        ///  </summary>
        /// <param name="xmlWriter">Destination XML writer.</param>
        /// <param name="flags">Export flags, e.g 'IncludingBrokenInterConnections'.</param>
        /// <param name="graph">The graph</param>
        /// <param name="language">The export language.</param>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, GraphOpns graph, ProgrammingLanguage language = ProgrammingLanguage.Unspecified)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            // Export writes the fixed Graph namespace, and the child order matches what Import
            // expects.
            xmlWriter.WriteStartElement("Graph", "http://www.plc-openness.example/automation/Openness/SW/NetworkSource/Graph/v6");

            PermanentOperationsTOpns.Export(xmlWriter, flags, graph.PreOperation, language);
            foreach (SequenceOpns sequence in graph.Sequences)
            {
                SequenceOpns.Export(xmlWriter, flags, sequence, language);
            }

            PermanentOperationsTOpns.Export(xmlWriter, flags, graph.PostOperation, language);
            AlarmsSettingsOpns.Export(xmlWriter, flags, graph.AlarmsSettings);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Fills the graph (DOM) representation by using the given OPNS.
        /// </summary>
        /// <param name="graphDomainModel">OPNS from which the data are retrieved.</param>
        /// <param name="graphOpns">Graph (DOM) representation which shall be filled.</param>
        /// <param name="compileUnit">Compile unit.</param>
        /// <param name="language">The export language.</param>
        public static void Create(IGraphDomainModel graphDomainModel, GraphOpns graphOpns, ICompileUnit compileUnit, ProgrammingLanguage language = ProgrammingLanguage.Unspecified)
        {
            if (graphDomainModel == null)
            {
                throw new ArgumentNullException("graphDomainModel");
            }

            if (graphOpns == null)
            {
                throw new ArgumentNullException("graphOpns");
            }

            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            string parentUId = string.Empty;

            PermanentOperationsTOpns.Create(graphDomainModel.PreOperations, graphOpns.PreOperation, parentUId, language);

            // Jumps that target steps not yet created are collected here by target step number and
            // resolved once every sequence exists.
            Dictionary<int, List<Tuple<ISequence, IConnectable>>> unmanagedConnections = new Dictionary<int, List<Tuple<ISequence, IConnectable>>>();

            foreach (SequenceOpns sequenceOpns in graphOpns.Sequences)
            {
                ISequence domainModelSequence = graphDomainModel.GraphStructure.AddSequence();
                SequenceOpns.Create(domainModelSequence, sequenceOpns, unmanagedConnections, parentUId, language);
            }

            // Must run after the sequence loop, so that steps from later sequences are available
            // as jump targets.
            FixUnmanagedConnections(graphDomainModel, unmanagedConnections);

            PermanentOperationsTOpns.Create(graphDomainModel.PostOperations, graphOpns.PostOperation, parentUId, language);

            AlarmsSettingsOpns.Create(graphDomainModel.GraphAlarmsSettings, graphOpns.AlarmsSettings, parentUId);
        }

        /// <summary>
        /// Fills the GraphOpns by using the given graph domain model.
        /// </summary>
        /// <param name="graphDomainModel">The graph domain model.</param>
        /// <param name="language">The export language.</param>
        /// <returns>The resulting GraphOpns.</returns>
        public static GraphOpns Fill(IGraphDomainModel graphDomainModel, ProgrammingLanguage language = ProgrammingLanguage.Unspecified)
        {
            if (graphDomainModel == null)
            {
                throw new ArgumentNullException("graphDomainModel");
            }

            GraphOpns graphOpns = new GraphOpns();

            graphOpns.PreOperation = PermanentOperationsTOpns.Fill(graphDomainModel.PreOperations, PermanentOperationsType.PreOperations, language);
            // Stored in a static property, so the last graph filled decides the version for
            // everyone.
            GraphOpns.Version = graphDomainModel.GraphVersion;
            graphOpns.Sequences = SequenceOpns.Fill(graphDomainModel.GraphStructure.Sequences, language);
            graphOpns.PostOperation = PermanentOperationsTOpns.Fill(graphDomainModel.PostOperations, PermanentOperationsType.PostOperations, language);
            graphOpns.AlarmsSettings = AlarmsSettingsOpns.Fill(graphDomainModel.GraphAlarmsSettings);
            return graphOpns;
        }

        /// <summary>
        /// Fixes unmanaged connections in the given graph domain model.
        /// </summary>
        /// <param name="graphDomainModel">The graph domain model.</param>
        /// <param name="unmanagedConnections">A dictionary of unmanaged connections.</param>
        private static void FixUnmanagedConnections(IGraphDomainModel graphDomainModel, Dictionary<int, List<Tuple<ISequence, IConnectable>>> unmanagedConnections)
        {
            // With no pending jumps the step lookup is skipped entirely.
            if (unmanagedConnections.Count == 0)
            {
                // We have nothing to fix
                return;
            }

            foreach (int key in unmanagedConnections.Keys)
            {
                IStep step = null;

                foreach (ISequence sequence in graphDomainModel.GraphStructure.Sequences)
                {
                    // SingleOrDefault throws if one sequence holds two steps with the same number.
                    // The search stops at the first sequence that holds a match.
                    step = sequence.Steps.Where(steps => steps.Number == key).SingleOrDefault();

                    if (step != null)
                    {
                        break;
                    }
                }

                // Jumps to a step number found in no sequence are silently dropped.
                if (step != null)
                {
                    // We found the step, so we can establish all connections
                    foreach (Tuple<ISequence, IConnectable> unmanagedConnection in unmanagedConnections[key])
                    {
                        unmanagedConnection.Item1.AddJump(unmanagedConnection.Item2, step);
                    }
                }
            }
        }
    }
}
