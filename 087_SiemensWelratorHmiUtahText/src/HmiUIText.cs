using System;
using System.Collections;
using System.Globalization;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.Localize;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    [UtahSerializable]
    [NonReusable]
    [ExcludeFromAudit]
    [System.ComponentModel.TypeConverter(typeof(LocalizableTypeConverter))]


    public class HmiUIText : BaseText, IHmiUIText
    {
        /// <summary>
        /// This property can only be used in the Prototype object to mark the 
        /// language used to create [substitute] texts for other languages.
        /// According to coding guidelines this property doesn't return an empty
        /// string if no value is used. It should always be set.
        /// </summary>
        private const string Key_SubstituteLanguage = "SL";

        /// <summary>
        /// Initializes a new instance of the HmiUIText class
        /// </summary>
        public HmiUIText()
        {
        }

        protected override bool DoCopyReferences(IHmiObject source, IDictionary initData, ICopier copier)
        {
            return true;
        }

        /// <summary>
        /// When copying from a prototype, the current UI culture is recorded as the substitute
        /// language. This happens only if the editing language has a valid culture name.
        /// </summary>
        protected override void DoCopyProperties(IHmiObject source, IDictionary initData)
        {
            base.DoCopyProperties(source, initData);
            // if we copy from the prototype we need to set the language 
            // which was used to create plain texts. This is needed because 
            // add-on designers and converters can decide to change the prototype, if the
            // used language is not supported and to add others.
            if (LanguageManager != null && LanguageManager.EditingLanguage != null &&
                LanguageManager.EditingLanguage.Name != null && CultureInfoX.IsCultureName(LanguageManager.EditingLanguage.Name) &&
                source is HmiObject && ((HmiObject)source).Prototype)
            {
                // This overwrites any substitute list that base.DoCopyProperties may have brought
                // along, so only one culture remains.
                this.MiscDataStore[Key_SubstituteLanguage] = System.Globalization.CultureInfo.CurrentUICulture.Name;
            }
        }

        /// <summary>
        /// Every language that gets a value is appended once to the comma-separated substitute
        /// list, for example "en-US" then "de-DE" gives "en-US,de-DE".
        /// </summary>
        protected override bool SetValue(string languageName, string oldValue, string value, bool notify)
        {
            // add substitute language key to it only if it's a new one.
            string substituteLanguages = this.MiscDataStore[Key_SubstituteLanguage] as string;
            if (substituteLanguages == null)
            {
                substituteLanguages = String.Empty;
            }
            // Splitting an empty string yields one empty entry. It only matches when languageName
            // is itself empty.
            string[] langArray = substituteLanguages.Split(',');
            bool origLangNotFound = true;
            foreach (string lang in langArray)
            {
                if (lang == languageName)
                {
                    origLangNotFound = false;
                    break;
                }
            }
            if (origLangNotFound)
            {
                if (substituteLanguages.Length > 0)
                {
                    substituteLanguages += ",";
                }
                substituteLanguages += languageName;
                this.MiscDataStore[Key_SubstituteLanguage] = substituteLanguages;
            }
            return base.SetValue(languageName, oldValue, value, notify);
        }

        /// <summary>
        /// returns the texts corresponding to language, if text doesn't exist in the requierd
        /// language, than the neutral language will be returned, if no neutral text exist
        /// an empty string will be returned.
        /// </summary>
        public string GetTextWithPossibleSubstitution(string languageName, out string substituteLanguage)
        {
            substituteLanguage = null;
            string value, referenceLang;
            // will check if the languageName corresponds to one of the substitute languages. If it does and the 
            // text defined
            // to the given language, than this must be returned.
            if (CultureInfoX.IsCultureName(languageName))
            {
                string substituteLanguages = this.MiscDataStore[Key_SubstituteLanguage] as string;
                if (!string.IsNullOrEmpty(substituteLanguages))
                {
                    bool isSubLang = false;
                    string[] langs = substituteLanguages.Split(',');
                    foreach (string subLang in langs)
                    {
                        if (subLang == languageName)
                        {
                            isSubLang = true;
                            break;
                        }
                    }
                    if (isSubLang)
                    {
                        return this[languageName];
                    }
                    // When the requested language is not in the list, its own text is not
                    // consulted at all. The first valid listed culture wins and is reported
                    // through substituteLanguage.
                    foreach (string lang in langs)
                    {
                        if (CultureInfoX.IsCultureName(lang))
                        {
                            substituteLanguage = lang;
                            return this[substituteLanguage];
                        }
                    }
                }
            }
            // This may write to MiscDataStore and Touch the object even on a read.
            referenceLang = GetReferenceLanguage();
            if (!GetValue(languageName, out value))
            {
                substituteLanguage = referenceLang;
                return this[substituteLanguage];
            }
            return value;
        }

        /// <summary>
        /// All PlainTexts item will be overwritten by sourceUIText, and its reference language will 
        /// also be overwritten by sourceUIText's.
        /// </summary>
        public void TakeOverUITexts(IHmiUIText sourceUIText)
        {
            // The hashtable is shallow-cloned, so later edits to either object's table do not
            // affect the other. Both casts throw if the source is not an HmiUIText.
            this.PlainTexts = (Hashtable)((HmiUIText)sourceUIText).PlainTexts.Clone();
            this.MiscDataStore[Key_SubstituteLanguage] = ((HmiUIText)sourceUIText).MiscDataStore[Key_SubstituteLanguage];
            this.Touch();
        }

        /// <summary>
        /// Find the substitute language name or set one, if not suitable for the plain texts given
        /// The algorithm is: check the language specified in Misc; if the language specified in Misc is not valid
        /// or not existed in this.PlainTexts, find the first one existed in this.PlainTexts; if all plain texts is empty,
        /// set a language among culture names defined in CultureInfoX in which a UI text is possible
        /// </summary>
        public string GetReferenceLanguage()
        {
            string substituteLanguages = this.MiscDataStore[Key_SubstituteLanguage] as string;
            if (!string.IsNullOrEmpty(substituteLanguages))
            {
                foreach (string lang in substituteLanguages.Split(','))
                {
                    if (CultureInfoX.IsCultureName(lang) && this.PlainTexts.ContainsKey(lang))
                    {
                        return lang;
                    }
                }
            }
            // Hashtable key order is unspecified, so which non-empty language is picked is not
            // stable.
            foreach (string langKey in this.PlainTexts.Keys)
            {
                string text;
                if (CultureInfoX.IsCultureName(langKey) && this.GetValue(langKey, out text) && !string.IsNullOrEmpty(text))
                {
                    this.MiscDataStore[Key_SubstituteLanguage] = langKey;
                    this.Touch();
                    return langKey;
                }
            }
            // The last resort is "en-US", used when no culture has any non-empty text.
            this.MiscDataStore[Key_SubstituteLanguage] = "en-US";
            this.Touch();
            return "en-US";
        }
    }
}
