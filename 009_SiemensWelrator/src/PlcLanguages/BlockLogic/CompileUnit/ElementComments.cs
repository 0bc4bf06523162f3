/*
 * Keeps the per-element comments of a compile unit as a list of multilingual core text objects in
 * the object's ElementComments relation, and reads and writes them by zero-based position. The
 * single-text methods read and write only the project's default language. The dictionary methods
 * cover every culture that the culture manager reports as used. Most lookups by position go
 * through TryGetElementCommentCoreText, which rejects positions out of range and empty slots, so
 * the Try methods return false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit
{
    internal sealed class ElementComments : RelationAccess<ICoreText>, IDisposable
    {
        public ElementComments(ICoreObject coreObject)
            : base(coreObject, Siemens.Welrator.Lang.Model.Blocks.CompileUnitData.ElementComments)
        {
        }

        /// <summary>The comments stay in the object's relation; nothing is held here to release.</summary>
        public void Dispose()
        {
        }

        public int AddElementComment(string elementComment, CultureInfo culture)
        {
            // Declared outside the try block so that the catch block can delete a text that was
            // created before the failure.
            ICoreText refElementComment = null;

            try
            {
                refElementComment = CreateCoreText();

                refElementComment[culture] = elementComment;
                // The value returned is the position reported by Add, which callers pass back into
                // the other methods as dictionaryIndex.
                return Add(refElementComment);
            }
            catch
            {
                // If CreateCoreText itself threw, the variable is still null and there is nothing
                // to delete. Otherwise the new text is deleted, so a failed culture write or Add
                // leaves no extra text behind, and then the same exception is rethrown.
                if (refElementComment != null)
                {
                    refElementComment.Delete();
                }
                throw;
            }
        }

        public bool TryDeleteElementComment(int dictionaryIndex)
        {
            ICoreText elementCommentTranslations;

            if (this.TryGetElementCommentCoreText(dictionaryIndex, out elementCommentTranslations))
            {
                // Only the text object is deleted; nothing here moves the positions of later
                // entries.
                elementCommentTranslations.Delete();
                return true;
            }

            return false;
        }

        public bool TryGetElementCommentCoreText(int dictionaryIndex, out ICoreText coreText)
        {
            coreText = null;

            // Valid positions run from 0 to Count - 1; with Count 3, an index of 3 or -1 returns
            // false.
            if (dictionaryIndex < 0 || dictionaryIndex >= this.Count)
            {
                return false;
            }

            coreText = this[dictionaryIndex];
            // A slot inside the range may still hold no text, and that also counts as not found.
            if (coreText == null)
            {
                return false;
            }

            return true;
        }

        public bool TryGetElementComment(int dictionaryIndex, out string elementComment)
        {
            elementComment = null;

            ICoreText coreText;
            if (this.TryGetElementCommentCoreText(dictionaryIndex, out coreText))
            {
                // Only the default project language is read, so a comment that has text only in
                // other cultures yields null and false.
                elementComment = coreText?[CurrentProjectLanguage];
            }

            return elementComment != null;
        }

        public bool TryGetElementCommentDictionary(int dictionaryIndex, out IDictionary<CultureInfo, string> elementCommentDictionary)
        {
            elementCommentDictionary = null;

            ICoreText coreText;
            if (this.TryGetElementCommentCoreText(dictionaryIndex, out coreText))
            {
                IList<CultureInfo> usedLanguages = CommentUtilities.GetCultureManager(Source.Context).GetUsedCultures();

                elementCommentDictionary = new PEDictionary<CultureInfo, string>(usedLanguages.Count);

                foreach (CultureInfo usedLang in usedLanguages)
                {
                    // A culture with no text maps to string.Empty instead of being skipped, so the
                    // result has one entry for each used culture.
                    string commentEntryText = coreText.IsEmpty(usedLang) ? string.Empty : coreText[usedLang];
                    elementCommentDictionary.Add(usedLang, commentEntryText);
                }

                return true;
            }

            return false;
        }

        public int AddElementCommentDictionary(IDictionary<CultureInfo, string> newDictionary)
        {
            ICoreText coreText = CreateCoreText();
            // The empty text is added first so that UpdateElementCommentDictionary can look it up
            // by the returned position.
            int dictionaryIndex = Add(coreText);

            this.UpdateElementCommentDictionary(dictionaryIndex, newDictionary);

            return dictionaryIndex;
        }

        public void UpdateElementCommentDictionary(int dictionaryIndex, IDictionary<CultureInfo, string> dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary");
            }

            // Unlike the Try methods, this reads the slot without its own range check, and an
            // empty slot is reported as an ArgumentException.
            var elementCommentTranslations = this[dictionaryIndex];
            if (elementCommentTranslations == null)
            {
                throw new ArgumentException("Invalid dictionary id - there is no core text instance available", "dictionaryIndex");
            }

            Siemens.Automation.ObjectFrame.ICultureManager cultureManager = CommentUtilities.GetCultureManager(Source.Context);

            foreach (KeyValuePair<CultureInfo, string> pair in dictionary)
            {
                // Keys for cultures that are not in use are ignored. Used cultures that are
                // missing from the dictionary keep their current text.
                if (cultureManager.IsUsedCulture(pair.Key))
                {
                    elementCommentTranslations[pair.Key] = pair.Value;
                }
            }
        }

        public bool RemoveEmptyElementCommentList()
        {
            // Reorganize runs only when the list has entries and every one of them is null. For
            // example, [null, null] reorganizes and returns true, while [] or [null, text] returns
            // false.
            if (this.Count != 0 && this.All(coreText => coreText == null))
            {
                Reorganize();
                return true;
            }

            return false;
        }


        public bool TryUpdateElementComment(int dictionaryIndex, string newElementComment)
        {
            if (TryGetElementCommentCoreText(dictionaryIndex, out var coreText))
            {
                // Writes the default project language only; the other cultures of the same text
                // keep their values.
                coreText[CurrentProjectLanguage] = newElementComment;
                return true;
            }

            return false;
        }

        public IEnumerable<KeyValuePair<int, ICoreTextDataAccess>> EnumerateElementComments()
        {
            // Ids start at 1 and go up for every slot, null ones included, so an id is the
            // position plus one. For [A, null, B] the pairs are (1, A) and (3, B).
            int dictId = 1;

            // As an iterator, this body runs only while the caller enumerates, and the using block
            // disposes the enumerator even if enumeration stops early.
            using (var it = GetEnumerator())
            {
                while (it.MoveNext())
                {
                    var coreText = it.Current;

                    if (coreText != null)
                    {
                        yield return Misc.MakePair(dictId, (ICoreTextDataAccess)coreText);
                    }
                    dictId++;
                }
            }
        }

        private ICoreText CreateCoreText()
        {
            return CommentUtilities.CreateCategorizedCoreText(Source, true, CompileUnitData.ElementComments, null);
        }
        /// <summary>
        /// Read from the context on every access, so a change of the default language applies to
        /// later reads and writes.
        /// </summary>
        private CultureInfo CurrentProjectLanguage { get { return Source.Context.DefaultLanguage; } }
    }
}
