/*
 * Converts a Graph sequence's steps between XML, an intermediate StepOpns tree and the
 * ISequence/IStep model. Import walks a Steps element and builds one StepOpns per child, handing
 * attributes, name, comment, actions, supervisions and interlocks to their own Opns classes;
 * Export writes the same structure back in the same order. Fill goes from IStep to StepOpns, and
 * Create goes the other way: it adds each step to the sequence, then checks the programming
 * language of its supervisions and interlocks before copying the rest. Below a step, the step
 * number replaces the passed identifier in error reports.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using DolLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class StepOpns
    {
        public StepAttributesOpns Attributes { get; set; }

        public CommentOpns Comment { get; set; }

        /// <summary>
        /// Gates the Comment element in Export and the comment copy in Create.
        /// </summary>
        public bool IsCommentDefined { get; set; }

        /// <summary>
        /// Gates the StepName element in Export and the name copy in Create.
        /// </summary>
        public bool IsStepNameDefined { get; set; }

        public StepNameOpns StepName { get; set; }

        public ActionsTOpns Actions { get; set; }

        /// <summary>
        /// Import and Fill both assign this list, and Export, Create and the validation enumerate
        /// it directly.
        /// </summary>
        public IList<AlarmSupportingLanguageModuleOpns> Supervisions { get; set; }

        public IList<AlarmSupportingLanguageModuleOpns> Interlocks { get; set; }

        /// <summary>
        /// Appends one StepOpns per element child of the current Steps element, in document order.
        /// When the reader is on an empty Steps element the loop ends before any Read.
        /// </summary>
        internal static void Import(XmlReader xmlReader, IList<StepOpns> stepsList, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            if (stepsList == null)
            {
                throw new ArgumentNullException("stepsList");
            }

            // After Skip the reader already sits on the next sibling, so skipRead suppresses the
            // following Read. Without it, a step that directly follows another would be passed
            // over.
            bool skipRead = false;
            while (!(xmlReader.IsEmptyElement && xmlReader.Name == "Steps") && (skipRead || xmlReader.Read()))
            {
                skipRead = false;
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // Each step is read through its own subtree reader so the child import cannot
                    // move past the step's end; Skip then moves the outer reader past the whole
                    // step.
                    XmlReader subtree = xmlReader.ReadSubtree();
                    subtree.MoveToContent();
                    stepsList.Add(Import(subtree, parentUId, DolLanguage.Graph));
                    xmlReader.Skip();
                    skipRead = true;
                }
            }
        }

        /// <summary>
        /// Expects the reader on a Step element. Children must come in a fixed order: optional
        /// StepName, optional Comment, then Actions, Supervisions and Interlocks, each of them
        /// required. Any other element in a required position throws NotSupportedNode with the step
        /// number. Each child is parsed through a subtree reader while the outer reader is skipped
        /// past it.
        /// </summary>
        internal static StepOpns Import(
            XmlReader xmlReader,
            string parentUId,
            DolLanguage language)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            XmlReader subtreeReader;
            StepOpns step = new StepOpns();

            step.Attributes = StepAttributesOpns.Import(xmlReader, parentUId);
            // An absent Number attribute gives 0 here, so error reports then read "0".
            parentUId = step.Attributes.Number.ToString();
            // Moves off the Step start tag onto its first child, where the optional StepName is
            // looked for.
            xmlReader.Read();

            if (xmlReader.Name == "StepName")
            {
                XmlReader subTreeReader = xmlReader.ReadSubtree();
                subTreeReader.MoveToContent();
                step.StepName = StepNameOpns.Import(subTreeReader, parentUId);
                step.IsStepNameDefined = true;
                xmlReader.Skip();
            }

            if (xmlReader.Name == "Comment")
            {
                XmlReader subTreeReader = xmlReader.ReadSubtree();
                subTreeReader.MoveToContent();
                step.Comment = CommentOpns.Import(subTreeReader, parentUId);
                step.IsCommentDefined = true;
                xmlReader.Skip();
            }

            if (xmlReader.Name != "Actions")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedNode", xmlReader.Name, parentUId);
            }

            subtreeReader = xmlReader.ReadSubtree();
            subtreeReader.MoveToContent();
            step.Actions = ActionsTOpns.Import(subtreeReader, parentUId, language);
            xmlReader.Skip();

            if (xmlReader.Name != "Supervisions")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedNode", xmlReader.Name, parentUId);
            }

            subtreeReader = xmlReader.ReadSubtree();
            subtreeReader.MoveToContent();
            step.Supervisions = AlarmSupportingLanguageModuleOpns.ImportList(subtreeReader, parentUId);
            xmlReader.Skip();

            if (xmlReader.Name != "Interlocks")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedNode", xmlReader.Name, parentUId);
            }

            subtreeReader = xmlReader.ReadSubtree();
            subtreeReader.MoveToContent();
            step.Interlocks = AlarmSupportingLanguageModuleOpns.ImportList(subtreeReader, parentUId);
            xmlReader.Skip();

            return step;
        }

        /// <summary>
        /// Wraps all steps in one Steps element, which is still written for an empty list.
        /// </summary>
        public static void Export(
            XmlWriter xmlWriter,
            CompileUnitExportFlags flags,
            IList<StepOpns> stepsList,
            DolLanguage language = DolLanguage.None)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (stepsList == null)
            {
                throw new ArgumentNullException("stepsList");
            }

            xmlWriter.WriteStartElement("Steps");
            foreach (var step in stepsList)
            {
                Export(xmlWriter, flags, step, language);
            }
            xmlWriter.WriteEndElement();
        }

        public static void Export(
            XmlWriter writer,
            CompileUnitExportFlags flags,
            StepOpns step,
            DolLanguage language = DolLanguage.None)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (step == null)
            {
                throw new ArgumentNullException("step");
            }

            // The order written below mirrors the order Import requires, so exported XML can be
            // read back in.
            writer.WriteStartElement("Step");

            //1st Step version 1 attributes are exported.
            StepAttributesOpns.Export(writer, flags, step.Attributes, language);

            //Subsequent Step version 2 elements are exported
            if (step.IsStepNameDefined)
            {
                StepNameOpns.Export(writer, flags, step.StepName, language);
            }

            if (step.IsCommentDefined)
            {
                CommentOpns.Export(writer, flags, step.Comment);
            }

            ActionsTOpns.Export(writer, flags, step.Actions, language);

            // Supervisions and Interlocks are written even when empty, because Import requires
            // both elements.
            writer.WriteStartElement("Supervisions");
            foreach (AlarmSupportingLanguageModuleOpns supervision in step.Supervisions)
            {
                AlarmSupportingLanguageModuleOpns.Export(writer, flags, supervision, language);
            }
            writer.WriteEndElement(); //Supervisions

            writer.WriteStartElement("Interlocks");
            foreach (AlarmSupportingLanguageModuleOpns interlock in step.Interlocks)
            {
                AlarmSupportingLanguageModuleOpns.Export(writer, flags, interlock, language);
            }
            writer.WriteEndElement(); //Interlocks

            writer.WriteEndElement(); //Step
        }

        /// <summary>
        /// A step whose IsMissing is defined and true is added by number only. Any other step gets
        /// its number, name and both time strings, which stay null when they were not defined. Each
        /// added step is then filled by Create, and a validation failure there throws after the
        /// step is already in the sequence.
        /// </summary>
        public static void Create(ISequence sequence, IList<StepOpns> stepList, string parentUId,
            DolLanguage language = DolLanguage.None)
        {
            if (sequence == null)
            {
                throw new ArgumentNullException("sequence");
            }

            if (stepList == null)
            {
                throw new ArgumentNullException("stepList");
            }

            foreach (StepOpns stepOpns in stepList)
            {
                IStep step = null;
                if (stepOpns.Attributes.IsIsMissingDefined && stepOpns.Attributes.IsMissing)
                {
                    step = sequence.AddMissingStep(stepOpns.Attributes.Number);
                }
                else
                {
                    step = sequence.AddStep(
                        stepOpns.Attributes.Number,
                        stepOpns.Attributes.Name,
                        stepOpns.Attributes.WarningTime,
                        stepOpns.Attributes.MaxStepTime);
                }

                Create(step, stepOpns, parentUId, language);
            }
        }

        /// <summary>
        /// Checks modules in list order and returns false at the first module whose programming
        /// language IsLanguageValid rejects. That module's type is then left in slot 3, along with
        /// whatever the helper wrote to outMessageId.
        /// </summary>
        private static bool IsValidLanguageModule(
            IList<AlarmSupportingLanguageModuleOpns> supportedModules,
            DolLanguage languageInNetwork,
            out string outMessageId,
            MultilingualText[] outMessageParams)
        {
            // Gives the out parameter a value for an empty list, where the loop does not run.
            outMessageId = "";
            foreach (var supportingModule in supportedModules)
            {
                outMessageParams[3] = supportingModule.Type.ToString();
                FlgNetOpnsImpl flagNet = null;

                if (supportingModule.IsFlgNetDefined)
                {
                    flagNet = supportingModule.FlgNet as FlgNetOpnsImpl;
                }

                if (!OpnsStaticHelper2.IsLanguageValid(flagNet, supportingModule.Attributes.ProgrammingLanguage,
                    languageInNetwork, out outMessageId, outMessageParams))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Slots 4 and 5 carry the step number and name for the error message. Supervisions are
        /// checked before interlocks, so the first failing supervision is the one reported.
        /// </summary>
        private static bool IsValid(StepOpns stepOpns, DolLanguage languageInNetwork,
            out string outMessageId, MultilingualText[] outMessageParams)
        {
            outMessageParams[4] = stepOpns.Attributes.Number.ToString();
            outMessageParams[5] = (MultilingualText)stepOpns.Attributes.Name;

            if (!IsValidLanguageModule(stepOpns.Supervisions, languageInNetwork, out outMessageId, outMessageParams))
            {
                return false;
            }
            if (!IsValidLanguageModule(stepOpns.Interlocks, languageInNetwork, out outMessageId, outMessageParams))
            {
                return false;
            }

            return true;
        }

        public static void Create(IStep step, StepOpns stepOpns, string parentUId,
            DolLanguage language = DolLanguage.None)
        {
            if (step == null)
            {
                throw new ArgumentNullException("step");
            }

            if (stepOpns == null)
            {
                throw new ArgumentNullException("stepOpns");
            }

            string outMessageId;
            // Six slots, because IsValid and IsValidLanguageModule write at indices up to 5.
            MultilingualText[] outMessageParams = new MultilingualText[6];

            // Validation runs before anything is copied onto the step, so a rejected step receives
            // no attributes, name, comment, actions or modules.
            if (!IsValid(stepOpns, language, out outMessageId, outMessageParams))
            {
                throw new UserException("FeedbackOpenness", outMessageId, outMessageParams);
            }

            StepAttributesOpns.Create(step, stepOpns.Attributes);

            parentUId = stepOpns.Attributes.Number.ToString();

            if (stepOpns.IsStepNameDefined)
            {
                step.MultilingualName = StepNameOpns.Create(stepOpns.StepName, parentUId);
            }

            if (stepOpns.IsCommentDefined)
            {
                step.Comment = CommentOpns.Create(stepOpns.Comment, parentUId);
            }

            ActionsTOpns.Create(step.ActionList, stepOpns.Actions, parentUId);


            foreach (AlarmSupportingLanguageModuleOpns supervision in stepOpns.Supervisions)
            {
                // Each module is appended with the network language type mapped from its own
                // ProgrammingLanguage attribute and is then created with DolLanguage.None.
                IAlarmSupportingLanguageModule alarmLanguageModule =
                    step.AppendSupervision(OpnsStaticHelper2.GetNetworkLanguageType(supervision.Attributes.ProgrammingLanguage));

                AlarmSupportingLanguageModuleOpns.Create(
                    alarmLanguageModule,
                    supervision,
                    parentUId,
                    DolLanguage.None);//No Languages for supervision
            }

            foreach (AlarmSupportingLanguageModuleOpns interlock in stepOpns.Interlocks)
            {
                IAlarmSupportingLanguageModule alarmLanguageModule =
                    step.AppendInterlock(OpnsStaticHelper2.GetNetworkLanguageType(interlock.Attributes.ProgrammingLanguage));

                AlarmSupportingLanguageModuleOpns.Create(
                    alarmLanguageModule,
                    interlock,
                    parentUId,
                    DolLanguage.None); //No Languages of an interlock
            }
        }

        /// <summary>
        /// Builds the intermediate form from a model step. A StepName is filled only when
        /// GraphOpns.Version equals "V5.0" and the step has names; a Comment is filled whenever the
        /// step has comment entries. Each Is...Defined flag follows whether the converted text list
        /// holds entries.
        /// </summary>
        public static StepOpns Fill(IStep step, DolLanguage language = DolLanguage.None)
        {
            if (step == null)
            {
                throw new ArgumentNullException("step");
            }

            StepOpns stepOpns = new StepOpns();

            stepOpns.Attributes =
                StepAttributesOpns.Fill(step.Number, step.Name, step.IsInitial, step.MaxStepTime, step.WarningTime);

            if (GraphOpns.Version == "V5.0" && step.MultilingualName != null && step.MultilingualName.Count > 0)
            {
                stepOpns.StepName = StepNameOpns.Fill(step.MultilingualName, language);
                stepOpns.IsStepNameDefined = stepOpns.StepName.IsMultiLanguageTexListDefined;
            }


            if (step.Comment != null && step.Comment.Count > 0)
                {
                stepOpns.Comment = CommentOpns.Fill(step.Comment, language);
                stepOpns.IsCommentDefined = stepOpns.Comment.CommentT.IsMultiLanguageTexListDefined;
                }

            stepOpns.Actions = ActionsTOpns.Fill(step.ActionList, language);
            stepOpns.Supervisions = AlarmSupportingLanguageModuleOpns.Fill(
                step.Supervisions, AlarmSupportingLanguageModuleType.Supervision, language);
            stepOpns.Interlocks = AlarmSupportingLanguageModuleOpns.Fill(
                step.Interlocks, AlarmSupportingLanguageModuleType.Interlock, language);
            return stepOpns;
        }

        /// <summary>
        /// Null input throws; an empty list gives an empty result, and step order is kept.
        /// </summary>
        public static IList<StepOpns> Fill(IList<IStep> steps, DolLanguage language = DolLanguage.None)
        {
            if (steps == null)
            {
                throw new ArgumentNullException("steps");
            }

            IList<StepOpns> stepList = new List<StepOpns>();
            if (steps != null && steps.Count > 0)
            {
                foreach (IStep step in steps)
                {
                    stepList.Add(Fill(step, language));
                }
            }

            return stepList;
        }
    }
}
