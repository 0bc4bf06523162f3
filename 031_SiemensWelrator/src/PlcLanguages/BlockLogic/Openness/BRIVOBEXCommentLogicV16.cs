using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This class will have functions pertaining to import and export for CommentOpns.
    /// </summary>
    internal class BRIVOBEXCommentLogicV16 : ICommentLogic, ICalculateInterface
    {
        public const string brivobexCommentTagBegin = "(/*";
        public const string brivobexCommentTagEnd = "*/)";

        /// <summary>
        /// Exports to xml file.
        /// </summary>
        /// <param name="opns">The commentOpns instance.</param>
        /// <param name="xmlWriter">XmlWriter instance to be used for serialization.</param>
        /// <param name="flags">CompileUnitExportFlags instance.</param>
        public void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // The as-cast yields null when opns is not a CommentOpns, and that null is passed on
            // unchanged.
            CommentOpns.Export(xmlWriter, flags, opns as CommentOpns);
        }

        /// <summary>
        /// Deserializes the xml file to CommentOpns class instance.
        /// </summary>
        /// <param name="opns">The So for which the xml data is to be imported.</param>
        /// <param name="xmlReader">The XmlReader instance containing the xml information.</param>
        /// <param name="language">The language.</param>
        /// <param name="parentUId">The parent UId.</param>
        /// <param name="extraParams">The extra params.</param>
        /// <exception cref="System.ArgumentNullException">
        /// opns
        /// </exception>
        public void Import(IOpnsClass opns, XmlReader xmlReader, ProgrammingLanguage language, string parentUId, object extraParams)
        {
            // Both arguments are checked even though a non-BRIVOBEX import reads nothing from the
            // reader.
            if (opns == null)
                throw new System.ArgumentNullException("opns");

            if (xmlReader == null)
                throw new System.ArgumentNullException("xmlReader");

            // Only non-BRIVOBEX languages pass, and then nothing is imported; BRIVOBEX input has to use
            // ImportBRIVOBEX.
            if (ProgrammingLanguage.BRIVOBEX == language)
                throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
        }

        /// <summary>
        /// Imports the BRIVOBEX.
        /// </summary>
        /// <param name="sb">The String builder to which content is appended.</param>
        /// <param name="xmlReader">The XmlReader instance containing the xml.</param>
        /// <param name="brivobexOpennessSupport">language logic.</param>
        /// <param name="parentUId">parent Uid.</param>
        /// <exception cref="System.ArgumentNullException">sb - xmlReader - brivobexOpennessSupport
        /// or
        /// xmlReader
        /// or
        /// brivobexOpennessSupport</exception>
        internal static void ImportBRIVOBEX(StringBuilder sb, XmlReader xmlReader, ISCLOpennessSupport brivobexOpennessSupport, string parentUId)
        {
            if (sb == null)
                throw new System.ArgumentNullException("sb");

            if (xmlReader == null)
                throw new System.ArgumentNullException("xmlReader");

            if (brivobexOpennessSupport == null)
                throw new System.ArgumentNullException("brivobexOpennessSupport");

            // The attributes are parsed before the loop below advances the reader, so they come
            // from the element the reader is on at the call.
            CommentAttributesOpns attributes = new CommentAttributesOpns(xmlReader, parentUId);

            // A UId is required, and the error names the caller's parent only when a non-empty
            // parentUId was given.
            if (false == attributes.IsUIdDefined)
            {
                if (!string.IsNullOrEmpty(parentUId))
                {
                    throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingAttribute", (Siemens.Automation.Basics.MultilingualText)"UId", (Siemens.Automation.Basics.MultilingualText)"Comment", (Siemens.Automation.Basics.MultilingualText)parentUId);
                }
                else
                {
                    throw new UserException("FeedbackOpenness", "Opns_Fbk_MissingAttribute", (Siemens.Automation.Basics.MultilingualText)"UId", (Siemens.Automation.Basics.MultilingualText)"Comment");
                }
            }

            // storedID and comment stay null until the first non-empty MultiLanguageText list, and
            // the check after the loop depends on that.
            string storedID = null;
            IDictionary<CultureInfo, string> comment = null;

            // From here on, errors name this comment's own UId rather than the caller's.
            parentUId = attributes.UId.ToString();

            // After Skip, the reader already sits on the next node, so read makes the next pass
            // skip Read(); otherwise that sibling would be stepped over. The loop ends only when
            // Read returns false, so it consumes every remaining node of the given reader.
            bool read = false;
            while (read || xmlReader.Read())
            {
                read = false;

                if (xmlReader.IsStartElement())
                {
                    switch (xmlReader.Name)
                    {
                        case "IntegerAttribute":
                            break;
                        case "MultiLanguageText":
                            XmlReader subTreeReader = xmlReader.ReadSubtree();
                            subTreeReader.MoveToContent();
                            // The list is read from xmlReader itself, at the MultiLanguageText
                            // element.
                            IList<MultiLanguageTextOpns> mltlist = MultiLanguageTextOpns.ImportMultiLanguageTextList(xmlReader, ProgrammingLanguage.BRIVOBEX, parentUId);
                            if (mltlist != null && mltlist.Count > 0)
                            {
                                if (null == storedID)
                                {
                                    // With a null MlcSupport, storedID stays null, and the end of
                                    // the method writes the current-culture text instead of an id.
                                    storedID = brivobexOpennessSupport.MlcSupport?.GetNextMLCId();
                                    comment = new PEDictionary<CultureInfo, string>();
                                }

                                // The compile unit's parent is cast to ITargetInfoProvider to
                                // reach the PLC whose culture manager is read and updated.
                                ICultureManager cultureManager = CommentUtilities.GetCultureManager(((ITargetInfoProvider)brivobexOpennessSupport.CompileUnit.Parent).PLC);
                                IList<CultureInfo> usedCultures = cultureManager.GetUsedCultures();

                                foreach (MultiLanguageTextOpns mltExchangePartStructureEntry in mltlist)
                                {
                                    MultiLanguageTextAttributes mltAttributes = (MultiLanguageTextAttributes)mltExchangePartStructureEntry.Attributes;
                                    // Lang is matched against every known culture name after
                                    // lowercasing both sides, so "EN-us" matches "en-US". A name
                                    // that matches none is reported as an invalid Lang value.
                                    if (CultureInfo.GetCultures(CultureTypes.AllCultures).All(o => o.TextInfo.CultureName.ToLower(CultureInfo.CurrentCulture) != mltAttributes.Lang.ToLower(CultureInfo.CurrentCulture)))
                                    {
                                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidValue", (Siemens.Automation.Basics.MultilingualText)"Lang", (Siemens.Automation.Basics.MultilingualText)mltAttributes.Lang, (Siemens.Automation.Basics.MultilingualText)parentUId);
                                    }

                                    CultureInfo curr = CultureInfo.GetCultureInfo(mltAttributes.Lang);
                                    // Cultures not yet used in the project are added, so that a
                                    // text for them can be stored.
                                    if (!usedCultures.Contains(curr))
                                    {
                                        cultureManager.AddUsedCulture(curr);
                                    }

                                    comment.Add(curr, mltExchangePartStructureEntry.Value);
                                }
                            }

                            // Setting read and calling Skip moves past the whole MultiLanguageText
                            // element to its next sibling.
                            read = true;

                            xmlReader.Skip();
                            break;                                                 
                    }

                    // Any start element that the switch did not mark as read ends here with a
                    // not-supported error naming that tag.
                    if (!read)
                    {
                        throw new UserException("FeedbackOpenness", "Opns_Fbk_NotSupportedTagOrAttr", (Siemens.Automation.Basics.MultilingualText)xmlReader.Name, (Siemens.Automation.Basics.MultilingualText)parentUId);
                    }
                }
            }

            // A comment with no collected text is rejected, which also keeps the TryGetValue below
            // from running on a null dictionary.
            if (null == comment || comment.Count == 0)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingMultiLanguageText", (Siemens.Automation.Basics.MultilingualText)parentUId);
            }

            if (brivobexOpennessSupport != null)
            {
                // The collected texts are handed to MlcSupport under the id drawn earlier.
                brivobexOpennessSupport.MlcSupport?.StoreMLCsForID(storedID, comment);
            }

            sb.Append(brivobexCommentTagBegin);
            if (null != storedID)
            {
                sb.Append(storedID);
            }
            else
            {
                comment.TryGetValue(CultureInfo.CurrentCulture, out string currentCulture);
                sb.Append(currentCulture);
            }
            sb.Append(brivobexCommentTagEnd);
        }
    }
}
