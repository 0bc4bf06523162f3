using Siemens.Welrator.PlcLanguages.BlockLogic.OpennessInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    /// <summary>
    /// Represents the special text node.
    /// </summary>
    public abstract class SpecialTextOpns : GeneralOpns
    {
        /// <summary>
        /// Gets the constant for the number of strings attribute in the BRIVOBEX language block.
        /// </summary>
        public const string NumAttributeBRIVOBEX = "Num";

        /// <summary>
        /// Initializes a new instance of the <see cref="SpecialTextOpns"/> class.
        /// The constructor is necessary for the serialization (the creation of a copy).
        /// </summary>
        protected SpecialTextOpns()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpecialTextOpns"/> class.
        /// The constructor is necessary for the creation of the OPNS object.
        /// </summary>
        /// <param name="attributes"> The attributes of the language element. </param>
        /// <param name="language"> The language of the <see cref="SpecialTextOpns"/>. </param>
        protected SpecialTextOpns(SpecialTextAttributesOpns attributes, ProgrammingLanguage language)
        {
            this.Attributes = attributes;
            this.Language = language;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpecialTextOpns"/> class.
        /// The constructor is necessary for the creation of the copy.
        /// </summary>
        /// <param name="opns"> The <see cref="SpecialTextOpns"/> for creation the copy. </param>
        protected SpecialTextOpns(SpecialTextOpns opns)
            : base(opns)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpecialTextOpns"/> class.
        /// The constructor is necessary for the creation of the object of type
        /// <see cref="SpecialTextOpns"/> by XmlReader.
        /// </summary>
        /// <param name="xmlReader"> The Xml reader that is positioned at the starting element
        /// of a <see cref="SpecialTextOpns"/> tag. </param>
        /// <param name="language"> The language of the <see cref="SpecialTextOpns"/>. </param>
        /// <param name="parentUId"> The parent UId. </param>
        /// <param name="extraParams">The extra parameter depending on the programming language.</param>
        protected SpecialTextOpns(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // Special text nodes are read only for BRIVOBEX. Other languages are rejected before
            // anything is read.
            if (ProgrammingLanguage.BRIVOBEX != language)
            {
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_NotSupportedNodeForProgrammingLanguage",
                    new MultilingualText[] { xmlReader.Name, OpnsStaticHelper.GetOpnsLanguageName(language) });
            }

            // Import is virtual and runs from the constructor, so derived fields are not yet
            // initialised when it runs.
            this.Import(xmlReader, language, parentUId, extraParams);
        }

        /// <summary>
        /// Creates XML node that serializes the current <see cref="SpecialTextOpns"/> instance.
        /// </summary>
        /// <param name="xmlWriter">The XML writer that writes the XML to.</param>
        /// <param name="flags">Compile unit export flags.</param>
        /// <param name="node">The XML node to check and export.</param>
        protected virtual void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, string node = "NewLine")
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            xmlWriter.WriteStartElement(node);

            this.Attributes.Export(xmlWriter, flags);

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Creates XML node that serializes the current <see cref="SpecialTextOpns"/> instance.
        /// </summary>
        /// <param name="xmlWriter">The XML writer that writes the XML to.</param>
        /// <param name="flags">Compile unit export flags.</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // The default node is NewLine. Derived classes can pass another element name to the
            // protected overload.
            this.Export(xmlWriter, flags, "NewLine");
        }

        /// <summary>
        /// Implements the important SpecialText only for BRIVOBEX language from the XmlReader.
        /// </summary>
        /// <param name="attribute"> The attribute of the BRIVOBEX special text. </param>
        /// <param name="sb"> The string builder for the concatenation special text lines. </param>
        /// <param name="xmlReader"> Xml reader. </param>
        /// <param name="max"> Max of number of strings attribute. </param>
        /// <param name="parentUId"> The parent UId. </param>
        /// <param name="specialText"> The concatenated special text lines. </param>
        public static void ImportBRIVOBEX(SpecialTextAttributesOpns attribute, StringBuilder sb, XmlReader xmlReader, int max, string parentUId, string specialText)
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            if (sb == null)
            {
                throw new ArgumentNullException("sb");
            }

            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // Max must be set before Import, because the NumOfString setter validates against it
            // during Import.
            attribute.Max = max;
            attribute.Import(xmlReader, parentUId);

            // A UId is required for BRIVOBEX special text. The message includes the owner id only when
            // one is known.
            if (!attribute.IsUIdDefined)
            {
                if (!string.IsNullOrEmpty(parentUId))
                {
                    throw new UserException(
                        "FeedbackOpenness",
                        "Openness_FeedBack_MissingAttribute",
                        new MultilingualText[] { "UId", xmlReader.Name, parentUId });
                }

                throw new UserException(
                    "FeedbackOpenness",
                    "Opns_Fbk_MissingAttribute",
                    new MultilingualText[] { "UId", xmlReader.Name });
            }

            // The parameter is a local copy, so the new value is not seen by the caller.
            parentUId = attribute.UId.ToString();

            // The text is repeated once per line in Num. For example, Num=3 with "\n" appends
            // "\n\n\n".
            sb.Append(string.Concat(Enumerable.Repeat(specialText, attribute.NumOfString)));
        }

        /// <inheritdoc/>
        public override bool Equals(object obj, bool isImport)
        {
            var otherObj = obj as SpecialTextOpns;
            // Only the type is checked here. The comparison itself comes from the base class.
            if (otherObj == null)
            {
                return false;
            }

            return base.Equals(obj);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return this.Equals(obj, false);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Represents the attribute body of the special text node.
    /// </summary>
    public abstract class SpecialTextAttributesOpns : GeneralAttributesOpns
    {
        /// <summary>
        /// A count of 1 is the default. Export leaves Num out for 1, and Import keeps 1 when Num is
        /// absent.
        /// </summary>
        private int _numOfString = 1;

        /// <summary>
        /// No limit applies until ImportBRIVOBEX sets Max before calling Import.
        /// </summary>
        private int max = int.MaxValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpecialTextAttributesOpns"/> class.
        /// The constructor is necessary for the serialization (creation of the copy)
        /// and is also used by language LAD/FBD/BRIVOBEX.
        /// </summary>
        protected SpecialTextAttributesOpns()
        {
            this.IsUIdDefined = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpecialTextAttributesOpns"/> class.
        /// The constructor is necessary for the creation of the OPNS object and is also
        /// used by language LAD/FBD/BRIVOBEX.
        /// </summary>
        /// <param name="numOfString"> The number of strings attribute. </param>
        protected SpecialTextAttributesOpns(int numOfString)
        {
            // A value that IsValid rejects is silently dropped, and the count stays at 1. The
            // setter would throw instead.
            if (this.IsValid(numOfString))
            {
                this.NumOfString = numOfString;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpecialTextAttributesOpns"/> class.
        /// The constructor is necessary for the creation of the copy for Attribute LAD/FBD/BRIVOBEX.
        /// </summary>
        /// <param name="opns"> The <see cref="SpecialTextAttributesOpns"/> for creation the copy.</param>
        protected SpecialTextAttributesOpns(SpecialTextAttributesOpns opns)
            : base(opns)
        {
            this.NumOfString = opns.NumOfString;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpecialTextAttributesOpns"/> class.
        /// The constructor is necessary for the creation of the OPNS object and is also used
        /// for AWL/Graph.
        /// </summary>
        /// <param name="UId">The UId attribute of language element.</param>
        /// <param name="numOfString"> The number of strings attribute. </param>
        protected SpecialTextAttributesOpns(int UId, int numOfString)
            : this(numOfString)
        {
            this.IsUIdDefined = true;
            this.UId = UId;
        }

        /// <summary>
        /// Gets the maximum of the number of strings attribute.
        /// </summary>
        public int Max
        {
            get { return this.max; }
            internal set { this.max = value; }
        }

        /// <summary>
        /// Gets or sets the number of strings attribute.
        /// The value is checked by <see cref="Validate"/> before it is stored.
        /// </summary>
        public int NumOfString
        {
            get
            {
                return this._numOfString;
            }

            set
            {
                // Validate is checked against the Max in effect, which ImportBRIVOBEX sets before
                // Import. A value above it throws UserException before it is stored.
                this.Max = this.max;
                this.Validate(value);
                this._numOfString = value;
            }
        }

        /// <summary>
        /// Import native SpecialText New Attribute for FBD/LAD/AWL/Graph.
        /// This method is common for all languages.
        /// </summary>
        /// <param name="xmlReader"> Xml reader. </param>
        /// <param name="parentUId"> The parent UId. </param>
        public override void Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            this.ImportUId(xmlReader, parentUId);

            // Once the element has its own UId, it replaces the parent's id for later error
            // messages.
            if (this.IsUIdDefined)
            {
                parentUId = this.UId.ToString();
            }

            // Num is optional. When it is absent, NumOfString keeps its current value, which is 1
            // for a new instance.
            var numString = xmlReader.GetAttribute(SpecialTextOpns.NumAttributeBRIVOBEX);
            if (numString != null)
            {
                OpnsStaticHelper.CheckSingleLineText(numString, string.Empty, xmlReader.Name, parentUId);
                int number;
                // TryParse uses the current culture and does not allow thousands separators. For
                // example, "3" is accepted but "3.0" is not.
                if (!int.TryParse(numString, out number))
                {
                    OpnsStaticHelper2.ThrowWrongTypeException("Value", typeof(int).ToString(), numString, parentUId);
                }

                try
                {
                    this.NumOfString = number;
                }
                catch (UserException e)
                {
                    // The nested message is thrown again with its last parameter replaced by this
                    // element's owner id, so the message points to the right element.
                    MultilingualText[] parameters = e.MessageParameters.ToArray();
                    parameters[parameters.Length - 1] = parentUId;
                    throw new UserException("FeedbackOpenness", e.MessageId, parameters);
                }
            }
        }

        /// <summary>
        /// Creates XML node that serializes the current <see cref="SpecialTextAttributesOpns"/> instance.
        /// </summary>
        /// <param name="xmlWriter">The XML writer that writes the XML to.</param>
        /// <param name="flags">Compile unit export flags.</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            // The default of 1 is left out unless the flags ask for defaults. A single line
            // therefore exports without Num, and Import reads that back as 1.
            if (this.NumOfString > 1 || OpnsStaticHelper2.WithDefaults(flags))
            {
                xmlWriter.WriteAttributeString(SpecialTextOpns.NumAttributeBRIVOBEX, this.NumOfString.ToString());
            }

            ExportUId(this, xmlWriter);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj, bool isImport)
        {
            var otherObj = obj as SpecialTextAttributesOpns;
            if (otherObj == null)
            {
                return false;
            }

            bool result = base.Equals(obj);
            // The backing fields are compared directly. Max is not part of equality.
            result &= this._numOfString == otherObj._numOfString;

            return result;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return this.Equals(obj, false);
        }

        /// <summary>
        /// The method checks new attribute value.
        /// </summary>
        /// <param name="obj">The object that should be compared to this.</param>
        /// <returns>True if the values are equal.</returns>
        public bool Equals(SpecialTextAttributesOpns obj)
        {
            var result = base.Equals(obj);
            // A null argument reaches base.Equals before obj is dereferenced.
            result = result && this._numOfString == obj._numOfString;
            return result;
        }

        /// <summary>
        /// The method checks attributes values.
        /// </summary>
        /// <param name="value"> The number of strings attribute. </param>
        protected abstract void Validate(int value);

        /// <summary>
        /// The method checks attributes values.
        /// </summary>
        /// <param name="value"> The number of strings attribute. </param>
        /// <returns> The <see cref="bool"/> is a result of attributes check. </returns>
        protected abstract bool IsValid(int value);

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Creates the copy of the SpecialText.
        /// </summary>
        /// <returns> The <see cref="object"/> is a result of copy. </returns>
        public abstract override object Clone();
    }

    /// <summary>
    /// The type used for defining combination type for Statusword element.
    /// </summary>
    public class StatuswordOpns
    {
        /// <summary>
        /// Gets or sets the attributes of the Statusword element.
        /// </summary>
        public StatuswordAttributesOpns Attributes { get; set; }

        /// <summary>
        /// Imports a Statusword element.
        /// </summary>
        /// <param name="xmlReader">The <see cref="XmlReader"/> instance containing encoded data.</param>
        /// <param name="parentUId">The id of the owner object which should be used in the exception description.</param>
        /// <returns>The <see cref="StatuswordOpns"/> of the Statusword element.</returns>
        public static StatuswordOpns Import(XmlReader xmlReader, string parentUId)
        {
            var statusword = new StatuswordOpns();
            statusword.Attributes = StatuswordAttributesOpns.Import(xmlReader, parentUId);
            return statusword;
        }

        /// <summary>
        /// Creates XML node that serializes the current <see cref="StatuswordOpns"/> instance.
        /// </summary>
        /// <param name="xmlWriter">The XML writer that writes the XML to.</param>
        /// <param name="flags">Compile unit export flags.</param>
        /// <param name="statusWord">Specified instance of <see cref="StatuswordOpns"/> class to export.</param>.
        /// <param name="language">The programming language.</param>
        public static void Export(
            XmlWriter xmlWriter,
            CompileUnitExportFlags flags,
            StatuswordOpns statusWord,
            ProgrammingLanguage language = ProgrammingLanguage.NIL)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (statusWord == null)
            {
                throw new ArgumentNullException("statusWord");
            }

            xmlWriter.WriteStartElement("Statusword");
            StatuswordAttributesOpns.Export(xmlWriter, statusWord.Attributes);
            xmlWriter.WriteEndElement();
        }

        internal static ConditionOpns Create(StatuswordOpns statuswordOpns)
        {
            if (statuswordOpns == null)
            {
                throw new ArgumentNullException("statuswordOpns");
            }

            // The combination is used as it was imported, with no further check.
            return statuswordOpns.Attributes.Combination;
        }

        internal static StatuswordOpns Fill(ConditionOpns condition)
        {
            var statusword = new StatuswordOpns();
            statusword.Attributes = StatuswordAttributesOpns.Fill(condition);
            return statusword;
        }
    }

    /// <summary>
    /// The type used for defining attributes for Statusword element.
    /// </summary>
    public class StatuswordAttributesOpns
    {
        /// <summary>
        /// Gets or sets the combination of the Statusword element.
        /// </summary>
        internal ConditionOpns Combination { get; set; }

        /// <summary>
        /// Imports the attributes of a Statusword element.
        /// </summary>
        /// <param name="xmlReader">The <see cref="XmlReader"/> instance containing encoded data.</param>
        /// <param name="parentUId">The id of the owner object which should be used in the exception description.</param>
        /// <returns>The <see cref="StatuswordAttributesOpns"/> of the Statusword element.</returns>
        public static StatuswordAttributesOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            var statuswordAttributes = new StatuswordAttributesOpns();
            var statuswordAttribute = xmlReader.GetAttribute("Combination");
            // Combination is mandatory. An empty attribute is treated the same as a missing one.
            if (string.IsNullOrEmpty(statuswordAttribute))
            {
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_MissingCombination",
                    new MultilingualText[] { parentUId });
            }

            ConditionOpns combination;
            // Parsing ignores case. Numeric strings are also accepted by Enum.TryParse, even
            // values that match no defined name.
            if (!Enum.TryParse(statuswordAttribute, true, out combination))
            {
                OpnsStaticHelper2.ThrowWrongTypeException(
                    "Combination",
                    typeof(Condition).ToString(),
                    statuswordAttribute,
                    parentUId);
            }

            statuswordAttributes.Combination = combination;

            return statuswordAttributes;
        }

        internal static StatuswordAttributesOpns Fill(ConditionOpns condition)
        {
            var attributes = new StatuswordAttributesOpns();
            attributes.Combination = condition;
            return attributes;
        }

        /// <summary>
        /// Creates XML node that serializes the current <see cref="StatuswordAttributesOpns"/> instance.
        /// </summary>
        /// <param name="xmlWriter">The XML writer that writes the XML to.</param>
        /// <param name="attributes">Specified instance of type <see cref="StatuswordAttributesOpns"/> class to export.</param>.
        public static void Export(XmlWriter xmlWriter, StatuswordAttributesOpns attributes)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }

            // The enum name is written in its declared casing. Import accepts any casing.
            xmlWriter.WriteAttributeString("Combination", attributes.Combination.ToString());
        }
    }

    /// <summary>
    /// Represents StepRef element.
    /// </summary>
    public class StepRefOpns : IConnectableOpns
    {
        /// <summary>
        /// Gets the number referenced by the current instance.
        /// </summary>
        public int Number
        {
            get { return this.Attributes.Number; }
        }

        /// <summary>
        /// Gets the node type for the current instance.
        /// </summary>
        public ConnectionNodeType NodeType
        {
            get { return ConnectionNodeType.Step; }
        }

        /// <summary>
        /// Gets or sets the attributes of the StepRef element.
        /// </summary>
        public StepRefAttributesOpns Attributes { get; set; }

        /// <summary>
        /// Imports a StepRef element.
        /// </summary>
        /// <param name="xmlReader">The <see cref="XmlReader"/> instance containing encoded data.</param>
        /// <param name="parentUId">The parent object identifier.</param>
        /// <returns>The <see cref="StepRefOpns"/> of the StepRef element.</returns>
        public static StepRefOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // MoveToContent skips whitespace, comments and processing instructions, so the
            // attributes are read from the StepRef element itself.
            xmlReader.MoveToContent();

            var stepRef = new StepRefOpns();
            stepRef.Attributes = StepRefAttributesOpns.Import(xmlReader, parentUId);
            return stepRef;
        }

        /// <summary>
        /// Creates a StepRef element for the given step.
        /// </summary>
        /// <param name="step">The referenced step.</param>
        /// <returns>The <see cref="StepRefOpns"/> referencing the step.</returns>
        public static StepRefOpns Fill(Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements.IStep step)
        {
            if (step == null)
            {
                throw new ArgumentNullException("step");
            }

            var stepRef = new StepRefOpns();
            stepRef.Attributes = StepRefAttributesOpns.Fill(step.Number);
            return stepRef;
        }

        /// <summary>
        /// Creates XML node that serializes the current <see cref="StepRefOpns"/> instance.
        /// </summary>
        /// <param name="xmlWriter">The XML writer that writes the XML to.</param>
        /// <param name="flags">Compile unit export flags.</param>
        /// <param name="stepRefOpns">Specified instance of <see cref="StepRefOpns"/> class to export.</param>.
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, StepRefOpns stepRefOpns)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (stepRefOpns == null)
            {
                throw new ArgumentNullException("stepRefOpns");
            }

            xmlWriter.WriteStartElement("StepRef");
            StepRefAttributesOpns.Export(xmlWriter, flags, stepRefOpns.Attributes);
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// The type used for defining attributes of the StepRef Element.
    /// </summary>
    public class StepRefAttributesOpns
    {
        /// <summary>
        /// Gets or sets the number of referenced step.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// Import node attributes.
        /// </summary>
        /// <param name="xmlReader">The <see cref="XmlReader"/> instance containing encoded data.</param>
        /// <param name="parentUId">The parent object identifier.</param>
        /// <returns>The <see cref="StepRefAttributesOpns"/> of the StepRef element.</returns>
        public static StepRefAttributesOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            var stepRefAttributesOpns = new StepRefAttributesOpns();

            var numberAttribute = xmlReader.GetAttribute("Number");

            // From here on, the Number value stands in as the owner id in messages. When Number is
            // missing, that id is null or empty.
            parentUId = numberAttribute;

            if (string.IsNullOrEmpty(numberAttribute))
            {
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_MissingMandatoryAttribute",
                    new List<MultilingualText> { "Number", "StepRef", parentUId }.ToArray());
            }

            int number;

            if (!int.TryParse(numberAttribute, out number))
            {
                // The wrong-type message has no owner id here, unlike the missing-attribute
                // message above.
                OpnsStaticHelper2.ThrowWrongTypeException("Number", typeof(int).ToString(), numberAttribute, string.Empty);
            }

            stepRefAttributesOpns.Number = number;

            return stepRefAttributesOpns;
        }

        /// <summary>
        /// Creates the attributes for the given step number.
        /// </summary>
        /// <param name="number">The number of the referenced step.</param>
        /// <returns>The <see cref="StepRefAttributesOpns"/> holding the number.</returns>
        public static StepRefAttributesOpns Fill(int number)
        {
            var attributes = new StepRefAttributesOpns();
            attributes.Number = number;
            return attributes;
        }

        /// <summary>
        /// Creates XML node for serialization of current StepRefAttributesOpns instance.
        /// </summary>
        /// <param name="xmlWriter">Instance of <see cref="XmlWriter"/> class.</param>
        /// <param name="flags">Compile Unit Export Flags.</param>
        /// <param name="stepRefAttributeOpns">StepRefOpns attributes.</param>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, StepRefAttributesOpns stepRefAttributeOpns)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (stepRefAttributeOpns == null)
            {
                throw new ArgumentNullException("stepRefAttributeOpns");
            }

            xmlWriter.WriteAttributeString("Number", stepRefAttributeOpns.Number.ToString());
        }
    }

    /// <summary>
    /// Represents StlToken element.
    /// </summary>
    public class StlTokenOpns : GeneralOpns
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StlTokenOpns"/> class.
        /// Clear the memory.
        /// </summary>
        public StlTokenOpns()
        {
            this.Clear();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StlTokenOpns"/> class.
        /// </summary>
        /// <param name="attributes">Instance of <see cref="StlTokenAttributesOpns"/> class.</param>
        public StlTokenOpns(StlTokenAttributesOpns attributes)
            : this()
        {
            this.Attributes = attributes;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StlTokenOpns"/> class.
        /// </summary>
        /// <param name="attributes">Instance of <see cref="StlTokenAttributesOpns"/> class.</param>
        /// <param name="commentList">Instance of <see cref="CommentGOpns"/> class.</param>
        /// <param name="token">Available language token.</param>
        public StlTokenOpns(StlTokenAttributesOpns attributes, IList<CommentGOpns> commentList, TokenOpns token)
            : this()
        {
            this.Attributes = attributes;
            this.CommentBetweenStlToken = commentList;
            this.Token = token;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StlTokenOpns"/> class.
        /// Initialize this instance of the StlTokenOpns.
        /// </summary>
        /// <param name="xmlReader">The <see cref="XmlReader"/> instance containing encoded data.</param>
        /// <param name="parentUId">The id of the owner object which should be used in the exception description.</param>
        public StlTokenOpns(XmlReader xmlReader, string parentUId)
            : this()
        {
            // The parentUId argument is not passed on. The instance Import is called without it,
            // so error messages use an empty owner id.
            this.Import(xmlReader, ProgrammingLanguage.STL);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StlTokenOpns"/> class.
        /// Initialize this instance of the StlTokenOpns from the existing instance.
        /// </summary>
        /// <param name="opns"><see cref="StlTokenOpns"/> instance.</param>
        /// <remarks>Used by Clone.</remarks>
        public StlTokenOpns(StlTokenOpns opns)
            : base(opns)
        {
            if (opns == null)
            {
                throw new ArgumentNullException("opns");
            }

            // Attributes and each child are cloned, so the copy does not share mutable parts with
            // the source.
            this.Attributes = (StlTokenAttributesOpns)opns.Attributes.Clone();

            if (opns.IsCommentBetweenStlTokenDefined)
            {
                this.CommentBetweenStlToken = new List<CommentGOpns>();
                foreach (var comment in opns.CommentBetweenStlToken)
                {
                    this.CommentBetweenStlToken.Add((CommentGOpns)comment.Clone());
                }
            }

            // -- Seg Integer Attribute NumBLs

            this.IsNumBLsIntegerAttributeDefined = opns.IsNumBLsIntegerAttributeDefined;
            if (opns.NumBLsIntegerAttribute != null)
            {
                this.NumBLsIntegerAttribute = (AttributeTagHandlerOpns<int>)opns.NumBLsIntegerAttribute.Clone();
            }

            // -- Seg Token

            this.IsTokenDefined = opns.IsTokenDefined;
            if (opns.Token != null)
            {
                this.Token = (TokenOpns)opns.Token.Clone();
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the NumBLs attribute of the StlToken element.
        /// </summary>
        public AttributeTagHandlerOpns<int> NumBLsIntegerAttribute { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the NumBLs attribute of the StlToken element is defined.
        /// </summary>
        public bool IsNumBLsIntegerAttributeDefined { get; set; }

        /// <summary>
        /// Gets or sets Token element.
        /// </summary>
        public TokenOpns Token { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Token element is defined.
        /// </summary>
        public bool IsTokenDefined { get; set; }

        /// <summary>
        /// Gets or sets comment between STLToken.
        /// </summary>
        public IList<CommentGOpns> CommentBetweenStlToken { get; set; }

        /// <summary>
        /// Gets a value indicating whether the comment between STLToken is defined.
        /// </summary>
        public bool IsCommentBetweenStlTokenDefined
        {
            get { return this.CommentBetweenStlToken != null && this.CommentBetweenStlToken.Count > 0; }
        }
        #endregion

        /// <summary>
        /// Import current LineOpns.
        /// </summary>
        /// <param name="xmlReader">The <see cref="XmlReader"/> instance containing encoded data.</param>
        /// <param name="parentUId">the id of the owner object which should be used in the exception description.</param>
        /// <returns>Instance of <see cref="StlTokenOpns"/> class.</returns>
        public static StlTokenOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            var stlToken = new StlTokenOpns();

            // -- Seg attributes
            stlToken.Attributes = new StlTokenAttributesOpns(xmlReader, parentUId);

            if (stlToken.Attributes.IsUIdDefined)
            {
                // Once the StlToken's own UId is known, it replaces the caller's id in later error
                // messages.
                parentUId = stlToken.Attributes.UId.ToString();
            }

            // -- Seg NumBLs Integer Attribute
            if (xmlReader.IsEmptyElement)
            {
                return stlToken;
            }

            if (xmlReader.Read() && xmlReader.Name == "IntegerAttribute")
            {
                // Import of the NumBLs attribute
                stlToken.NumBLsIntegerAttribute = AttributeTagHandlerOpns<int>.Import(xmlReader, parentUId);

                if (stlToken.NumBLsIntegerAttribute != null)
                {
                    stlToken.NumBLsIntegerAttribute.CheckNameAndThrowException("NumBLs", parentUId);
                    stlToken.IsNumBLsIntegerAttributeDefined = true;
                }

                // This moves past the IntegerAttribute so the comment loop starts at the next
                // sibling.
                xmlReader.Read();
            }

            // -- Seg Comments
            while (xmlReader.Name == "Comment" || xmlReader.Name == "LineComment"
                    || xmlReader.Name == "NewLine" || xmlReader.Name == "Blank")
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (!stlToken.IsCommentBetweenStlTokenDefined)
                    {
                        stlToken.CommentBetweenStlToken = new List<CommentGOpns>();
                    }

                    stlToken.CommentBetweenStlToken.Add(
                        CommentGOpns.Import(xmlReader, parentUId, ProgrammingLanguage.STL));
                }

                xmlReader.Read();
            }

            // -- Seg Token
            if (xmlReader.Name == "Token")
            {
                // A subtree reader keeps TokenOpns from reading past the end of Token. Skip then
                // moves the outer reader past the whole Token element.
                XmlReader subXmlReader = xmlReader.ReadSubtree();
                subXmlReader.MoveToContent();

                stlToken.Token = new TokenOpns(subXmlReader, ProgrammingLanguage.STL, parentUId, null);
                xmlReader.Skip();
                stlToken.IsTokenDefined = true;
            }

            return stlToken;
        }

        /// <summary>
        /// Export ot XML the STLToken with all attributes.
        /// </summary>
        /// <param name="xmlWriter">Instance of <see cref="XmlWriter"/> class.</param>
        /// <param name="flags">Compile Unit Export Flags.</param>
        /// <param name="stlToken">Instance of <see cref="StlTokenOpns"/> class.</param>
        /// <param name="language">The programming language.</param>
        public static void Export(
                                        XmlWriter xmlWriter,
                                        CompileUnitExportFlags flags,
                                        StlTokenOpns stlToken,
                                        ProgrammingLanguage language = ProgrammingLanguage.NIL)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (stlToken == null)
            {
                throw new ArgumentNullException("stlToken");
            }

            xmlWriter.WriteStartElement("StlToken");
            stlToken.Attributes.Export(xmlWriter, flags);

            // -- Seg Integer Attribute
            if (stlToken.IsNumBLsIntegerAttributeDefined && OpnsStaticHelper2.WithReadOnly(flags))
            {
                AttributeTagHandlerOpns<int>.Export(xmlWriter, flags, stlToken.NumBLsIntegerAttribute);
            }

            // -- Seg Comments
            if (stlToken.IsCommentBetweenStlTokenDefined)
            {
                CommentGOpns.Export(xmlWriter, flags, stlToken.CommentBetweenStlToken, language);
            }

            // -- Seg Token
            if (stlToken.IsTokenDefined)
            {
                TokenOpns.Export(xmlWriter, flags, stlToken.Token);
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Creates NetworkItem from language independent data container Opns.
        /// </summary>
        /// <param name="stlTokenOpns">Instance of <see cref="StlTokenOpns"/> class.</param>
        /// <param name="createParams">Parameter passing all necessary parameters for the create of this item.</param>
        /// <param name="language">The programming language.</param>
        /// <returns>The operation.</returns>
        internal static OperatorOpns Create(StlTokenOpns stlTokenOpns, CreateParameters createParams, ProgrammingLanguage language = ProgrammingLanguage.NIL)
        {
            if (createParams == null)
            {
                throw new ArgumentNullException("createParams");
            }

            if (stlTokenOpns == null)
            {
                throw new ArgumentNullException("stlTokenOpns");
            }

            if (createParams.Dependency == null)
            {
                throw new ArgumentException("createParams.Dependency == null", "createParams");
            }

            // STL creation depends on ActPosition already being set, because positions are counted
            // forward from it.
            if (language == ProgrammingLanguage.STL && !createParams.IsSetActPosition)
            {
                throw new ArgumentException("ActPosition should be set.");
            }

                // NumBLs not allowed for AWL
                if (language == ProgrammingLanguage.STL && stlTokenOpns.IsNumBLsIntegerAttributeDefined
                && !stlTokenOpns.NumBLsIntegerAttribute.Attributes.IsInformative)
            {
                throw new UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_NotSupportedTagOrAttribute",
                    new MultilingualText[] { "NumBLs", createParams.ParentUid });
            }

            var attributes = (StlTokenAttributesOpns)stlTokenOpns.Attributes;
            OperatorOpns currentOperation;

            // NOP_0 and NOP_1 do not create an OperationToken. For those two,
            // createParams.OperationToken keeps whatever value it already had.
            if ((attributes.Text != OperatorOpns.NOP_0) && (attributes.Text != OperatorOpns.NOP_1))
            {
                createParams.OperationToken = new TokenBase();

                if (attributes.IsUIdDefined)
                {
                    // -- Seg By specification UId attribute is not allowed
                    if (language == ProgrammingLanguage.STL)
                    {
                        throw new UserException(
                            "FeedbackOpenness",
                            "Openness_FeedBack_NotSupportedTagOrAttribute",
                            new MultilingualText[] { "UId", createParams.ParentUid });
                    }

                    createParams.OperationToken.UId = attributes.UId;
                }
                else
                {
                    // When no UId was given, both the token and the attributes get UId 0. The
                    // attributes are then marked as defined, so a later Create or Export sees a
                    // UId.
                    createParams.OperationToken.UId = attributes.UId = 0;
                    attributes.IsUIdDefined = true;
                }

                createParams.OperationToken.Value = attributes.OperationTokenValue;
                createParams.OperationToken.Type = TokenType.STLOperation;
            }

            currentOperation = attributes.Text;
            // Every StlToken takes at least one position. This happens even for NOP_0 and NOP_1,
            // which do not get an operation token.
            createParams.ActPosition++;

            // -- Seg CommentBetweenStlToken
            if (stlTokenOpns.IsCommentBetweenStlTokenDefined)
            {
                // CommentGOpns.Create works on a copy of the position and advances it past the
                // comments. The result is then written back to ActPosition.
                int subIdx = createParams.ActPosition;
                var comment = CommentGOpns.Create(
                                                 stlTokenOpns.CommentBetweenStlToken,
                                                 createParams.Dependency,
                                                 ref subIdx,
                                                 language,
                                                 createParams.ParentUid);
                createParams.ActPosition = subIdx;

                if (createParams.CommentList == null)
                {
                    createParams.CommentList = new List<Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ICommentItemEOM>();
                }

                createParams.CommentList.AddRange(comment);
            }

             // Operators that take two tokens use two positions even when no Token element was
             // imported. Fill uses the same check, so a round trip keeps the positions aligned.
             // Condition 0 is used when createParams has no condition set.
             if (stlTokenOpns.IsTokenDefined || OperatorIsImportedAsTwoTokens(currentOperation, (ConditionOpns)(createParams.IsSetCondition ? (int)createParams.Condition : 0)))
            {
                if (stlTokenOpns.IsTokenDefined)
                {
                    TokenOpns.Create(stlTokenOpns.Token, language, createParams.ParentUid);
                }

                createParams.ActPosition++;
            }

            // The operation ID is always set, including for NOP operators.
            createParams.OperationID = (int)currentOperation;

            return currentOperation;
        }

        /// <summary>
        /// Operators listed here span two token positions in the internal model. Create and Fill
        /// must use this same rule so that positions agree in both directions.
        /// </summary>
        private static bool OperatorIsImportedAsTwoTokens(OperatorOpns operation, ConditionOpns conditionOpns)
        {
            switch (operation)
            {
                    case OperatorOpns.L_DBLG:
                    case OperatorOpns.L_DILG:
                    case OperatorOpns.L_DBNO:
                    case OperatorOpns.L_DINO:
                    case OperatorOpns.NOP_0:
                    case OperatorOpns.NOP_1:
                    case OperatorOpns.LAR1_AR2:
                    case OperatorOpns.TAR1_AR2:
                        return true;

                    case OperatorOpns.L:
                    case OperatorOpns.T:
                        {
                            // L and T count as two tokens only when combined with the status word
                            // condition.
                            return conditionOpns == ConditionOpns.STW;
                        }

                    default:
                        {
                            return false;
                        }
            }
        }

        internal static StlTokenOpns Fill(
            OperatorOpns operation,
            ConditionOpns conditionOpns,
            Siemens.Welrator.PlcLanguages.BlockLogic.TokenBase token,
            ref int currentTokenNumber,
            Dictionary<int, Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ICommentItemEOM> commentItems)
        {
            var stlToken = new StlTokenOpns();
            stlToken.Attributes = StlTokenAttributesOpns.Fill(operation, token);

            if (token != null)
            {
                // This is an assignment inside the condition. The flag is set to whether NumBLs is
                // non-zero, and only a non-zero value produces the attribute.
                if (stlToken.IsNumBLsIntegerAttributeDefined = token.NumBLs != 0)
                {
                    // special import and export attribute
                    stlToken.NumBLsIntegerAttribute = AttributeTagHandlerOpns<int>.Fill(AttributeTypeOpns.Integer, "NumBLs", token.NumBLs, true, null);
                    stlToken.IsNumBLsIntegerAttributeDefined = true;
                }
            }

            currentTokenNumber++;

            // A two-token operator moves the token counter once more, whether or not comments were
            // found between its two tokens. Create advances ActPosition by the same two steps.
            if (OperatorIsImportedAsTwoTokens(operation, conditionOpns))
            {
                // Comments are collected at the position after the first token. Fill receives
                // currentTokenNumber by ref and may move it past the comments it takes.
                var comments = CommentGOpns.Fill(commentItems, ref currentTokenNumber, false);
                if (comments != null && comments.Count > 0)
                {
                    stlToken.CommentBetweenStlToken = comments;

                    // The extra token is the part of the operator name after the first underscore.
                    // For example, "L_DBLG" gives "DBLG" and "LAR1_AR2" gives "AR2". It is only
                    // written when comments separate the tokens.
                    var operationStr = operation.ToString();
                    var index = operationStr.IndexOf("_");
                    var extraTokenOperation = operationStr.Substring(index + 1);

                    stlToken.Token = TokenOpns.Fill(extraTokenOperation, NumBlCrIndex.NumBlCrIndexUndefinied, 0);
                    stlToken.IsTokenDefined = true;
                }

                currentTokenNumber++;
            }

            return stlToken;
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            return new StlTokenOpns(this);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj, bool isImport)
        {
            // An object of another type gives null here, so false is returned.
            var otherObj = obj as StlTokenOpns;
            if (otherObj == null)
            {
                return false;
            }

            bool result = this.Attributes.Equals(otherObj.Attributes, isImport);
            result &= this.IsCommentBetweenStlTokenDefined == otherObj.IsCommentBetweenStlTokenDefined;

            result &= OpnsStaticHelper2.AreObjectsEquals((List<CommentGOpns>)this.CommentBetweenStlToken, (List<CommentGOpns>)otherObj.CommentBetweenStlToken);
            result &= this.IsNumBLsIntegerAttributeDefined == otherObj.IsNumBLsIntegerAttributeDefined;

            // Child values are compared only when this side is not null. A null here against a
            // non-null value is judged only by the Is...Defined flags.
            if (this.NumBLsIntegerAttribute != null)
            {
                result &= this.NumBLsIntegerAttribute.Equals(otherObj.NumBLsIntegerAttribute, isImport);
            }

            result &= this.IsTokenDefined == otherObj.IsTokenDefined;

            if (this.Token != null)
            {
                result &= this.Token.Equals(otherObj.Token, isImport);
            }

            return result;
        }

        /// <summary>
        /// Compares two instances of the StlTokenOpns class objects.
        /// </summary>
        /// <param name="other">The instance of StlTokenOpns to compare with.</param>
        /// <returns>True if the objects are the same.</returns>
        public override bool Equals(object other)
        {
            return this.Equals(other, false);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns> A hash code for the current Object.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Represents the collection of mandatory methods for DotNet containers that could be serialized.
        /// </summary>
        /// <param name="xmlReader">The <see cref="XmlReader"/> instance containing encoded data.</param>
        /// <param name="language">The programming language.</param>
        /// <param name="parentUId">the id of the owner object which should be used in the exception description.</param>
        /// <param name="extraParams">For example, for import a simple element of compound type.</param>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.NIL, string parentUId = "", object extraParams = null)
        {
            // The static Import builds a new node, and its parts are copied over. The parentUId
            // given here is only used in error messages.
            var node = Import(xmlReader, parentUId);
            this.Attributes = node.Attributes;
            this.CommentBetweenStlToken = node.CommentBetweenStlToken;
            this.Token = node.Token;
            this.Language = language;
            this.NumBLsIntegerAttribute = node.NumBLsIntegerAttribute;
            this.IsNumBLsIntegerAttributeDefined = node.IsNumBLsIntegerAttributeDefined;
            this.IsTokenDefined = node.IsTokenDefined;
        }

        /// <summary>
        /// Export through this overload is not supported; the static Export method is used instead.
        /// </summary>
        /// <param name="xmlWriter">The <see cref="XmlWriter"/> instance.</param>
        /// <param name="flags">Controls the export scope.</param>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // StlToken is exported only through the static Export, which also needs the
            // programming language for comments.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Clear StlTokenOpns.
        /// </summary>
        public override void Clear()
        {
            // Defaults are empty objects, not null, so Export and Equals can read members before
            // Import. The Is...Defined flags decide what is actually used.
            this.Attributes = new StlTokenAttributesOpns();
            this.NumBLsIntegerAttribute = new AttributeTagHandlerOpns<int>();
            this.IsNumBLsIntegerAttributeDefined = false;
            this.Token = new TokenOpns();
            this.IsTokenDefined = false;
            this.CommentBetweenStlToken = new List<CommentGOpns>();
            this.Language = ProgrammingLanguage.STL;
        }
    }
}
