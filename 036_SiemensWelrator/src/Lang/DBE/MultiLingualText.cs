using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.DBE
{
    /// <summary>
    /// Describes MultiLingual Text container
    /// </summary>
    public class MultiLingualText
    {
        /// <summary>
        /// The text Id, this is optional.        
        /// <remarks>
        ///     This should be set if you want to set text references on-demand.
        /// </remarks>               
        /// </summary>
        public string Id
        {
            get; set;
        }
        
        /// <summary>
        /// Gets or sets the translations dictionary for this text, User defined
        /// Language key should be string containing the two letters (lower) then two
        /// letters (upper), e.g.: (en-US, en-GB, de-AT, de-CH, de-DE, de-LI, etc.)
        /// </summary>
        public Dictionary<string, string> Translations
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiLingualText"/> class.
        /// </summary>
        public MultiLingualText() 
        {
            // Translations is never null. The parameterless constructor starts with an empty
            // dictionary.
            this.Translations = new Dictionary<string, string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiLingualText"/> class.
        /// </summary>
        /// <param name="id">The id for the text.</param>
        /// <param name="translations">The translations for the text.</param>
        public MultiLingualText(string id, Dictionary<string, string> translations) 
        {
            // The caller's dictionary is stored as is, so later changes to it by the caller show
            // up in this text. Id may be null.
            if (translations == null)
            {
                throw new ArgumentNullException("translations");
            }

            this.Id = id;
            this.Translations = translations;
        }        
    }
}
