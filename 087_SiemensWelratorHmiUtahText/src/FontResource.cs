/*
 * Keeps one font per language name in a case-insensitive table and resolves the font to use for a
 * language, falling back to the project's reference language, then to any stored font, then to a
 * new Tahoma 10. Every add, replace and remove goes through the indexer or RemoveFont, which
 * update a running hash in step with the table, so GetHashCode costs nothing and Equals can reject
 * most mismatches quickly. The reference language name is looked up lazily through the context's
 * manager host and cached until the context changes. Copies made by the constructors and Clone get
 * their own table but share the Font objects.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.TypeConverters;
using System.Runtime.CompilerServices;
// multi language support is always configured by IProjectLanguageSettings

namespace Siemens.Welrator.Hmi.Utah.Text
{
    class FontResource : IFontResource
    {
        #region Private fields
        /// <summary>
        /// Lazily filled cache of the language settings; reset to null whenever Context is set to a
        /// different value.
        /// </summary>
        IProjectLanguageSettings projectLanguageSettings;
        IContext context;
        int deviceNumber;
        /// <summary>
        /// Equals the entry count XORed with the XOR of every entry hash; it starts at 0 for an
        /// empty table and is kept valid only by the indexer setter and RemoveFont.
        /// </summary>
        int hashCode;
        Hashtable fontTable;
        #endregion

        private FontResource()
        {
            // Language names are matched ignoring case, so "de-DE" and "DE-de" address the same
            // entry.
            fontTable = CollectionsUtil.CreateCaseInsensitiveHashtable();
            hashCode = 0;
        }

        #region Constructors

        public FontResource(IContext context, int deviceNumber) : this()
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            this.context = context;
            this.deviceNumber = deviceNumber;
        }

        public FontResource(IFontResource iFontResource) : this(iFontResource.Context, iFontResource.DeviceNumber, iFontResource)
        {
        }

        public FontResource(IContext context, int deviceNumber, IFontResource iFontResource) : this(context, deviceNumber)
        {
            // Takes a cloned table and the source's hash together, so the copied hash matches the
            // copied entries.
            fontTable = iFontResource.InternalFontTable;
            hashCode = iFontResource.GetHashCode();
        }

        public FontResource(IContext context, int deviceNumber, Hashtable ht) : this(context, deviceNumber)
        {
            if (ht != null)
            {
                foreach (DictionaryEntry dictionaryEntry in ht)
                {
                    // Entries with non-string keys are skipped; a value that is not a Font becomes
                    // null, which the indexer treats as a removal and so adds nothing.
                    if (dictionaryEntry.Key is string)
                    {
                        // To get the hashcode set and language set correct
                        this[(string)dictionaryEntry.Key] = dictionaryEntry.Value as Font;
                    }
                }
            }
            // NOTE: Don't set the hashCode directly, because then all languages
            // are not in the list (when the hashCode was = 0)
        }

        #endregion

        #region Public members
        public IContext Context
        {
            get
            {
                return context;
            }
            set
            {
                if (context != value)
                {
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    // Dropping the cached settings makes ReferenceLanguageName look them up again
                    // through the new context.
                    projectLanguageSettings = null;

                    /* Setting a new context must only occur during the creation of a FontResource 
                       by the FontManager or the ClipboardManager.
                       Contexts of references to IFontResources must not be changed.
                    */
                    context = value;
                }
            }
        }

        public int DeviceNumber
        {
            get
            {
                return deviceNumber;
            }
            set
            {
                deviceNumber = value;
            }
        }

        public string ReferenceLanguageName
        {
            get
            {
                if (projectLanguageSettings == null)
                {
                    ILanguageSettingsManager lsm = (context.GetService(typeof(IManagerHost)) as IManagerHost)
                        [TypeResolver.TextLanguageSettings] as ILanguageSettingsManager;
                    // Assume ILanguageSettingsManager.LanguageSettings returns an IProjectLanguageSettings.
                    // In case of embedded controls this is an ILanguageSettings and we assume the ReferenceLanguageName
                    // property to be null, so FontResources route all operations through the fallback font.
                    projectLanguageSettings = lsm.LanguageSettings as IProjectLanguageSettings;
                }
                // If the settings are not IProjectLanguageSettings, the cast gives null and this
                // property returns null.
                return projectLanguageSettings == null ? null : projectLanguageSettings.ReferenceLanguageName;
            }
        }

        public Hashtable InternalFontTable
        {
            get
            {
                // Returns a shallow copy so callers cannot change the table behind the running
                // hash; the Font objects themselves are shared.
                return fontTable.Clone() as Hashtable;
            }
        }

        public Font GetFontWithFallback(string languageName)
        {
            // An exact match for the requested language wins first.
            Font font = this[languageName];
            if (font != null)
            {
                return font;
            }

            string referenceLanguageName = ReferenceLanguageName;
            font = referenceLanguageName == null ? null : this[referenceLanguageName];
            if (font != null)
            {
                return font;
            }
            
            // Since the reference language has been deleted/renamed, we have to 
            // take something else instead
            foreach (Font someFont in fontTable.Values)
            {
                return someFont;
            }
                        
            // Reached only when the table is empty; a new Font is created on every such call.
            return (new Font("Tahoma", 10));
        }

        public Font this[string languageName]
        {
            get
            {
                return (Font)fontTable[languageName];
            }
            set
            {
                // Assigning null removes the language instead of storing a null entry.
                if (value != null)
                {
                    // The font is normalized before hashing and storing, so the hash always
                    // describes the font that is actually kept.
                    value = FontGenerator.GetNormalizedFont(value, (byte)1);
                    int newEntryHash;
                    if (ContainsLanguage(languageName))
                    {
                        // Replacing an entry: the old entry's hash is XORed out here, and the new
                        // one is XORed in below, leaving the count part unchanged.
                        newEntryHash = GetEntryHashCode(languageName, this[languageName]);
                    }
                    else
                    {
                        int count = Count;
                        // Adding an entry moves the count part of the hash from n to n+1; for
                        // example, with 2 entries this gives 2^3 = 1, and 2 XOR 1 yields 3.
                        newEntryHash = count ^ (count + 1);
                    }
                    newEntryHash ^= GetEntryHashCode(languageName, value);
                    hashCode ^= newEntryHash;
                    fontTable[languageName] = value;
                }
                else
                {
                    RemoveFont(languageName);
                }
            }
        }

        public void RemoveFont(string languageName)
        {
            if (ContainsLanguage(languageName))
            {
                int count = Count;
                // Reverses an add: the entry's hash is XORed out and the count part goes from n
                // back to n-1, e.g. from 3 to 2 via 3^2 = 1.
                hashCode ^= GetEntryHashCode(languageName, this[languageName]) ^ count ^ (count - 1);
                fontTable.Remove(languageName);
            }
        }

        public int Count
        {
            get
            {
                return fontTable.Count;
            }
        }

        public bool ContainsLanguage(string languageName)
        {
            return fontTable.ContainsKey(languageName);
        }

        public ICollection<string> GetLanguages()
        {
            List<string> languages = new List<string>(fontTable.Count);
            foreach (string languageName in fontTable.Keys)
            {
                languages.Add(languageName);
            }
            return languages;
        }
        #endregion

        #region Private members

        int GetEntryHashCode(string languageName, Font font)
        {
            // The name is lowered to match the case-insensitive keys, so names that differ only in
            // case give the same entry hash.
            return (languageName.ToLower().GetHashCode() + font.GetHashCode());
        }
        #endregion

        #region Object Member overriden methods

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            FontResource fontResource = obj as FontResource;
            // Different running hashes prove the tables differ, so the entry-by-entry comparison
            // below runs only when the hashes are equal.
            if (fontResource != null && GetHashCode() == fontResource.GetHashCode())
            {
                int count = Count;
                int count2 = fontResource.Count;
                if (count != count2)
                {
                    return false;
                }
                // Two empty tables with equal hashes are equal without comparing any entries.
                if (count == 0 && count2 == 0)
                {
                    return true;
                }
                foreach (DictionaryEntry dictionaryEntry in fontTable)
                {
                    string languageName = (string)dictionaryEntry.Key;
                    // Since the counts are equal, finding every key of this table in the other
                    // table, with equal fonts, proves the two key sets are the same.
                    if (fontResource.fontTable.ContainsKey(languageName))
                    {
                        Font font = (Font)dictionaryEntry.Value;
                        Font font2 = fontResource.fontTable[languageName] as Font;
                        // Reference equality is checked first; otherwise both fonts must be
                        // non-null and equal by Font.Equals.
                        if (font != font2)
                        {
                            if (font != null && font2 != null)
                            {
                                if (font.Equals(font2))
                                {
                                    continue;
                                }
                                return false;
                            }
                            return false;
                        }
                        continue;
                    }
                    return false;
                }
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return hashCode;
        }

        #endregion

        public object Clone()
        {
            // MemberwiseClone copies the hash, context and cached settings; only the table is
            // replaced with a shallow copy, so the copied hash still matches.
            FontResource fontResource = (FontResource)MemberwiseClone();
            fontResource.fontTable = (Hashtable)fontTable.Clone();
            return fontResource;
        }
    }
}
