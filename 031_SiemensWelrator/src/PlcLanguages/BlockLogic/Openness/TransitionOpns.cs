namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Xml;

	using Siemens.Automation.Basics;
	using Siemens.Automation.CommonServices;
	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;

	/// <summary>
	/// Class for the TransitionOpns.
	/// </summary>
	public class TransitionOpns : GeneralOpns
	{
		/// <summary>
		/// Gets or sets the Comment tag.
		/// </summary>
        public CommentOpns Comment { get; set; }

		/// <summary>
		/// Gets or sets the flag indicating whether Comment is defined.
		/// </summary>
        public bool IsCommentDefined { get; set; }

		/// <summary>
		/// Gets or sets the TransitionName tag.
		/// </summary>
        public TransitionNameOpns TransitionName { get; set; }

		/// <summary>
		/// Gets or sets the flag indicating whether Transition Name is defined.
		/// </summary>
        public bool IsTransitionNameDefined { get; set; }

        /// <summary>
        /// Gets or sets the FlgNet tag.
        /// </summary>
        /// <value>
        /// The FlgNet.
        /// </value>
        internal FlgNetOpnsImpl FlgNet
        {
            get;
            set;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="TransitionOpns"/> class.
		/// </summary>
		public TransitionOpns()
		{
			// Starts from a cleared state so every optional part is null and every Is...Defined
			// flag is false until import or copy sets it.
			this.Clear();
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="TransitionOpns"/> class with import from XML.
        /// </summary>
        /// <param name="xmlReader">The input XML reader.</param>
        /// <param name="language">The programming language.</param>
        /// <param name="parentUId">The identifier of the tag's parent.</param>
        /// <exception cref="System.ArgumentNullException">Specified argument is null: " + xmlReader</exception>
        public TransitionOpns(XmlReader xmlReader, ProgrammingLanguage language, string parentUId)
            : this()
        {
            // Checked after the chained constructor has cleared the instance, so a null reader
            // still throws before any import runs.
            if (xmlReader == null)
			{
                throw new ArgumentNullException("xmlReader");
            }

            this.Import(xmlReader, language, parentUId);
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="TransitionOpns"/> class with opns.
		/// </summary>
		/// <param name="opns">The input Transition opns.</param>
		/// <exception cref="System.ArgumentNullException">Specified argument is null: " + opns</exception>
		public TransitionOpns(TransitionOpns opns)
			: this()
		{
			if (opns == null)
			{
				throw new ArgumentNullException("opns");
			}

			// Only the attributes are cloned; Comment, TransitionName and FlgNet are shared by
			// reference with the source, so a change to one of them shows in both copies.
			this.Attributes = (TransitionAttributesOpns)opns.Attributes.Clone();
			this.Comment = opns.Comment;
			this.IsCommentDefined = opns.IsCommentDefined;
			this.TransitionName = opns.TransitionName;
			this.IsTransitionNameDefined = opns.IsTransitionNameDefined;

            this.FlgNet = opns.FlgNet;
		}

		/// <summary>
		/// Imports this content.
		/// </summary>
        /// <param name="transitionOpns">The transition Opns.</param>
		/// <param name="xmlReader">The XML reader.</param>
		/// <param name="parentUId">The identifier of the tag's parent.</param>
        /// <exception cref="System.ArgumentNullException">Specified argument is null: " + transitionOpns
        ///                                                 or
        ///                                                 Specified argument is null: " + xmlReader</exception>
		private static void Import(TransitionOpns transitionOpns, XmlReader xmlReader, string parentUId)
		{
            // Reads one Transition element: attributes first, then the TransitionName, Comment and
            // FlgNet children in any order. Any other child element is rejected.
            if (transitionOpns == null)
			{
                throw new ArgumentNullException("transitionOpns");
			}

			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

            transitionOpns.Attributes = new TransitionAttributesOpns(xmlReader, parentUId);
            // From here on the transition number, not the caller's identifier, is the parent
            // identifier passed to children and shown in error messages.
            parentUId = ((TransitionAttributesOpns)transitionOpns.Attributes).Number.ToString();

			bool isReadNeeded = false;

			// After a Skip the reader already stands on the next node, so isReadNeeded stops the
			// loop from calling Read again and passing over a sibling.
			while (isReadNeeded || xmlReader.Read())
			{
				isReadNeeded = false;

				XmlReader tempReader = null;

				if (xmlReader.IsStartElement())
				{
					switch (xmlReader.Name)
					{
						#region case "TransitionName"

                        case "TransitionName":
							// The child is parsed through a subtree reader, so a child parser
							// cannot read past the end of its element. The Skip that follows moves
							// the outer reader past the whole element.
							tempReader = xmlReader.ReadSubtree();
							tempReader.MoveToContent();
                            transitionOpns.TransitionName = TransitionNameOpns.Import(tempReader, parentUId);
                            transitionOpns.IsTransitionNameDefined = true;
							xmlReader.Skip();
							isReadNeeded = true;
							break;

						#endregion

						#region case "Comment"

                        case "Comment":
                            transitionOpns.IsCommentDefined = true;
							tempReader = xmlReader.ReadSubtree();
							tempReader.MoveToContent();
                            transitionOpns.Comment = CommentOpns.Import(tempReader, parentUId);
							xmlReader.Skip();
							isReadNeeded = true;
							break;

						#endregion

						#region case "FlgNet"

                        case "FlgNet":
							tempReader = xmlReader.ReadSubtree();
							tempReader.MoveToContent();

                            // UId checking is switched on only while the network is parsed. The
                            // flag is switched off again even if the network import throws.
                            GeneralAttributesOpns.IsUidCheckEnabled = true;

                            FlgNetOpnsImpl flgNetOpns = new FlgNetOpnsImpl();
                            // The network is always parsed as LAD, whatever language the
                            // transition attributes name.
                            try
                            {
                                flgNetOpns.ImportFromOpnsXml(tempReader, parentUId, ProgrammingLanguage.LAD);
                            }
                            finally
                            {
                                GeneralAttributesOpns.IsUidCheckEnabled = false;
                            }

                            transitionOpns.FlgNet = flgNetOpns;

							xmlReader.Skip();
							isReadNeeded = true;
							GeneralAttributesOpns.IsUidCheckEnabled = false;
							break;

						#endregion
					}

					// isReadNeeded is still false only when no case matched, so an unknown element
					// ends the import with an error naming that element.
					if (!isReadNeeded)
					{
						throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", (MultilingualText)xmlReader.Name, (MultilingualText)parentUId);
					}
				}
			}
		}
	 
		/// <summary>
		/// Imports this transition list content.
		/// </summary>
		/// <param name="xmlReader">The XML reader.</param>
		/// <param name="transitionList">The transition list.</param>
		/// <param name="parentUId">The identifier of the tag's parent.</param>
        /// <exception cref="System.ArgumentNullException">Specified argument is null: " + xmlReader +
        ///                                                 Specified argument is null: " + transitionList
        /// </exception>
        internal static void Import(XmlReader xmlReader, IList<TransitionOpns> transitionList, string parentUId)
        {
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			if (transitionList == null)
			{
				throw new ArgumentNullException("transitionList");
			}

			// Moves onto the first child. The loop then takes each consecutive Transition element
			// and stops at the first node with another name, end tags and whitespace included.
			xmlReader.Read();

            while (xmlReader.Name.Equals("Transition"))
			{
               var tempReader = xmlReader.ReadSubtree();
               tempReader.MoveToContent();
               // Each transition is built with the GRAPH language, and its constructor reads only
               // its own subtree.
               transitionList.Add(new TransitionOpns(tempReader, ProgrammingLanguage.GRAPH, parentUId));
               // Skip moves to the next sibling, which the loop condition then tests.
               xmlReader.Skip();
	        }
        }

		/// <summary>
		/// Exports this transition list content.
		/// </summary>
		/// <param name="xmlWriter">The XML writer.</param>
        /// <param name="flags">The compile unit export flags.</param>
		/// <param name="transitionList">The transition list.</param>
        /// <exception cref="System.ArgumentNullException">Specified argument is null: " + xmlWriter
        /// </exception>
        internal static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, IList<TransitionOpns> transitionList)
        {
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			xmlWriter.WriteStartElement("Transitions");

			// A null list throws here, after the start element is already written.
			foreach (TransitionOpns transition in transitionList)
            {
                transition.Export(xmlWriter, flags);
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Define the content of the Transition using the specified OPNS Transition.
        /// </summary>
        /// <param name="sequence">Specified Sequence.</param>
        /// <param name="transitionList">Specified transition list Opns.</param>
        /// <param name="parentUId">The identifier of the tag's parent.</param>
        /// <param name="language">Specified Language of the Transition.</param>
        /// <exception cref="System.ArgumentNullException">
        /// sequence
        /// or
        /// transitionList
        /// </exception>
        public static void Create(ISequence sequence, IList<TransitionOpns> transitionList, string parentUId, ProgrammingLanguage language = ProgrammingLanguage.LAD)
		{
            if (sequence == null)
            {
                throw new ArgumentNullException("sequence");
            }

            if (transitionList == null)
            {
                throw new ArgumentNullException("transitionList");
            }

            foreach (TransitionOpns transition in transitionList)
            {
                ITransition currentTransition = null;

                TransitionAttributesOpns transitionAttribute = (TransitionAttributesOpns)transition.Attributes;

                // A transition flagged as missing gets only a placeholder in the sequence. Its
                // name, comment and network are not created, so it needs no trcoil.
                if (transitionAttribute.IsIsMissingDefined && transitionAttribute.IsMissing)
                {
                    currentTransition = sequence.AddMissingTransition(transitionAttribute.Number);
                    continue;
                }

                NetworkLanguageType transitionLanguageType = ((TransitionAttributesOpns)transition.Attributes).ProgrammingLanguage.GetNetworkLanguageType();
                // The network language comes from the transition's own ProgrammingLanguage
                // attribute. The language argument is used only for validation in Create.
                currentTransition = sequence.AddTransition(((TransitionAttributesOpns)transition.Attributes).Number, ((TransitionAttributesOpns)transition.Attributes).Name, transitionLanguageType);

                Create(currentTransition, transition, parentUId, language);
            }
        }

        /// <summary>
        /// Determines whether the specified transition is valid for import.
        /// </summary>
        /// <param name="transition">The transition.</param>
        /// <param name="languageInNetwork">The language type in network of parent step.</param>
        /// <param name="outMessageId">The out message identifier.</param>
        /// <param name="outMessageParams">The out message parameters.</param>
        /// <returns><c>true</c> if the transition is valid; otherwise, <c>false</c>.</returns>
        private static bool IsValid(TransitionOpns transition, ProgrammingLanguage languageInNetwork, out string outMessageId, MultilingualText[] outMessageParams)
        {
            // Slots 3 to 5 describe the element type for the message. IsLanguageValid is expected
            // to fill the other slots of the six-element array, which the caller allocates.
            outMessageParams[3] = (MultilingualText)"Transition";
            outMessageParams[4] = (MultilingualText)"-";
            outMessageParams[5] = (MultilingualText)"-";

            return OpnsStaticHelper2.IsLanguageValid(transition.FlgNet, ((TransitionAttributesOpns)transition.Attributes).ProgrammingLanguage, languageInNetwork, out outMessageId, outMessageParams);
        }

		/// <summary>
		/// Define the content of the Transition using the specified OPNS Transition.
		/// </summary>
        /// <param name="currentTransition">Specified current Transition.</param>
        /// <param name="transitionOpns">Specified transition Opns.</param>
        /// <param name="parentUId">The identifier of the tag's parent.</param>
        /// <param name="language">Specified Language of the Transition.</param>
		/// <exception cref="System.ArgumentNullException">
        /// currentTransition
        /// or
        /// transitionOpns
		/// </exception>
        public static void Create(ITransition currentTransition, TransitionOpns transitionOpns, string parentUId, ProgrammingLanguage language)
		{
            if (currentTransition == null)
			{
                throw new ArgumentNullException("currentTransition");
			}

            if (transitionOpns == null)
            {
                throw new ArgumentNullException("transitionOpns");
            }

            string outMessageId;
            MultilingualText[] outMessageParams = new MultilingualText[6];

            // Validation and the trcoil check both run before the condition network is written, so
            // a rejected transition leaves the condition unchanged. The name and comment set below
            // come before the trcoil check, however.
            if (!IsValid(transitionOpns, language, out outMessageId, outMessageParams))
            {
                throw new UserException("FeedbackOpenness", outMessageId, outMessageParams);
            }

            // Messages and child elements from here on use the transition number as the parent
            // identifier.
            parentUId = ((TransitionAttributesOpns)transitionOpns.Attributes).Number.ToString();

            if (transitionOpns.IsTransitionNameDefined)
            {
                currentTransition.MultilingualName = TransitionNameOpns.Create(transitionOpns.TransitionName, parentUId);
            }

            if (transitionOpns.IsCommentDefined)
            {
                currentTransition.Comment = CommentOpns.Create(transitionOpns.Comment, parentUId);
            }

            // Every non-missing transition must have at least one trcoil part in its network,
            // otherwise the import fails.
            CheckTrCoil(transitionOpns, parentUId);

			ISequenceNetwork currentTransitionCondition = currentTransition.Condition;
            // The parsed network is written into the compile unit of the transition's condition,
            // under that condition's own refID and uID.
            transitionOpns.FlgNet.ExportToCompileUnit(currentTransitionCondition.CompileUnit, currentTransitionCondition.refID, currentTransitionCondition.uID);
		}

        /// <summary>
        /// Fill Transition Opns using specified Transition.
        /// </summary>
        /// <param name="transition">Specified Transition.</param>
        /// <param name="language">Specified language.</param>
        /// <returns>Return a transition opns with transition current.</returns>
        /// <exception cref="System.ArgumentNullException">transition</exception>
        /// <exception cref="Siemens.Automation.CommonServices.UserException">Openness_FeedBack_MissingTransitionCondition</exception>
        /// <exception cref="NotSupportedException">
        /// </exception>
        public static TransitionOpns Fill(ITransition transition, ProgrammingLanguage language = ProgrammingLanguage.LAD)
        {
            if (transition == null)
            {
                throw new ArgumentNullException("transition");
            }

            if (transition.Condition == null)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingTransitionCondition", (MultilingualText)transition.Name);
            }

            TransitionOpns transitionOpns = new TransitionOpns();

            // The missing flag is always passed, so IsMissing is always written on export, even
            // when it is false.
            transitionOpns.Attributes = TransitionAttributesOpns.Fill(transition.Name, transition.Number, transition.Condition.CompileUnit.ProgrammingLanguage, transition.IsMissingTransition);

            // The multilingual name is exported only when the graph format version is exactly
            // "V5.0". The comment below is exported for every version.
            if (GraphOpns.Version == "V5.0")
            {
                //Gets the Name.
                if (transition.MultilingualName != null && transition.MultilingualName.Count > 0)
                {
                    transitionOpns.TransitionName = TransitionNameOpns.Fill(transition.MultilingualName, language);
                    // The name counts as defined only when its text list is filled, so a name with
                    // no usable text is not exported.
                    transitionOpns.IsTransitionNameDefined = transitionOpns.TransitionName.IsMultiLanguageTexListDefined;
                }
            }

            //Gets the Comment.
            if (transition.Comment != null && transition.Comment.Count > 0)
            {
                transitionOpns.Comment = CommentOpns.Fill(transition.Comment, language);
                transitionOpns.IsCommentDefined = transitionOpns.Comment.CommentT.IsMultiLanguageTexListDefined;
            }

            // Only KOP/FUP conditions can be exported. Any other language throws
            // NotSupportedException.
            if (transition.Condition.CompileUnit.ProgrammingLanguage.IsKopFup())
            {
                ICompileUnit compileUnit = transition.Condition.CompileUnit;

                // An empty condition leaves FlgNet null, and Export then writes no network.
                if (!compileUnit.IsEmpty)
                {
                    FlgNetOpnsImpl flgNetOpns = new FlgNetOpnsImpl();
                    flgNetOpns.ImportFromCompileUnit(compileUnit);
                    transitionOpns.FlgNet = flgNetOpns;
                }
            }
            else
            {
                throw new NotSupportedException(string.Format("{0} is not supported language for Transition", transition.Condition.CompileUnit.ProgrammingLanguage));
            }

            return transitionOpns;
        }

        /// <summary>
        /// Fill Transitions Opns using specified list of Transitions.
        /// </summary>
        /// <param name="transitions">Specified list of Transitions.</param>
        /// <param name="language">Specified language.</param>
        /// <returns>
        /// Return a transitions opns with list of current Transition.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">transitions.</exception>
        public static IList<TransitionOpns> Fill(IList<ITransition> transitions, ProgrammingLanguage language = ProgrammingLanguage.LAD)
        {
            if (transitions == null)
            {
                throw new ArgumentNullException("transitions");
            }

            IList<TransitionOpns> transitionsOpns = new List<TransitionOpns>();

            // The null test here is always true because of the guard above. An empty input gives
            // an empty list, not null.
            if (transitions != null && transitions.Count > 0)
            {
                foreach (ITransition transition in transitions)
                {
                    transitionsOpns.Add(TransitionOpns.Fill(transition, language));
                }
            }

            return transitionsOpns;
        }

        public static void CheckTrCoil(TransitionOpns transitionOpns, string parentUId)
        {
            if (transitionOpns == null)
            {
                throw new ArgumentNullException("transitionOpns");
            }

            // Part names are compared case-insensitively, so "TrCoil" and "TRCOIL" also satisfy
            // the check. FlgNet must be set before this is called.
            bool trcoilFound = transitionOpns.FlgNet.ContainsAtLeastOnePartWithGate("trcoil", StringComparison.InvariantCultureIgnoreCase);

            if (!trcoilFound)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingTrCoilFromTransitionExt", (MultilingualText)parentUId);
            }
        }

		/// <summary>
		/// Imports this content.
		/// </summary>
		/// <param name="xmlReader">The XML reader.</param>
		/// <param name="language">The language.</param>
		/// <param name="parentUId">The identifier of the tag's parent.</param>
		/// <param name="extraParams">Extra params object.</param>
		/// <exception cref="System.ArgumentNullException">Specified argument is null: " + xmlReader</exception>
        public override void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.LAD, string parentUId = "", object extraParams = null)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			// The language is stored before parsing, although the static import itself parses the
			// network as LAD.
			this.Language = language;

			Import(this, xmlReader, parentUId);
		}

		/// <summary>
		/// Exports this content.
		/// </summary>
		/// <param name="xmlWriter">The XML writer.</param>
        /// <param name="flags">The compile unit export flags.</param>
		/// <exception cref="System.ArgumentNullException">Specified argument is null: " + xmlWriter</exception>
        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}

			xmlWriter.WriteStartElement("Transition");

            // Attributes are written first, because XML attributes must be written before any
            // child element.
            this.Attributes.Export(xmlWriter, flags);

			if (this.IsTransitionNameDefined)
			{
			    TransitionNameOpns.Export(xmlWriter, flags, this.TransitionName);
			}

			if (this.IsCommentDefined)
			{
				CommentOpns.Export(xmlWriter, flags, this.Comment);
			}

            // The network is always written as LAD, and only when FlgNet is set.
            if (this.FlgNet != null)
            {
                this.FlgNet.ExportToOpnsXml(xmlWriter, flags, ProgrammingLanguage.LAD, false);
            }

			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public override void Clear()
		{
			this.Attributes = new TransitionAttributesOpns();

            this.Comment = null;
            this.IsCommentDefined = false;

            this.FlgNet = null;

            this.TransitionName = null;
            this.IsTransitionNameDefined = false;

            this.Language = ProgrammingLanguage.LAD;
		}

		/// <summary>
		/// Determines whether the specified <see cref="object"/> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
		/// <param name="isImport">if set to <c>true</c> if call from import.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="object"/> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj, bool isImport)
		{
            // An obj that is not a TransitionOpns, like null, returns false.
            TransitionOpns other = obj as TransitionOpns;

			if (other == null)
			{
				return false;
			}

			// Only the base equality, the comment and its defined flag are compared. Name and
			// network differences do not make two transitions unequal.
			bool isEqual = base.Equals(obj);

            if (other.Comment != null)
            {
                isEqual &= other.Comment.Equals(this.Comment, isImport);
            }
            else if (other.Comment == null && this.Comment != null)
            {
                isEqual = false;
            }

			isEqual &= this.IsCommentDefined == other.IsCommentDefined;

			return isEqual;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>TransitionOpns cloned.</returns>
		public override object Clone()
		{
			return new TransitionOpns(this);
		}
	}
}
