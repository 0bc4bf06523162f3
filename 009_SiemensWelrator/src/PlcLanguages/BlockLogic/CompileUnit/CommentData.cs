/*
 * Keeps a compile unit's comment as per-culture text in an attribute set taken from its core
 * object, creating the comment text object lazily on the first write that needs it. Reads go
 * through the indexer or CommentString and yield an empty string when there is no comment object
 * or no entry for the culture. Writes all end in the three-argument SetCommentString, which
 * creates the comment object if needed, stores the text and calls the parent compile unit's
 * OnCommentChange when something changed. The dictionary setter writes through the indexer culture
 * by culture and then raises one further notification.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Basics.Collections.Generic;// For PEDictionary
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit
{
     internal sealed class CommentData  
     {
         private readonly ICompileUnitCommentData m_AttributeSet;
		private readonly CompileUnit m_CompileUnit;
        private ICultureManager m_CultureManager;

        #region Internal Properties

        internal ICompileUnitCommentData AttributeSet
        {
            get { return m_AttributeSet; }
        }

        private ICoreObject CoreObject
        {
            get{return m_AttributeSet.CoreObject;}
        }
        private ICoreContext CoreContext
        {
            get{return CoreObject.Context;}
        }
        private ICultureManager CultureManager
        {
  	        get
  	        {
                // If GetCultureManager returns null, the field stays null, so the lookup is tried
                // again on the next access.
                return m_CultureManager ?? (m_CultureManager = CommentUtilities.GetCultureManager(CoreContext));
            }
        }
     
        internal string CommentString
        {
            get
            {
                // If no item for the current language exists, "" will be returned.
                CultureInfo currentCultureInfo = CommentUtilities.CurrentProjectLanguage(CoreContext);
                // A missing comment object makes the null-conditional yield null, which becomes
                // the empty string, just like a missing culture entry.
                return m_AttributeSet.Comment?[currentCultureInfo] ?? string.Empty;
            }
            set
            {
                // The text is stored under the current project language, the one the getter reads.
                this.SetCommentString(CommentUtilities.CurrentProjectLanguage(CoreContext), value);
            } // set

        }
        
        
        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets a copy of the values for all cultures.
        /// </summary>
        internal IDictionary<CultureInfo, string> CommentDictionary
        {
            get
            {
                if (CultureManager == null)
                {
                    throw new System.InvalidOperationException("Couldn't get instance of culture manger instance");
                }
                // Builds a fresh dictionary with one entry per used culture, each read through the
                // indexer, so a culture without text maps to an empty string.
                IList<CultureInfo> cultures = CultureManager.GetUsedCultures();
                PEDictionary<CultureInfo, string> pd = new PEDictionary<CultureInfo, string>(cultures.Count);
                foreach(CultureInfo culture in cultures)
                {
                    pd.Add(culture, this[culture]);
                }
                return pd;
            }
            
            set
            {
                IDictionary<CultureInfo, string> aCommentDictionary = value;
                if (aCommentDictionary == null)
                {
                    throw new ArgumentException("Value of indexer has wrong data type");
                }

                bool aHaveValueBeenSet = false;
                foreach (CultureInfo cultureInfo in aCommentDictionary.Keys)
                {
                    // Only project languages with non-empty text are written; null or empty
                    // entries are skipped, so this setter can add or replace text but never clears
                    // a comment.
                    if (
                          CommentUtilities.IsProjectLanguage(CoreContext, cultureInfo.LCID) &&
                          (aCommentDictionary[cultureInfo] != null) && 
                          (aCommentDictionary[cultureInfo].Length != 0))
                     {
                        aHaveValueBeenSet = true;
                        this[cultureInfo] = aCommentDictionary[cultureInfo];
                     }

                }
                // Raised once after the loop, in addition to any notifications the indexer already
                // raised for cultures whose text actually changed.
                if (aHaveValueBeenSet) {
                    m_CompileUnit.OnCommentChange(this,System.EventArgs.Empty);
                }

            }

        }

        #endregion

        /// <summary>
        /// Provides access to the compile unit comment for any culture.
        /// </summary>
        internal string this[CultureInfo cultureInfo]
            {
                get
                {
                    return m_AttributeSet.Comment?[cultureInfo] ?? string.Empty;
                }
                set
                {
                    this.SetCommentString(cultureInfo, value, true);
                }
            }
        
        
		#region Constructor

        /// <summary>
        /// Creates an instance of the CommentData class.
        /// </summary>
        /// <param name="coreObject">The ObjectFrame CoreObject for the CommentData instance.</param>
        /// <param name="compileUnit">Parent compile unit for the ObjectFrame CoreObject</param>
        /// <exception cref="ArgumentNullException">If compileUnit is null</exception>
        internal CommentData(ICoreObject coreObject, CompileUnit compileUnit)
        {
	        if (compileUnit == null)
	        {
                throw new ArgumentNullException("compileUnit");
            }

	        m_AttributeSet = coreObject.GetAttributeSet<ICompileUnitCommentData>();
            m_CompileUnit = compileUnit;
        }
		#endregion

		#region Internal/public Methods
        /// <summary>
        /// Sets the comment for the given culture, or for the default language if no culture is given.
        /// </summary>
        public void SetCommentString(CultureInfo cultureInfo, string comment)
        {
            // A null culture maps to the context's default language, which is not necessarily the
            // current project language that CommentString reads.
            CultureInfo key = cultureInfo ?? CoreContext.DefaultLanguage;
            SetCommentString(key, comment, true);
        }

         internal void SetCommentString(CultureInfo cultureInfo, string comment, bool enableEvent)
         {
             // Clearing a comment that was never created is a no-op, so no empty comment object
             // gets made.
             if (String.IsNullOrEmpty(comment) && m_AttributeSet.Comment == null)
             {
                 return;
             }

             bool aCommentHasChanged = false;

             if (m_AttributeSet.Comment == null)
             {
                 m_AttributeSet.Comment = CreateCompileUnitComment();
                 // Creating the comment object counts as a change on its own, even if the stored
                 // text would match.
                 aCommentHasChanged = true;
             }

             // Ordinal, case-sensitive comparison: replacing "Motor" with "motor" counts as a
             // change and triggers the notification.
             if (String.CompareOrdinal(comment, m_AttributeSet.Comment[cultureInfo]) != 0)
             {
                 aCommentHasChanged = true;
             }

             // The text is written whether or not it differs; only the notification depends on the
             // change check.
             m_AttributeSet.Comment[cultureInfo] = comment;
             if (enableEvent & aCommentHasChanged)
             {
                 m_CompileUnit.OnCommentChange(this,EventArgs.Empty);
             }
         }
      	#endregion      
		
		#region Private Methods
        private ICoreText CreateCompileUnitComment()
        {
            // The text object is created as a categorized core text in the CompileUnitComment
            // category of this block's core object.
            return CommentUtilities.CreateCategorizedCoreText(CoreObject, true, CompileUnitData.CompileUnitComment, null);
        }

        #endregion
	}

}
