#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.Toolbox.Tia;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
    /// <summary>
    /// Class encapsulating the sequence group of a Part
    /// </summary>
    internal class PartSequenceGOpns {
        /// <summary>
        /// List of template values associated with the part
        /// </summary>
        public IList<TemplateValueOpns> TemplateValueList { get; set; }

        /// <summary>
        /// List of Automatic typed associated with the part
        /// </summary>
        public IList<AutomaticTypedOpns> AutomaticTypedList { get; set; }

        /// <summary>
        /// Is whether AutomaticTyped list is defined
        /// </summary>
        public bool IsAutomaticTypedListDefined { get; set; }

        /// <summary>
        /// Determines whether the list of Template value is defined.
        /// </summary>
        public bool IsTemplateValueListDefined { get; set; }

        /// <summary>
        /// List of Invisible associated with the part
        /// </summary>
        public IList<InvisibleOpns> InvisibleList { get; set; }

        /// <summary>
        /// Determines whether the list of Invisible is defined
        /// </summary>
        public bool IsInvisibleListDefined { get; set; }

        /// <summary>
        /// List of Negated associated with the part
        /// </summary>
        public IList<NegatedOpns> NegatedList { get; set; }

        /// <summary>
        /// Determines whether the list of Negated is defined
        /// </summary>
        public bool IsNegatedListDefined { get; set; }

        /// <summary>
        /// Comment 
        /// </summary>
        public CommentOpns Comment { get; set; }

        /// <summary>
        /// Determines whether the comment is defined
        /// </summary>
        public bool IsCommentDefined { get; set; }

        /// <summary>
        /// Determines whether the part is having sequence group informations
        /// </summary>
        public bool IsPartSequenceGDefined {
            get {
                // AutomaticTyped is not part of this check, so a group that only has
                // AutomaticTyped entries reports as undefined.
                return IsCommentDefined ||
                       IsInvisibleListDefined ||
                       IsNegatedListDefined ||
                       IsTemplateValueListDefined;
            }
        }

        /// <summary>
        /// Imports the Part sequence group
        /// </summary>
        /// <param name="xmlReader">Xml Reader</param>
        /// <param name="parentUId">For error reporting, unique identity of the part</param>
        /// <returns>
        /// Object of type Part sequence group
        /// </returns>
        public static PartSequenceGOpns Import(XmlReader xmlReader, string parentUId) {
            if(xmlReader == null) {
                throw new ArgumentNullException("xmlReader");
            }
            PartSequenceGOpns obj = new PartSequenceGOpns();
            // A do-while tests the current node before reading, so the element the reader already
            // sits on is handled too. The loop reads to the end of the reader, so it should get a
            // subtree reader.
            do {
                if(xmlReader.NodeType == XmlNodeType.Element) {
                    switch(xmlReader.Name) {
                        case "TemplateValue":
                            ImportTemplateValue(xmlReader, obj, parentUId);
                            break;

                        case "AutomaticTyped":
                            ImportAutomaticTyped(xmlReader, obj, parentUId);
                            break;

                        case "Invisible":
                            ImportInvisible(xmlReader, obj, parentUId);
                            break;

                        case "Negated":
                            ImportNegated(xmlReader, obj, parentUId);
                            break;

                        case "ViewInfo":
                            // ViewInfo is never accepted; reaching it always ends the import with
                            // an error.
                            ImportViewInfo(parentUId);
                            break;

                        case "Comment":
                            ImportComment(xmlReader, obj, parentUId);
                            break;

                        // Unknown elements are skipped silently rather than rejected.
                        default:
                            break;
                    }
                }
            } while(xmlReader.Read());
            return obj;
        }

        /// <summary>
        /// Creates the part sequence group objects.
        /// </summary>
        /// <param name="dependency">Dependency object</param>
        /// <param name="partSequenceGOpns">Part Sequence group</param>
        /// <param name="newPart">New part</param>
        internal static void Create(CreateDependency dependency, PartSequenceGOpns partSequenceGOpns, IExchangePartEOM newPart) {
            if(dependency == null) {
                throw new ArgumentNullException("dependency");
            }
            if(dependency.CompileUnit == null) {
                throw new ArgumentException("null == dependency.CompileUnit", "dependency");
            }
            if(partSequenceGOpns == null) {
                throw new ArgumentNullException("partSequenceGOpns");
            }
            if(newPart == null) {
                throw new ArgumentNullException("newPart");
            }

            if(partSequenceGOpns.IsTemplateValueListDefined) {
                TemplateValueOpns.Create(partSequenceGOpns.TemplateValueList, newPart);
            }

            if(partSequenceGOpns.IsAutomaticTypedListDefined) {
                AutomaticTypedOpns.Create(partSequenceGOpns.AutomaticTypedList, newPart);
            }

            if(partSequenceGOpns.IsInvisibleListDefined) {
                InvisibleOpns.Create(partSequenceGOpns.InvisibleList, newPart);
            }

            if(partSequenceGOpns.IsNegatedListDefined) {
                NegatedOpns.Create(partSequenceGOpns.NegatedList, newPart);
            }

            if(partSequenceGOpns.IsCommentDefined) {
                // A comment needs at least one language text; an empty Comment element is rejected
                // here at creation rather than at import.
                if(partSequenceGOpns.Comment.CommentT.MultiLanguageTextList.Count == 0) {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMultiLanguageText", (MultilingualText)dependency.parentUId);
                }
                // Comment languages are registered with the PLC's culture manager so that texts in
                // new languages are kept.
                ICultureManager cultureMgr = Siemens.Welrator.Lang.Toolbox.CommentUtilities.GetCultureManager(((ITargetInfoProvider)dependency.CompileUnit.Parent).PLC);
                IList<System.Globalization.CultureInfo> usedCultures = cultureMgr.GetUsedCultures();
                IDictionary<System.Globalization.CultureInfo, string> cultureToCommentPairs = new Dictionary<System.Globalization.CultureInfo, string>();
                foreach(MultiLanguageTextOpns multiLanguageTextOpns in partSequenceGOpns.Comment.CommentT.MultiLanguageTextList) {
                    MultiLanguageTextAttributes attrs = (MultiLanguageTextAttributes)multiLanguageTextOpns.Attributes;

                    // The language must match a known culture name, ignoring case; otherwise
                    // CultureInfo would throw or give an unknown culture.
                    if(false == System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures).Any(o => { return o.TextInfo.CultureName.ToLower(System.Globalization.CultureInfo.CurrentCulture) == attrs.Lang.ToLower(System.Globalization.CultureInfo.CurrentCulture); })) {
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidValue", (MultilingualText)"Lang", (MultilingualText)attrs.Lang, (MultilingualText)dependency.parentUId);
                    }

                    System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(attrs.Lang);
                    // Dictionary.Add throws if the same language appears twice in one comment.
                    cultureToCommentPairs.Add(cultureInfo, multiLanguageTextOpns.Value);
                    if(!usedCultures.Contains(cultureInfo)) {
                        cultureMgr.AddUsedCulture(cultureInfo);
                    }
                }
                // The texts go into the compile unit's comment dictionary and the part keeps only
                // the returned id.
                int id = ((IElementCommentDictionary)dependency.CompileUnit).AddElementCommentDictionary(cultureToCommentPairs);
                newPart.AddCommentId(id);
            }
        }

        /// <summary>
        /// Exports the Part sequence group
        /// </summary>
        /// <param name="writer">Xml Writer</param>
        /// <param name="flags">Compile unit export flag</param>
        /// <param name="partSequenceGOpns">Part sequence group</param>
        /// <param name="language">Programming language</param>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, PartSequenceGOpns partSequenceGOpns, ProgrammingLanguage language = default(ProgrammingLanguage)) {
            if(writer == null) {
                throw new ArgumentNullException("writer");
            }
            if(partSequenceGOpns == null) {
                throw new ArgumentNullException("partSequenceGOpns");
            }
            // The write order matches the import order rules: TemplateValue, AutomaticTyped,
            // Invisible, Negated, then Comment.
            ExportTemplateValueList(writer, flags, partSequenceGOpns, language);
            ExportAutomaticTypedList(writer, flags, partSequenceGOpns, language);
            ExportInvisibleList(writer, flags, partSequenceGOpns, language);
            ExportNegatedList(writer, flags, partSequenceGOpns, language);
            ExportComment(writer, flags, partSequenceGOpns);
        }

        /// <summary>
        /// Validates valid XML element which is a child element of Part Sequence element.
        /// </summary>
        /// <param name="partSequenceGrp">Part Sequence Group element</param>
        /// <param name="elementName">XML element name which needs to be validated for validity</param>
        /// <returns>
        /// Returns true if the given XML element is valid, otherwise false.
        /// </returns>
        private static bool IsValidElement(PartSequenceGOpns partSequenceGrp, string elementName) {
            // Each check rejects an element once a later one in the sequence has been seen, which
            // enforces TemplateValue, Invisible, Negated, Comment order. Element names not listed
            // here are invalid.
            bool isValid = false;
            switch(elementName) {
                // A TemplateValue after Invisible, Negated or Comment is out of order.
                case "TemplateValue": //should not be after <Comment> elmenst since it's field
                    isValid = !partSequenceGrp.IsInvisibleListDefined
                              && !partSequenceGrp.IsNegatedListDefined
                              && !partSequenceGrp.IsCommentDefined;
                    break;

                case "Invisible":
                    isValid = !partSequenceGrp.IsNegatedListDefined
                              && !partSequenceGrp.IsCommentDefined;
                    break;

                case "Negated":
                    isValid = !partSequenceGrp.IsCommentDefined;
                    break;

                case "ViewInfo":
                    isValid = !partSequenceGrp.IsCommentDefined;
                    break;

                // A second Comment is rejected, which also keeps Comment the last element.
                case "Comment":
                    //Comment must be at last
                    isValid = !partSequenceGrp.IsCommentDefined;
                    break;

                case "AutomaticTyped":
                    // AutomaticTyped is not ordered against the others, and any number of entries
                    // may appear.
                    isValid = true;
                    break;
            }
            return isValid;
        }

        /// <summary>
        /// Imports the comment element.
        /// </summary>
        /// <param name="xmlReader">Xml reader</param>
        /// <param name="partSequenceG">Part sequence group object</param>
        /// <param name="parentUId">For error reporting, unique identity of the part</param>
        private static void ImportComment(XmlReader xmlReader, PartSequenceGOpns partSequenceG, string parentUId) {
            if(false == IsValidElement(partSequenceG, "Comment")) {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidTagOrAttribute", (MultilingualText)"Comment", (MultilingualText)"Tag", (MultilingualText)parentUId);
            }

            partSequenceG.Comment = CommentOpns.Import(xmlReader, string.Empty);
            partSequenceG.IsCommentDefined = true;
        }

        /// <summary>
        /// Imports the ViewInfo element. This is private information and hence this will not
        /// be handled.
        /// </summary>
        /// <param name="parentUId">For error reporting, unique identity of the part</param>
        private static void ImportViewInfo(string parentUId) {
            throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidTagOrAttribute", (MultilingualText)"ViewInfo", (MultilingualText)"Tag", (MultilingualText)parentUId);
        }

        /// <summary>
        /// Imports the Template value element.
        /// </summary>
        /// <param name="xmlReader">Xml reader</param>
        /// <param name="partSequenceG">Part sequence group object</param>
        /// <param name="parentUId">For error reporting, unique identity of the part</param>
        private static void ImportTemplateValue(XmlReader xmlReader, PartSequenceGOpns partSequenceG, string parentUId) {
            if(false == IsValidElement(partSequenceG, "TemplateValue")) {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidTagOrAttribute", (MultilingualText)"TemplateValue", (MultilingualText)"Tag", (MultilingualText)parentUId);
            }

            // Each list is created on its first element, so its defined flag also means it holds
            // at least one entry.
            if(partSequenceG.IsTemplateValueListDefined == false) {
                partSequenceG.TemplateValueList = new List<TemplateValueOpns>();
                partSequenceG.IsTemplateValueListDefined = true;
            }

            ICalculateInterface opnsLogic = new TemplateValueOpnsLogicV15();
            // The schema version decides how template values are read; V1 files use the older
            // logic.
            if(GeneralAttributesOpns.IsSchemaVersionV1(xmlReader)) {
                opnsLogic = new TemplateValueOpnsLogicV14SP1();
            }
            partSequenceG.TemplateValueList.Add(new TemplateValueOpns(opnsLogic, xmlReader, default(ProgrammingLanguage), parentUId));
        }

        /// <summary>
        /// Imports the Negated element
        /// </summary>
        /// <param name="xmlReader">Xml reader</param>
        /// <param name="partSequenceG">Part sequence group object</param>
        /// <param name="parentUId">For error reporting, unique identity of the part</param>
        private static void ImportNegated(XmlReader xmlReader, PartSequenceGOpns partSequenceG, string parentUId) {
            if(false == IsValidElement(partSequenceG, "Negated")) {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidTagOrAttribute", (MultilingualText)"Negated", (MultilingualText)"Tag", (MultilingualText)parentUId);
            }

            if(partSequenceG.IsNegatedListDefined == false) {
                partSequenceG.NegatedList = new List<NegatedOpns>();
                partSequenceG.IsNegatedListDefined = true;
            }
            partSequenceG.NegatedList.Add(NegatedOpns.Import(xmlReader, parentUId));
        }

        /// <summary>
        /// Imports the Invisible element
        /// </summary>
        /// <param name="xmlReader">Xml reader</param>
        /// <param name="partSequenceG">Part sequence group object</param>
        /// <param name="parentUId">For error reporting, unique identity of the part</param>
        private static void ImportInvisible(XmlReader xmlReader, PartSequenceGOpns partSequenceG, string parentUId) {
            if(false == IsValidElement(partSequenceG, "Invisible")) {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidTagOrAttribute", (MultilingualText)"Invisible", (MultilingualText)"Tag", (MultilingualText)parentUId);
            }

            if(partSequenceG.IsInvisibleListDefined == false) {
                partSequenceG.InvisibleList = new List<InvisibleOpns>();
                partSequenceG.IsInvisibleListDefined = true;
            }
            partSequenceG.InvisibleList.Add(InvisibleOpns.Import(xmlReader, parentUId));
        }

        /// <summary>
        /// Imports the automatic typed element
        /// </summary>
        /// <param name="xmlReader">Xml reader</param>
        /// <param name="partSequenceG">Part sequence group object</param>
        /// <param name="parentUId">For error reporting, unique identity of the part</param>
        private static void ImportAutomaticTyped(XmlReader xmlReader, PartSequenceGOpns partSequenceG, string parentUId) {
            if(false == IsValidElement(partSequenceG, "AutomaticTyped")) {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidTagOrAttribute", (MultilingualText)"AutomaticTyped", (MultilingualText)"Tag", (MultilingualText)parentUId);
            }

            if(partSequenceG.IsAutomaticTypedListDefined == false) {
                partSequenceG.AutomaticTypedList = new List<AutomaticTypedOpns>();
                partSequenceG.IsAutomaticTypedListDefined = true;
            }
            partSequenceG.AutomaticTypedList.Add(AutomaticTypedOpns.Import(xmlReader, parentUId));
        }

        /// <summary>
        /// Exports the comment element
        /// </summary>
        /// <param name="writer">Xml writer</param>
        /// <param name="flags">Export flags</param>
        /// <param name="partSequenceGOpns">Part sequence group object</param>
        private static void ExportComment(XmlWriter writer, CompileUnitExportFlags flags, PartSequenceGOpns partSequenceGOpns) {
            if(partSequenceGOpns.IsCommentDefined) {
                CommentOpns.Export(writer, flags, partSequenceGOpns.Comment);
            }
        }

        /// <summary>
        /// Exports the  negated list.
        /// </summary>
        /// <param name="writer">Xml writer</param>
        /// <param name="flags">Export flags</param>
        /// <param name="partSequenceGOpns">Part sequence group</param>
        /// <param name="language">Programming language</param>
        private static void ExportNegatedList(XmlWriter writer, CompileUnitExportFlags flags, PartSequenceGOpns partSequenceGOpns, ProgrammingLanguage language) {
            if(partSequenceGOpns.IsNegatedListDefined) {
                foreach(var item in partSequenceGOpns.NegatedList) {
                    NegatedOpns.Export(writer, flags, item, language);
                }
            }
        }

        /// <summary>
        /// Exports the invisible list
        /// </summary>
        /// <param name="writer">Xml writer</param>
        /// <param name="flags">Export flags</param>
        /// <param name="partSequenceGOpns">Part sequence group</param>
        /// <param name="language">Programming language</param>
        private static void ExportInvisibleList(XmlWriter writer, CompileUnitExportFlags flags, PartSequenceGOpns partSequenceGOpns, ProgrammingLanguage language) {
            if(partSequenceGOpns.IsInvisibleListDefined) {
                foreach(var item in partSequenceGOpns.InvisibleList) {
                    InvisibleOpns.Export(writer, flags, item, language);
                }
            }
        }

        /// <summary>
        /// Exports the automatic typed list
        /// </summary>
        /// <param name="writer">Xml writer</param>
        /// <param name="flags">Export flags</param>
        /// <param name="partSequenceGOpns">Part sequence group</param>
        /// <param name="language">Programming language</param>
        private static void ExportAutomaticTypedList(XmlWriter writer, CompileUnitExportFlags flags, PartSequenceGOpns partSequenceGOpns, ProgrammingLanguage language) {
            if(partSequenceGOpns.IsAutomaticTypedListDefined) {
                foreach(var item in partSequenceGOpns.AutomaticTypedList) {
                    AutomaticTypedOpns.Export(writer, flags, item, language);
                }
            }
        }

        /// <summary>
        /// Exports the template value list
        /// </summary>
        /// <param name="writer">Xml writer</param>
        /// <param name="flags">Export flags</param>
        /// <param name="partSequenceGOpns">Part sequence group</param>
        /// <param name="language">Programming language</param>
        private static void ExportTemplateValueList(XmlWriter writer, CompileUnitExportFlags flags, PartSequenceGOpns partSequenceGOpns, ProgrammingLanguage language) {
            if(partSequenceGOpns.IsTemplateValueListDefined) {
                foreach(var item in partSequenceGOpns.TemplateValueList) {
                    item.Export(writer, flags);
                }
            }
        }
    }
}
