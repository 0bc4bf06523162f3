/*
 * Keeps a collection of language objects sorted by language number, together with two lookup
 * caches: one keyed by name without regard to case, and one keyed by language number. The caches
 * are filled when the manager reports an object loaded and when an object is added to the
 * collection, and entries are dropped on removal. Both GetLangague overloads read the caches
 * first; on a miss they load the object through the data-access manager and cache it. Subscribers
 * to the collection's own added and removed events are called after the cache update. Close
 * unhooks the manager event, empties the caches and disposes the base, and lookups return null
 * from then on.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    public class LanguageCollection : HmiObjectCollection, ILanguageCollectionEvents, ILanguageCollection
    {
        //---------------------------------------------------------

        private Hashtable languageNameCache;
        /// <summary>
        /// Holds the same language objects as the name cache, keyed by each language's
        /// LanguageNumber.
        /// </summary>
        private Hashtable languageNumberCache;

        /// <summary>
        /// Set once by Close. Every lookup checks it first, because the caches are null afterwards.
        /// </summary>
        private bool IsClosed;

        //---------------------------------------------------------
        public LanguageCollection(Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObjectManagerDataAccess manager)
            : base(manager, new HmiObjectCollectionEventFilter(EventTypes.ObjectDeleted | EventTypes.ObjectModified | EventTypes.ObjectAdded | EventTypes.ObjectLoaded | EventTypes.ObjectCreated), Selector.Create(null, "LanguageNumber ASC"), true)
        {
            // Case-insensitive keys, so a lookup for "English" and one for "english" reach the
            // same entry.
            languageNameCache = CollectionsUtil.CreateCaseInsensitiveHashtable();
            languageNumberCache = new Hashtable();

            // If the manager does not implement the events interface, the cache fills only from
            // collection adds and explicit lookups.
            IHmiObjectManagerEvents mgrEvents = Manager as IHmiObjectManagerEvents;
            if (mgrEvents != null)
                mgrEvents.ObjectLoadedEvent += new HmiObjectEventHandler(LanguageCollection_OnObjectLoaded);

            // The first page is loaded here only when a project is already open; otherwise the
            // collection starts empty.
            if (Manager.Context.IsProjectOpened)
                LoadPage(0);
        }

        /// <summary>
        /// Receives every object the manager loads, not only members of this collection. Objects
        /// that are not ILanguage turn into null in the cast and are ignored.
        /// </summary>
        protected void LanguageCollection_OnObjectLoaded(object sender, HmiObjectEventArgs args)
        {
            UpdateLanguageCache(args, true);
        }

        /// <summary>
        /// Enable Garbage Collection Support
        /// </summary>
		public void Close()
        {
            // The guard makes Close idempotent: a second call does nothing and never touches the
            // nulled caches.
            if (!IsClosed)
            {
                IHmiObjectManagerEvents mgrEvents = Manager as IHmiObjectManagerEvents;
                if (mgrEvents != null)
                    mgrEvents.ObjectLoadedEvent -= new HmiObjectEventHandler(LanguageCollection_OnObjectLoaded);

                languageNameCache.Clear();
                languageNumberCache.Clear();
                languageNameCache = null;
                languageNumberCache = null;
                // Close is the path that reaches the base disposal, since the Dispose override
                // below does nothing.
                base.Dispose();
                IsClosed = true;
            }
        }

        /// <summary>
        /// Does nothing; the caches are cleared and the manager event is unhooked only through
        /// Close.
        /// </summary>
        public override void Dispose()
        {
           
        }

        public event HmiObjectEventHandler LanguageCollectionEvents_ObjectAddedEvent;
        public event HmiObjectEventHandler LanguageCollectionEvents_ObjectRemovedEvent;

        protected override void OnObjectAdded(HmiObjectEventArgs args)
        {
            // The cache is updated before subscribers run, so a handler that calls GetLangague
            // already finds the new language.
            UpdateLanguageCache(args, true);
            try
            {
                if (LanguageCollectionEvents_ObjectAddedEvent != null)
                    LanguageCollectionEvents_ObjectAddedEvent(this, args);
            }
            catch (SystemException ex)
            {
                // Handler exceptions of type SystemException are logged and swallowed, so
                // base.OnObjectAdded still runs.
                LanguageCollectionDebug.LogException(this, ex);
            }

            base.OnObjectAdded(args);
        }

        protected override void OnObjectRemoved(HmiObjectEventArgs args)
        {
            // The cache entry is dropped before subscribers run, so their lookups no longer see
            // the removed language.
            UpdateLanguageCache(args, false);
            try
            {
                if (LanguageCollectionEvents_ObjectRemovedEvent != null)
                    LanguageCollectionEvents_ObjectRemovedEvent(this, args);
            }
            catch (SystemException ex)
            {
                LanguageCollectionDebug.LogException(this, ex);
            }

            base.OnObjectRemoved(args);
        }

        /// <summary>
        /// Gets a named text language object by its name
        /// <remarks>If object is not yet loaded then an attempt will be made to load the object.
        /// If the object can not be loaded then <b>null</b> will be returned.
        /// Text language objects may not exist but have default values that are applied to non-existing objects.</remarks>
        /// </summary>
        /// <param name="LanguageName"></param>
        /// <returns></returns>
        public ILanguage GetLangague(string LanguageName)
        {
             if (IsClosed)
                return null;

            // A null or empty name skips both the cache and the load and yields null.
            if (LanguageName != null && LanguageName != String.Empty)
            {
                // A cached entry can be marked deleted; it is then reported as null but stays in
                // the cache.
                if (languageNameCache.ContainsKey(LanguageName))
                {
                    IHmiObjectState HmiObjectState = languageNameCache[LanguageName] as IHmiObjectState;
                    if (HmiObjectState.Deleted)
                        return null;
                    return HmiObjectState as ILanguage;
                }

                
                IHmiObjectManagerDataAccess hmiObjectManagerDataAccess = Manager as IHmiObjectManagerDataAccess;
                if(hmiObjectManagerDataAccess != null)
                {
                    MemberSelector memberSelector = new MemberSelector(new ExcludeFilter(true, false, true),
                                                    new NameFilter(LanguageName),
                                                    null);

                    // On a cache miss, the language is loaded by name. Only the first result is
                    // used, and only if it is an ILanguage.
                    IList objects = DAHelper.LoadObjects(hmiObjectManagerDataAccess, memberSelector, true);
                    if (objects != null && objects.Count > 0)
                    {
                        ILanguage language = objects[0] as ILanguage;
                        if (language != null)
                        {
                            // Caching here as well means the next lookup hits the cache even
                            // before any load event has been processed.
                            UpdateLanguageCache(language, true); // the object will be requested again through the event !
                            return language;
                        }
                    }
                }
            }

            return null;
        }

         /// <summary>
        /// Gets a text language object by its language number
        /// <remarks>If object is not yet loaded then an attempt will be made to load the object.
        /// If the object can not be loaded then <b>null</b> will be returned.
        /// Text language objects may not exist but have default values that are applied to non-existing objects.</remarks>
        /// </summary>
        /// <param name="LanguageNumber"></param>
        /// <returns></returns>
        public ILanguage GetLangague(int LanguageNumber)
        {
            if (IsClosed)
                return null;

            ILanguageManager languageManager = Manager as ILanguageManager;
            // Numbers outside 0 to MaximumNumberOfLanguages minus one return null without a
            // lookup. For example, with a maximum of 32, number 31 is looked up and 32 is not. A
            // manager that is not an ILanguageManager also yields null.
            if (languageManager != null && LanguageNumber >= 0 && LanguageNumber < languageManager.MaximumNumberOfLanguages)
            {
                if (languageNumberCache.ContainsKey(LanguageNumber))
                {
                    IHmiObjectState HmiObjectState = languageNumberCache[LanguageNumber] as IHmiObjectState;
                    if (HmiObjectState.Deleted)
                        return null;
                    return HmiObjectState as ILanguage;
                }

                IHmiObjectManagerDataAccess hmiObjectManagerDataAccess = Manager as IHmiObjectManagerDataAccess;
                if(hmiObjectManagerDataAccess != null)
                {
                    // The query text is built from the number; for language 5 it is
                    // "LanguageNumber=5".
                    MemberSelector memberSelector = new MemberSelector(new ExcludeFilter(true, false, true),
                                                    new StringFilter(string.Format("LanguageNumber={0}", LanguageNumber)),
                                                    null);

                    IList objects = DAHelper.LoadObjects(hmiObjectManagerDataAccess, memberSelector, true);
                    if (objects != null && objects.Count > 0)
                    {
                        ILanguage language = objects[0] as ILanguage;
                        if (language != null)
                        {
                            UpdateLanguageCache(language, true); // the object will be requested again through the event !
                            return language;
                        }
                    }
                }
            }

            return null;
        }

         /// <summary>
         /// Returns null after Close. Otherwise it returns a new sorted copy of the cached names,
         /// so callers can change the list without affecting the cache.
         /// </summary>
         public IList GetLanguageNames()
         {
            ArrayList languageNames = null;
            if (languageNameCache != null && languageNameCache.Keys != null)
            {
                languageNames = new ArrayList(languageNameCache.Keys);
                languageNames.Sort();
            }
            return languageNames;
         }
         #region Private Methods

        /// <summary>
        /// Updates the named and numbered hashtables
        /// </summary>
        /// <param name="language"></param>
        private void UpdateLanguageCache(ILanguage language, bool add)
        {
            try
            {
                if (language != null)
                {
                    if (add)
                    {
                        // Indexer assignment overwrites, so adding the same language twice (from
                        // the event and from a direct lookup) leaves one entry in each cache.
                        languageNameCache[language.Name] = language;
                        languageNumberCache[language.LanguageNumber] = language;
                    }
                    else
                    {
                        // Removal uses the language's current name and number as keys.
                        if (languageNameCache.ContainsKey(language.Name))
                        {
                            languageNameCache.Remove(language.Name);
                        }
                        if (languageNumberCache.ContainsKey(language.LanguageNumber))
                        {
                            languageNumberCache.Remove(language.LanguageNumber);
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                LanguageCollectionDebug.LogException(this, ex);
            }
        }

        private void UpdateLanguageCache(HmiObjectEventArgs args, bool add)
        {
            try
            {
                if (args != null)
                {
                    // Event objects that are not languages become null and are skipped by the
                    // overload above.
                    UpdateLanguageCache(args.Object as ILanguage, add);
                }
            }
            catch (SystemException ex)
            {
                LanguageCollectionDebug.LogException(this, ex);
            }
        }



        #endregion //Private Methods

    }
}
