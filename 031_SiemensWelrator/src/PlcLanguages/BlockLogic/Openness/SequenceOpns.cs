/*
 * Holds a sequence's title, comment, steps, transitions, branches and connections, and moves them
 * between XML, this model and the ISequence object model. Import reads the children in a fixed
 * order: optional Title, optional Comment, then required Steps, Transitions, Branches and
 * Connections. Export writes them in that same order inside a Sequence element. Fill builds an
 * instance from an ISequence, and Create applies one back, creating steps, transitions, branches
 * and connections in that order. The IsTitleDefined and IsCommentDefined flags, not null checks,
 * decide whether the optional parts are written or applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOL.EOM;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.BlockRef;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.BlockMembersEOM;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.ElementExtensionEOM;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.ElementsEOM;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.ErrorsHandlingEOM;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The four lists stay null until Import or Fill sets them; Title and Comment count as present
    /// only when their Defined flag is true.
    /// </summary>
    public class SequenceOpns
    {
        public TitleOpns Title { get; set; }
        public bool IsTitleDefined { get; set; }
        public CommentOpns Comment { get; set; }
        public bool IsCommentDefined { get; set; }
        public IList<StepOpns> Steps { get; set; }
        public IList<TransitionOpns> Transitions { get; set; }
        public IList<BranchOpns> Branches { get; set; }
        public IList<ConnectionOpns> Connections { get; set; }

        /// <summary>
        /// Expects the reader on the Sequence element. Each section is read through a subtree
        /// reader and then skipped, so the outer reader sits on the next sibling before the next
        /// name check. A missing required section, or zero Steps or Connections, throws a
        /// UserException naming the node and parentUId.
        /// </summary>
        internal static SequenceOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            SequenceOpns sequenceOpns = new SequenceOpns();
            xmlReader.Read(); // Move to the first child

            if (xmlReader.Name == "Title")
            {
                var subXmlReaderTitle = xmlReader.ReadSubtree();
                subXmlReaderTitle.MoveToContent();
                sequenceOpns.Title = TitleOpns.Import(subXmlReaderTitle, parentUId);
                sequenceOpns.IsTitleDefined = true;
                xmlReader.Skip();
            }
            // Comment is only recognised after Title. A Comment placed before Title is imported,
            // but the reader then sits on Title, and the Steps check throws.
            if (xmlReader.Name == "Comment")
            {
                var subXmlReaderComment = xmlReader.ReadSubtree();
                subXmlReaderComment.MoveToContent();
                sequenceOpns.Comment = CommentOpns.Import(subXmlReaderComment, parentUId);
                sequenceOpns.IsCommentDefined = true;
                xmlReader.Skip();
            }
            // From here the order is fixed: Steps, Transitions, Branches, Connections. Any other
            // element in one of these positions, or a missing one, throws.
            if (!xmlReader.Name.Equals("Steps"))
            {
                throw new Automation.CommonServices.UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode",
                    (MultilingualText)"Steps", (MultilingualText)parentUId);
            }
            sequenceOpns.Steps = new List<StepOpns>();
            XmlReader subXmlReaderSteps = xmlReader.ReadSubtree();
            subXmlReaderSteps.MoveToContent();
            StepOpns.Import(subXmlReaderSteps, sequenceOpns.Steps, parentUId);
            // Skip moves the outer reader past the whole Steps element, so its Name now reflects
            // the following sibling.
            xmlReader.Skip();

            // Transitions and Branches may be empty, but a sequence must contain at least one Step
            // and, further down, at least one Connection.
            if (sequenceOpns.Steps == null || sequenceOpns.Steps.Count == 0)
            {
                throw new Automation.CommonServices.UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode",
                    (MultilingualText)"Step", (MultilingualText)parentUId);
            }

            if (!xmlReader.Name.Equals("Transitions"))
            {
                throw new Automation.CommonServices.UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode",
                    (MultilingualText)"Transitions", (MultilingualText)parentUId);
            }
            sequenceOpns.Transitions = new List<TransitionOpns>();
            XmlReader subXmlReaderTransitions = xmlReader.ReadSubtree();
            subXmlReaderTransitions.MoveToContent();
            TransitionOpns.Import(subXmlReaderTransitions, sequenceOpns.Transitions, parentUId);
            xmlReader.Skip();

            if (!xmlReader.Name.Equals("Branches"))
            {
                throw new Automation.CommonServices.UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode",
                    (MultilingualText)"Branches", (MultilingualText)parentUId);
            }
            sequenceOpns.Branches = new List<BranchOpns>();
            XmlReader subXmlReaderBranch = xmlReader.ReadSubtree();
            subXmlReaderBranch.MoveToContent();
            BranchOpns.Import(subXmlReaderBranch, sequenceOpns.Branches, parentUId);
            xmlReader.Skip();

            if (!xmlReader.Name.Equals("Connections"))
            {
                throw new Automation.CommonServices.UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode",
                    (MultilingualText)"Connections", (MultilingualText)parentUId);
            }
            sequenceOpns.Connections = new List<ConnectionOpns>();
            var subXmlReaderConnections = xmlReader.ReadSubtree();
            subXmlReaderConnections.MoveToContent();
            ConnectionOpns.Import(subXmlReaderConnections, sequenceOpns.Connections, parentUId);
            xmlReader.Skip();

            if (sequenceOpns.Connections == null || sequenceOpns.Connections.Count == 0)
            {
                throw new Automation.CommonServices.UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode",
                    (MultilingualText)"Connection", (MultilingualText)parentUId);
            }

            return sequenceOpns;
        }

        /// <summary>
        /// Title and Comment are written only when flagged. The four lists are always handed to
        /// their exporters, and language is passed to steps, branches and connections but not to
        /// transitions.
        /// </summary>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, SequenceOpns sequence,
            ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }
            if (sequence == null)
            {
                throw new ArgumentNullException(nameof(sequence));
            }

            writer.WriteStartElement("Sequence");

            if (sequence.IsTitleDefined)
            {
                TitleOpns.Export(writer, flags, sequence.Title);
            }
            if (sequence.IsCommentDefined)
            {
                CommentOpns.Export(writer, flags, sequence.Comment);
            }

            StepOpns.Export(writer, flags, sequence.Steps, language);
            TransitionOpns.Export(writer, flags, sequence.Transitions);
            BranchOpns.Export(writer, flags, sequence.Branches, language);
            ConnectionOpns.Export(writer, flags, sequence.Connections, language);

            writer.WriteEndElement(); // </Sequence>
        }

        /// <summary>
        /// Builds onto an existing ISequence. Connections are created last, after steps,
        /// transitions and branches, and only ConnectionOpns.Create receives unmngdCons.
        /// </summary>
        public static void Create(ISequence sequence, SequenceOpns sequenceOpns,
            Dictionary<int, List<System.Tuple<ISequence, IConnectable>>> unmngdCons, string parentUId, ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            if (sequence == null)
            {
                throw new ArgumentNullException(nameof(sequence));
            }
            if (sequenceOpns == null)
            {
                throw new ArgumentNullException(nameof(sequenceOpns));
            }

            if (sequenceOpns.IsTitleDefined)
            {
                sequence.Title = TitleOpns.Create(sequenceOpns.Title, parentUId);
            }
            if (sequenceOpns.IsCommentDefined)
            {
                sequence.Comment = CommentOpns.Create(sequenceOpns.Comment, parentUId);
            }
            
            StepOpns.Create(sequence, sequenceOpns.Steps, parentUId, language);
            TransitionOpns.Create(sequence, sequenceOpns.Transitions, parentUId, language);
            BranchOpns.Create(sequence, sequenceOpns.Branches, parentUId);
            ConnectionOpns.Create(sequence, sequenceOpns.Connections, unmngdCons, parentUId);
        }

        /// <summary>
        /// Title and Comment are taken only when the source holds at least one entry; otherwise
        /// their Defined flags stay false and they are skipped on export.
        /// </summary>
        public static SequenceOpns Fill(ISequence sequence, ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            if (sequence == null)
            {
                throw new ArgumentNullException(nameof(sequence));
            }

            SequenceOpns opns = new SequenceOpns();

            if (sequence.Title != null && sequence.Title.Count > 0)
            {
                opns.Title = TitleOpns.Fill(sequence.Title, language);
                opns.IsTitleDefined = true;
            }
            
            if (sequence.Comment != null && sequence.Comment.Count > 0)
            {
                // comments are not stored in a separate language, that's why ProgrammingLanguage is set to Unknown
                opns.Comment = CommentOpns.Fill(sequence.Comment, ProgrammingLanguage.Unknown);
                // The flag comes from the filled comment rather than being set to true, so a
                // comment whose multilingual text list is not defined is neither exported nor
                // created.
                opns.IsCommentDefined = opns.Comment.CommentT.IsMultiLanguageTexListDefined;
            }

            opns.Steps = StepOpns.Fill(sequence.Steps, language);
            opns.Transitions = TransitionOpns.Fill(sequence.Transitions, language);
            opns.Branches = BranchOpns.Fill(sequence.Branches);
            // The connection list is built from both the sequence's connections and its jumps.
            opns.Connections = ConnectionOpns.Fill(sequence.Connections, sequence.Jumps);

            return opns;
        }

        /// <summary>
        /// Throws on a null list. Otherwise it returns one SequenceOpns per sequence in input
        /// order, or an empty list for an empty input.
        /// </summary>
        public static IList<SequenceOpns> Fill(IList<ISequence> sequences, ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            if (sequences == null)
            {
                throw new ArgumentNullException(nameof(sequences));
            }

            IList<SequenceOpns> list = new List<SequenceOpns>();

            if (sequences != null && sequences.Count > 0)
            {
                foreach (var sequence in sequences)
                {
                    list.Add(Fill(sequence, language));
                }
            }
            return list;
        }
    }
}
