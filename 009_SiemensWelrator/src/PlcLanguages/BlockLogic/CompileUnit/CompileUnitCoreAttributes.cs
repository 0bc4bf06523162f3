/*
 * Reads and writes a compile unit's multilingual title, which is held in the Comment text
 * attribute of the core object's attribute set. That attribute set is fetched once in the
 * constructor and kept for the object's lifetime. Reads return an empty string wherever there is
 * no comment attribute or no text for a culture, and they default to the current project language.
 * Writes make sure the attribute has a category, creating one if needed, then store the text,
 * assign the attribute back to the set, and notify the owning CompileUnit through OnTitleChange.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.SPL;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using GeneralProtection = Siemens.Automation.ObjectFrame.ProtectionMode;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit
{
    /// <summary>
    /// Encapsulate all access to core attribiutes for CompileUnit.
    /// </summary>
    internal sealed class CompileUnitCoreAttributes
    {
        // Members 

        private readonly CompileUnit m_CompileUnit;
        // cached references:
        private readonly ICoreAttributes m_AttributeSet;


        // Properties

        /// <summary>
        /// Get the cached IAttributeSet.
        /// Because the owner of this class, is a wrapper for the CoreObject, could me cached.
        /// </summary>
        internal ICoreAttributes AttributeSet
        {
            get { return m_AttributeSet; }
        }

        /// <summary>
        /// CoreObject and CoreContext are derived from the cached attribute set, and the context is
        /// what the project-language and culture-manager lookups need.
        /// </summary>
        private ICoreObject CoreObject
        {
            get
            {
                return m_AttributeSet.CoreObject;
            }
        }

        private ICoreContext CoreContext
        {
            get
            {
                return CoreObject.Context;
            }
        }


        // Implementation of CompileUnitTitle, TitleWithLanguageInfo & TitleDictionary

        public string TitleString
        {
            get
            {
                CultureInfo cultureInfo = CommentUtilities.CurrentProjectLanguage(CoreContext);
                if (m_AttributeSet.Comment == null
                    || m_AttributeSet.Comment[cultureInfo] == null)
                {
                    return string.Empty;
                }
                return m_AttributeSet.Comment[cultureInfo];
            }
            set
            {
                // Passing a null culture makes SetTitleString fall back to the current project
                // language.
                SetTitleString(null, value);
            }
        }


        public IDictionary<CultureInfo, string> TitleDictionary
        {
            get
            {
                Dictionary<CultureInfo, string> result;
                // The result holds one entry per culture the culture manager reports as used, with
                // an empty string for cultures that have no text. Without a culture manager the
                // getter throws instead of returning a partial dictionary.
                Siemens.Automation.ObjectFrame.ICultureManager cultureMan = CommentUtilities.GetCultureManager(CoreContext);
                if (cultureMan != null)
                {
                    result = new Dictionary<CultureInfo, string>(cultureMan.GetUsedCultures().Count);
                    foreach (CultureInfo usedCultureInfo in cultureMan.GetUsedCultures())
                    {
                        if (m_AttributeSet.Comment == null || m_AttributeSet.Comment[usedCultureInfo] == null)
                        {
                            result.Add(usedCultureInfo, String.Empty);
                        }
                        else
                        {
                            result.Add(usedCultureInfo, m_AttributeSet.Comment[usedCultureInfo]);
                        }
                    }
                }
                else
                {
                    throw new InvalidOperationException("Couldn't get instance of culture manger instance");

                }
                return result;
            }
            set
            {
                IDictionary<CultureInfo, string> dict = value;
                // A null dictionary is rejected before any write, so nothing is changed and no
                // event fires.
                if (dict == null)
                {
                    throw new ArgumentException("Value of indexer has wrong data type");
                }
                bool raiseEvent = false;
                foreach (CultureInfo cultureInfo in dict.Keys)
                {
                    // Only non-empty texts for project languages are written; other entries are
                    // skipped silently. For example, {en: "Motor", de: ""} writes only "Motor",
                    // and only when English is a project language, so this setter cannot clear a
                    // title.
                    if (CommentUtilities.IsProjectLanguage(CoreContext, cultureInfo.LCID) &&
                         dict[cultureInfo] != null &&
                        (dict[cultureInfo]).Length != 0)
                    {
                        CoreTextAttribute titleAttribute = m_AttributeSet.Comment;
                        ICoreObject category = titleAttribute.GetCategory(CoreObject);
                        // force create the category if not exist
                        if (category  == null)
                        {
                            category = CommentUtilities.GetOrCreateCategory(CoreContext, false, null);
                            titleAttribute.UseCategory(category);
                            raiseEvent = true;
                        }
                        // The new text is compared with the stored one before it is overwritten;
                        // any difference sets the flag.
                        if (string.Compare(dict[cultureInfo], m_AttributeSet.Comment[cultureInfo]) != 0)
                        {
                            raiseEvent = true;
                        }
                        titleAttribute[cultureInfo] = dict[cultureInfo];
                        // The modified attribute is assigned back to the set on each loop
                        // iteration.
                        m_AttributeSet.Comment = titleAttribute;
                    }
                }
                // At most one OnTitleChange is raised after the loop, however many cultures
                // changed.
                if (raiseEvent)
                {
                    m_CompileUnit.OnTitleChange(this, EventArgs.Empty);
                }

            }
        }


        public CompileUnitCoreAttributes(ICoreObject coreObject, CompileUnit compileUnit)
        {
            // The attribute set is resolved here once and then cached; every other member reads
            // through this cached reference.
            m_AttributeSet = coreObject.GetCoreAttributes();
            m_CompileUnit = compileUnit;
        }


        public string GetTitleString(CultureInfo cultureInfo)
        {
            if (m_AttributeSet.Comment == null)
            {
                return string.Empty;
            }
            // A null culture means the current project language, and a missing text yields an
            // empty string rather than null.
            CultureInfo cultureInfoOfTitle = cultureInfo ?? CommentUtilities.CurrentProjectLanguage(CoreContext);
            return m_AttributeSet.Comment[cultureInfoOfTitle] ?? string.Empty;
        }


        public void SetTitleString(CultureInfo cultureInfo, string title)
        {
            CoreTextAttribute titleAttribute = m_AttributeSet.Comment;
            // A category is created and attached when none exists yet. Unlike the dictionary
            // setter, creating it here does not by itself raise the event.
            ICoreObject category = titleAttribute.GetCategory(CoreObject);
            if (category == null)
            {
                category = CommentUtilities.GetOrCreateCategory(CoreContext, false, null);
                titleAttribute.UseCategory(category);
            }
            CultureInfo cultureInfoOfTitle = (cultureInfo != null) ? cultureInfo : CommentUtilities.CurrentProjectLanguage(CoreContext);
            bool isTitleChanged = string.Compare(title, m_AttributeSet.Comment[cultureInfoOfTitle]) != 0;
            // The text is marked internal when the protection level is KnowHowProtect or higher,
            // which relies on the ordering of the protection enum.
            titleAttribute.IsInternal = (m_AttributeSet.Protection >= GeneralProtection.KnowHowProtect);
            titleAttribute[cultureInfoOfTitle] = title;
            m_AttributeSet.Comment = titleAttribute;
            if (isTitleChanged)
            {
                m_CompileUnit.OnTitleChange(this, EventArgs.Empty);
            }
        }

    }
}
