/*
 * Holds the attribute set of one sequence step and moves it between XML attributes, this object
 * and an IStep. Import reads and type-checks the attributes of the reader's current element. Fill
 * builds the same object from step values, Export writes it back as attributes, and Create applies
 * it to a step. Each optional value is paired with an Is...Defined flag, and Export writes an
 * optional attribute only when its flag is set, so an attribute that was absent stays absent on a
 * round trip.
 */
using System;
using System.Xml;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.Interfaces.Rule;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using DolLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class StepAttributesOpns
    {
        /// <summary>
        /// Set only by Import, and only when the IsMissing attribute is present and parses. Fill
        /// leaves it false, so steps filled from a model never export IsMissing.
        /// </summary>
        public bool IsIsMissingDefined { get; set; }

        public bool IsMissing { get; set; }

        /// <summary>
        /// Has no defined flag: an absent or empty Number attribute leaves it at 0, and Export
        /// writes it in every case.
        /// </summary>
        public int Number { get; set; }

        public bool Init { get; set; }

        /// <summary>
        /// Fill sets this to true for every step, so filled steps export Init; Import sets it only
        /// when the attribute is present.
        /// </summary>
        public bool IsInitDefined { get; set; }

        public String Name { get; set; }

        /// <summary>
        /// Kept as raw attribute text; nothing here parses it or checks its range.
        /// </summary>
        public String MaxStepTime { get; set; }

        public bool IsMaxStepTimeDefined { get; set; }

        public String WarningTime { get; set; }

        public bool IsWarningTimeDefined { get; set; }

        /// <summary>
        /// Reads from the element the reader is positioned on and does not move the reader. An
        /// empty or absent optional attribute is left undefined. A present value that fails to
        /// parse throws a UserException that names the attribute, the expected type, the bad text
        /// and the identifier. For example IsMissing="yes" fails Boolean.TryParse and throws, while
        /// "True" or "false" parse because TryParse ignores case.
        /// </summary>
        public static StepAttributesOpns Import(XmlReader xmlReader, String parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            StepAttributesOpns attributes = new StepAttributesOpns();

            string isMissingString = xmlReader.GetAttribute("IsMissing");
            if (!String.IsNullOrEmpty(isMissingString))
            {
                bool isMissing;
                if (!Boolean.TryParse(isMissingString, out isMissing))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType",
                        "IsMissing", "Bool", isMissingString, parentUId);
                }

                attributes.IsMissing = isMissing;
                attributes.IsIsMissingDefined = true;
            }

            string numberString = xmlReader.GetAttribute("Number");
            // From here on, every error report carries the Number attribute text as its identifier
            // in place of the passed parentUId, including the report for a Number that fails to
            // parse.
            parentUId = numberString;
            if (!String.IsNullOrEmpty(numberString))
            {
                int number;
                if (!Int32.TryParse(numberString, out number))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType",
                        "Number", "Integer", numberString, parentUId);
                }

                attributes.Number = number;
            }

            string initializeString = xmlReader.GetAttribute("Init");
            if (!String.IsNullOrEmpty(initializeString))
            {
                bool initialize;
                if (!Boolean.TryParse(initializeString, out initialize))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType",
                        "Init", "Bool", initializeString, parentUId);
                }

                attributes.Init = initialize;
                attributes.IsInitDefined = true;
            }

            // Name is the only required attribute here; an absent or empty value throws
            // MissingAttribute with the element's name.
            attributes.Name = xmlReader.GetAttribute("Name");
            if (String.IsNullOrEmpty(attributes.Name))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute",
                    "Name", xmlReader.Name, parentUId);
            }
            // A name that passed the presence check is also passed to the shared name check for a
            // Step.
            OpnsStaticHelper.CheckForName(attributes.Name, "Name", "Step", parentUId);

            // The XML attribute is MaximumStepTime while the property is MaxStepTime.
            attributes.MaxStepTime = xmlReader.GetAttribute("MaximumStepTime");
            if (!string.IsNullOrEmpty(attributes.MaxStepTime))
            {
                attributes.IsMaxStepTimeDefined = true;
            }

            attributes.WarningTime = xmlReader.GetAttribute("WarningTime");
            if (!string.IsNullOrEmpty(attributes.WarningTime))
            {
                attributes.IsWarningTimeDefined = true;
            }

            return attributes;
        }

        /// <summary>
        /// Builds attributes from model values. Init counts as defined whatever its value, while
        /// each time string is stored and flagged only when it is non-empty.
        /// </summary>
        public static StepAttributesOpns Fill(int number, String name, bool init, String maxStepTime, String warningTime)
        {
            var attributes = new StepAttributesOpns();

            attributes.Number = number;
            attributes.Name = name;
            attributes.Init = init;
            attributes.IsInitDefined = true;

            if (!String.IsNullOrEmpty(maxStepTime))
            {
                attributes.MaxStepTime = maxStepTime;
                attributes.IsMaxStepTimeDefined = true;
            }

            if (!String.IsNullOrEmpty(warningTime))
            {
                attributes.WarningTime = warningTime;
                attributes.IsWarningTimeDefined = true;
            }

            return attributes;
        }


        /// <summary>
        /// Writes onto an element the caller has already opened, in a fixed order; Number and Name
        /// are written in every case. Booleans are lower-cased, so True becomes "true", which
        /// Boolean.TryParse reads back on import.
        /// </summary>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, StepAttributesOpns attributes,
            DolLanguage language = DolLanguage.None)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }

            if (attributes.IsIsMissingDefined)
            {
                writer.WriteAttributeString("IsMissing", attributes.IsMissing.ToString().ToLowerInvariant());
            }
            writer.WriteAttributeString("Number", attributes.Number.ToString());

            if (attributes.IsInitDefined)
            {
                writer.WriteAttributeString("Init", attributes.Init.ToString().ToLowerInvariant());
            }

            writer.WriteAttributeString("Name", attributes.Name);

            if (attributes.IsMaxStepTimeDefined)
            {
                writer.WriteAttributeString("MaximumStepTime", attributes.MaxStepTime);
            }

            if (attributes.IsWarningTimeDefined)
            {
                writer.WriteAttributeString("WarningTime", attributes.WarningTime);
            }
        }

        /// <summary>
        /// Only the Init value reaches the step here; number, name and times go to the sequence's
        /// AddStep in StepOpns.Create.
        /// </summary>
        public static void Create(IStep step, StepAttributesOpns stepAttributesOpns)
        {
            if (step == null)
            {
                throw new ArgumentNullException("step");
            }

            if (stepAttributesOpns == null)
            {
                throw new ArgumentNullException("stepAttributesOpns");
            }

            if (stepAttributesOpns.IsInitDefined)
            {
                step.IsInitial = stepAttributesOpns.Init;
            }
        }

    }
}
