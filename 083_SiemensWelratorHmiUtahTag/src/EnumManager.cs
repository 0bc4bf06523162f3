/*
 * Manages enum data types. It registers the enum folder and type in the folder tree, creates enum
 * objects linked to a newly built text list, finds the enum system folder through the folder
 * manager, and reads an enum's text list back as a map from text to numeric value. Both
 * CreateHmiEnum overloads first build the text list with the matching BuildTextList helper and
 * pass its handle as "textList" init data to CreateHmiObject. When no list is built, the enum is
 * created without init data. GetValidValues walks the stored objects from the enum to its text
 * list, then its entries, ranges and texts.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Text;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// HmiEnumManager
    /// </summary>
    [UtahManager]
    [UtahLocal]
    public class EnumManager : HmiObjectManager, IHmiEnumManager
    {
        /// <summary>
        /// Standard constructor
        /// </summary>
        public EnumManager() : base(TypeResolver.Enum)
        {
         
        }

        /// <summary>
        /// Add information for supported folders to folder info
        /// </summary>
        /// <param name="folderInfo">the folder info object</param>
        public override void AddFolderInformation(IFolderInfo folderInfo)
        {			
			// Inside a tag structure folder whose SubId is 1, an enum structure folder is offered
			// under the default folder name. Inside an enum structure folder, the enum type itself
			// is offered.
			if (TypeResolver.IsTag(folderInfo.Id.HmiType) && folderInfo.Id.FolderType == FolderTypes.Structure && folderInfo.Id.SubId == 1)
			{
				folderInfo.AddFolder(TypeResolver.Enum, 0, FolderTypes.Structure, GetDefaultFolderName(null));
			}
			else if (TypeResolver.IsEnum(folderInfo.Id.HmiType) && folderInfo.Id.FolderType == FolderTypes.Structure)
			{
				folderInfo.AddType(TypeResolver.Enum);
			}
        }

        /// <summary>
        /// Create predefined HmiEnum
        /// </summary>
        /// <param name="name">Name of data type</param>
        /// <param name="textList">TextList for HmiEnum (optional)</param>
        /// <returns>IHmiObject</returns>
        public IHmiObject CreateHmiEnum(string name, IDictionary textList)
        {
            // Get handle for system folder
            HmiObjectHandle systemFolder = SystemFolder;

            // Init data
            IDictionary initData = null;
			// With no text list, or when BuildTextList returns null, initData stays null and the
			// enum is created without a text list. The dictionary keys must parse as integers.
			if(textList != null)
			{
                IHmiObject textListObject = BuildTextList(textList);
				if (textListObject != null)
				{
					initData = new System.Collections.Specialized.ListDictionary();
					initData["textList"] = textListObject.Handle;
				}
			}
            // Create object
            return CreateHmiObject(systemFolder, name, initData);
        }


        /// <summary>
        /// Create a hmi enum with the passed parameters
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="name"></param>
        /// <param name="dataType"></param>
        /// <param name="textList"></param>
        /// <returns></returns>
        public IHmiObject CreateHmiEnum(HmiObjectHandle parent,string name, InternalDataTypes dataType, TextListEntry[] textList)
        {
            // Init data
            IDictionary initData = null;
            // The internal data type is stored only together with a built text list. With a null
            // or empty array, or when list creation fails, initData stays null and dataType is not
            // passed on.
            if (textList != null)
            {
                // Unlike the dictionary overload, this creates the list under the given parent
                // rather than with an empty parent handle.
                IHmiObject textListObject = BuildTextList(parent, textList);
                if (textListObject != null)
                {
                    initData = new System.Collections.Specialized.ListDictionary();
                    initData["textList"] = textListObject.Handle;
                    initData["internalDataType"] = (int)dataType;
                }
            }
            // Create object
            return CreateHmiObject(parent, name, initData);
        }
        /// <summary>
        /// Get HmiEnum system folder. 
        /// </summary>
        public HmiObjectHandle SystemFolder
        { 
            get
            {
                // Set empty handle 
                HmiObjectHandle handle = HmiObjectHandle.Empty;

                // Folder manager handles the folder objects
                IHmiObjectManagerDataAccess folderManager = ManagerHost[TypeResolver.Folder] as IHmiObjectManagerDataAccess;

                // Scan for system folder
                string sFolderType = HmiType.FullName;
                // The namespace prefix is stripped because folder records store the source type
                // without it, e.g. "Siemens.Welrator.Hmi.Utah.Tag.HmiEnum" becomes ".Tag.HmiEnum".
                if (sFolderType.StartsWith("Siemens.Welrator.Hmi.Utah"))
                {
                    sFolderType = sFolderType.Remove(0, "Siemens.Welrator.Hmi.Utah".Length);
                }
                
                // Only structure folders not marked deleted are selected, and only the first
                // returned handle is used. When none is found the property yields
                // HmiObjectHandle.Empty, which CreateHmiEnum(name, textList) then passes on as the
                // parent.
                var selecString = $"SourceHmiType='{sFolderType}' AND FolderType='{(int)FolderTypes.Structure}' AND Deleted=0";
                IHmiObjectMemberSelector selector = Selector.Create(selecString);
                IList systemFolders = DAHelper.LoadHandles(folderManager, selector, 1);
                
                if (systemFolders != null && systemFolders.Count > 0)
                {
                    handle = (HmiObjectHandle) systemFolders[0];
                }

                return handle;
            }
        }
        
        #region IHmiEnumManager
      
         /// <summary>
        /// Get constants of the enum
        /// </summary>
        /// <returns></returns>
        public Hashtable GetValidValues(HmiObjectHandle dataTypeHandle)
        {
            // Result table
            Hashtable retList = new Hashtable();

            // Handles of any other type give an empty table.
            if (dataTypeHandle.HmiType == TypeResolver.Enum)
            {
                // Get object
                IHmiObject dataTypeObject = dataTypeHandle.GetHmiObject(this);

                // Collect filter / properties
                IPropertyAccess mainProps = dataTypeObject as IPropertyAccess;

                if (mainProps != null)
                {
                    // Scan for text list
                    HmiObjectHandle textListHandle = (HmiObjectHandle)mainProps["TextList"];

                    // Get TextList object
                    IPropertyAccess textListObject = textListHandle.GetHmiObject(dataTypeObject.ManagerHost) as IPropertyAccess;
                    if (textListObject != null)
                    {
                        // The resulting table maps each entry's text to the lower bound of its
                        // range, so an entry with range 3..3 and text "On" adds "On" -> 3.
                        IList entries = textListObject["ListEntries"] as IList;
                        
                        if (entries != null && entries.Count > 0)
                        {
                            foreach (HmiObjectHandle handle in entries)
                            {
                                IPropertyAccess entry = handle.GetHmiObject(dataTypeObject.ManagerHost) as IPropertyAccess;
                                if (entry != null)
                                {
                                    IRange range = entry["RangeValue"] as IRange;
                                    HmiObjectHandle textHandle = (HmiObjectHandle)entry["EntryHandle"];
                                    IPropertyAccess text = textHandle.GetHmiObject(dataTypeObject.ManagerHost) as IPropertyAccess;
                                    // Entries without an IRange are skipped.
                                    if (range != null)
                                    {
                                        if (text != null)
                                        {
                                            String txt = String.Empty;
                                            // With a context, the stored formatted text is reduced
                                            // to plain text for that context. Without one, the raw
                                            // stored string is used as the key.
                                            if (Context != null)
                                            {
                                                using (FormattedTextXmlReader txtReader = new FormattedTextXmlReader((String)text["Text"]))
                                                {
                                                    txt = txtReader.GetPlainText(Context);
                                                }
                                            }
                                            else
                                            {
                                                txt = text["Text"] as String;
                                            }
                                            // Hashtable.Add throws ArgumentException if two
                                            // entries resolve to the same text. It throws
                                            // ArgumentNullException if the raw text is not a
                                            // string.
                                            retList.Add(txt, range.From);
                                        }
                                        else
                                        {
                                            // A missing text object is keyed by the empty string,
                                            // so a second such entry, or one whose text is also
                                            // empty, makes Add throw.
                                            retList.Add("", range.From);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return retList;        
        }
          
        #endregion // #region IHmiEnumManager

        #region TextLists helpers

        /// <summary>
        /// Build text list from name-value pairs
        /// </summary>
        /// <param name="textList"></param>
        /// <returns></returns>
        private IHmiObject BuildTextList(IDictionary textList)
		{
			IHmiObject textListObject = null;

            // Returns null when there is no manager host, the dictionary is null or empty, or any
            // of the three managers is missing.
            if (ManagerHost != null && textList != null && textList.Count > 0)
			{
				IHmiObjects textListManager   = ManagerHost[TypeResolver.TextList];
				IHmiObjects textRangeManager  = ManagerHost[TypeResolver.TextImageRange];
				IHmiObjects textManager       = ManagerHost[TypeResolver.TextObject];
				if (textListManager != null && textRangeManager != null && textManager != null)
				{
					IDictionary initData = new System.Collections.Specialized.ListDictionary();
					initData["listRange"] = ListRange.StandardRange;
					// The list is created with an empty parent handle and an empty name, with
					// ListRange.StandardRange as its "listRange" init data.
					textListObject = textListManager.CreateHmiObject(HmiObjectHandle.Empty, string.Empty, initData);
					if (textListObject != null)
					{
						// Each key becomes a range child of the list, and each value becomes a
						// text child of that range. For example, key "3" with value "On" gives
						// range 3..3 whose EntryHandle points at a text "On".
						foreach(object key in textList.Keys)
						{
							// Create text image range
							IHmiTextImageRange textRange = textRangeManager.CreateHmiObject(textListObject.Handle) as IHmiTextImageRange;
							
							if (textRange != null)
							{
								// Get and set text from as value
								int rangeValue = Int32.Parse(key.ToString());
								IRange range   = textRange.RangeValue;
								if (range != null)
								{
									range.SetRange(RangeTypeId.Number, rangeValue, rangeValue);
								}

								// Create text object
								IBaseText text = textManager.CreateHmiObject(textRange.Handle) as IBaseText;
								if (text != null)
								{
									// The value's ToString is stored as given, without the
									// conversion to formatted text that the array overload
									// applies. EntryHandle is set afterwards because it needs the
									// new text's handle.
									text.Text = textList[key].ToString();

									// Refer associated text object
									textRange.EntryHandle = text.Handle;
								}
							}
						}
					}
                }
			}

			return textListObject;		
		}

        /// <summary>
        /// Build a text list from a array of text list entries
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="textList"></param>
        /// <returns></returns>
        private IHmiObject BuildTextList(HmiObjectHandle parent, TextListEntry[] textList)
        {
            // Returns null on a missing manager host, a null or empty array, a missing text list
            // manager, or a created object that is not an IHmiTextImageList.
            if(ManagerHost == null ||
                textList == null ||
                textList.Length == 0)
            { 
                return null;
            }

            IHmiObjects textListManager = ManagerHost[TypeResolver.TextList];
            if (textListManager == null)
            {
                return null;
            }

            IDictionary initData = new System.Collections.Specialized.ListDictionary();
            initData["listRange"] = ListRange.StandardRange;
            IHmiTextImageList resultList = textListManager.CreateHmiObject(parent, "", initData) as IHmiTextImageList;
            if (resultList == null)
            {
                return null;
            }
            

            for (int i = 0; i < textList.Length; i++) 
            {
                // Each entry becomes a single-value numeric range. For example, Value 2 with Text
                // "Off" adds range 2..2 carrying "Off" converted to formatted text.
                resultList.AddTextRange(RangeTypeId.Number, textList[i].Value, textList[i].Value, FormattedTextXmlWriter.PlainTextToFormattedText(textList[i].Text));
            }

            return resultList as IHmiObject;
        }

        #endregion // #region TextLists helpers
    }
}
