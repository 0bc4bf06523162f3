/*
 * Converts alarm supervision categories between three forms: domain objects (Fill), Openness XML
 * read from a reader (Import) and Openness XML written to a writer (Export). Each form has a list
 * overload that loops over a single-item overload of the same name. A category carries an Id, a
 * display class and an optional Enabler token, and IsEnablerDefined is what says whether the token
 * is present. Fill sets that flag from a positive enabler UId, Import sets it from a Token child
 * element, and Export writes the Token child only when the flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StructureControl = Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements.IGraphAlarmSupervisionCategory;
using System.Xml;
using Siemens.Automation.CommonServices;
using MultilingualText = Siemens.Automation.Basics.MultilingualText;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    ///<summary>
    ///Reperesents an alarm supervision category.
    ///</summary>
    public class AlarmSupervisionCategoryOpns
    {
        ///<summary>
        ///Specifies the index of the alarm supervision category.
        ///</summary>
        public UInt16 Id { get; set; }

        ///<summary>
        ///Specifies the display class of the alarm supervision category.
        ///</summary>
        public UInt16 DisplayClass { get; set; }

        ///<summary>
        ///Defines the enabler of the alarm supervision category.
        ///</summary>
        public TokenOpns Enabler { get; set; }

        ///<summary>
        ///Defines if a Enabler is defined. Enabler is defined if IsEnablerDefined returns true, otherwise false.
        ///</summary>
        public bool IsEnablerDefined { get; set; }

        /// <summary>
        /// Builds one Opns object per domain category, in input order; an empty input list gives an
        /// empty result list, while a null list throws.
        /// </summary>
        public static IList<AlarmSupervisionCategoryOpns> Fill(IList<StructureControl> graphAlarmSupervisionCategoryList)
        {
            if (graphAlarmSupervisionCategoryList == null)
            {
                throw new ArgumentNullException("graphAlarmSupervisionCategoryList");
            }

            IList<AlarmSupervisionCategoryOpns> alarmSupervisionList = new List<AlarmSupervisionCategoryOpns>();
            foreach (var alarmSupervisionCategory in graphAlarmSupervisionCategoryList)
            {
                alarmSupervisionList.Add(Fill(alarmSupervisionCategory));
            }
            return alarmSupervisionList;
        }

        public static AlarmSupervisionCategoryOpns Fill(StructureControl graphAlarmSupervisionCategory)
        {
            if(graphAlarmSupervisionCategory == null)
            {
                throw new ArgumentNullException("graphAlarmSupervisionCategory");
            }
            var newAlarmSupervisionCategory = new AlarmSupervisionCategoryOpns();

            // The Id and display class are copied as they are; no range check is needed because
            // both sides are 16-bit unsigned values.
            newAlarmSupervisionCategory.Id = graphAlarmSupervisionCategory.CategoryId;
            newAlarmSupervisionCategory.DisplayClass = graphAlarmSupervisionCategory.DisplayClassId;
            // A UId of zero counts as no enabler: Enabler stays null and IsEnablerDefined stays
            // false, so Export will not write a Token element for this category.
            if (graphAlarmSupervisionCategory.Enabler.UId > 0)
            {
                newAlarmSupervisionCategory.IsEnablerDefined = true;
                newAlarmSupervisionCategory.Enabler = TokenOpns.Fill(graphAlarmSupervisionCategory.Enabler.GetName(), graphAlarmSupervisionCategory.Enabler.UId);
            }
            return newAlarmSupervisionCategory;
        }

        /// <summary>
        /// Appends to the caller's list rather than returning a new one, so categories imported
        /// earlier stay in front of the new ones.
        /// </summary>
        public static void Import(XmlReader xmlReader, IList<AlarmSupervisionCategoryOpns> alarmSupervisionCategoryList, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            if (alarmSupervisionCategoryList == null)
            {
                throw new ArgumentNullException("alarmSupervisionCategoryList");
            }
            //Only a xmlReader.ReadSubtree() should be transferred
            if (xmlReader.Name != "AlarmSupervisionCategories")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode", (MultilingualText)"AlarmSupervisionCategories", parentUId);
            }
            // Moves from the AlarmSupervisionCategories start tag to its first child, so the loop
            // below starts on the first category.
            xmlReader.Read();
            // The loop stops at the first node whose name is not AlarmSupervisionCategory, for
            // example the closing AlarmSupervisionCategories tag. A wrapper with no categories
            // adds nothing.
            while (xmlReader.Name == "AlarmSupervisionCategory")
            {
                // The subtree reader limits the single-item Import to one category element. Skip
                // then moves the outer reader past that element, so the loop condition tests the
                // node that follows it.
                var subtreeReader = xmlReader.ReadSubtree();
                subtreeReader.MoveToContent();
                alarmSupervisionCategoryList.Add(Import(subtreeReader, parentUId));
                xmlReader.Skip();
            }
        }

        /// <summary>
        /// Expects the reader to be on an AlarmSupervisionCategory element. Both Id and
        /// DisplayClass are required attributes; each fails on a missing or empty value, or on text
        /// that does not parse as UInt16 (0 to 65535).
        /// </summary>
        public static AlarmSupervisionCategoryOpns Import(XmlReader xmlReader, string parentUId)
        {
            if(xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            if (xmlReader.Name != "AlarmSupervisionCategory")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingNode", (MultilingualText)"AlarmSupervisionCategory", parentUId);
            }
            AlarmSupervisionCategoryOpns newAlarmSupervisionCategory = new AlarmSupervisionCategoryOpns();
            
            var idValue = xmlReader.GetAttribute("Id");
            if (String.IsNullOrEmpty(idValue))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute", (MultilingualText)"Id", xmlReader.Name, parentUId);
            }
            // From here on, error messages name the category's own Id instead of the caller's UId.
            // So when the Id text fails to parse in the branch below, parentUId already holds that
            // same text.
            parentUId = idValue;
            UInt16 id;
            // For example, "12" gives Id 12. "-1" and "70000" fall outside UInt16 and raise
            // Openness_FeedBack_WrongType with the text as written.
            if (UInt16.TryParse(idValue, out id))
            {
                newAlarmSupervisionCategory.Id = id;
            }
            else
            {
                List<MultilingualText> param = new List<MultilingualText>();
                param.Add("SystemDefined");
                param.Add(typeof(UInt16).ToString());
                param.Add(idValue);
                param.Add(parentUId);
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType", param.ToArray());
            }

            var displayClassValue = xmlReader.GetAttribute("DisplayClass");
            if (String.IsNullOrEmpty(displayClassValue))
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute", (MultilingualText)"DisplayClass", xmlReader.Name, parentUId);
            }
            UInt16 displayClassId;
            if (UInt16.TryParse(displayClassValue, out displayClassId))
            {
                newAlarmSupervisionCategory.DisplayClass = displayClassId;
            }
            else
            {
                List<MultilingualText> param = new List<MultilingualText>();
                param.Add("SystemDefined");
                param.Add(typeof(UInt16).ToString());
                param.Add(displayClassValue);
                param.Add(parentUId);
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_WrongType", param.ToArray());
            }

            // A self-closing element has no children, so the category keeps no enabler and
            // IsEnablerDefined stays false.
            if (!xmlReader.IsEmptyElement)
            {
                xmlReader.Read();
                // Only the first child node is examined. If it is a Token, it becomes the enabler,
                // read as a token with an Unknown programming language; any other first child
                // leaves the enabler undefined.
                if (xmlReader.Name == "Token")
                {
                    var subTreeReader = xmlReader.ReadSubtree();
                    subTreeReader.MoveToContent();
                    newAlarmSupervisionCategory.Enabler = new TokenOpns(subTreeReader, Lang.BlockHandling.DOLExternal.ProgrammingLanguage.Unknown, parentUId);
                    newAlarmSupervisionCategory.IsEnablerDefined = true;
                    xmlReader.Skip();
                }
            }
            return newAlarmSupervisionCategory;
        }

        /// <summary>
        /// Always writes the AlarmSupervisionCategories wrapper, even when the list is empty, so
        /// Import can read the output back.
        /// </summary>
        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, IList<AlarmSupervisionCategoryOpns> alarmSupervisionCategoryList)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (alarmSupervisionCategoryList == null)
            {
                throw new ArgumentNullException("alarmSupervisionCategoryList");
            }
            xmlWriter.WriteStartElement("AlarmSupervisionCategories");
            foreach (var currentCategory in alarmSupervisionCategoryList)
            {
                Export(xmlWriter, flags, currentCategory);
            }
            xmlWriter.WriteEndElement();
        }

        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, AlarmSupervisionCategoryOpns alarmSupervisionCategory)
        {
            if(xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            if (alarmSupervisionCategory == null)
            {
                throw new ArgumentNullException("alarmSupervisionCategory");
            }
            // Id and DisplayClass are always written as decimal text, which matches the UInt16
            // parsing in Import.
            xmlWriter.WriteStartElement("AlarmSupervisionCategory");
            xmlWriter.WriteAttributeString("Id", alarmSupervisionCategory.Id.ToString());
            xmlWriter.WriteAttributeString("DisplayClass", alarmSupervisionCategory.DisplayClass.ToString());
            if (alarmSupervisionCategory.IsEnablerDefined)
            {
                TokenOpns.Export(xmlWriter, flags, alarmSupervisionCategory.Enabler);
            }
            xmlWriter.WriteEndElement();
        }
    }
}
