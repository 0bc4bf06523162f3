/*
 * Multilingual text object for an HMI project: it keeps one string per culture name in
 * case-insensitive hashtables held by a persist object, and routes reads and writes through an
 * indexer that first checks that the key is a culture name. Reads go through GetValue, which, when
 * no entry exists, can ask a content callback (resolved from the parent's type) for a default
 * text. Writes go through ValidateTextChange and then SetValue, which truncates, flattens
 * newlines, stores the text via AddTextToTable, queues a hashcode update with the manager and
 * raises change notifications. Flags, user data and per-language translation statuses share one
 * misc data store keyed by strings, while transient bit flags remember that no callback was found.
 * The same primitives also drive dictionary-based translation of plain or fragment-based formatted
 * text, copying with optional language filtering, and repair of culture names, null characters and
 * the text type.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Collections.Specialized;

using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.GraphX;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Abstract base for text objects. All persistent state lives in the BaseTextPersistObject
    /// reached through PersistObject, and the fields declared here are caches or transient state.
    /// Subclasses can override GetValue, IsValueEmpty, SetValue, AddTextToTable, GetContent and
    /// TextTable to change how texts are stored and read.
    /// </summary>
    [UtahSerializable]
    public abstract class BaseText : HmiObject, IBaseText, IHmiObject, ICachedObject, ITextTranslation, ICustomTypeDescriptor, ITextRepair
    {
        /// <summary>
        /// Created on first access to UserData and reused afterwards; it wraps MiscDataStore and
        /// does not own a separate store.
        /// </summary>
        IUserData userDataAdapter;
        /// <summary>
        /// MiscDataStore key under which an explicit true for SkipEmptyTextInit is persisted; a
        /// stored value takes precedence over the transient bit.
        /// </summary>
        const string Key_SkipEmptyTextInit = "SkipEmptyTextInit";
        /// <summary>
        /// MiscDataStore key for a persisted SkipTextValidation value, read the same way as the key
        /// above.
        /// </summary>
        const string Key_SkipTextValidation = "SkipTextValidation";
        /// <summary>
        /// Reset to zero just before Translate writes a target text and read right after the write,
        /// so any amount set through ITextTranslation.TranslatedChildTextCount during that write is
        /// added to Translate's return value.
        /// </summary>
        int translatedChildTextCount;
        /// <summary>
        /// Assigned just before the TextTranslationStatus change notification, so
        /// ITextTranslation.AffectedLanguage names the language whose status that notification is
        /// about.
        /// </summary>
        string affectedLanguage = string.Empty;

        /// <summary>
        /// Weak cache of the validation callback. It avoids repeating the lookup on every access
        /// without keeping the callback object alive, and it is resolved again whenever it is null
        /// or its target has been collected.
        /// </summary>
        [NonSerialized]
        [UtahIgnore]
        [NoCompare]
        WeakReference validateTextCallback = null;
        /// <summary>
        /// Weak cache of the content callback, handled the same way as validateTextCallback.
        /// </summary>
        [NonSerialized]
        [UtahIgnore]
        [NoCompare]
        WeakReference textContentCallBack = null;

        /// <summary>
        /// Nothing is set up here; the persist object that holds the texts comes from
        /// GetHmiObjectPersistObject.
        /// </summary>
        public BaseText()
        {
        }

        #region Properties

        /// <summary>
        /// HmiObject specific persistent object
        /// </summary>
        [NoCompare]
        protected BaseTextPersistObject persistObject => PersistObject as BaseTextPersistObject;

        /// <summary>
        /// Table for formatted content. In this class it is assigned only while copying and is read
        /// for hashing, the dactylogram and the runtime table; the indexer itself works through
        /// TextTable.
        /// </summary>
        [NoCompare]
        protected Hashtable FormattedTexts
        {
            get => persistObject.FormattedTextTable;

            set => persistObject.FormattedTextTable = value;
        }

        /// <summary>
        /// Plain text table. GetValue reads it directly while AddTextToTable writes through the
        /// virtual TextTable, and both reach this same hashtable unless a subclass overrides
        /// TextTable.
        /// </summary>
        [NoCompare]
        protected Hashtable PlainTexts
        {
            get => persistObject.PlainTextTable;

            set => persistObject.PlainTextTable = value;
        }

        /// <summary>
        /// Starts with only SetTranslationStatus set. The other two bits record that no callback
        /// was found, so later calls can skip the lookup. Because the field is not serialized,
        /// those bits are lost whenever the object is recreated, and the lookup then happens again.
        /// </summary>
        [NonSerialized]
        [UtahIgnore]
        [NoCompare]
        TextTransientState textTransientState = TextTransientState.SetTranslationStatus;

        /// <summary>
        /// Bit flags: states are combined with | and tested with &amp;.
        /// </summary>
        [Flags]
        enum TextTransientState : byte
        {
            /// <summary>
            /// While this bit is set, AddTextToTable downgrades a ToBeTranslated or Translated
            /// status to CheckTranslation. Translate turns it off for the duration of its own
            /// write.
            /// </summary>
            SetTranslationStatus = 1,
            /// <summary>
            /// Set by InitializeTextContent when no content callback exists.
            /// </summary>
            SkipEmptyTextInit = 2,
            /// <summary>
            /// Set by ValidateTextChange when no validation callback exists.
            /// </summary>
            SkipTextValidation = 4
        }

        /// <summary>
        /// Content of the BaseText object for the specified language.
        /// </summary>
        [NotScan]
        public string this[string languageName]
        {
            // Returns an empty string for names that are not culture names and when a
            // SystemException is thrown (which is logged). A missing entry can still produce text
            // here, because GetValue may fill it from the content callback.
            get
            {
                string text = string.Empty;
                try
                {
                    // The check keeps arbitrary property names from being treated as language
                    // keys.
                    if (CultureInfoX.IsCultureName(languageName))
                    {
                        GetValue(languageName, out text);
                    }
                }
                catch (SystemException e)
                {
                    TextDebug.LogException(this, e);
                }
                return text;
            }

            // Names that are not culture names are silently ignored.
            set
            {
                if (CultureInfoX.IsCultureName(languageName))
                {
                    string oldValue = string.Empty;
                    // The write proceeds if an entry is available (so an existing text can be
                    // cleared) or if the new value is non-empty. Example: "de-DE" has no entry and
                    // no callback default, and the value is "": GetValue returns false, the value
                    // is empty, and nothing is stored. Note that GetValue may itself store a
                    // callback default as a side effect.
                    if (GetValue(languageName, out oldValue) || (value != null && string.Empty != value))
                    {
                        // Identical values are skipped, and the validation callback can veto the
                        // change before anything is modified.
                        if (value != oldValue && ValidateTextChange(languageName, value))
                        {
                            // notify is true, so this path raises the public change event named
                            // after the language.
                            SetValue(languageName, oldValue, value, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lazily filled cache of the MD5-based fingerprint. Once it holds a hash, the Dactylogram
        /// getter returns it without recomputing.
        /// </summary>
        IDactylogram dactylogram128 = new Dactylogram128();

        [NotScan]
        public string ReferenceObjectName
        {
            get
            {
                try
                {
                    // Resolves the owning object in this text's context and uses its full name.
                    if (Parent.GetHmiObject(Context) is IHmiObject hmiObject)
                    {
                        return hmiObject.FullName;
                    }
                }
                catch (SystemException e)
                {
                    TextDebug.LogException(this, e);
                }
                // Falls back to the manager's host name when there is no owning object or the
                // lookup throws.
                return ((BaseTextManager)Manager).NonReferenceTextObjectReferenceHost;
            }
        }

        /// <summary>
        /// Goes through the indexer, so reading it can trigger callback initialization for the
        /// reference language.
        /// </summary>
        [NotScan]
        public string ReferenceText => this[LanguageManager.ReferenceLanguage.Name];

        /// <summary>
        /// Identifies the reference host
        /// </summary>
        [NotScan]
        public string ReferenceHost
        {
            get
            {
                try
                {
                    if (Parent.GetHmiObject(Context) is IHmiObject hmiObject)
                    {
                        // Differs from ReferenceObjectName only by trimming trailing backslashes,
                        // e.g. "Screen_1\" becomes "Screen_1".
                        return hmiObject.FullName.TrimEnd('\\');
                    }
                }
                catch (SystemException e)
                {
                    TextDebug.LogException(this, e);
                }
                return ((BaseTextManager)Manager).NonReferenceTextObjectReferenceHost;
            }
        }


        /// <summary>
        /// Icon of the reference host for this text object
        /// </summary>
        [NotScan]
        public System.Drawing.Icon ReferenceHostIcon => (Manager as BaseTextManager).ReferenceHostIconCache[Parent.GetHmiObject(ManagerHost)];


        /// <summary>
        /// Device name belonging to the device
        /// </summary>
        [NotScan]
        public string DeviceName
        {
            get
            {
                try
                {
                    // The result has the form name(official device name), e.g. "Panel_1(TypeX)".
                    // It is empty when there is no device or no type info, and also when an
                    // exception ends in the catch below.
                    if (Device is IHmiObject hmiObject)
                    {
                        IDeviceTypeInfo deviceTypeInfo = (hmiObject as IHmiDevice).GetDeviceTypeInfo();
                        if (deviceTypeInfo != null)
                        {
                            return $"{hmiObject.Name}({deviceTypeInfo.OfficialDeviceName})";
                        }
                    }
                }
                catch (SystemException e)
                {
                    TextDebug.LogException(this, e);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Text of the BaseText object belonging to the current selected language from the
        /// LanguageManager
        /// </summary>
        [NotScan]
        public string Text
        {
            // Follows whatever editing language LanguageManager currently has, so the same object
            // returns different values after the editing language changes.
            get => this[EditingLanguage.Name];
            set => this[EditingLanguage.Name] = value;
        }

        /// <summary>
        /// Maximum length of the text, returns 0 if is not applicable
        /// </summary>
        public int MaxLength
        {
            // Precedence: a positive limit from the validation callback, then the device type info
            // entry named from the text type, then the stored MaxLength. Example: TextType "Alarm"
            // reads the entry "Text_MaxLenAlarmText". Both exception types are logged and lead to
            // the stored value.
            get
            {
                try
                {
                    ITextObjectValidateTextCallback validation = ValidateTextCallback;
                    if (validation != null)
                    {
                        int maxLen = validation.GetMaximumLength(this);
                        // Zero or a negative value means the callback sets no limit, so the device
                        // and the stored value are consulted next.
                        if (maxLen > 0)
                        {
                            return maxLen;
                        }
                    }
                    if (Device is IHmiObject deviceObj &&
                         (deviceObj.BaseHmiObject as IHmiDevice) is IHmiDevice device)
                    {
                        // Reading TextType can write the persisted type when none is stored yet.
                        string textType = TextType;
                        if (!string.IsNullOrEmpty(textType))
                        {
                            return (int)device.GetDeviceTypeInfo("Text_MaxLen" + textType + "Text");
                        }
                    }
                }
                catch (PropertyNotExistException e)
                {
                    TextDebug.LogException(this, e);
                }
                catch (SystemException e)
                {
                    TextDebug.LogException(this, e);
                }
                // SetValue truncates only against this stored value, not against the callback or
                // device limits returned above.
                return persistObject.MaxLength;
            }
            set
            {
                // Zero and negative values are ignored, so a stored limit cannot be removed
                // through this setter.
                if (value > 0 && persistObject.MaxLength != value)
                {
                    int valueToSet = persistObject.MaxLength;
                    if (valueToSet != value)
                    {
                        // PrepareModification runs before the mutation and OnObjectChanged runs
                        // after it with the old value. Most mutations in this class follow this
                        // pairing.
                        PrepareModification();
                        persistObject.MaxLength = value;
                        OnObjectChanged(nameof(MaxLength), valueToSet);
                    }
                }
            }
        }

        /// <summary>
        /// Type of the text
        /// </summary>
        public string TextType
        {
            get
            {
                // Fills the type from the manager's classification without notification, so a
                // plain read does not raise a change event even though it changes persisted state.
                if (string.IsNullOrEmpty(persistObject.TextType))
                {
                    // guarantee that the text type of the text is always available
                    ChangeTextType((manager as BaseTextManager).GetTextTypeId(this), false);
                }
                return persistObject.TextType;
            }
        }

        #region APIs for changing text Type to avoid duplication
        /// <summary>
        /// Stores the enum name of textType. An undefined numeric value maps to an empty string,
        /// which makes the TextType getter ask the manager again on its next read. Returns whether
        /// the stored name changed; notify decides whether PrepareModification and OnObjectChanged
        /// are called.
        /// </summary>
        internal bool ChangeTextType(TextTypeId textType, bool notify)
        {
            string newType = Enum.IsDefined(typeof(TextTypeId), textType) ? Enum.GetName(typeof(TextTypeId), textType) : string.Empty;
            if (persistObject.TextType != newType)
            {
                string oldType = persistObject.TextType;
                if (notify)
                {
                    PrepareModification();
                }
                persistObject.TextType = newType;
                if (notify)
                {
                    OnObjectChanged(nameof(TextType), oldType);
                }
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Specifies whether the text is formatted or not
        /// </summary>
        public bool IsFormattedText => persistObject.IsFormattedText;

        /// <summary>
        /// Specifies whether the text is hidden or not
        /// </summary>
        public bool IsHiddenText => persistObject.IsHiddenText;

        /// <summary>
        /// Specifies whether the text is a Message text or not
        /// </summary>
        public bool IsSystemMessageText => persistObject.IsSystemMessageText;

        /// <summary>
        /// Specifies whether the text is a multiline or not
        /// </summary>
        public bool IsMultiline
        {
            get
            {
                // A parent whose type is TextImageRange makes the text report multiline even when
                // the stored flag is false.
                if (persistObject.IsMultiline == false)
                {
                    if (Parent.HmiType == TypeResolver.TextImageRange)
                    {
                        return true;
                    }
                }
                return persistObject.IsMultiline;
            }

            // Assignments are ignored; the persisted flag is set only through DoCopyProperties.
            set
            {
                // they are readonly!
            }
        }
        #endregion

        [NotScan]
        public string Content => GetContent(EditingLanguage.Name);

        /// <summary>
        /// Unlike the indexer, this does no culture name check and no exception handling. With the
        /// base GetValue the result is an empty string or a callback default rather than null.
        /// </summary>
        public virtual string GetContent(string languageName)
        {
            string text = null;
            GetValue(languageName, out text);
            return text;
        }

        [NotScan]
        [Browsable(false)]
        public virtual System.Collections.IDictionary TextTable
        {
            // The base implementation exposes the plain table. AddTextToTable, CopyTextTable,
            // SetValueToNull and the repair methods all work through this property.
            get
            {
                return PlainTexts;
            }
        }

        [NotScan]
        public uint[] HashCode => persistObject.HashCode;


        #region Help-Methods

        /// <summary>
        /// Hashes the languages in the manager's sorted order, so the same texts give the same hash
        /// whatever order the hashtable enumerates in. Returns null when the manager is not a
        /// BaseTextManager.
        /// </summary>
        internal uint[] CalculateHashCode()
        {
            uint[] hashCodes = null;
            BaseTextManager baseTextManager = Manager as BaseTextManager;
            if (baseTextManager != null)
            {
                var languages = baseTextManager.SortedLanguageCollection;
                var arrangedLanguages = new ArrayList(languages.Count);
                foreach (ILanguage language in languages)
                {
                    arrangedLanguages.Add(language.Name);
                }

                hashCodes = CalculateHashCode(arrangedLanguages);
            }
            return hashCodes;
        }

        /// <summary>
        /// Hashes the formatted or the plain table, depending on IsFormattedText, over the given
        /// language order, and packs the MD5 bytes into a uint array.
        /// </summary>
        uint[] CalculateHashCode(IList arrangedLanguagesNames)
        {
            uint[] hashCodes = DactylogramHelper.ConvertByteArrayToUIntArray(
                    DactylogramHelper.CalculateMD5(arrangedLanguagesNames, (IsFormattedText ? FormattedTexts : PlainTexts), new StringBuilder())
                 );
            return hashCodes;
        }

        /// <summary>
        /// Recomputes the hash and stores it only if it differs from the stored one. A null stored
        /// hash followed by a non-null new one counts as a change. A non-null stored hash followed
        /// by a null new one does not count as a change, so the old hash is kept.
        /// </summary>
        void IBaseText.CheckUpdateHashcode(IList arrangedLanguagesNames)
        {
            uint[] oldHashCodes = persistObject.HashCode;
            uint[] hashCodes = CalculateHashCode(arrangedLanguagesNames);
            bool modified = false;
            if (oldHashCodes != null && hashCodes != null)
            {
                if (oldHashCodes.Length != hashCodes.Length)
                {
                    modified = true;
                }
                else
                {
                    // Stops at the first differing element. Example: old {1,2,3,4} and new
                    // {1,2,9,4} set modified at index 2.
                    for (int i = 0; modified == false && i < hashCodes.Length; i++)
                    {
                        if (hashCodes[i] != oldHashCodes[i])
                        {
                            modified = true;
                        }
                    }
                }
            }
            else if (oldHashCodes == null && hashCodes != null)
            {
                modified = true;
            }

            if (modified)
            {
                PrepareModification();
                persistObject.HashCode = hashCodes;
                // A hidden-category change, so the fingerprint update is not treated as a
                // user-visible property edit.
                OnObjectChanged(AffectedCategories.Hidden, "Hashcode", oldHashCodes);
            }
        }

        /// <summary>
        /// Checks if the text for the default language is empty
        /// </summary>
        /// <returns>Is empty or not</returns>
        public bool IsEmpty(string languageName)
        {
            // Passing null makes IsValueEmpty read the text through GetValue, which may initialize
            // it from the content callback.
            return IsValueEmpty(languageName, null);
        }

        /// <summary>
        /// Checks if the text for the current selected language is empty
        /// </summary>
        /// <returns>Is empty or not</returns>
        public bool IsEmpty()
        {
            return IsEmpty(EditingLanguage.Name);
        }

        /// <summary>
        /// Provides the xml data for the printing
        /// </summary>
        /// <param name="xmlTextWriter">xml writer</param>
        /// <param name="referenceLanguageName">actual reference language</param>
        /// <param name="languageNames">the other languages</param>
        public void ProvidePrintingXmlData(XmlTextWriter xmlTextWriter, string referenceLanguageName, ICollection languageNames)
        {
            // Writes an element named after the HMI type with attribute R holding the reference
            // object name. Inside it come one Entry per language: L is the language, V is empty
            // and DV is the content. The reference language comes first and is skipped in the
            // loop, so it appears once. The writer ends at the same nesting level it started at.
            xmlTextWriter.WriteStartElement(HmiType.Name);
            xmlTextWriter.WriteAttributeString("R", ReferenceObjectName);

            //Reference
            xmlTextWriter.WriteStartElement("Entry");
            xmlTextWriter.WriteAttributeString("L", referenceLanguageName);
            xmlTextWriter.WriteAttributeString("V", string.Empty);
            xmlTextWriter.WriteAttributeString("DV", this.GetContent(referenceLanguageName));
            xmlTextWriter.WriteEndElement();

            // Write translation languages
            foreach (string langName in languageNames)
                if (langName != referenceLanguageName)
                {
                    // Each language's content comes from GetContent, so missing entries are
                    // printed as the callback default or as an empty string.
                    xmlTextWriter.WriteStartElement("Entry");
                    xmlTextWriter.WriteAttributeString("L", langName);
                    xmlTextWriter.WriteAttributeString("V", string.Empty);
                    xmlTextWriter.WriteAttributeString("DV", this.GetContent(langName));
                    xmlTextWriter.WriteEndElement();
                }

            xmlTextWriter.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Initializes the text of the specified language from the content callback, if any.
        /// </summary>
        protected bool InitializeTextContent(string languageName, ref string text)
        {
            // Returns true only when the callback supplies content; a false return from
            // EmptyTextContent is what signals that content was produced. When no callback exists,
            // the SkipEmptyTextInit bit is set so that later reads skip the lookup.
            bool initialized = false;
            if (!SkipEmptyTextInit)
            {
                if (TextContentCallback != null)
                {
                    string content = string.Empty;
                    if (!TextContentCallback.EmptyTextContent(this, languageName, text, ref content))
                    {
                        text = content;
                        initialized = true;
                    }
                }
                else
                {
                    textTransientState |= TextTransientState.SkipEmptyTextInit;
                }
            }
            return initialized;
        }

        /// <summary>
        /// Asks the validation callback whether the text change is allowed.
        /// </summary>
        protected bool ValidateTextChange(string languageName, string text)
        {
            // Returns true when validation is skipped or no callback exists, and otherwise returns
            // the callback's verdict. A missing callback is remembered in the transient bit.
            if (!SkipTextValidation)
            {
                ITextObjectValidateTextCallback validation = ValidateTextCallback;
                if (validation != null)
                {
                    return validation.ValidateTextChange(this, languageName, text);
                }
                textTransientState |= TextTransientState.SkipTextValidation;
            }
            return true;
        }

        /// <summary>
        /// Gets the text of the specified language.
        /// </summary>
        protected string GetValue(string languageName)
        {
            // Convenience wrapper that drops the availability flag.
            string text;
            GetValue(languageName, out text);
            return text;
        }

        /// <summary>
        /// Gets the text of the specified language, initializing it if it is not yet in the table.
        /// </summary>
        /// <param name="languageName"> name of the language </param>
        /// <param name="text"> text </param>
        /// <returns>whether a text is available</returns>
        protected virtual bool GetValue(string languageName, out string text)
        {
            // A missing key, and a value that is not a string, both give null here.
            text = PlainTexts[languageName] as string;
            if (text == null)
            {
                text = string.Empty;
                // A callback default is stored only if it is non-empty. Storing it goes through
                // AddTextToTable without PrepareModification or notification, so a plain read can
                // change the table and translation status.
                if (InitializeTextContent(languageName, ref text))
                {
                    if (!IsValueEmpty(languageName, text))
                    {
                        AddTextToTable(languageName, text);
                        return true;
                    }
                }
                // Returns false both when there is no default and when the default is empty; text
                // is then that empty string.
                return false;
            }
            else
            {
                // A stored entry counts as available even when it is an empty string.
                return true;
            }
        }

        /// <summary>
        /// Determine whether or not a text for the specified language is empty or null.
        /// </summary>
        protected virtual bool IsValueEmpty(string languageName, string value)
        {
            // null means look the text up. GetValue passes a non-null text here, so the two
            // methods do not recurse into each other.
            if (value == null)
            {
                GetValue(languageName, out value);
            }
            return string.IsNullOrEmpty(value);
        }

        /// <summary> 
        /// Set the text value.
        /// </summary>
        protected virtual bool SetValue(string languageName, string oldValue, string value, bool notify)
        {
            // null is treated as an empty string for both the old and the new value.
            string valueToSet = value ?? string.Empty;
            string oldValueToSet = oldValue ?? string.Empty;
            // Truncation applies only to plain text with a positive stored limit. Example:
            // MaxLength 5 and "Temperature" store "Tempe".
            if (IsFormattedText == false && persistObject.MaxLength > 0 && valueToSet.Length > persistObject.MaxLength)
            {
                valueToSet = valueToSet.Substring(0, persistObject.MaxLength);
            }
            // The comparison uses the truncated value, before newline flattening. Example: when
            // "Tempe" is stored, setting "Temperature" again is not a change and nothing is
            // written.
            bool result = oldValueToSet != valueToSet;
            if (result && valueToSet != string.Empty)
            {
                // Single-line texts get their newlines replaced by spaces.
                if (IsMultiline == false)
                    valueToSet = FormattedTextUtils.ReplaceNewlineBySpace(valueToSet);
            }
            if (result)
            {
                PrepareModification();
                AddTextToTable(languageName, valueToSet);
                if (Manager is BaseTextManager btManager)
                {
                    // Queues this object's id with the manager for a later hash recomputation,
                    // instead of hashing on every edit.
                    btManager.CheckAddToHashcodesUpdateTable(this.Id);
                }
                // The event property name is the language name. notify selects the public change
                // event; otherwise the internal one is raised.
                if (notify)
                {
                    OnObjectChanged(languageName, oldValue);
                }
                else
                {
                    OnInternalObjectChanged(languageName, oldValue);
                }
                return true;
            }
            return false;
        }

        /// <summary> 
        /// Insert the new text into table
        /// </summary>
        /// <param name="languageName">: name of the text language</param>
        /// <param name="value">: text content</param>
        protected virtual bool AddTextToTable(string languageName, string value)
        {
            // Empty values are removed unless the text is a system message text or a content
            // callback exists. With a callback, an empty string is stored so that the next
            // GetValue finds an entry and does not apply the callback default again over an
            // explicit clear.
            bool content = false;
            // With a non-null value this only tests emptiness; a null value would make
            // IsValueEmpty look the stored text up instead.
            if ((!IsSystemMessageText && IsValueEmpty(languageName, value)))
            {
                if (SkipEmptyTextInit || TextContentCallback == null)
                {
                    TextTable.Remove(languageName);
                }
                else
                {
                    TextTable[languageName] = value;
                    content = true;
                }
            }
            else
            {
                TextTable[languageName] = value;
                content = true;
            }

            // Any write to a language that was ToBeTranslated or Translated marks it
            // CheckTranslation, unless Translate has turned this behaviour off.
            if ((textTransientState & TextTransientState.SetTranslationStatus) == TextTransientState.SetTranslationStatus)
            {
                TextTranslationStatus translationStatus = (this as ITextTranslation).GetTextTranslationStatus(languageName);
                if (translationStatus == TextTranslationStatus.ToBeTranslated || translationStatus == TextTranslationStatus.Translated)
                {
                    (this as ITextTranslation).SetTextTranslationStatus(languageName, TextTranslationStatus.CheckTranslation);
                }
            }

            // false means the entry was removed rather than stored.
            return content;
        }

        #region IUserDataHolder Members
        /// <summary>
        /// Get the UserData associated with the BaseText Object
        /// </summary>
        [NotScan]
        public IUserData UserData
        {
            // The identifier "UserData" becomes the property name in the change notifications the
            // adapter raises.
            get
            {
                if (userDataAdapter == null)
                {
                    userDataAdapter = new UserDataAdapter(MiscDataStore, this, "UserData");
                }
                return userDataAdapter;
            }
        }
        #endregion

        /// <summary>
        /// Dictionary view over MiscDataStore that prefixes every key. Because user entries share
        /// the store with skip flags and translation statuses, the prefix keeps them apart.
        /// Mutations are wrapped in the holder's prepare and modified calls; with no holder they
        /// are written directly.
        /// </summary>
        internal class UserDataAdapter : IUserData, IDictionary, ICollection, IEnumerable
        {
            /// <summary>
            /// Example: user key "Color" is stored as "UserData_Color".
            /// </summary>
            const string prefix = "UserData_";

            IDictionary dictionary;
            BaseText holder;
            string identifier;

            public UserDataAdapter(IDictionary dictionary, BaseText holder, string identifier)
            {
                this.dictionary = dictionary;
                this.holder = holder;
                this.identifier = identifier;
            }


            #region IDictionary Members

            public object this[string key]
            {
                get
                {
                    return dictionary[prefix + key];
                }
                set
                {
                    // The adapter itself is passed as the old value of the "UserData" change.
                    if (holder != null)
                    {
                        holder.OnInternalObjectPrepareModification();
                        dictionary[prefix + key] = value;
                        holder.OnInternalObjectModified(identifier, this);
                    }
                    else// for partial project
                        dictionary[prefix + key] = value;
                }
            }

            public void Remove(string key)
            {
                if (holder != null)
                {

                    holder.OnInternalObjectPrepareModification();
                    dictionary.Remove(prefix + key);
                    holder.OnInternalObjectModified(identifier, this);
                }
                else// for partial project
                    dictionary.Remove(prefix + key);
            }

            /// <summary>
            /// Looks up the prefixed key only, so keys without the prefix in the shared store are
            /// not visible here.
            /// </summary>
            public bool Contains(string key)
            {
                return dictionary.Contains(prefix + key);
            }

            /// <summary>
            /// If the underlying dictionary is a Hashtable, an existing key makes Add throw, and by
            /// then PrepareModification has already run.
            /// </summary>
            public void Add(string key, object value)
            {
                if (holder != null)
                {
                    holder.OnInternalObjectPrepareModification();
                    dictionary.Add(prefix + key, value);
                    holder.OnInternalObjectModified(identifier, this);
                }
                else// for partial project
                    dictionary.Add(prefix + key, value);
            }

            public bool IsReadOnly => dictionary.IsReadOnly;

            /// <summary>
            /// Entries come back with the prefixed key, e.g. "UserData_Color", whereas the Keys
            /// property strips the prefix.
            /// </summary>
            public IDictionaryEnumerator GetEnumerator()
            {
                return new UserDataEnumerator(dictionary.GetEnumerator());
            }

            /// <summary>
            /// Wraps the store's enumerator and skips every entry whose key lacks the prefix.
            /// </summary>
            class UserDataEnumerator : IDictionaryEnumerator
            {
                IDictionaryEnumerator enumerator;

                public UserDataEnumerator(IDictionaryEnumerator enumerator)
                {
                    this.enumerator = enumerator;
                }

                void System.Collections.IEnumerator.Reset()
                {
                    enumerator.Reset();
                }

                object System.Collections.IEnumerator.Current => enumerator.Current;

                /// <summary>
                /// Advances until a prefixed key is found or the store is exhausted.
                /// </summary>
                bool System.Collections.IEnumerator.MoveNext()
                {
                    bool movenext = enumerator.MoveNext();
                    while (movenext)
                    {
                        if ((enumerator.Key as string).StartsWith(prefix))
                        {
                            break;
                        }
                        else
                        {
                            movenext = enumerator.MoveNext();
                        }
                    }
                    return movenext;

                }

                public DictionaryEntry Entry => enumerator.Entry;

                public object Key => enumerator.Key;

                public object Value => enumerator.Value;
            }

            #endregion

            #region IDictionary Members


            /// <summary>
            /// Object keys are converted with ToString and then prefixed like string keys.
            /// </summary>
            object System.Collections.IDictionary.this[object key]
            {
                get
                {
                    return this[key.ToString()];
                }
                set
                {
                    this[key.ToString()] = value;
                }
            }

            void System.Collections.IDictionary.Remove(object key)
            {
                Remove(key.ToString());
            }

            bool System.Collections.IDictionary.Contains(object key)
            {
                return Contains(key.ToString());
            }

            /// <summary>
            /// Removes only prefixed entries; flags and translation statuses stay. All removals
            /// share one prepare/modified pair, and nothing happens when there are no user keys.
            /// </summary>
            public void Clear()
            {
                // Keys returns a separate read-only list, so removing entries while iterating over
                // it is allowed.
                ICollection keys = Keys;
                if (keys.Count > 0)
                {
                    if (holder != null)
                    {
                        holder.OnInternalObjectPrepareModification();

                        foreach (string key in keys)
                        {
                            dictionary.Remove(prefix + key);
                        }
                        holder.OnInternalObjectModified(identifier, this);
                    }
                    else// for partial project
                    {
                        foreach (string key in keys)
                        {
                            dictionary.Remove(prefix + key);
                        }
                    }
                }
            }

            /// <summary>
            /// Read-only snapshot in the same order as Keys.
            /// </summary>
            public ICollection Values
            {
                get
                {
                    ICollection keys = Keys;
                    ArrayList list = new ArrayList();
                    foreach (string key in keys)
                    {
                        list.Add(this[key]);
                    }
                    return ArrayList.ReadOnly(list);
                }
            }

            #endregion

            #region IDictionary Members


            void IDictionary.Add(object key, object value)
            {
                Add(key.ToString(), value);
            }


            #endregion

            #region IDictionary Members



            /// <summary>
            /// Read-only snapshot of the user keys with the prefix stripped.
            /// </summary>
            public ICollection Keys
            {
                get
                {
                    ICollection keys = dictionary.Keys;
                    ArrayList list = new ArrayList();
                    foreach (string key in keys)
                    {
                        if (key.StartsWith(prefix))
                        {
                            list.Add(key.Substring(prefix.Length));
                        }
                    }
                    return ArrayList.ReadOnly(list);
                }
            }

            public bool IsFixedSize => dictionary.IsFixedSize;

            #endregion

            #region ICollection Members

            public bool IsSynchronized => dictionary.IsSynchronized;

            /// <summary>
            /// Walks the whole store on each call, because prefixed entries are not counted
            /// separately.
            /// </summary>
            public int Count
            {
                get
                {
                    IEnumerator enumerator = GetEnumerator();
                    int count = 0;
                    while (enumerator.MoveNext())
                    {
                        count = count + 1;
                    }
                    return count;
                }
            }

            /// <summary>
            /// Copies the stripped keys, not key/value entries.
            /// </summary>
            public void CopyTo(Array array, int index)
            {
                this.Keys.CopyTo(array, index);
            }

            public object SyncRoot => dictionary.SyncRoot;

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return new UserDataEnumerator(dictionary.GetEnumerator());
            }

            #endregion
        }

        #region IDactylogram
        /// <summary>
        /// Get the dactylogram object associated with the BaseText Object
        /// </summary>
        public IDactylogram Dactylogram
        {
            // While the cache is empty it is computed from the sorted language order. If there is
            // no BaseTextManager or the hash is null, it stays empty and is computed again on the
            // next access.
            get
            {
                if (dactylogram128 == null)
                {
                    dactylogram128 = new Dactylogram128();
                }

                if (dactylogram128.IsEmpty)
                {
                    // The formatted or plain table is hashed, matching the choice made in
                    // CalculateHashCode.
                    if ((IsFormattedText ? FormattedTexts : PlainTexts) != null)
                    {
                        BaseTextManager baseTextManager = Manager as BaseTextManager;
                        if (baseTextManager != null)
                        {
                            var languages = baseTextManager.SortedLanguageCollection;
                            var arrangedLanguages = new ArrayList(languages.Count);
                            foreach (ILanguage language in languages)
                            {
                                arrangedLanguages.Add(language.Name);
                            }

                            byte[] md5Hash = DactylogramHelper.CalculateMD5(arrangedLanguages, (IsFormattedText ? FormattedTexts : PlainTexts), new StringBuilder());
                            if (md5Hash != null)
                            {
                                dactylogram128 = new Dactylogram128(md5Hash);
                            }
                        }
                    }
                }
                return dactylogram128;
            }
        }
        #endregion

        #region Protected utility

        /// <summary>
        /// Get the Language Manager that is associated with this.Version (reference language is the same)
        /// </summary>
        protected ILanguageManager LanguageManager => (Manager as ITextManager).LanguageManager;

        /// <summary>
        /// Get the current editing language
        /// </summary>
        protected ILanguage EditingLanguage => LanguageManager.EditingLanguage;

        /// <summary>
        /// Returns a store for arbitrary user customizable data.
        /// </summary>
        protected IDictionary MiscDataStore
        {
            get
            {
                // Creates a case-insensitive store on first use. The skip-flag getters check
                // persistObject.MiscDataStore first so that merely reading a flag does not create
                // the store.
                if (persistObject.MiscDataStore == null)
                {
                    persistObject.MiscDataStore = CollectionsUtil.CreateCaseInsensitiveHashtable();
                }
                return persistObject.MiscDataStore;
            }
        }

        [NotScan]
        public bool SkipEmptyTextInit
        {
            // Deleted objects report true, so their texts are not filled from the callback. A
            // persisted value comes next, and the transient bit last.
            get
            {
                if (Deleted)
                {
                    return true;
                }

                if (persistObject.MiscDataStore != null && persistObject.MiscDataStore.ContainsKey(Key_SkipEmptyTextInit))
                {
                    return (bool)MiscDataStore[Key_SkipEmptyTextInit];
                }

                return (textTransientState & TextTransientState.SkipEmptyTextInit) == TextTransientState.SkipEmptyTextInit;
            }
        }

        /// <summary>
        /// A true value is stored; false removes the key instead of storing false, so the transient
        /// bit decides again. Example: when the transient bit is set, passing false removes the
        /// key, yet the getter still returns true. Returns the previous value.
        /// </summary>
        bool SetSkipEmptyTextInit(bool value, bool notify)
        {
            bool oldValue = SkipEmptyTextInit;
            if (value != oldValue)
            {
                PrepareModification();
                if (value)
                {
                    MiscDataStore[Key_SkipEmptyTextInit] = true;
                }
                else if (persistObject.MiscDataStore != null)
                {
                    persistObject.MiscDataStore.Remove(Key_SkipEmptyTextInit);
                }

                // Uses the internal change event, with the key name as the property name.
                if (notify)
                {
                    OnInternalObjectChanged(Key_SkipEmptyTextInit, oldValue);
                }
            }
            return oldValue;
        }

        [NotScan]
        public bool SkipTextValidation
        {
            // Same order as SkipEmptyTextInit but without the Deleted check.
            get
            {
                if (persistObject.MiscDataStore != null && persistObject.MiscDataStore.ContainsKey(Key_SkipTextValidation))
                {
                    return (bool)MiscDataStore[Key_SkipTextValidation];
                }

                return (textTransientState & TextTransientState.SkipTextValidation) == TextTransientState.SkipTextValidation;
            }
        }

        /// <summary>
        /// Same store-true, remove-false behaviour as SetSkipEmptyTextInit.
        /// </summary>
        bool SetSkipTextValidation(bool value, bool notify)
        {
            bool oldValue = SkipTextValidation;
            if (value != oldValue)
            {
                PrepareModification();
                if (value)
                {
                    MiscDataStore[Key_SkipTextValidation] = true;
                }
                else if (persistObject.MiscDataStore != null)
                {
                    persistObject.MiscDataStore.Remove(Key_SkipTextValidation);
                }

                if (notify)
                {
                    OnInternalObjectChanged(Key_SkipTextValidation, oldValue);
                }
            }
            return oldValue;
        }

        /// <summary>
        /// Base Textclass to serve the text
        /// </summary>
        [Browsable(false)]
        public Hashtable PlainTextHashtable => PlainTexts;

        /// <summary>
        /// Formatted Texts for serving rtf data
        /// </summary>
        [Browsable(false)]
        public Hashtable FormattedTextHashtable => FormattedTexts;

        [NotScan]
        [NotCloned]
        [Browsable(false)]
        public IDictionary TextHashtableForES2RT
        {
            get
            {
                // For enter-release, get the hash table when translation for loading into RT.

                ISpecialNewLine converter = null;
                // The converter, if any, is the service registered for the parent's type in
                // ManagerHost.
                if (Parent.HmiType != null)
                {
                    converter = ManagerHost[Parent.HmiType] as ISpecialNewLine;
                }

                // The callback is read once, so it is resolved a single time for the whole build.
                var textTextCallBack = TextContentCallback;

                Hashtable tmpNewTextTable = null;
                ICollection tmpOldTextTableKeys = null;
                // Three cases follow. Without a callback and for a non-system-message text, the
                // stored table is copied. A system message text starts from a clone of the
                // formatted table. Otherwise the table starts empty; a callback default is added
                // under "any" (when empty-text initialization is not skipped), and then every
                // language is added.
                if (!IsSystemMessageText && textTextCallBack == null && TextTable != null)
                {
                    // The copy keeps the newline conversion below from altering the stored texts.
                    tmpNewTextTable = CollectionsUtil.CreateCaseInsensitiveHashtable(TextTable);
                    tmpOldTextTableKeys = TextTable.Keys;
                }
                else
                {
                    if (IsSystemMessageText && FormattedTexts != null)
                    {
                        // Hashtable.Clone is shallow, which is enough because the values are
                        // immutable strings.
                        tmpNewTextTable = FormattedTexts.Clone() as System.Collections.Hashtable;
                        tmpOldTextTableKeys = FormattedTexts.Keys;
                    }
                    else
                    {
                        tmpNewTextTable = CollectionsUtil.CreateCaseInsensitiveHashtable();
                    }
                    if (!SkipEmptyTextInit && textTextCallBack != null)
                    {
                        string strText = string.Empty;
                        // The default is requested for "en-US" with an empty current text and
                        // stored under the key "any".
                        textTextCallBack.EmptyTextContent(this, "en-US", string.Empty, ref strText);
                        if (converter != null)
                        {
                            tmpNewTextTable["any"] = converter.GetStringWithSpecialNewLines(strText);
                        }
                        else
                        {
                            tmpNewTextTable["any"] = strText;
                        }
                    }

                    // Only languages missing from the table are added, through the indexer, which
                    // may apply the callback per language. These entries are converted
                    // immediately.
                    if (Manager is ITextManager textManager && textManager.LanguageCollection is IHmiObjectCollection languages)
                    {
                        foreach (IHmiObject language in languages)
                        {
                            if (language != null && !tmpNewTextTable.ContainsKey(language.Name))
                            {
                                if (converter != null)
                                {
                                    tmpNewTextTable[language.Name] = converter.GetStringWithSpecialNewLines(this[language.Name]);
                                }
                                else
                                {
                                    tmpNewTextTable[language.Name] = this[language.Name];
                                }
                            }
                        }
                    }
                }

                // Converts the entries that came from a copied table. Their keys never overlap the
                // languages added above (those skip existing keys) or "any", so no entry is
                // converted twice.
                if (converter != null && tmpNewTextTable != null && tmpOldTextTableKeys != null)
                {
                    foreach (var key in tmpOldTextTableKeys)
                    {
                        if (key is string languageName)
                        {
                            string originalText = tmpNewTextTable[languageName] as string;
                            tmpNewTextTable[languageName] = converter.GetStringWithSpecialNewLines(originalText);
                        }
                    }
                }
                return tmpNewTextTable;
            }
        }
        #endregion

        [NotScan]
        [Browsable(false)]
        public override IHmiPersistObject Properties
        {
            get
            {
                // Reads every language through GetValue before the persist object is handed out,
                // so callback defaults are stored in the table.
                if (Deleted == false && !SkipEmptyTextInit)
                {
                    var languageManager = LanguageManager;
                    if (languageManager != null)
                    {
                        foreach (ILanguage language in languageManager.GetLanguages())
                        {
                            string strText;
                            this.GetValue(language.Name, out strText);
                        }
                    }
                }

                // Same as ChangeTextType(..., false), but uses ToString and leaves the type empty
                // for undefined values.
                if (string.IsNullOrEmpty(persistObject.TextType))
                {
                    // guarantee that the text type of the text is always available
                    TextTypeId textType = (manager as BaseTextManager).GetTextTypeId(this);
                    if (Enum.IsDefined(typeof(TextTypeId), textType))
                    {
                        persistObject.TextType = textType.ToString();
                    }
                }

                IHmiPersistObject propObj = base.Properties;
                propObj.Name = null;
                return propObj;
            }
            set => base.Properties = value;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        /// <summary>
        /// The attributes are ignored; descriptors come from the manager. Returns null when the
        /// manager is not a BaseTextManager.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = null;
            if (Manager is BaseTextManager baseTextManager)
            {
                properties = baseTextManager.PropertyDescriptorCollection;
            }
            return properties;
        }

        /// <summary>
        /// Supplies the persist object type that the persistObject property casts PersistObject to.
        /// </summary>
        protected override HmiObjectPersistObject GetHmiObjectPersistObject() => new BaseTextPersistObject(HmiType);

        protected override bool DoCopyReferences(IHmiObject source, IDictionary initData, ICopier copier)
        {
            // Only for copy-paste within a project: every language of the source is copied as a
            // reference so that the target has the languages the texts are keyed by. The method
            // returns true in every case.
            if (Context.ProjectTarget == ProjectTargets.Project && "CopyPaste".Equals(Context.ProjectPurpose) && source is BaseText copyBaseText)
            {
                using (IHmiObjectCollection languages = copyBaseText.LanguageManager.GetLanguages())
                {
                    foreach (IHmiObject language in languages)
                    {
                        copier.CopyReference(language, CopyModes.ProjClone | CopyModes.ContainingObj, false);
                    }
                }
            }
            return true;
        }

        #region Utah Overwrite Members
        public override void Delete(bool root)
        {
            // After the base delete, the type is reset silently: the name of TextTypeId.UNDEFINED
            // is stored if that value is defined, otherwise an empty string.
            base.Delete(root);
            ChangeTextType(TextTypeId.UNDEFINED, false);
        }

        /// <summary>
        /// Copy the source HmiObject 's property to this.Version HmiObject. It's called when source is not an IHmiObject (or based on IHmiObject).
        /// </summary>
        /// <param name="source">the source HmiObject to copy</param>
        /// <param name="initData">the initial data dictionary for copy</param>
        protected override void DoCopyProperties(IHmiObject source, IDictionary initData)
        {
            // Sources that are not BaseText take the base copy path.
            var sourceText = source.BaseHmiObject as BaseText;
            if (sourceText == null)
            {
                base.DoCopyProperties(source, initData);
            }
            else
            {
                #region Normal copy
                if (copier is not null)
                {
                    // The extended copy info "UpdateGraphicalPart" set to true marks this object
                    // Internal.
                    if ((copier.ExtendedCopyInfo("UpdateGraphicalPart") is bool bUpdate) && bUpdate)
                    {
                        Internal = true;
                    }
                }

                // For a copy that is not a clone and comes from another application instance or an
                // import project, text tables keep only languages that exist in this object's
                // language manager.
                bool isD2AImport = copier is not null && copier.CopyType != CopyTypes.Clone &&
                    (copier.IsDifferentApplicationInstance || HmiObjectConstants.IsImportProject(source.BaseHmiObject.Context));

                // initial values handling should be done before all the other copy operations
                if (initData != null)
                {
                    // initData values override the source's values. The text tables are copied
                    // into new case-insensitive tables so that source and target do not share a
                    // hashtable.
                    if (initData.Contains("formattedTextHashtable"))
                    {
                        if (isD2AImport)
                        {
                            FormattedTexts = CopyTextTableOnlyExistingLanguages(initData["formattedTextHashtable"] as IDictionary, LanguageManager.GetLanguages());
                        }
                        else
                        {
                            FormattedTexts = CollectionsUtil.CreateCaseInsensitiveHashtable(initData["formattedTextHashtable"] as IDictionary);
                        }
                    }
                    else
                    {
                        // A prototype source's table is copied as is; for other sources a null
                        // table stays null.
                        if (source.Prototype)
                        {
                            if (isD2AImport)
                            {
                                FormattedTexts = CopyTextTableOnlyExistingLanguages(sourceText.FormattedTexts, LanguageManager.GetLanguages());
                            }
                            else
                            {
                                FormattedTexts = CollectionsUtil.CreateCaseInsensitiveHashtable(sourceText.FormattedTexts);
                            }
                        }
                        else
                        {
                            FormattedTexts = null;
                            if (sourceText.FormattedTexts != null)
                            {
                                if (isD2AImport)
                                {
                                    FormattedTexts = CopyTextTableOnlyExistingLanguages(sourceText.FormattedTexts, LanguageManager.GetLanguages());
                                }
                                else
                                {
                                    FormattedTexts = CollectionsUtil.CreateCaseInsensitiveHashtable(sourceText.FormattedTexts);
                                }
                            }
                        }
                    }

                    if (initData.Contains("plainTextHashtable"))
                    {
                        if (isD2AImport)
                        {
                            PlainTexts = CopyTextTableOnlyExistingLanguages(initData["plainTextHashtable"] as IDictionary, LanguageManager.GetLanguages());
                        }
                        else
                        {
                            PlainTexts = CollectionsUtil.CreateCaseInsensitiveHashtable(initData["plainTextHashtable"] as IDictionary);
                        }
                    }
                    else
                    {
                        if (source.Prototype)
                        {
                            if (isD2AImport)
                            {
                                PlainTexts = CopyTextTableOnlyExistingLanguages(sourceText.PlainTexts, LanguageManager.GetLanguages());
                            }
                            else
                            {
                                PlainTexts = CollectionsUtil.CreateCaseInsensitiveHashtable(sourceText.PlainTexts);
                            }
                        }
                        else
                        {
                            PlainTexts = null;
                            if (sourceText.PlainTexts != null)
                            {
                                if (isD2AImport)
                                {
                                    PlainTexts = CopyTextTableOnlyExistingLanguages(sourceText.PlainTexts, LanguageManager.GetLanguages());
                                }
                                else
                                {
                                    PlainTexts = CollectionsUtil.CreateCaseInsensitiveHashtable(sourceText.PlainTexts);
                                }
                            }
                        }
                    }

                    // The hash array is assigned by reference, so source and target share one
                    // array.
                    if (initData.Contains("hashcode"))
                    {
                        persistObject.HashCode = (uint[])initData["hashcode"];
                    }
                    else
                    {
                        persistObject.HashCode = sourceText.persistObject.HashCode;
                    }

                    // initData values are unboxed directly, so a value of the wrong type throws
                    // InvalidCastException.
                    if (initData.Contains("maxLength"))
                    {
                        persistObject.MaxLength = (int)initData["maxLength"];
                    }
                    else
                    {
                        persistObject.MaxLength = sourceText.persistObject.MaxLength;
                    }

                    if (initData.Contains("isFormatted"))
                    {
                        persistObject.IsFormattedText = (bool)initData["isFormatted"];
                    }
                    else
                    {
                        persistObject.IsFormattedText = sourceText.persistObject.IsFormattedText;
                    }

                    if (initData.Contains("isHidden"))
                    {
                        persistObject.IsHiddenText = (bool)initData["isHidden"];
                    }
                    else
                    {
                        persistObject.IsHiddenText = sourceText.persistObject.IsHiddenText;
                    }

                    if (initData.Contains("isSystemMessage"))
                    {
                        persistObject.IsSystemMessageText = (bool)initData["isSystemMessage"];
                    }
                    else
                    {
                        persistObject.IsSystemMessageText = sourceText.persistObject.IsSystemMessageText;
                    }

                    if (initData.Contains("isMultiline"))
                    {
                        persistObject.IsMultiline = (bool)initData["isMultiline"];
                    }
                    else
                    {
                        persistObject.IsMultiline = sourceText.persistObject.IsMultiline;
                    }

                    // On this path the misc store is kept only for a prototype source and is
                    // otherwise cleared, dropping user data, skip flags and translation statuses.
                    // The path without initData clones it instead.
                    if (source.Prototype && (sourceText.persistObject.MiscDataStore != null))
                    {
                        persistObject.MiscDataStore = CollectionsUtil.CreateCaseInsensitiveHashtable(sourceText.MiscDataStore);
                    }
                    else
                    {
                        persistObject.MiscDataStore = null;
                    }

                    // Applied after the store reset so that they survive it. notify is false, but
                    // PrepareModification still runs if the value changes.
                    if (initData.Contains("skipEmptyTextInit"))
                    {
                        SetSkipEmptyTextInit((bool)initData["skipEmptyTextInit"], false);
                    }

                    if (initData.Contains("skipTextValidation"))
                    {
                        SetSkipTextValidation((bool)initData["skipTextValidation"], false);
                    }
                }
                else
                {
                    // Without initData, every value comes from the source and the same language
                    // filtering applies.
                    if (source.Prototype)
                    {
                        if (isD2AImport)
                        {
                            FormattedTexts = CopyTextTableOnlyExistingLanguages(sourceText.FormattedTexts, LanguageManager.GetLanguages());
                            PlainTexts = CopyTextTableOnlyExistingLanguages(sourceText.PlainTexts, LanguageManager.GetLanguages());
                        }
                        else
                        {
                            FormattedTexts = CollectionsUtil.CreateCaseInsensitiveHashtable(sourceText.FormattedTexts);
                            PlainTexts = CollectionsUtil.CreateCaseInsensitiveHashtable(sourceText.PlainTexts);
                        }
                    }
                    else
                    {
                        if (isD2AImport)
                        {
                            FormattedTexts = sourceText.FormattedTexts != null ? CopyTextTableOnlyExistingLanguages(sourceText.FormattedTexts, LanguageManager.GetLanguages()) : null;
                            PlainTexts = sourceText.PlainTexts != null ? CopyTextTableOnlyExistingLanguages(sourceText.PlainTexts, LanguageManager.GetLanguages()) : null;
                        }
                        else
                        {
                            FormattedTexts = sourceText.FormattedTexts != null ? CollectionsUtil.CreateCaseInsensitiveHashtable(sourceText.FormattedTexts) : null;
                            PlainTexts = sourceText.PlainTexts != null ? CollectionsUtil.CreateCaseInsensitiveHashtable(sourceText.PlainTexts) : null;
                        }
                    }
                    persistObject.HashCode = sourceText.persistObject.HashCode;
                    persistObject.MaxLength = sourceText.persistObject.MaxLength;
                    persistObject.IsFormattedText = sourceText.persistObject.IsFormattedText;
                    persistObject.IsHiddenText = sourceText.persistObject.IsHiddenText;
                    persistObject.IsSystemMessageText = sourceText.persistObject.IsSystemMessageText;
                    persistObject.IsMultiline = sourceText.persistObject.IsMultiline;
                    // The cloned store is shallow; its values are the same objects as in the
                    // source store.
                    persistObject.MiscDataStore = sourceText.persistObject.MiscDataStore != null ? (Hashtable)sourceText.persistObject.MiscDataStore.Clone() : null;
                }
                #endregion
            }
        }

        protected override bool DoIsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
        {
            // Property names that are culture names with string values go to the validation
            // callback; everything else is validated by the base.
            if (!SkipTextValidation && CultureInfoX.IsCultureName(propertyName) && valueToValidate is string text)
            {
                invalidReason = null;
                if (ValidateTextCallback is ITextObjectValidateTextCallback validation)
                {
                    // Masking with ValidateAndRepair gives a nonzero value, and so true, when the
                    // scenario includes repair.
                    return validation.IsValid(this, propertyName, text, Convert.ToBoolean(reason & ValidationScenario.ValidateAndRepair), out invalidReason);
                }
            }

            return base.DoIsValid(propertyName, valueToValidate, out invalidReason, reason);
        }
        #endregion

        #region IHmiObject equivalents (which have to be implemented explicitly)
        /// <summary>
        /// Internal feature to prepare a modification of an internal object
        /// </summary>
        internal virtual void OnInternalObjectPrepareModification() => PrepareModification();

        /// <summary>
        /// Internal feature to indicate modifications to clients
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="oldValue">this is the upper level object </param>
        internal virtual void OnInternalObjectModified(string propertyName, object oldValue) => OnObjectChanged(propertyName, oldValue);

        #endregion

        #region ITextTranslation Interface
        /// <summary>
        /// Returns the translatable segments of one language. For formatted text, consecutive
        /// fragments of exactly type TextFragment are joined, and any derived fragment, such as a
        /// field, ends the run. Example: [Text "Speed ", Field, Text " rpm"] gives ["Speed ", "
        /// rpm"]. Plain text gives one item if it is non-empty. Formatted text that is not an
        /// IFormattedBaseText gives an empty list.
        /// </summary>
        IList<string> ITextTranslation.this[string languageName]
        {
            get
            {
                IList<string> list = new List<string>();
                if (this.IsFormattedText)
                {
                    if (this is IFormattedBaseText formattedText)
                    {
                        StringBuilder sbText = new StringBuilder();
                        foreach (var o in formattedText.GetTextFragments(languageName))
                        {
                            if (o is TextFragment textFragment)
                            {
                                // The exact type check leaves derived fragment types out of the
                                // joined text.
                                if (textFragment.GetType() == typeof(TextFragment))
                                {
                                    if ((textFragment.Text != null) && (textFragment.Text.Length > 0))
                                    {
                                        sbText.Append(textFragment.Text);
                                    }
                                }
                                else
                                {
                                    if (sbText.Length > 0)
                                    {
                                        list.Add(sbText.ToString());
                                        sbText.Length = 0;
                                    }
                                }
                            }
                        }
                        if (sbText.Length > 0)
                        {
                            list.Add(sbText.ToString());
                        }
                    }
                }
                else
                {
                    string languageText = this[languageName];
                    if (languageText != null && languageText.Length > 0)
                    {
                        list.Add(languageText);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Fills the target language only when it has no translatable segments yet, and only when
        /// both names are culture names. Returns a count that is zero when nothing was written.
        /// </summary>
        int ITextTranslation.Translate(IDictionary<string, string> dictionary, string sourceLanguage, string targetLanguage)
        {
            int retVal = 0;
            if (((ITextTranslation)this)[targetLanguage].Count == 0)
            {
                if (CultureInfoX.IsCultureName(sourceLanguage) && CultureInfoX.IsCultureName(targetLanguage))
                {
                    // XOR flips the bit. From its default set state this turns off the
                    // CheckTranslation downgrade in AddTextToTable, so the status set next is not
                    // overwritten by the translation write itself.
                    textTransientState ^= TextTransientState.SetTranslationStatus;
                    (this as ITextTranslation).SetTextTranslationStatus(targetLanguage, TextTranslationStatus.ToBeTranslated);
                    if (IsFormattedText)
                    {
                        if (this is IFormattedBaseText formattedText)
                        {
                            IList sourceFragments = formattedText.GetTextFragments(sourceLanguage);
                            IList targetFragments = formattedText.GetTextFragments(targetLanguage);
                            // m indexes the target fragments and advances only when a target
                            // position is matched or filled.
                            int m = 0;
                            for (int i = 0; i < sourceFragments.Count; i++)
                            {
                                var sourceFragment = sourceFragments[i] as TextFragment;
                                TextFragment targetFragment = null;
                                if (m < targetFragments.Count)
                                {
                                    targetFragment = targetFragments[m] as TextFragment;
                                }

                                // Field fragments must line up one to one with the target's
                                // fragments. A mismatch abandons the fragment merge and switches
                                // to the fallback below.
                                if (sourceFragment is FieldTextFragment)
                                {
                                    if (targetFragment == null || !targetFragment.Equals(sourceFragment))
                                    {
                                        // Maybe fragments have been moved but I don't care
                                        targetFragments = null;
                                        break;
                                    }
                                    m++;
                                }
                                else if (sourceFragment != null && sourceFragment.GetType() == typeof(TextFragment))
                                {
                                    StringBuilder sbText = new StringBuilder();
                                    sbText.Append(sourceFragment.Text);

                                    // Source runs are joined the same way as in the segment
                                    // indexer, so the joined text matches the keys the dictionary
                                    // was built from.
                                    while ((i + 1 < sourceFragments.Count) &&
                                        (sourceFragments[i + 1] != null) &&
                                        (sourceFragments[i + 1].GetType() == typeof(TextFragment)))
                                    {
                                        sourceFragment = sourceFragments[++i] as TextFragment;
                                        sbText.Append(sourceFragment.Text);
                                    }

                                    // Returns null when the dictionary has no entry; the fragment
                                    // is then skipped and m does not advance.
                                    string stribute = TranslateWithWhiteSpaces(sbText.ToString(), dictionary);
                                    if (stribute != null)
                                    {
                                        // An empty plain fragment in the target is replaced and
                                        // keeps its format. Otherwise a new unformatted fragment
                                        // is inserted at m.
                                        if ((targetFragment != null) && (targetFragment.GetType() == typeof(TextFragment)))
                                        {
                                            if ((targetFragment.Text == null) ||
                                                (targetFragment.Text.Length == 0))
                                            {
                                                targetFragments[m] = new TextFragment(targetFragment.Format, targetFragment.FormatTags, stribute);
                                            }
                                            else
                                            {
                                                targetFragments.Insert(m, new TextFragment(Formats.None, string.Empty, stribute));
                                            }
                                        }
                                        else
                                        {
                                            targetFragments.Insert(m, new TextFragment(Formats.None, string.Empty, stribute));
                                        }
                                        m++;
                                    }
                                }
                            }

                            // Fallback: all dictionary values are joined with single spaces, in
                            // the dictionary's enumeration order, and appended as one fragment.
                            // Example: values "Start" and "Motor" give "Start Motor".
                            if (targetFragments == null)
                            {
                                // The fragments are fetched again because the list variable was
                                // set to null when the merge was abandoned.
                                targetFragments = formattedText.GetTextFragments(targetLanguage);
                                string str = string.Empty;
                                foreach (string text in dictionary.Values)
                                {
                                    if (str.Length > 0)
                                    {
                                        str = str + " ";
                                    }

                                    str = str + text;
                                }
                                targetFragments.Add(new TextFragment(Formats.None, string.Empty, str));
                            }

                            // The fragments are serialized to formatted-text XML, which becomes
                            // the stored value for the target language.
                            string newTxt = new FormattedTextXmlWriter(targetFragments).WriteFormattedTextXml();

                            string oldTxt = string.Empty;
                            // If the target already has a value, the emptiness check is
                            // skipped, as in the indexer. It still skips writing when the
                            // text is unchanged.
                            if ((GetValue(targetLanguage, out oldTxt) ||
                                (newTxt != null && string.Empty != newTxt && newTxt != oldTxt)) && ValidateTextChange(targetLanguage, newTxt))
                            {
                                (this as ITextTranslation).TranslatedChildTextCount = 0;
                                SetValue(targetLanguage, oldTxt, newTxt, true);
                                // Example: a dictionary of 2 entries and a child count of 1 give 2
                                // × (1 + 1) = 4.
                                retVal = dictionary.Count * (1 + (this as ITextTranslation).TranslatedChildTextCount);
                            }
                        }
                    }
                    else
                    {
                        // Plain text goes through the indexer, which validates and notifies.
                        // Surrounding whitespace is preserved by TranslateWithWhiteSpaces.
                        string text = TranslateWithWhiteSpaces(this[sourceLanguage], dictionary);
                        if (text != null)
                        {
                            (this as ITextTranslation).TranslatedChildTextCount = 0;
                            this[targetLanguage] = text;
                            retVal = 1 + (this as ITextTranslation).TranslatedChildTextCount;
                        }
                    }
                    // The bit is set again whether or not anything was written.
                    textTransientState |= TextTransientState.SetTranslationStatus;
                }
            }

            return retVal;
        }

        int ITextTranslation.TranslatedChildTextCount
        {
            get { return translatedChildTextCount; }
            set { translatedChildTextCount = value; }
        }

        string ITextTranslation.AffectedLanguage => affectedLanguage;

        /// <summary>
        /// Looks up the trimmed text and puts the original leading and trailing whitespace back
        /// around the result. Example: "  Start " with {"Start": "Begin"} gives "  Begin ". Returns
        /// null for null input or when there is no entry.
        /// </summary>
        string TranslateWithWhiteSpaces(string sourceText, IDictionary<string, string> dictionary)
        {
            string targetText = null;
            if (sourceText != null)
            {
                string strippedSourceText = sourceText.Trim();
                if (dictionary.TryGetValue(strippedSourceText, out targetText))
                {
                    if (strippedSourceText.Length != sourceText.Length)
                    {
                        // The first occurrence is the right one, because the trimmed text starts
                        // with a non-whitespace character that cannot lie inside the leading
                        // whitespace.
                        int pos = sourceText.IndexOf(strippedSourceText);
                        string leadingWhiteSpaces = sourceText.Substring(0, pos);
                        string trailingWhiteSpaces = sourceText.Substring(pos + strippedSourceText.Length);
                        targetText = leadingWhiteSpaces + targetText + trailingWhiteSpaces;
                    }
                }
            }
            return targetText;
        }

        /// <summary>
        /// Statuses live under "Translation_" plus the language name. An entry under the bare
        /// language name is moved to that key on first read, without PrepareModification. Returns
        /// NotAvailable when neither key exists.
        /// </summary>
        TextTranslationStatus ITextTranslation.GetTextTranslationStatus(string languageName)
        {
            if (!MiscDataStore.Contains("Translation_" + languageName))
            {
                if (MiscDataStore.Contains(languageName))
                {
                    MiscDataStore["Translation_" + languageName] = MiscDataStore[languageName];
                    MiscDataStore.Remove(languageName);
                }
                else
                {
                    return TextTranslationStatus.NotAvailable;
                }
            }
            // The stored value is a boxed TextTranslationStatus and is unboxed directly.
            return (TextTranslationStatus)MiscDataStore["Translation_" + languageName];
        }

        /// <summary>
        /// Writes only when the status changes, removes any bare-name entry, records the affected
        /// language and raises a hidden-category change.
        /// </summary>
        void ITextTranslation.SetTextTranslationStatus(string languageName, TextTranslationStatus status)
        {
            TextTranslationStatus oldValue = (this as ITextTranslation).GetTextTranslationStatus(languageName);
            if (oldValue != status)
            {
                PrepareModification();
                MiscDataStore["Translation_" + languageName] = status;
                if (MiscDataStore.Contains(languageName))
                {
                    MiscDataStore.Remove(languageName);
                }
                affectedLanguage = languageName;
                OnObjectChanged(AffectedCategories.Hidden, "TextTranslationStatus", oldValue);
            }
        }

        /// <summary>
        /// Reads and writes the status of the current editing language.
        /// </summary>
        TextTranslationStatus ITextTranslation.TextTranslationStatus
        {
            get
            {
                return (this as ITextTranslation).GetTextTranslationStatus(EditingLanguage.Name);
            }
            set
            {
                (this as ITextTranslation).SetTextTranslationStatus(EditingLanguage.Name, value);
            }
        }
        #endregion

        #region private members
        /// <summary>
        /// Resolution order: first a service registered in ManagerHost for the parent's type, then
        /// the parent object itself if its type implements the interface. When nothing is found the
        /// field stays null and the lookup repeats on every access, which is why ValidateTextChange
        /// records the absence in the transient bit.
        /// </summary>
        private ITextObjectValidateTextCallback ValidateTextCallback
        {
            get
            {
                if (validateTextCallback == null || !validateTextCallback.IsAlive)
                {
                    if (null != Parent.HmiType)
                    {
                        ITextObjectValidateTextCallback callback = ManagerHost[Parent.HmiType] as ITextObjectValidateTextCallback;
                        if (callback != null)
                        {
                            validateTextCallback = new WeakReference(callback);
                        }
                        else if (typeof(ITextObjectValidateTextCallback).IsAssignableFrom(Parent.HmiType))
                        {
                            if (Parent.GetHmiBaseObject(Context) is IHmiObject parentObject)
                            {
                                if (parentObject is ITextObjectValidateTextCallback)
                                {
                                    validateTextCallback = new WeakReference(parentObject);
                                }
                            }
                        }
                    }
                }

                return (validateTextCallback == null || !validateTextCallback.IsAlive) ? null : validateTextCallback.Target as ITextObjectValidateTextCallback;
            }
        }

        /// <summary>
        /// Resolved the same way as ValidateTextCallback, with one more parent type admitted by its
        /// full name.
        /// </summary>
        private ITextObjectTextContentCallback TextContentCallback
        {
            get
            {
                if (textContentCallBack == null || !textContentCallBack.IsAlive)
                {
                    if (null != Parent.HmiType)
                    {
                        ITextObjectTextContentCallback callback = ManagerHost[Parent.HmiType] as ITextObjectTextContentCallback;
                        if (callback != null)
                        {
                            textContentCallBack = new WeakReference(callback);
                        }
                        else if (typeof(ITextObjectTextContentCallback).IsAssignableFrom(Parent.HmiType) || Parent.HmiType.FullName == "Siemens.Welrator.Hmi.Utah.GraphX.HmiScreenItem")
                        {
                            // The object must still implement the interface at run time before it
                            // is cached.
                            IHmiObject parentObject = Parent.GetHmiBaseObject(Context);
                            if (parentObject != null && parentObject is ITextObjectTextContentCallback)
                            {
                                textContentCallBack = new WeakReference(parentObject);
                            }
                        }
                    }
                }

                return (textContentCallBack == null || !textContentCallBack.IsAlive) ? null : textContentCallBack.Target as ITextObjectTextContentCallback;
            }
        }

        /// <summary>
        /// Copies the text table from an existing text.
        /// </summary>
        public void CopyTextTable(IBaseText sourceText)
        {
            // Clears this table without notification, then copies the source key by key through
            // the indexer, so validation, truncation, newline handling and per-language
            // notifications apply. Keys that are not culture names are skipped by the indexer.
            if (TextTable != null)
            {
                TextTable.Clear();
                var enumerator = sourceText.TextTable.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        if (enumerator.Key is string languageName)
                        {
                            this[languageName] = sourceText[languageName];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the entry outright, bypassing validation and the keep-empty rule in
        /// AddTextToTable, so the next read can pick up the callback default again. A null name or
        /// a missing entry does nothing.
        /// </summary>
        public void SetValueToNull(string languageName)
        {
            if (languageName != null)
            {
                string oldvalue = TextTable[languageName] as string;
                if (oldvalue != null)
                {
                    PrepareModification();
                    TextTable.Remove(languageName);
                    OnObjectChanged(languageName, oldvalue);
                }
            }
        }

        /// <summary>
        /// Keeps only keys that the language collection resolves. Example: {"en-US", "xx-YY"} with
        /// only en-US defined keeps "en-US". A null collection gives an empty table. Values are
        /// shared, not copied.
        /// </summary>
        private static Hashtable CopyTextTableOnlyExistingLanguages(IDictionary sourceTexts, ILanguageCollection languages)
        {
            var existingTextsHashtable = CollectionsUtil.CreateCaseInsensitiveHashtable();
            if (languages != null)
            {
                var enumerator = sourceTexts.GetEnumerator();
                if (enumerator != null)
                {
                    while (enumerator.MoveNext())
                    {
                        ILanguage language = languages.GetLangague(enumerator.Key as string);
                        if (language != null)
                        {
                            existingTextsHashtable[enumerator.Key] = enumerator.Value;
                        }
                    }
                }
            }
            return existingTextsHashtable;
        }
        #endregion

        #region ITextRepair Members

        /// <summary>
        /// Repairs inconsistent culture names.
        /// </summary>
        /// <param name="mappingService">The mapping service to map culture names.</param>
        void ITextRepair.Repair(ICultureMappingService mappingService)
        {
            // Keys are snapshotted so the table can be changed inside the loop. When the mapped
            // name already exists, its text is kept and the old entry's text is dropped. Example:
            // "de" mapped to "de-DE" moves the text when "de-DE" is absent. Each rename raises one
            // change for the new name and one for the old name.
            IDictionary textTable = this.TextTable;
            ArrayList cultureNames = new ArrayList(textTable.Keys);
            foreach (string cultureName in cultureNames)
            {
                string mappedCultureName = mappingService.MapCultureName(cultureName);
                if (mappedCultureName != cultureName)
                {
                    this.PrepareModification();
                    object value = textTable[cultureName];
                    if (!textTable.Contains(mappedCultureName))
                    {
                        textTable[mappedCultureName] = value;
                        this.OnObjectChanged(mappedCultureName, null);
                    }
                    textTable.Remove(cultureName);
                    this.OnObjectChanged(cultureName, value);
                }
            }
        }

        /// <summary>
        /// Removes the null characers from the Texts
        /// </summary>
        /// <returns>If changed</returns>
        bool ITextRepair.RemoveNullCharacters()
        {
            // Formatted text stores a null character as the XML character reference "&#x0;", and
            // plain text as a raw '\0'. Entries are rewritten without per-language notification,
            // and Touch runs once if anything changed.
            bool changed = false;

            IDictionary textTable = this.TextTable;
            bool isformatted = IsFormattedText;
            ArrayList cultureNames = new ArrayList(textTable.Keys);
            foreach (string cultureName in cultureNames)
            {
                string text = textTable[cultureName] as string;
                if (isformatted && text.Contains("&#x0;"))
                {
                    text = text.Replace("&#x0;", "");
                    changed = true;
                    textTable[cultureName] = text;
                }
                else if (!isformatted && text.Contains("\0"))
                {
                    text = text.Replace("\0", "");
                    changed = true;
                    textTable[cultureName] = text;
                }
            }

            if (changed)
            {
                Touch();
            }

            return changed;
        }

        /// <summary>
        /// Repair the current Texttype
        /// </summary>
        /// <returns> if changed or not </returns>
        bool ITextRepair.RepairTextType()
        {
            // Recomputes the type from the manager's classification with notification and returns
            // whether it changed.
            return ChangeTextType((manager as BaseTextManager).GetTextTypeId(this), true);
        }

        string ITextRepair.TextType => persistObject.TextType;

        #endregion

        /// <summary>
        /// Property descriptor that exposes one language as a string property named by its culture
        /// name. Values are read and written through the indexer, and a component that is not a
        /// BaseText throws InvalidOperationException.
        /// </summary>
        protected class LanguagePropertyDescriptor : SimplePropertyDescriptor
        {
            bool isReadOnly;
            bool isFormatted;

            public LanguagePropertyDescriptor(string Name, bool IsReadOnly, bool IsFormatted)
                : base(typeof(BaseText), Name, typeof(string))
            {
                isReadOnly = IsReadOnly;
                isFormatted = IsFormatted;
            }

            public override object GetValue(object component)
            {
                if (component is BaseText baseText)
                {
                    return baseText[this.Name];
                }
                throw new InvalidOperationException();
            }

            public override void SetValue(object component, object value)
            {
                if (component is BaseText baseText)
                {
                    baseText[this.Name] = (string)value;
                    return;
                }
                throw new InvalidOperationException();
            }

            /// <summary>
            /// A read-only descriptor gets ReadOnlyAttribute and no editor. Otherwise the formatted
            /// or the culture text editor is attached.
            /// </summary>
            protected override void FillAttributes(IList attributeList)
            {
                base.FillAttributes(attributeList);
                if (isReadOnly)
                {
                    attributeList.Add(new ReadOnlyAttribute(true));
                }
                else if (isFormatted)
                {
                    attributeList.Add(new EditorAttribute(typeof(UIFormattedTextEditor), typeof(UITypeEditor)));
                }
                else
                {
                    attributeList.Add(new EditorAttribute(typeof(UICultureTextEditor), typeof(UITypeEditor)));
                }
            }
        }
    }
}
