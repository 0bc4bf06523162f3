using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for accessing the element comments of a block.
    /// </summary>
    [PublicUse]
    public interface IElementCommentDictionary
    {
        /// <summary>
        /// Gets or sets the element comment with the given dictionary id.
        /// </summary>
        /// <param name="dictionaryId">The dictionary id.</param>
        string this[int dictionaryId] { get; set; }

        /// <summary>
        /// Gets the number of element comments.
        /// </summary>
        int ElementCommmentCount { get; }

        /// <summary>
        /// Adds an element comment.
        /// </summary>
        /// <param name="elementComment">The element comment.</param>
        /// <returns>The dictionary id of the added comment.</returns>
        int AddElementComment(string elementComment);

        /// <summary>
        /// Updates the element comment with the given dictionary id.
        /// </summary>
        /// <param name="dictionaryId">The dictionary id.</param>
        /// <param name="elementComment">The element comment.</param>
        void UpdateElementComment(int dictionaryId, string elementComment);

        /// <summary>
        /// Deletes the element comment with the given dictionary id.
        /// </summary>
        /// <param name="dictionaryId">The dictionary id.</param>
        void DeleteElementComment(int dictionaryId);

        /// <summary>
        /// Gets the element comment with the given dictionary id.
        /// </summary>
        /// <param name="dictionaryId">The dictionary id.</param>
        /// <returns>The element comment.</returns>
        string GetElementComment(int dictionaryId);

        /// <summary>
        /// Determines whether the given dictionary id is valid.
        /// </summary>
        /// <param name="dictionaryId">The dictionary id.</param>
        /// <returns>True if the id is valid, false otherwise.</returns>
        bool IsElementCommentDictionaryIdValid(int dictionaryId);

        /// <summary>
        /// Gets the comment texts per culture for the given dictionary id.
        /// </summary>
        /// <param name="dictionaryId">The dictionary id.</param>
        /// <returns>The comment texts per culture.</returns>
        IDictionary<CultureInfo, string> GetElementCommentDictionary(int dictionaryId);

        /// <summary>
        /// Gets the comment as core text for the given dictionary id.
        /// </summary>
        /// <param name="dictionaryId">The dictionary id.</param>
        /// <returns>The core text.</returns>
        ICoreText GetElementCommentCoreText(int dictionaryId);

        /// <summary>
        /// Adds comment texts per culture.
        /// </summary>
        /// <param name="newDictionary">The comment texts per culture.</param>
        /// <returns>The dictionary id of the added comment.</returns>
        int AddElementCommentDictionary(IDictionary<CultureInfo, string> newDictionary);

        /// <summary>
        /// Updates the comment texts per culture for the given dictionary id.
        /// </summary>
        /// <param name="dictionaryId">The dictionary id.</param>
        /// <param name="dictionary">The comment texts per culture.</param>
        void UpdateElementCommentDictionary(int dictionaryId, IDictionary<CultureInfo, string> dictionary);

        /// <summary>
        /// Determines whether the comment has translations.
        /// </summary>
        /// <param name="dictionaryId">The dictionary id.</param>
        /// <returns>True if translations exist, false otherwise.</returns>
        bool CommentHasTranslations(int dictionaryId);

        /// <summary>
        /// Enumerates all element comments.
        /// </summary>
        /// <returns>The element comments by dictionary id.</returns>
        IEnumerable<KeyValuePair<int, ICoreTextDataAccess>> EnumerateElementComments();
    }
}
