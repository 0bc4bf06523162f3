namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	using System;
	using System.Collections.Generic;
	using System.Xml;

	using Siemens.Automation.Basics;
	using Siemens.Automation.CommonServices;
	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using Siemens.Welrator.PlcLanguages.BlockLogic;

	/// <summary>
	/// Class for the Transition attributes.
	/// </summary>
	public class TransitionAttributesOpns : GeneralAttributesOpns
	{
        /// <summary>
        /// Gets or sets flag indicating whether IsMissing is defined.
        /// </summary>
        public bool IsIsMissingDefined { get; set; }

        /// <summary>
		/// Gets or sets the IsMissing attribute.
		/// </summary>
        public bool IsMissing { get; set; }
		
		/// <summary>
		/// Gets or sets the Name attribute.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the Number attribute.
		/// </summary>
		public int Number { get; set; }

		/// <summary>
		/// Gets or sets the ProgrammingLanguage attribute.
		/// </summary>
		public ProgrammingLanguage ProgrammingLanguage { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransitionAttributesOpns"/> class.
        /// </summary>
        public TransitionAttributesOpns()
        {
            // Only the parameterless constructor calls Clear. The import constructor relies on the
            // default field values for anything the XML does not set.
            this.Clear();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="TransitionAttributesOpns"/> class with import from XML.
		/// </summary>
		/// <param name="xmlReader">The XML reader.</param>
		/// <param name="parentUId">The identifier of the tag's parent.</param>
        public TransitionAttributesOpns(XmlReader xmlReader, string parentUId)
        {
            this.Import(xmlReader, parentUId);
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="TransitionAttributesOpns"/> class with opnsTransition.
		/// </summary>
		/// <param name="opns">The input parameter.</param>
		/// <exception cref="System.ArgumentNullException">Specified argument is null: " + opns</exception>
		public TransitionAttributesOpns(TransitionAttributesOpns opns)
		{
			if (opns == null)
			{
				throw new ArgumentNullException("opns");
			}

            // A field-by-field copy, so the clone is independent of the source. All fields are
            // value types or strings.
            this.IsIsMissingDefined = opns.IsIsMissingDefined;
			this.IsMissing = opns.IsMissing;
			this.IsUIdDefined = opns.IsUIdDefined;
			this.Name = opns.Name;
			this.Number = opns.Number;
			this.ProgrammingLanguage = opns.ProgrammingLanguage;
			this.UId = opns.UId;
		}

        /// <summary>
        /// Imports the content.
        /// </summary>
        /// <param name="transitionAttributesOpns">The transition attributes Opns.</param>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="parentUId">The identifier of the tag's parent.</param>
        /// <exception cref="System.ArgumentNullException">Specified argument is null: " + transitionAttributesOpns
        ///                                                 or
        ///                                                 Specified argument is null: " + xmlReader</exception>
        /// <exception cref="Siemens.Automation.CommonServices.UserException">IsMissing - Bool  - Openness_FeedBack_WrongType
        ///                                                 or
        ///                                                 Name - Transition  - Openness_FeedBack_MissingMandatoryAttribute
        ///                                                 or
        ///                                                 Number - Transition  - Openness_FeedBack_MissingMandatoryAttribute
        ///                                                 or
        ///                                                 Number - int  - Openness_FeedBack_WrongType
        ///                                                 or
        ///                                                 ProgrammingLanguage - Transition  - Openness_FeedBack_MissingMandatoryAttribute.</exception>
		private static void Import(TransitionAttributesOpns transitionAttributesOpns, XmlReader xmlReader, string parentUId)
		{
			if (transitionAttributesOpns == null)
			{
				throw new ArgumentNullException("transitionAttributesOpns");
			}

			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

            // IsMissing is optional. An absent or empty value leaves IsIsMissingDefined false, so
            // export omits it again.
            string isMissingTransition = xmlReader.GetAttribute("IsMissing");

            if (!string.IsNullOrEmpty(isMissingTransition))
            {
                bool isMissing;
                // bool.TryParse accepts "true" and "false" in any letter case, with surrounding
                // whitespace.
                if (!bool.TryParse(isMissingTransition, out isMissing))
                {
                    // The message reports the attribute as "IsMissing", where the value came
                    // from.
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType", new List<MultilingualText> { (MultilingualText)"IsMissing", (MultilingualText)"Bool", (MultilingualText)isMissingTransition, (MultilingualText)parentUId }.ToArray());
                }

                transitionAttributesOpns.IsMissing = isMissing;
                transitionAttributesOpns.IsIsMissingDefined = true;
            }

            transitionAttributesOpns.Name = xmlReader.GetAttribute("Name");
            if (string.IsNullOrEmpty(transitionAttributesOpns.Name))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", new List<MultilingualText> { (MultilingualText)"Name", (MultilingualText)"Transition", (MultilingualText)parentUId }.ToArray());
            }

            // The name must be present, non-empty and a single line of text.
            OpnsStaticHelper.CheckSingleLineText(transitionAttributesOpns.Name, "Name", "Transition", string.Empty);

            string numberAttr = xmlReader.GetAttribute("Number");
            if (string.IsNullOrEmpty(numberAttr))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", new List<MultilingualText> { (MultilingualText)"Number", (MultilingualText)"Transition", (MultilingualText)parentUId }.ToArray());
            }

            // From here on errors name the transition by its raw Number text, even before that
            // text is checked as an int.
            parentUId = numberAttr;

            int number;
            if (!int.TryParse(numberAttr, out number))
            {
			    // The thrown exception comes from the helper. If it returned, number would stay 0.
			    OpnsStaticHelper2.ThrowWrongTypeException("Number", typeof(int).ToString(), numberAttr, parentUId);
            }

            transitionAttributesOpns.Number = number;

            string programmingLanguageAttr = xmlReader.GetAttribute("ProgrammingLanguage");
            if (string.IsNullOrEmpty(programmingLanguageAttr))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMandatoryAttribute", new List<MultilingualText> { (MultilingualText)"ProgrammingLanguage", (MultilingualText)"Transition", (MultilingualText)parentUId }.ToArray());
            }

            // The mapper converts the XML text to the language enum and gets the number for its
            // messages.
            transitionAttributesOpns.ProgrammingLanguage = ProgrammingLanguageMapper.Map(programmingLanguageAttr, parentUId);
		}

        /// <summary>
        /// Create a transition attributes opns using specified attributes.
        /// </summary>
        /// <param name="name">Specified name.</param>
        /// <param name="number">Specified number.</param>
        /// <param name="language">Specified language.</param>
        /// <param name="isMissingTransition">The is Missing Transition.</param>
        /// <returns>Return a Transition Opns.</returns>
        public static TransitionAttributesOpns Fill(string name, int number, ProgrammingLanguage language, bool? isMissingTransition = null)
        {
            TransitionAttributesOpns transitionAttributesOpns = new TransitionAttributesOpns();

            transitionAttributesOpns.Name = name;
            transitionAttributesOpns.Number = number;
            transitionAttributesOpns.ProgrammingLanguage = language;

            // Null means the caller has no missing state, and export then leaves out the IsMissing
            // attribute.
            if (isMissingTransition != null)
            {
                transitionAttributesOpns.IsMissing = isMissingTransition.Value;
                transitionAttributesOpns.IsIsMissingDefined = true;
            }

            return transitionAttributesOpns;
        }

		/// <summary>
		/// Exports the specified XML into the writer.
		/// </summary>
		/// <param name="xmlWriter">The XML writer.</param>
        /// <param name="flags">The compile unit export flags.</param>
		/// <param name="transitionAttributesOpns">The transition attributes Opns.</param>
		/// <exception cref="System.ArgumentNullException">
		/// Specified argument is null: " + xmlWriter
		/// or
		/// Specified argument is null: " + transitionAttributesOpns
		/// </exception>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, TransitionAttributesOpns transitionAttributesOpns)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			if (transitionAttributesOpns == null)
			{
				throw new ArgumentNullException("transitionAttributesOpns");
			}

            if (transitionAttributesOpns.IsIsMissingDefined)
            {
                // Written in lower case ("true" or "false") to match what the import parses.
                xmlWriter.WriteAttributeString("IsMissing", transitionAttributesOpns.IsMissing.ToString().ToLowerInvariant());
            }

			xmlWriter.WriteAttributeString("Name", transitionAttributesOpns.Name);
			// Number uses the current culture. A negative number could come out in a form that
			// int.TryParse rejects on import.
			xmlWriter.WriteAttributeString("Number", transitionAttributesOpns.Number.ToString());
			xmlWriter.WriteAttributeString("ProgrammingLanguage", ProgrammingLanguageMapper.Map(transitionAttributesOpns.ProgrammingLanguage));
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
            this.IsIsMissingDefined = false;
			this.IsMissing = false;
			this.Name = null;
			this.Number = 0;
			this.ProgrammingLanguage = ProgrammingLanguage.LAD;

			this.IsUIdDefined = false;
			this.UId = 0;
		}

		/// <summary>
		/// Imports the specified XML into the attributes.
		/// </summary>
		/// <param name="xmlReader">The XML reader.</param>
		/// <param name="parentUId">The identifier of the tag's parent.</param>
		public override void Import(XmlReader xmlReader, string parentUId)
		{
			Import(this, xmlReader, parentUId);
		}

		/// <summary>
		/// Exports the attributes.
		/// </summary>
		/// <param name="xmlWriter">The XML writer.</param>
        /// <param name="flags">The compile unit export flags.</param>
		public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
		{
            Export(xmlWriter, flags, this);
		}

		/// <summary>
		/// Determines whether the specified <see cref="object"/> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
		/// <param name="isImport">if set to <c>true</c> if call from import.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj, bool isImport)
		{
            // Null or an object of another type gives false.
            TransitionAttributesOpns other = obj as TransitionAttributesOpns;

			if (other == null)
			{
				return false;
			}

            bool isEqual = this.IsIsMissingDefined == other.IsIsMissingDefined;
			isEqual &= this.IsMissing == other.IsMissing;
			isEqual &= this.IsUIdDefined == other.IsUIdDefined;
			isEqual &= this.Name == other.Name;
			isEqual &= this.Number == other.Number;
			isEqual &= this.ProgrammingLanguage == other.ProgrammingLanguage;
			isEqual &= this.UId == other.UId;

			return isEqual;
		}

		/// <summary>
		/// Determines whether the specified <see cref="object"/> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			return this.Equals(obj, false);
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
		/// </returns>
		public override int GetHashCode()
		{
			// The hash comes from the base class, while Equals compares these fields.
			return base.GetHashCode();
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>TransitionAttributesOpns cloned.</returns>
		public override object Clone()
		{
			return new TransitionAttributesOpns(this);
		}
	}
}
