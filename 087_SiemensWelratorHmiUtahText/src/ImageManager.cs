/*
 * Manages HmiImage objects and exposes, for the property grid, the type's own properties plus one
 * dynamic property per project language. The language collection is fetched lazily through the
 * IImageManager.LanguageCollection getter, which also subscribes to its add and remove events.
 * Those handlers then add or drop the matching per-language descriptor in the cached standard
 * collection, and DoPreDetach unsubscribes and discards that cache. CreateHmiObject returns an
 * already existing image that has the same image path instead of creating a duplicate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    [UtahManager]
    [UtahLocal]
    public class ImageManager : HmiObjectManager, IImageManager
    {
        /// <summary>
        /// Cached on the first successful lookup in the LanguageManager getter; it stays null, and
        /// the lookup is retried, while no host or text language manager is available.
        /// </summary>
        private ILanguageManager languageManager;
        /// <summary>
        /// Set once by the LanguageCollection getter, which subscribes to its events at the same
        /// moment; DoPreDetach unsubscribes from this same instance.
        /// </summary>
        private IHmiObjectCollection languageCollection;
        /// <summary>
        /// Cache of the type's properties plus one descriptor per language, built on first use of
        /// PropertyDescriptorCollection. It is null before that and after detach, and the language
        /// event handlers do nothing while it is null.
        /// </summary>
        private PropertyDescriptorCollection standardPropColl;
        /// <summary>
        /// Filled by OnSystemFolderCreated, or resolved by path on first access of SystemFolder.
        /// </summary>
        private IHmiFolder systemFolder;

        public ImageManager() : base(typeof(HmiImage))
        {
        }

        public override void AddFolderInformation(IFolderInfo folderInfo)
        {
            // Under the localized language folder, the images get a project folder named "Images"
            // with order 0.
            if (folderInfo.Id.HmiType == TypeResolver.TextLanguage && folderInfo.Id.SubId == (int)SubIds.Localized)
            {
                folderInfo.AddFolder(TypeResolver.TextImage, 0, FolderTypes.Project, "Images", false);
            }
            else if (folderInfo.Id.HmiType == TypeResolver.TextImage)
            {
                folderInfo.AddType(TypeResolver.TextImage);
            }
        }

        public override ArrayList AddForAllAllowedHmiTypes(ArrayList forAllAllowedHmiTypes)
        {
            // Internal images are added to the allowed types; the same list is returned so callers
            // can chain.
            forAllAllowedHmiTypes.Add(TypeResolver.TextInternalImage);
            return forAllAllowedHmiTypes;
        }

        protected override void OnSystemFolderCreated(IHmiFolder newSystemFolder)
        {
            base.OnSystemFolderCreated(newSystemFolder);
            this.systemFolder = newSystemFolder;
        }

        protected override PreDetachResult DoPreDetach(bool canCloseQuery)
        {
            // Only the real detach tears down the subscriptions and the cache, so a close query
            // leaves everything working.
            if (!canCloseQuery)
            {
                // It unsubscribes from the same collection the getter below subscribed on.
                ILanguageCollectionEvents languageEvents = this.languageCollection as ILanguageCollectionEvents;
                if (languageEvents != null)
                {
                    languageEvents.LanguageCollectionEvents_ObjectAddedEvent -= ImageManager_OnLanguageAdded;
                    languageEvents.LanguageCollectionEvents_ObjectRemovedEvent -= ImageManager_OnLanguageRemoved;
                }

                if (this.standardPropColl != null)
                {
                    // After clearing and nulling, a later access to PropertyDescriptorCollection
                    // rebuilds the cache from the current languages.
                    this.standardPropColl.Clear();
                    this.standardPropColl = null;
                }
            }
            return base.DoPreDetach(canCloseQuery);
        }

        private void ImageManager_OnLanguageAdded(object sender, HmiObjectEventArgs args)
        {
            if (args != null && (IHmiObject)args.Object != null)
            {
                string cultureName = ((IHmiObject)args.Object).Name;
                // Only culture names get a property, and a name already in the collection is
                // skipped, so repeated add events create no duplicates. When the cache is not
                // built yet there is nothing to update, because building it later reads the
                // current languages.
                if (CultureInfoX.IsCultureName(cultureName) && this.standardPropColl != null && this.standardPropColl[cultureName] == null)
                {
                    try
                    {
                        // Failures are logged rather than thrown, since this runs inside an event
                        // raised by the language collection.
                        this.standardPropColl.Add(new ImageLoaderPropertyDescriptor(cultureName));
                    }
                    catch (Exception e)
                    {
                        ErrorService.AddMessageToLogFile(this, e);
                    }
                }
            }
        }

        private void ImageManager_OnLanguageRemoved(object sender, HmiObjectEventArgs args)
        {
            if (args != null && (IHmiObject)args.Object != null)
            {
                string cultureName = ((IHmiObject)args.Object).Name;
                if (CultureInfoX.IsCultureName(cultureName) && this.standardPropColl != null)
                {
                    // The indexer returns null for an unknown name, so removing a language that
                    // never had a descriptor does nothing.
                    PropertyDescriptor pd = this.standardPropColl[cultureName];
                    if (pd != null)
                    {
                        this.standardPropColl.Remove(pd);
                    }
                }
            }
        }

        IHmiObjectCollection IImageManager.LanguageCollection
        {
            get
            {
                // Fetch and subscription happen together on the first non-null result. If
                // GetLanguages returns null, nothing is cached and the next access tries again.
                if (this.languageCollection == null)
                {
                    this.languageCollection = LanguageManager.GetLanguages();
                    if (this.languageCollection != null)  // Could be null,when text manager is not instantiated in the runtme host
                    {
                        ILanguageCollectionEvents languageEvents = this.languageCollection as ILanguageCollectionEvents;
                        if (languageEvents != null)
                        {
                            languageEvents.LanguageCollectionEvents_ObjectAddedEvent += this.ImageManager_OnLanguageAdded;
                            languageEvents.LanguageCollectionEvents_ObjectRemovedEvent += this.ImageManager_OnLanguageRemoved;
                        }
                    }
                }
                return this.languageCollection;
            }
        }

        public ILanguageManager LanguageManager
        {
            get
            {
                if (this.languageManager == null)
                {
                    // The host is looked up through the context service on every call until the
                    // text language manager is found.
                    IManagerHost host = this.Context.GetService(typeof(IManagerHost)) as IManagerHost;
                    if (host != null)
                    {
                        this.languageManager = host[TypeResolver.TextLanguage] as ILanguageManager;
                    }
                }
                return this.languageManager;
            }
        }

        IHmiFolder IImageManager.SystemFolder
        {
            get
            {
                if (this.systemFolder == null)
                {
                    // This fallback is used when OnSystemFolderCreated has not supplied the
                    // folder. If the resolved object is not a folder, the field stays null and the
                    // lookup repeats next time.
                    HmiObjectHandle systemFolderHandle = this.NameService.ResolvePath("Text Library\\Images\\");
                    this.systemFolder = systemFolderHandle.GetHmiObject(this.Context) as IHmiFolder;
                }
                return this.systemFolder;
            }
        }

        private void AddDynamicPropertiesToCollection(ref PropertyDescriptorCollection propColl)
        {
            try
            {
                // Going through the interface getter makes sure the language events are subscribed
                // before the dynamic properties exist. If the collection is null, Count throws;
                // the exception is logged, and the result keeps only the properties added so far.
                for (int index = 0; index < ((IImageManager)this).LanguageCollection.Count; index++)
                {
                    IHmiObject hmiLanguages = ((IImageManager)this).LanguageCollection[index];
                    if ((hmiLanguages != null) && (hmiLanguages.Name != null))
                    {
                        // Each language name becomes a property of that name with the type
                        // HmiObjectHandle, read and written through the image's indexer.
                        propColl.Add(new ImageLoaderPropertyDescriptor(hmiLanguages.Name));
                    }
                }
            }
            catch (Exception e)
            {
                ErrorService.AddMessageToLogFile(this, e);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "System.ComponentModel.TypeDescriptor.GetProperties(System.Object,System.Attribute[])", Justification = "no need to check argument")]
        internal PropertyDescriptorCollection GetFilteredProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection runtimePropColl = null;
            // Without attributes this returns null. With attributes it builds a fresh filtered
            // collection that is not cached and not kept in sync with language changes.
            if ((attributes != null) &&
                (attributes.GetLength(0) > 0))
            {
                // TypeDescriptor returns a read-only collection, so its descriptors are copied
                // into a new collection that can take the dynamic properties.
                PropertyDescriptorCollection fromTypeHandle = TypeDescriptor.GetProperties(HmiType, attributes);
                PropertyDescriptor[] properties = new PropertyDescriptor[fromTypeHandle.Count];
                fromTypeHandle.CopyTo(properties, 0);
                runtimePropColl = new PropertyDescriptorCollection(properties);

                // now fill in the properties which are related to images set.
                AddDynamicPropertiesToCollection(ref runtimePropColl);
            }
            return runtimePropColl;
        }

        internal PropertyDescriptorCollection PropertyDescriptorCollection
        {
            get
            {
                // The collection is built once; after that it is kept current only by the language
                // added and removed handlers.
                if (this.standardPropColl == null)
                {
                    PropertyDescriptorCollection fromTypeHandle = TypeDescriptor.GetProperties(HmiType);
                    PropertyDescriptor[] properties = new PropertyDescriptor[fromTypeHandle.Count];
                    fromTypeHandle.CopyTo(properties, 0);
                    standardPropColl = new PropertyDescriptorCollection(properties);

                    // now fill in the properties which are related to images set.
                    AddDynamicPropertiesToCollection(ref standardPropColl);
                }
                return standardPropColl;
            }
        }

        /// <summary>
        /// Creates related IHmiObject instance.
        /// </summary>
        /// <param name="parent">Handle of parent object.</param>
        /// <param name="name">Name of new created object.</param>
        /// <param name="initData">Initialization data.</param>
        /// <param name="options">Options to control the copying.</param>
        /// <param name="id">Guid of new created object.</param>
        /// <param name="subType"><see cref="Type"/> of new created object,
        /// if the specified <see cref="Type"/> is inconsistentwith the class.</param>
        /// <returns>Returns the new created object.</returns> 
        public override IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary initData, CopyOptions options, Guid id, Type subType)
        {
            IHmiObject objNew = null;
            // we have to force a copy in dependency of the choosen file
            // also if it set not possible for the image to get an absolut path
            // to already existing images this should happen in order to avoid 
            // double images in the Project.
            if ((initData != null) && (initData.Contains("ImagePath")))
            {
                // GetShortPath returns paths of up to 512 characters unchanged, converts longer
                // ones to the short form, and yields an empty string if that conversion fails. In
                // that last case the duplicate lookup is skipped.
                string imagePath = GetShortPath((string) initData["ImagePath"]);
                if ((imagePath != null) && (imagePath != String.Empty))
                {
                    // The selector looks for existing images with this path. The first match is
                    // returned as is, and name, parent and options of the call are then ignored.
                    ArrayList membersList = new ArrayList() { new ImagePathFilter(imagePath), new HmiObjectStateFilter(HmiObjectStates.Mark | HmiObjectStates.Destroyed, false), new ExcludeFilter(true, true, true) };
                    MemberSelector memberSelector = new MemberSelector(membersList);
                    IHmiObjectCollection hmiImageCollection = GetHmiObjectCollection(null, memberSelector);
                    if (hmiImageCollection != null && hmiImageCollection.Count > 0 && hmiImageCollection[0] != null)
                    {
                        objNew = hmiImageCollection[0];
                    }
                    else
                    {
                        // A new image is named after the file, e.g. "C:\img\logo.png" gives
                        // "logo". The caller's initData is changed so the stored path is the same
                        // shortened path used for the lookup.
                        name = Path.GetFileNameWithoutExtension(imagePath);
                        initData["ImagePath"] = imagePath;
                    }
                }
            }

            if (objNew == null)
            {
                // A name that breaks the naming rules for this type is passed on as an empty
                // string.
                if (!this.NameService.CheckNameRules(name, this.HmiType))
                {
                    name = "";
                }
                objNew = base.CreateHmiObject(parent, name, initData, options, id, subType);
            }
            return objNew;
        }

        private string GetShortPath(string filePath)
        {
            string shortpath = string.Empty;
            uint longPathLength = 512;
            // Example: a 600-character path goes through GetShortPathName, while a 100-character
            // path is returned as it is. The path must not be null, because its Length is read.
            if (longPathLength < (uint)filePath.Length)
            {
                // The buffer holds 513 characters, which is the 512-character limit plus the
                // terminating null that the size argument counts.
                StringBuilder sb = new StringBuilder((int)longPathLength + 1);
                uint iret = Kernel32.GetShortPathName(filePath, sb, longPathLength + 1);
                // GetShortPathName returns 0 on failure. A result longer than 512 characters is
                // also rejected, and both cases leave the empty string.
                if ((iret > 0) && (longPathLength >= sb.Length))
                {
                    shortpath = sb.ToString();
                }
            }
            else
            {
                shortpath = filePath;
            }
            return shortpath;
        }
    }
    #region HMI Language Loader Property
    /// <summary>
    /// One descriptor exists per language, and its Name is the culture name used as the key into
    /// the HmiImage indexer.
    /// </summary>
    internal class ImageLoaderPropertyDescriptor : SimplePropertyDescriptor
    {
        public ImageLoaderPropertyDescriptor(string propertyName)
            : base(typeof(HmiImage), propertyName, typeof(HmiObjectHandle)
            )
        {
        }

        /// <summary>
        /// Retrieves the value for a certain object.
        /// </summary>
        /// <param name="component">The component to get the value from.</param>
        /// <returns>The value of name.</returns>
        public override Object GetValue(Object component)
        {
            HmiImage hmiImage = component as HmiImage;
            if (hmiImage != null)
            {
                try
                {
                    // Errors from the indexer are logged and turn into a null value instead of an
                    // exception in the property grid.
                    return hmiImage[this.Name];
                }
                catch (Exception e)
                {
                    ErrorService.AddMessageToLogFile(this, e);
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the value of a certain object.
        /// </summary>
        /// <param name="component">The component to set the value to.</param>
        /// <param name="value">The new value.</param>
        public override void SetValue(Object component, Object value)
        {
            HmiImage hmiImage = component as HmiImage;
            // Values that are not an HmiObjectHandle are ignored without any message.
            if ((hmiImage != null) && (value is HmiObjectHandle))
            {
                try
                {
                    hmiImage[this.Name] = (HmiObjectHandle)value;
                }
                catch (Exception e)
                {
                    ErrorService.AddMessageToLogFile(this, e);
                }
            }
        }
        protected override void FillAttributes(IList attributeList)
        {
            base.FillAttributes(attributeList);
            // add special editors for this property
            try
            {
                // These attributes attach the internal image editor and the handle converter, so
                // each language property can be picked and shown in the property grid.
                attributeList.Add(new EditorAttribute(typeof(UIInternalImageEditor), typeof(UITypeEditor)));
                attributeList.Add(new TypeConverterAttribute(typeof(HmiObjectHandleTypeConverter)));
            }
            catch (Exception e)
            {
                ErrorService.AddMessageToLogFile(this, e);
            }
        }
    }
    #endregion
}
