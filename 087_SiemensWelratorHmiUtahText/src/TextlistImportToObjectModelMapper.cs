using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Put the data from the import file <see cref="Reader.Result"/> into the object model.
    /// </summary>
    public class TextlistImportToObjectModelMapper : ImportToObjectModelMapper
    {
        /// <summary>
        /// Cache for open references
        /// </summary>
        private OpenReferenceCache openReferenceCache = new OpenReferenceCache();

        /// <summary>
        /// A cache implementation for open references.
        /// </summary>
        /// <remarks>It is necessary to take the type into account because a file system
        /// object can have the same file name as a tag without being the same tag.</remarks>
        public class OpenReferenceCache
        {
            /// <summary>
            /// A dictionary to map types to dictionaries mapping object names to open references.
            /// </summary>
            private IDictionary<Type, IDictionary<string, HmiObjectHandle>> openReferences = new Dictionary<Type, IDictionary<string, HmiObjectHandle>>();

            /// <summary>
            /// Try to get an open reference by specified type and name.
            /// </summary>
            /// <param name="managerType">The type to seek for.</param>
            /// <param name="name">The name of the open reference.</param>
            /// <param name="openReference">The found open reference or <see cref="HmiObjectHandle.Empty"/>.</param>
            /// <returns>True, if the reference was found, false otherwise.</returns>
            public bool TryGetOpenReference(Type managerType, string name, out HmiObjectHandle openReference)
            {
                // The out value is Empty whenever the type is not known, because the inner lookup
                // is never reached in that case.
                openReference = HmiObjectHandle.Empty;
                IDictionary<string, HmiObjectHandle> objectNamesAndOpenReferences = null;
                return this.openReferences.TryGetValue(managerType, out objectNamesAndOpenReferences) &&
                    objectNamesAndOpenReferences.TryGetValue(name, out openReference);
            }

            /// <summary>
            /// Add an open reference.
            /// </summary>
            /// <param name="managerType">The type of the open reference.</param>
            /// <param name="name">The name of the open reference.</param>
            /// <param name="openReferenceToAdd">The open reference to add.</param>
            public void AddOpenReference(Type managerType, string name, HmiObjectHandle openReferenceToAdd)
            {
                IDictionary<string, HmiObjectHandle> objectNamesAndOpenReferences = null;
                if (!this.openReferences.TryGetValue(managerType, out objectNamesAndOpenReferences))
                {
                    objectNamesAndOpenReferences = new Dictionary<string, HmiObjectHandle>();
                    this.openReferences.Add(managerType, objectNamesAndOpenReferences);
                }

                // Dictionary.Add throws when the name already exists for this type, so callers
                // check with TryGetOpenReference or ContainsOpenReference first.
                objectNamesAndOpenReferences.Add(name, openReferenceToAdd);
            }

            /// <summary>
            /// Test if a specified open reference is in the cache.
            /// </summary>
            /// <param name="managerType">The type to seek for.</param>
            /// <param name="name">The name of the open reference.</param>
            /// <returns>True, if the open reference was found, false otherwise.</returns>
            public bool ContainsOpenReference(Type managerType, string name)
            {
                IDictionary<string, HmiObjectHandle> objectNamesAndOpenReferences = null;
                return this.openReferences.TryGetValue(managerType, out objectNamesAndOpenReferences) &&
                    objectNamesAndOpenReferences.ContainsKey(name);
            }

            /// <summary>
            /// Returns false when either the type or the name is not in the cache.
            /// </summary>
            public bool RemoveOpenReference(Type managerType, string name)
            {
                IDictionary<string, HmiObjectHandle> objectNamesAndOpenReferences = null;
                return this.openReferences.TryGetValue(managerType, out objectNamesAndOpenReferences) &&
                    objectNamesAndOpenReferences.Remove(name);
            }
        }        

        /// <summary>
        /// The text list import reader.
        /// </summary>
        private TextlistImportReader textlistImportReader;

        /// <summary>
        /// The logger to use.
        /// </summary>
        private ILogging logger;

        /// <summary>
        /// Decode a name from localized form as it is visible in the editor to the internal form using "_".
        /// </summary>
        /// <param name="manager">The manager of the object type to seek for.</param>
        /// <param name="localizedName">The localized name.</param>
        /// <returns>The object name in the internal form.</returns>
        protected override string GetInternalNameFromLocalizedName(IHmiObjects manager, string localizedName)
        {
            string name = localizedName;
            IHmiObjectManagerResources resources = manager as IHmiObjectManagerResources;
            if (resources != null)
            {
                name = resources.LocalizedNameToInternalName(localizedName);
            }

            return name;
        }

        /// <summary>
        /// Seek for an object of specified name under the specified parent.
        /// </summary>
        /// <param name="name">Name of the object to seek for.</param>
        /// <param name="manager">Manager of the object to seek for.</param>
        /// <param name="parent">The parent of the object to seek for.</param>
        /// <returns>The object or null, if not found.</returns>
        protected override IHmiObject GetObjectOfNameUnderParent(string name, IHmiObjects manager, HmiObjectHandle parent)
        {
            IHmiObject hmiObject = null;
            MemberSelector selector = new MemberSelector(new IMemberSelectorFilter[] { new ExcludeFilter(true, false, true), new ParentFilter(parent), new NameFilter(name) }, null);
            IList loadedObjects = DAHelper.LoadObjects(manager as IHmiObjectManagerDataAccess, selector, true);
            // The object is returned only when exactly one match exists. Zero or several matches
            // both return null.
            if (loadedObjects.Count == 1)
            {
                hmiObject = loadedObjects[0] as IHmiObject;
            }

            return hmiObject;            
        }

        private bool HasDefaultRanges(HmiTextList textlist)
        {
            // This counts the entries of the list that already carry the default range. A result
            // above zero means a second "*" entry is rejected.
            MemberSelector selector = new MemberSelector(new IMemberSelectorFilter[] { new ExcludeFilter(true, true, true), new DeviceFilter(this.device, TypeResolver.TextImageRange, null), new ParentFilter(textlist.Handle), new DefaultRangeValuesFilter() }, null);
            IdList loadedTextImages = DAHelper.LoadIds(this.device.ManagerHost[TypeResolver.TextImageRange] as IHmiObjectManagerDataAccess, selector, true);
            return loadedTextImages.Count > 0;
        }

        private bool ParseValueProperty(HmiTextList textlist, string valueProperty, out RangeTypeId rangeValueType, out int from, out int to)
        {
            bool success = false;
            rangeValueType = RangeTypeId.UnsignedInt;
            from = 0;
            to = 0;

            if (textlist == null)
            {
                throw new ArgumentNullException("textlist");
            }

            if (valueProperty == null)
            {
                throw new ArgumentNullException("valueProperty");
            }

            // "*" is the default entry. It is allowed only when the list has a range, and only
            // once per list.
            if ("*" == valueProperty)
            {
                // Handle the default case
                if (ListRange.NoRange == textlist.ListRange)
                {
                    MultiLanguageString errorMessage = new MultiLanguageString("DefaultNotAllowed", typeof(TextlistImportToObjectModelMapper), new object[] { textlist.Name });
                    errorMessage.Append(" ").Append(new MultiLanguageString("ThisTextListEntryWillNotBeImported", typeof(TextlistImportToObjectModelMapper)));
                    this.AppendLineOfErrorAndLog(errorMessage);
                }
                else if (!this.HasDefaultRanges(textlist))
                {
                    rangeValueType = RangeTypeId.Default;
                    success = true;
                }
                else
                {
                    MultiLanguageString errorMessage = new MultiLanguageString("DuplicateDefault", typeof(TextlistImportToObjectModelMapper), new object[] { textlist.Name });
                    errorMessage.Append(" ").Append(new MultiLanguageString("ThisTextListEntryWillNotBeImported", typeof(TextlistImportToObjectModelMapper)));
                    this.AppendLineOfErrorAndLog(errorMessage);
                }
            }
            else if (ListRange.Varying == textlist.ListRange && valueProperty.Length > 2 && '"' == valueProperty[0])
            {
                // Handle the special ranged case like "0001 - 0010"
                string rangedValueProperty = valueProperty.TrimEnd();
                if ('"' == rangedValueProperty[rangedValueProperty.Length - 1])
                {
                    rangedValueProperty = rangedValueProperty.Remove(0, 1);
                    rangedValueProperty = rangedValueProperty.Remove(rangedValueProperty.Length - 1, 1);
                    string[] bounds = rangedValueProperty.Split(new string[] { " - " }, StringSplitOptions.RemoveEmptyEntries);
                    if (bounds.Length == 2)
                    {
                        if (int.TryParse(bounds[0], out from) && int.TryParse(bounds[1], out to))
                        {
                            success = true;
                        }
                    }
                }

                if (!success)
                {
                    AppendLineOfErrorAndLog(new MultiLanguageString("BadRangeValue", typeof(TextlistImportToObjectModelMapper), new object[] { valueProperty }));
                }
            }
            else if (int.TryParse(valueProperty, out from))
            {
                to = from;
                success = true;
            }
            else
            {
                AppendLineOfErrorAndLog(new MultiLanguageString("BadValue", typeof(TextlistImportToObjectModelMapper), new object[] { valueProperty }));
            }

            return success;
        }

        /// <summary>
        /// Set the properties of the TextList entry using the specified value and localizable properties.
        /// </summary>
        /// <param name="textList">The <see cref="HmiTextList"/> to set the properties for.</param>
        /// <param name="rangeValue">The value of the TextList entry like "0000 - 0005" or "DEFAULT".</param>        
        /// <param name="properties">The properties of the TextList entry.</param>
        /// <returns>False, if an error ocurred, true otherwise.</returns>
        private bool SetEntryProperties(HmiTextList textList, string rangeValue, IDictionary<string, PropertyInfoValue> properties)
        {
            if (textList == null)
            {
                throw new ArgumentNullException("textList");
            }

            if (string.IsNullOrEmpty(rangeValue))
            {
                throw new ArgumentException("The parameter must not be null or empty", "rangeValue");
            }

            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            bool success = false;
            RangeTypeId rangeValueType;
            int from;
            int to;
            if (this.ParseValueProperty(textList, rangeValue, out rangeValueType, out from, out to))
            {
                // The entry object is created before its texts are checked. A text that is too
                // long leaves the entry in place with no text in that language, but the record is
                // still reported as failed.
                HmiTextImageRange textImageRange = this.CreateTextImageRange(textList);
                if (textImageRange != null)
                {
                    textImageRange.RangeValue.SetRange(rangeValueType, from, to);
                    success = true;
                    IList<string> languageNames = GetIndicesFromKeys(properties.Keys, "Entry");
                    if (languageNames != null)
                    {
                        IBaseText hmiText = null;
                        foreach (string languageName in languageNames)
                        {
                            if (this.projectLanguageNames.Contains(languageName))
                            {
                                // The loop visits only languages that are both present as
                                // "Entry[...]" keys and configured in the project. Other language
                                // columns are ignored without an error.
                                PropertyInfoValue languageDependantValue = properties["Entry[" + languageName + "]"];
                                if (languageDependantValue != null && languageDependantValue.Value is string && ((string)languageDependantValue.Value).Length > 0)
                                {
                                    if (hmiText == null && textImageRange.Entry != null)
                                    {
                                        hmiText = textImageRange.Entry as IBaseText;
                                    }

                                    if (hmiText != null)
                                    {
                                        // Name references inside the text are replaced by GUID
                                        // references before the length check. The length is
                                        // therefore measured on the converted text, summing
                                        // CalcLength over its formatted fragments.
                                        string entryText = this.ReplaceNameReferencesByGuidReferences((string)(languageDependantValue.Value));

                                        // Calculate the length of the converted string to check whether the max length is exceeded
                                        int maxLength = hmiText.MaxLength;
                                        // A MaxLength of 0 or less means no limit, so no check is
                                        // done.
                                        if (maxLength > 0)
                                        {
                                            int textLength = 0;
                                            using (FormattedTextXmlReader reader = new FormattedTextXmlReader(entryText))
                                            {
                                                foreach (TextFragment fragment in reader.ReadFormattedTextXml())
                                                {
                                                    textLength += fragment.CalcLength;
                                                }
                                            }

                                            if (textLength > maxLength)
                                            {
                                                entryText = string.Empty;
                                                this.AppendLineOfErrorAndLog(new MultiLanguageString("TheTextIsTooLong",
                                                    typeof(TextlistImportToObjectModelMapper), new object[] { languageName, maxLength }));
                                                success = false;
                                            }
                                        }

                                        // An empty text, including one cleared for being too long,
                                        // is never written, so the language keeps its previous
                                        // value.
                                        if (!string.IsNullOrEmpty(entryText))
                                        {
                                            hmiText[languageName] = entryText;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return success;
        }

        private bool IsExistingTag(string tagName)
        {
            if (this.device != null)
            {
                IManagerHost manager = this.device.ManagerHost;
                if (manager != null)
                {
                    IHmiObjectManagerDataAccess tagManager = manager[TypeResolver.Tag] as IHmiObjectManagerDataAccess;
                    if (tagManager != null)
                    {
                        MemberSelector selector = new MemberSelector(new ExcludeFilter(true, true, true), new DeviceFilter(this.device, TypeResolver.Tag, null), "Name ASC");
                        IList textListTags = DAHelper.LoadObjects(tagManager, selector, true);
                        for (int i = 0; i < textListTags.Count; i++)
                        {
                            if (((HmiObject)textListTags[i]).UserFriendlyName.Equals(tagName))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Get the object handle from the fully qualified name.
        /// </summary>
        /// <param name="hmiType">The type of the object to seek for.</param>
        /// <param name="name">The fully qualified name of the object to seek for, like "Project/Folder_1/Folder_2/Tag_3".</param>
        /// <param name="notPathSeparators">A list of character indices in the name string, that are not supposed to be path separators, like "C:\User\*.*" with 7.</param>
        /// <returns>The found object handle or HmiObjectHandle.Empty.</returns>
        protected override HmiObjectHandle GetHandleFromQualifiedName(Type hmiType, string name, IList<int> notPathSeparators)
        {
            HmiObjectHandle result = HmiObjectHandle.Empty;
            if (notPathSeparators == null)
            {
                notPathSeparators = new int[0];
            }

            if (!string.IsNullOrEmpty(name))
            {
                List<string> nameParts = SeparateNameIntoParts(name, notPathSeparators);
                if (nameParts.Count > 0)
                {
                    IHmiObjects folderManager = this.device.ManagerHost[TypeResolver.Folder] as IHmiObjects;
                    IHmiObjects entryManager = this.device.ManagerHost[hmiType];
                    if (entryManager != null)
                    {
                        IHmiObject systemFolder = entryManager.GetDefaultSystemFolder(this.device);
                        if (systemFolder != null)
                        {
                            IHmiObject currentHmiObject = systemFolder;
                            // Every part except the last is a folder name. The last part is the
                            // object name and is looked up below.
                            for (int i = 0; i < nameParts.Count - 1 && currentHmiObject != null; ++i)
                            {
                                IHmiObject nextHmiObject = this.GetObjectOfNameUnderParent(nameParts[i], folderManager, currentHmiObject.Handle);
                                if (nextHmiObject == null)
                                {
                                    // A missing folder on the path is created only when the last
                                    // part of the path names an existing tag, compared by
                                    // user-friendly name. Otherwise the search falls back to the
                                    // system folder and the remaining folder parts are ignored.
                                    if (this.IsExistingTag(nameParts[nameParts.Count - 1]))
                                    {
                                        nextHmiObject = this.CreateSubFolder(currentHmiObject as IHmiFolder, nameParts[i]);
                                    }
                                    else
                                    {
                                        currentHmiObject = systemFolder;
                                        break;
                                    }
                                }

                                currentHmiObject = nextHmiObject;
                            }

                            if (currentHmiObject != null)
                            {
                                string entryName = nameParts[nameParts.Count - 1];
                                // Only names directly in the system folder are converted from the
                                // localized form to the internal form.
                                if (currentHmiObject.Handle == systemFolder.Handle)
                                {
                                    entryName = this.GetInternalNameFromLocalizedName(entryManager, entryName);
                                }

                                // Search for the requested object
                                IHmiObject hmiEntry = this.GetObjectOfNameUnderParent(entryName, entryManager, currentHmiObject.Handle);
                                if (hmiEntry != null)
                                {
                                    result = hmiEntry.Handle;
                                }
                                else
                                {
                                    // An object that does not exist yet gets an open reference.
                                    // The cache hands out the same handle for every later
                                    // reference to the same type and name, so all of them end up
                                    // pointing to one placeholder.
                                    if (!this.openReferenceCache.TryGetOpenReference(entryManager.HmiType, entryName, out result))
                                    {
                                        result = ImportToObjectModelMapper.CreateOpenReference(entryManager, currentHmiObject.Handle, entryName);
                                        this.openReferenceCache.AddOpenReference(entryManager.HmiType, entryName, result);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Get the reader to use.
        /// </summary>
        protected override ImportReader ImportReader
        {
            get
            {
                // The reader is created on first use from the current textReader and logger. It is
                // never reset, so one mapper instance reads only one file.
                if (this.textlistImportReader == null)
                {
                    if (this.textReader == null)
                    {
                        throw new InvalidOperationException("TextReader must not be null");
                    }

                    this.textlistImportReader = new TextlistImportReader(this.textReader, this.logger);
                }

                return this.textlistImportReader;
            }
        }

        private HmiTextList CreateTextlist(string name)
        {
            HmiTextList result = null;
            IHmiObjects textListManager = this.device.ManagerHost[TypeResolver.TextList];
            if (textListManager != null)
            {
                // The checking of the name with TabChar is just necessary, because
                // the ImportFromXML will not complete if names with TabChar are forwarded to the name checker. 
                bool containsTabChar = name.IndexOf('\t') > -1;
                // A name containing a tab is rejected before it reaches the name service. The tab
                // is replaced by four spaces only so the error message can be read.
                if (containsTabChar || !((IInternalContext)(IInternalHmiObjectManager)textListManager).NameService.CheckNameRules(name, textListManager.HmiType))
                {
                    // Replace invalid characters with spaces and inform about this step.
                    if (containsTabChar)
                    {
                        name = name.Replace("\t", "    ");
                    }

                    MultiLanguageString errorMessage = new MultiLanguageString("BadTextListName",
                        typeof(TextlistImportToObjectModelMapper), name);
                    errorMessage.Append(" ").Append(new MultiLanguageString("ThisTextListWillNotBeImported",
                        typeof(TextlistImportToObjectModelMapper)));
                    this.AppendLineOfErrorAndLog(errorMessage);
                }
                else
                {
                    IHmiObject defaultFolder = textListManager.GetDefaultSystemFolder(this.device);
                    if (defaultFolder != null)
                    {
                        IHmiObject textlistObject = textListManager.CreateHmiObject(defaultFolder.Handle, name);
                        if (textlistObject != null)
                        {
                            // A text list created under a name that earlier text was already
                            // pointing to through an open reference takes over that reference. The
                            // name is then removed from the cache, so a later lookup finds the
                            // real object.
                            if (this.openReferenceCache.ContainsOpenReference(textListManager.HmiType, name))
                            {
                                ((HmiObject)textlistObject).TakeOverOpenReference(name);
                                this.openReferenceCache.RemoveOpenReference(textListManager.HmiType, name);
                            }

                            result = textlistObject.BaseHmiObject as HmiTextList;
                            // The list range is set to Unknown here. ImportTextList sets the
                            // actual value from the record right after creation.
                            result.ListRange = ListRange.Unknown;
                        }
                    }
                }
            }

            return result;
        }

        private HmiTextImageRange CreateTextImageRange(HmiTextList textlist)
        {
            HmiTextImageRange result = null;
            IHmiObjects textImageManager = this.device.ManagerHost[TypeResolver.TextImageRange];
            if (textImageManager != null)
            {
                // Textlist image ranges have no name to use.
                IHmiObject imageRange = textImageManager.CreateHmiObject(textlist.Handle);
                if (imageRange != null)
                {
                    result = imageRange.BaseHmiObject as HmiTextImageRange;
                }
            }

            return result;
        }

        /// <summary>
        /// Place objects of specified device defined by the XML file into the object model.
        /// </summary>
        /// <param name="textReader">The reader to read the data from.</param>
        /// <param name="device">The device to place the TextLists into.</param>
        /// <param name="logger">The logger to use, or null, if no logging is necessary.</param>
        /// <param name="progressBar">The progress bar to use, or null, if no progress reporting is necessary.</param>
        /// <param name="useReplaceStrategy">True in case of object replace strategy, false otherwise.</param>
        /// <returns>Information about the number of succeeded and failed imports.</returns>
        public ImportExportStatistics Import(TextReader textReader, IHmiObject device, ILogging logger, IProgressing progressBar, bool useReplaceStrategy)
        {
            if (textReader == null)
            {
                throw new ArgumentNullException("textReader", "TextReader must not be null");
            }

            if (device == null)
            {
                throw new ArgumentNullException("device", "Device must not be null");
            }

            ImportExportStatistics result = default(ImportExportStatistics);
            this.textReader = textReader;
            this.device = device;
            // A default Logger is used when none is passed, because every error is written through
            // this.logger.
            this.logger = logger == null ? new Logger() : logger;
            this.progressBar = progressBar;
            if (this.progressBar != null)
            {
                this.progressBar.SetProgressTextResource("ProgressBarCurrentStepText");
            }

            this.currentPosition = 0;

            // Only texts in the languages read here are imported.
            this.projectLanguageNames = ImportExportHelper.ReadProjectLanguages(this.device);
            Dictionary<string, object> importedTextListNames = new Dictionary<string, object>();
            Dictionary<string, object> duplicatedTextListNames = new Dictionary<string, object>();
            StringBuilder errorOutput = new StringBuilder();
            // Each record is either a text list or an entry of one, depending on the reader's
            // IsTextList. An entry is only imported when its list was created or replaced earlier
            // in this same run, so list records must come before their entries in the file.
            while (this.ImportReader.Read())
            {
                if (this.ImportReader.Result.ErrorType == ImportErrorType.None)
                {
                    IDictionary<string, PropertyInfoValue> properties = this.ImportReader.Result.Properties;

                    bool success = false;
                    // The buffer is cleared for each record. Errors are logged through
                    // AppendLineOfErrorAndLog, not written into this builder.
                    errorOutput.Length = 0;

                    string nameProperty = null;
                    PropertyInfoValue valueHolderForName;
                    if (properties.TryGetValue("Name", out valueHolderForName))
                    {
                        if (valueHolderForName != null && valueHolderForName.Value != null)
                        {
                            nameProperty = valueHolderForName.Value.ToString();
                        }

                        // Name, ListRange, Value and Comment are removed from the property set
                        // once read, so the remaining keys hold only the language-dependent
                        // "Entry[...]" values.
                        properties.Remove("Name");
                    }

                    if (string.IsNullOrEmpty(nameProperty))
                    {
                        AppendLineOfErrorAndLog(new MultiLanguageString("MissingName", typeof(TextlistImportToObjectModelMapper)));
                    }
                    else
                    {
                        // Once a list record with this name has failed, every later record with
                        // the same name is skipped without being counted, so its entries do not
                        // produce one error each.
                        if (duplicatedTextListNames.ContainsKey(nameProperty))
                        {
                            continue;
                        }

                        // After cancellation, records for lists not yet started are skipped.
                        // Entries of a list already started are still imported, so no list is left
                        // half filled.
                        if (progressBar != null && progressBar.IsCanceled && !importedTextListNames.ContainsKey(nameProperty))
                        {
                            continue;
                        }

                        ListRange listRange = ListRange.Unknown;
                        PropertyInfoValue listRangeHolder = null;
                        if (properties.TryGetValue("ListRange", out listRangeHolder))
                        {
                            if (listRangeHolder != null)
                            {
                                if (listRangeHolder.Value is ListRange)
                                {
                                    listRange = (ListRange)listRangeHolder.Value;
                                }
                            }
                            properties.Remove("ListRange");
                        }

                        // ImportTextList throws on ListRange.Unknown, so a list record without a
                        // valid ListRange property throws here and ends the import loop.
                        success = ((TextlistImportReader)this.ImportReader).IsTextList ?
                            this.ImportTextList(nameProperty, listRange, useReplaceStrategy, importedTextListNames, properties) :
                            this.ImportTextListEntry(nameProperty, importedTextListNames, properties);
                        // Only a failed list record marks its name as blocked. A failed entry
                        // counts as failed but leaves the other entries of its list unaffected.
                        if (!success && ((TextlistImportReader)this.ImportReader).IsTextList)
                        {
                            duplicatedTextListNames[nameProperty] = null;
                        }
                    }

                    if (success)
                    {
                        // The progress bar is ticked here with the new success count and again
                        // below with the total of records handled. For example, after 3 successes
                        // and 1 failure the last tick is 4.
                        this.TickProgressBar(++result.SucceededCount);
                    }
                    else
                    {
                        ++result.FailedCount;
                    }
                }
                else
                {
                    // The reader already reported an error for this record, so it is only counted
                    // as failed.
                    ++result.FailedCount;
                }

                this.TickProgressBar(result.SucceededCount + result.FailedCount);
            }

            if (this.progressBar != null)
            {
                this.progressBar.SetProgressTextResource("ProgressBarEndStepText");
            }

            return result;
        }

        /// <summary>
        /// Create a new TextList with given name and properties with this.device as ancestor, if it does not
        /// already exist or return the existing with same name.
        /// </summary>
        /// <param name="textListName">The name of the new TextList.</param>
        /// <param name="listRange">The TextLists range type.</param>
        /// <param name="useReplaceStrategy">True to replace the tag, false to fail this import step in the case it already exits.</param>
        /// <param name="importedTextListNames">The set of TextList already attempted to be imported.</param>
        /// <param name="properties">The properties of the TextList.</param>
        /// <returns>False, if an error ocurred, true otherwise.</returns>
        private bool ImportTextList(string textListName, ListRange listRange, bool useReplaceStrategy, IDictionary<string, object> importedTextListNames, IDictionary<string, PropertyInfoValue> properties)
        {
            if (string.IsNullOrEmpty(textListName))
            {
                throw new ArgumentException("The parameter must not be null or empty", "textListName");
            }

            if (listRange == ListRange.Unknown)
            {
                throw new ArgumentException("Unknown list range", "listRange");
            }

            if (importedTextListNames == null)
            {
                throw new ArgumentNullException("importedTextListNames");
            }

            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            HmiTextList hmiTextList = null;
            // A duplicate list record is reported and returns false. The caller then blocks this
            // name, but entries of the list imported first are still accepted.
            if (importedTextListNames.ContainsKey(textListName))
            {
                this.AppendLineOfErrorAndLog(new MultiLanguageString("DuplicateTextlist", typeof(TextlistImportToObjectModelMapper), textListName));
            }
            else
            {
                HmiTextList existingTextList = this.LoadTextList(textListName);
                if (existingTextList != null)
                {
                    if (useReplaceStrategy)
                    {
                        // With the replace strategy, the existing list object is kept and all of
                        // its entries are deleted. The entries in the file then rebuild the list,
                        // and references to the list stay valid.
                        MemberSelector selector = new MemberSelector(new IMemberSelectorFilter[] { new ExcludeFilter(true, true, true), new DeviceFilter(this.device, TypeResolver.TextImageRange, null), new ParentFilter(existingTextList.Handle) }, null);
                        IList hmiObjects = DAHelper.LoadObjects(this.device.ManagerHost[TypeResolver.TextImageRange] as IHmiObjectManagerDataAccess, selector, true);
                        foreach (object hmiObject in hmiObjects)
                        {
                            ((IHmiObject)hmiObject).Delete();
                        }

                        hmiTextList = existingTextList;
                    }
                    else
                    {
                        this.AppendLineOfErrorAndLog(new MultiLanguageString("NoOverwriteForExistingTextlist", typeof(TextlistImportToObjectModelMapper), textListName));
                    }
                }
                else
                {
                    hmiTextList = this.CreateTextlist(textListName);
                }

                if (hmiTextList != null)
                {
                    // The name is recorded only after the list exists. Entries are checked against
                    // this set, and a second list record with the same name is rejected as a
                    // duplicate.
                    importedTextListNames[textListName] = null;
                    hmiTextList.ListRange = listRange;
                    PropertyInfoValue commentHolder = null;
                    if (properties.TryGetValue("Comment", out commentHolder))
                    {
                        if (commentHolder != null)
                        {
                            string comment = commentHolder.Value as string;
                            if (!string.IsNullOrEmpty(comment))
                            {
                                hmiTextList.Comment = comment;
                            }
                        }

                        properties.Remove("Comment");
                    }
                }
            }

            return hmiTextList != null;
        }

        /// <summary>
        /// Create a new TextList entry with given value and properties with the TextList with specified name as
        /// ancestor, if the hosting TextList exists.
        /// </summary>
        /// <param name="textListName">The name of the hosting TextList.</param>
        /// <param name="importedTextListNames">The set of TextList already attempted to be imported.</param>
        /// <param name="properties">The properties of the TextList entry.</param>
        /// <returns>False, if an error ocurred, true otherwise.</returns>
        private bool ImportTextListEntry(string textListName, IDictionary<string, object> importedTextListNames, IDictionary<string, PropertyInfoValue> properties)
        {
            if (string.IsNullOrEmpty(textListName))
            {
                throw new ArgumentException("The parameter must not be null or empty", "textListName");
            }

            if (importedTextListNames == null)
            {
                throw new ArgumentNullException("importedTextlistNames");
            }

            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            PropertyInfoValue valueHolder = null;
            bool success = false;
            if (!importedTextListNames.ContainsKey(textListName))
            {
                MultiLanguageString errorMessage = new MultiLanguageString("NoTextlistForTheListEntry", typeof(TextlistImportToObjectModelMapper), textListName);
                errorMessage.Append(" ").Append(new MultiLanguageString("ThisTextListEntryWillNotBeImported", typeof(TextlistImportToObjectModelMapper)));
                this.AppendLineOfErrorAndLog(errorMessage);
            }
            else
            {
                string value = null;
                if (properties.TryGetValue("Value", out valueHolder))
                {
                    if (valueHolder != null && valueHolder.Value != null)
                    {
                        value = valueHolder.Value.ToString();
                    }

                    properties.Remove("Value");
                }

                if (string.IsNullOrEmpty(value))
                {
                    MultiLanguageString errorMessage = new MultiLanguageString("TheValueOfTheTextListEntryIsMissing", typeof(TextlistImportToObjectModelMapper));
                    errorMessage.Append(" ").Append(new MultiLanguageString("ThisTextListEntryWillNotBeImported", typeof(TextlistImportToObjectModelMapper)));
                    this.AppendLineOfErrorAndLog(errorMessage);
                }
                else
                {
                    HmiTextList hmiTextList = this.LoadTextList(textListName);
                    if (hmiTextList == null)
                    {
                        MultiLanguageString errorMessage = new MultiLanguageString("NoTextlistForTheListEntry", typeof(TextlistImportToObjectModelMapper), textListName);
                        errorMessage.Append(" ").Append(new MultiLanguageString("ThisTextListEntryWillNotBeImported", typeof(TextlistImportToObjectModelMapper)));
                        this.AppendLineOfErrorAndLog(errorMessage);
                    }
                    else
                    {
                        success = this.SetEntryProperties(hmiTextList, value, properties);
                    }
                }
            }

            return success;
        }

        private HmiTextList LoadTextList(string textListName)
        {
            if (string.IsNullOrEmpty(textListName))
            {
                throw new ArgumentException("The parameter must not be null or empty", "textListName");
            }

            MemberSelector selector = new MemberSelector(new IMemberSelectorFilter[] { new ExcludeFilter(true, true, true), new DeviceFilter(this.device, TypeResolver.TextList, null), new NameFilter(textListName) }, null);
            IList hmiObjects = DAHelper.LoadObjects(this.device.ManagerHost[TypeResolver.TextList] as IHmiObjectManagerDataAccess, selector, true);
            // A text list is returned only when exactly one list of that name exists on the
            // device. Otherwise null is returned, which the callers treat as not found.
            if (hmiObjects.Count != 1)
            {
                return null;
            }

            return (HmiTextList)hmiObjects[0];
        }

        /// <summary>
        /// Append the error line number to the error message and log the message.
        /// </summary>
        /// <param name="message">The message to format and log.</param>
        private void AppendLineOfErrorAndLog(MultiLanguageString message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            // The line number comes from the record the reader is currently on, so this method
            // must be called while that record is still being handled.
            message.Append(" ").Append(new MultiLanguageString("LineOfError", typeof(TextlistImportToObjectModelMapper), this.ImportReader.Result.LineNumber));
            this.logger.WriteLine(message, LogLevel.Error);
        }        
    }
}
