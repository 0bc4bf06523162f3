using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies
{
    /// <summary>
    /// HMI object specific cell description
    /// </summary>
    public class HmiObjectCellDescription : CellDescription
    {
        /// <summary>
        /// Cache of type converters per hmi object type and property name
        /// </summary>
        private static IDictionary types;

        /// <summary>
        /// List of objects that can affect the enabled state of a cell in the observation table
        /// </summary>
        private IDictionary monitoredObjects;

        /// <summary>
        /// Link telegrams
        /// </summary>
        /// <remarks>
        /// A telegram can depend on the value of an other hmi object. The dependend telegram is 
        /// connected to the primary telegram by a pair of strings,<br/> 
        /// i.e. <code>property2Property["PrimaryTelegram"] = "monitoredTelegram"</code>.<br/>
        /// For example consider an alarm class object which has a primary property for the name of the 
        /// alarm class ("Name") that depends on the 'Text' property of the text list object whose 
        /// identifier is stored in the alarm class object's 'TextList' property. The monitored 
        /// telegram is the 'Text' property of the text list object.<br/>
        /// The dependency is enforced by catching events coming from the hmi object of the 
        /// monitored telegram in HandleReferredObjectChanged().
        /// </remarks>
        private IDictionary property2Property;

        /// <summary>
        /// Manager host and events
        /// </summary>
        private IManagerHost managerHost;
        /// <summary>
        /// Resolved lazily from the manager host on first hook and kept, so that the handler
        /// removed on unhook is the one added on hook.
        /// </summary>
        private IHmiObjectManagerEvents languageSettingsManagerEvents;

        /// <summary>
        /// Set by SetReferredValue when a monitored text object links its "Text" property; a change
        /// named after the current culture or UI culture then counts as a change of this cell.
        /// </summary>
        private bool addCultureProperty;
        /// <summary>
        /// True when the referred value is a text, UI text or text image object; such a cell
        /// follows the editing language instead of the linked properties.
        /// </summary>
        private bool addProjectLanguageChanged;
        /// <summary>
        /// Culture name of the editing language, filled lazily; an empty string means "not yet
        /// read" and triggers a lookup in HandleReferredObjectChanged.
        /// </summary>
        private string actualProjectLanguage;
        /// <summary>
        /// Guards the language-settings subscription so hook and unhook stay paired even when
        /// SetReferredValue runs repeatedly.
        /// </summary>
        private bool projectLanguageChangedAttached;

        /// <summary>
        /// True after the constructor has completed all necessary initialization.
        /// Events are not attached before.
        /// </summary>
        private bool initialized;

        #region Construction/Clean up

        /// <summary>
        /// Constructs cell description with the specified content
        /// </summary>
        /// <param name="content">data content</param>
        /// <param name="itemHash">map to item hashtable, which is used for mapping to some strings</param>
        /// <param name="property2Property">link telegrams</param>
        public HmiObjectCellDescription(ObjectAttribute content, ItemHashtable itemHash, IDictionary property2Property)
            : base(content, itemHash)
        {
            // Empty rather than null, so the lazy lookup in HandleReferredObjectChanged treats it
            // as not yet resolved.
            actualProjectLanguage = string.Empty;
            this.property2Property = property2Property;

            // get restrictions also if content is null!
            this.cellRestriction = GetCellRestrictions(content);
            // Set last: the base constructor may call AttachEvent before this class is set up, and
            // that call must not subscribe.
            this.initialized = true;
        }

        /// <summary>
        /// Constructs cell description with the specified content
        /// </summary>
        /// <param name="content">data content</param>
        /// <param name="itemHash">map to item hashtable, which is used for mapping to some strings</param>
        public HmiObjectCellDescription(ObjectAttribute content, ItemHashtable itemHash)
            : this(content, itemHash, null)
        {
            // place holder for other constructor
        }

        /// <summary>
        /// Constructs cell description with the specified content
        /// </summary>
        /// <param name="content">data content</param>
        public HmiObjectCellDescription(ObjectAttribute content)
            : this(content, null, null)
        {
            // place holder for other constructor
        }
        #endregion

        #region overriden members of CellDescription

        /// <summary>
        /// Registers event if not already done.
        /// </summary>
        protected override void AttachEvent()
        {
            // AttachEvent can run from the base constructor, before property2Property is assigned;
            // hooking then would build the monitored set without the links.
            if (!initialized)
            {
                // Not yet initialized, may be in constructor.
                return;
            }

            if (!eventAttached)
            {
                // Without an event source, eventAttached stays false, but SetReferredValue still
                // runs so the monitored objects are built.
                IHmiObjectEvents baseObject = base.Content.ReferringObject as IHmiObjectEvents;
                eventsExists = (baseObject != null);
                if (baseObject != null)
                {
                    // A "Name" cell only needs rename notifications; every other member listens
                    // for general changes, and DetachEvent has to follow the same branch.
                    if ("Name" == base.Content.MemberName)
                    {
                        baseObject.ObjectRenamedEvent += new ObjectRenamedEventHandler(this.HandleObjectRenamed);
                    }
                    else
                    {
                        baseObject.ObjectChangedEvent += new ObjectChangedEventHandler(this.HandleObjectChanged);
                    }

                    // Set only when a source was found, so a later AttachEvent retries for an
                    // object that gains events.
                    eventAttached = true;
                }
                //Update UtahAttribute.
                SetReferredValue();
            }
        }

        /// <summary>
        /// Deregisters event if registered.
        /// </summary>
        protected override void DetachEvent()
        {
            // deregister event
            if (eventAttached)
            {
                // Cleared first so a re-entrant DetachEvent from a handler does not unsubscribe
                // twice.
                eventAttached = false;

                // Removal mirrors AttachEvent's choice between rename and change handlers, based
                // on the same MemberName test.
                IHmiObjectEvents eventSource = base.Content.ReferringObject as IHmiObjectEvents;
                if (eventSource != null)
                {
                    if ("Name" == base.Content.MemberName)
                    {
                        eventSource.ObjectRenamedEvent -= new ObjectRenamedEventHandler(this.HandleObjectRenamed);
                    }
                    else
                    {
                        eventSource.ObjectChangedEvent -= new ObjectChangedEventHandler(this.HandleObjectChanged);
                    }
                }
                // Also drops the subscriptions on linked objects and the language settings made by
                // HookReferredValue.
                UnhookReferredValue();
            }
        }
        #endregion

        #region Event handling

        /// <summary>
        /// Handles rename events of hmi objects
        /// </summary>
        /// <param name="sender">Hmi object the event is sent from</param>
        /// <param name="args"><see cref="ObjectRenamedEventArgs"/></param>
        private void HandleObjectRenamed(object sender, ObjectRenamedEventArgs args)
        {
            // A rename can change validity or the read-only state, so restrictions are recomputed,
            // but the referred value is left alone.
            this.cellRestriction = this.GetCellRestrictions(base.Content);
            //The property 'name has changed, this is not the same as a change of the reffered value.
            // Thus do NOT update UtahAttribute
            base.OnCellDescriptionChanged(new AttributeChangeEventArgs()); //Send message that DVC changed(forward from here).
        }

        /// <summary>
        /// Handles change of properties
        /// </summary>
        /// <param name="sender">Hmi object the event is sent from</param>
        /// <param name="args"><see cref="ObjectChangedEventArgs"/></param>
        protected virtual void HandleObjectChanged(object sender, ObjectChangedEventArgs args)
        {
            // A single notification is raised at the end, whichever of the branches below asked
            // for it.
            bool messageNeeded = false;

            //Update UtahAttribute.
            if ((args.PropertyName == null) || (args.PropertyName == base.Content.MemberName))
            {
                // A null property name means "anything may have changed"; the referred object is
                // resolved again and resubscribed.
                this.SetReferredValue();
                messageNeeded = true;
            }
            else if (args.PropertyName != null)
            {
                // These flags affect only the restrictions, which are recomputed below.
                if ("Constant" == args.PropertyName || "ReadOnly" == args.PropertyName)
                {
                    // attribute in HmiObject changed
                    messageNeeded = true;
                }
                else
                {
                    // A change of a key property of a monitored object means the link may now
                    // point elsewhere, so the whole monitored set is rebuilt.
                    if (this.monitoredObjects != null && (this.monitoredObjects.Contains(args.PropertyName)))
                    {
                        //A monitored object changed => reevaluate the MONITORED object.
                        this.SetReferredValue();
                        messageNeeded = true;
                    }
                    else if (this.property2Property != null && this.property2Property[args.PropertyName] != null)
                    {
                        //A double monitored object changed => double monitored object as well as monitoring objects have to be reevaluated (because the link could have changed).
                        this.SetReferredValue();
                        messageNeeded = true;
                    }
                }
            }

            // Always recomputed, because any property may affect IsReadonly or IsValid; a
            // notification is raised only on an actual difference.
            CellDescription.CellRestrictions newRestriction = this.GetCellRestrictions(base.Content);
            if (newRestriction != this.cellRestriction)
            {
                this.cellRestriction = newRestriction;
                messageNeeded = true;
            }

            if (messageNeeded)
            {
                // call event description changed handlers
                base.OnCellDescriptionChanged(new AttributeChangeEventArgs());  //Send message that DVC changed(forward from here).
            }
        }

        /// <summary>
        /// Handles change of properties
        /// </summary>
        /// <param name="sender">Hmi object the event is sent from</param>
        /// <param name="args"><see cref="ObjectChangedEventArgs"/></param>
        private void HandleReferredObjectChanged(object sender, ObjectChangedEventArgs args)
        {
            // Called for events from linked objects; it decides whether the change touches a
            // property this cell depends on.
            bool eventOccurred = false;

            // No property name counts as a full change.
            if (args.PropertyName == null)
            {
                eventOccurred = true;
            }
            else if (addCultureProperty &&
                (CultureInfo.CurrentCulture.Name == args.PropertyName ||
                 CultureInfo.CurrentUICulture.Name == args.PropertyName))
            {
                eventOccurred = true;
            }
            else
            {
                if (addProjectLanguageChanged)
                {
                    // The language is looked up only while the name is empty; afterwards
                    // HandleProjectLanguageChanged keeps it current.
                    if (actualProjectLanguage == null || string.Empty == actualProjectLanguage)
                    {
                        IManagerHost hostManager = this.ManagerHost;
                        if (hostManager != null)
                        {
                            IProjectLanguageManager pLangManager = hostManager[
                                TypeResolver.TextLanguage] as IProjectLanguageManager;
                            if (pLangManager != null)
                            {
                                IProjectLanguage pLang = pLangManager.EditingLanguage;
                                if (pLang != null && pLang.CultureInfo != null)
                                {
                                    actualProjectLanguage = ((CultureInfo)pLang.CultureInfo).Name;
                                }
                            }
                        }
                    }
                    // For language-dependent texts, the property name is a culture name, and only
                    // the editing language is relevant.
                    if (actualProjectLanguage == args.PropertyName)
                    {
                        eventOccurred = true;
                    }
                }
                else if (this.monitoredObjects != null && (0 < this.monitoredObjects.Count) &&
                    this.property2Property != null && (0 < this.property2Property.Count))
                {
                    // Only linked properties listed in property2Property for the monitoring key
                    // matter; other changes on the same object are ignored.
                    IHmiObject referredObject = sender as IHmiObject;
                    if (referredObject != null)
                    {
                        foreach (DictionaryEntry entry in monitoredObjects)
                        {
                            object monitoredObject = entry.Value;
                            string monitoringProperty = entry.Key as string;
                            // Compared by reference with BaseHmiObject, because the sender can be
                            // a wrapper around the stored object.
                            if ((object)referredObject.BaseHmiObject == monitoredObject && monitoringProperty != null)
                            {
                                IList properties = this.property2Property[monitoringProperty] as IList;
                                if (properties != null && properties.Contains(args.PropertyName))
                                {
                                    eventOccurred = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // The referred value is not re-read; only restrictions and the display are refreshed.
            if (eventOccurred)
            {
                this.cellRestriction = this.GetCellRestrictions(base.Content);
                // call event description changed handlers
                base.OnCellDescriptionChanged(new AttributeChangeEventArgs());  //Send message that DVC changed(forward from here).
            }
        }

        /// <summary>
        /// Handles deletion of objects
        /// </summary>
        /// <param name="sender">Hmi object the event is sent from</param>
        /// <param name="args"><see cref="HmiObjectEventArgs"/></param>
        private void HandleReferredObjectDeleted(object sender, HmiObjectEventArgs args)
        {
            // Restrictions are recomputed so that a deleted referred object marks the cell invalid
            // through GetCellRestrictions.
            this.cellRestriction = this.GetCellRestrictions(base.Content);
            //Does not forward a change of the reffered value. Thus do NOT update UtahAttribute.
            base.OnCellDescriptionChanged(new AttributeChangeEventArgs());  //Send message that DVC changed(forward from here).
        }

        /// <summary>
        /// Handles restoring of objects out of undo list
        /// </summary>
        /// <param name="sender">Hmi object the event is sent from</param>
        /// <param name="args"><see cref="HmiObjectEventArgs"/></param>
        private void HandleReferredObjectUndeleted(object sender, HmiObjectEventArgs args)
        {
            // Restoring a deleted object clears the invalid state it caused.
            this.cellRestriction = this.GetCellRestrictions(base.Content);
            base.OnCellDescriptionChanged(new AttributeChangeEventArgs());  //Send message that DVC changed(forward from here).
        }

        /// <summary>
        /// Handles project language changed events
        /// </summary>
        /// <param name="sender">event source</param>
        /// <param name="e">event parameters</param>
        private void HandleProjectLanguageChanged(object sender, ObjectChangedEventArgs e)
        {
            // Only a change of the editing language matters; other settings changes are ignored.
            if (e != null && "EditingLanguageName" == e.PropertyName)
            {
                IManagerHost hostManager = this.ManagerHost;
                if (hostManager != null)
                {
                    IProjectLanguageManager pLangManager = hostManager[TypeResolver.TextLanguage]
                        as IProjectLanguageManager;
                    if (pLangManager != null)
                    {
                        IProjectLanguage pLang = pLangManager.EditingLanguage;
                        if (pLang != null && pLang.CultureInfo != null)
                        {
                            // Cached so that later text changes can be matched against the new
                            // language.
                            actualProjectLanguage = ((CultureInfo)pLang.CultureInfo).Name;
                        }
                    }
                }
                // call event description changed handlers
                base.OnCellDescriptionChanged(new AttributeChangeEventArgs());  //Send message that DVC changed(forward from here).
            }
        }
        #endregion

        #region Event Handler Factory Methods
        /// <summary>
        /// Removes the event handlers from the monitored objects
        /// </summary>
        private void UnhookReferredValue()
        {
            // Flag reset before the handler is removed, so a nested call leaves the pair balanced.
            if (projectLanguageChangedAttached)
            {
                projectLanguageChangedAttached = false;

                // Removed only if it was added, which needed addProjectLanguageChanged and a
                // resolved manager; the flag is reset earlier, so it must still be unchanged since
                // hooking.
                if (addProjectLanguageChanged && this.languageSettingsManagerEvents != null)
                {
                    this.languageSettingsManagerEvents.ObjectChangedEvent -= 
                        new ObjectChangedEventHandler(this.HandleProjectLanguageChanged);
                }
            }

            // Subclasses drop their extra subscriptions before the shared ones are removed.
            UnhookAdditionalMonitoredObjects();
            if (this.monitoredObjects != null && (0 < this.monitoredObjects.Count))
            {
                //Remove all handlers
                foreach (DictionaryEntry de in this.monitoredObjects)
                {
                    IHmiObjectEvents referredObject = de.Value as IHmiObjectEvents;
                    string monitoringProperty = de.Key as string;
                    if (referredObject != null && monitoringProperty != null)
                    {
                        referredObject.ObjectDeletedEvent -= new HmiObjectEventHandler(this.HandleReferredObjectDeleted);
                        referredObject.ObjectUnDeletedEvent -= new HmiObjectEventHandler(this.HandleReferredObjectUndeleted);

                        // This condition has to match HookReferredValue exactly, or a handler
                        // stays attached after unhooking.
                        if ((this.property2Property == null || this.property2Property.Count == 0) && 
                            monitoringProperty == base.Content.MemberName)
                        {
                            referredObject.ObjectRenamedEvent -= new ObjectRenamedEventHandler(this.HandleObjectRenamed);
                        }
                        else
                        {
                            IList linkProperties = (this.property2Property == null) ? null : 
                            this.property2Property[monitoringProperty] as IList;
                            if (linkProperties != null)
                            {
                                int removeCount = 0;
                                // "Name" in the link list is served by the rename event, not the
                                // change event.
                                if (linkProperties.Contains("Name"))
                                {
                                    referredObject.ObjectRenamedEvent -= new ObjectRenamedEventHandler(
                                        this.HandleObjectRenamed);
                                    removeCount++;
                                }
                                // The change handler exists only when at least one link property
                                // other than "Name" is listed; with ["Name"] alone, removeCount 1
                                // equals Count 1 and nothing is removed.
                                if (removeCount < linkProperties.Count)
                                {
                                    referredObject.ObjectChangedEvent -= new ObjectChangedEventHandler(
                                        this.HandleReferredObjectChanged);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets things to work
        /// </summary>
        private void HookReferredValue()
        {
            // Subscribed once per hook/unhook cycle, even when monitoredObjects is rebuilt several
            // times.
            if (!projectLanguageChangedAttached)
            {
                projectLanguageChangedAttached = true;
                if (addProjectLanguageChanged)
                {
                    if (this.languageSettingsManagerEvents == null)
                    {
                        IManagerHost hostManager = this.ManagerHost;
                        if (hostManager != null)
                        {
                            this.languageSettingsManagerEvents = hostManager
                                [TypeResolver.TextLanguageSettings] as IHmiObjectManagerEvents;
                        }
                    }
                    if (this.languageSettingsManagerEvents != null)
                    {
                        this.languageSettingsManagerEvents.ObjectChangedEvent +=
                            new ObjectChangedEventHandler(this.HandleProjectLanguageChanged);
                    }
                }
            }

            // Subclass subscriptions come first, mirroring the order used when unhooking.
            HookAdditionalMonitoredObjects();
            if (this.monitoredObjects != null && (0 < this.monitoredObjects.Count))
            {
                foreach (DictionaryEntry de in this.monitoredObjects)
                {
                    IHmiObjectEvents referredObject = de.Value as IHmiObjectEvents;
                    string monitoringProperty = de.Key as string;
                    if (referredObject != null && monitoringProperty != null)
                    {
                        referredObject.ObjectDeletedEvent += new HmiObjectEventHandler(this.HandleReferredObjectDeleted);
                        referredObject.ObjectUnDeletedEvent += new HmiObjectEventHandler(this.HandleReferredObjectUndeleted);

                        // With no links, a monitored object under the cell's own member name only
                        // needs rename tracking, since its displayed name is what shows.
                        if ((this.property2Property == null || this.property2Property.Count == 0) && 
                            monitoringProperty == base.Content.MemberName)
                        {
                            referredObject.ObjectRenamedEvent += new ObjectRenamedEventHandler(this.HandleObjectRenamed);
                        }
                        else
                        {
                            IList linkProperties = (this.property2Property == null) ? 
                                null : this.property2Property[monitoringProperty] as IList;
                            if (linkProperties != null)
                            {
                                int addCount = 0;
                                // Example: links ["Text","Name"] attach the rename handler
                                // (addCount 1) and, as 1 < 2, the change handler too.
                                if (linkProperties.Contains("Name"))
                                {
                                    referredObject.ObjectRenamedEvent += new ObjectRenamedEventHandler(
                                        this.HandleObjectRenamed);
                                    addCount++;
                                }
                                if (addCount < linkProperties.Count)
                                {
                                    referredObject.ObjectChangedEvent += new ObjectChangedEventHandler(
                                        this.HandleReferredObjectChanged);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region helper methods
        /// <summary>
        /// Sets attribute to value of referring Hmi object
        /// </summary>
        private void SetReferredValue()
        {
            //Remove events from old MonitoredObjects;
            if (this.IsMonitoredObjectsAvailable)
            {
                // Old subscriptions go before the set is rebuilt; otherwise handlers would stay on
                // objects that are no longer referenced.
                this.UnhookReferredValue();
                //Don't use guarded property access, this allows reuse of the list on recalculation.
                if (this.monitoredObjects != null)
                {
                    this.monitoredObjects.Clear();
                    // Set to null so the MonitoredObjects getter makes a new ListDictionary; the
                    // cleared instance is never reused.
                    this.monitoredObjects = null;   // get fresh new set of monitored objects
                }

                // The subclass clears its extra set in the same step, keeping both sets in sync.
                ClearAdditionalMonitoredObjects();
            }

            if (base.Content != null)
            {
                IPropertyAccess baseObject;
                try
                {
                    // First evaluate the reffered Object 
                    object referredValue = base.Content.ReadAttribute();
                    // A null value leaves the cell without a monitored object for its own member.
                    if (referredValue != null)
                    {
                        // monitored property values are Hmi objects?
                        IHmiObject refValueObj = referredValue as IHmiObject;
                        if (refValueObj == null)
                        {
                            // A handle is resolved through the manager host; other value types are
                            // tried through the property's TypeConverter.
                            if (referredValue is HmiObjectHandle)
                            {
                                refValueObj = ((HmiObjectHandle)referredValue).GetHmiBaseObject(this.ManagerHost);
                            }
                            else
                            {
                                refValueObj = GetHmiObjectFromConverter(base.Content);
                            }
                        }

                        if (refValueObj != null)
                        {
                            //Initialize the CheckValidity if the property is language dependent
                            this.addProjectLanguageChanged = CheckProjectLanguageDependent(refValueObj);

                            //Enter Obj into the monitoredObject hash list.
                            this.MonitoredObjects[base.Content.MemberName] = refValueObj;
                        }
                    }
                }
                catch (OutOfMemoryException)
                {
                    // These two are rethrown before the general catch, so they are never
                    // swallowed.
                    throw;
                }
                catch (StackOverflowException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // Only the innermost exception is checked, since the failure may be wrapped,
                    // for example by reflection.
                    while (e.InnerException != null)
                    {
                        e = e.InnerException;
                    }

                    // Ignore NotImplementedException.
                    if (e is NotImplementedException)
                    {
                        // type is not supported by base object manager host
                        // we need not monitor
                    }
                    else
                    {
                        // Rethrows the original exception; the variable was reassigned only for
                        // the type test.
                        throw;
                    }
                }

                //Now initilize the double monitored objects.
                //For the Users like LanguageSetting, which read the correspondig LanguageObject out of 
                //the ProjectLanguageManager
                baseObject = base.Content.ReferringObject as IPropertyAccess;
                // Linked objects are read only when links are configured and the owner supports
                // IPropertyAccess; otherwise nothing is hooked here.
                if ((baseObject != null) && (this.property2Property != null) && (0 < this.property2Property.Count))
                {
                    //second monitoring
                    foreach (string key in this.property2Property.Keys)
                    {
                        // Keys already filled from the referred value are not overwritten by the
                        // linked lookup.
                        if ((this.monitoredObjects == null) || !this.monitoredObjects.Contains(key))
                        {
                            // Only a successful read holding an HmiObjectHandle adds a linked
                            // object; other value types are skipped.
                            PropertyResults propReturn = PropertyResults.PropertiesNotFound;
                            object propertyValue = baseObject.GetProperty(key, out propReturn);
                            if (PropertyResults.Success == propReturn)
                            {
                                if (propertyValue is HmiObjectHandle)
                                {
                                    IHmiObject monitorObject =
                                        ((HmiObjectHandle)propertyValue).GetHmiBaseObject(ManagerHost);
                                    if (monitorObject != null)
                                    {
                                        this.MonitoredObjects[key] = monitorObject;
                                    }
                                }
                            }
                        }
                    }

                    // Subclasses add their objects before the availability check, so their entries
                    // alone can trigger hooking.
                    GetAdditionalMonitoredObjects();
                    if (IsMonitoredObjectsAvailable)
                    {
                        // Hooking happens only here, inside the branch that needs configured
                        // links.
                        this.HookReferredValue();
                    }

                    // Evaluated after the set is complete, because it scans the monitored objects.
                    this.addCultureProperty = this.CheckCultureProperty();
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to clear their extra monitored set; runs when SetReferredValue
        /// rebuilds.
        /// </summary>
        protected virtual void ClearAdditionalMonitoredObjects()
        {
        }

        /// <summary>
        /// Hook for subclasses to fill their extra monitored set; runs after the linked objects are
        /// found.
        /// </summary>
        protected virtual void GetAdditionalMonitoredObjects()
        {
        }

        /// <summary>
        /// Hook for subclasses to subscribe to their extra objects; runs before the shared
        /// subscriptions.
        /// </summary>
        protected virtual void HookAdditionalMonitoredObjects()
        {
        }

        /// <summary>
        /// Hook for subclasses to unsubscribe their extra objects; must undo
        /// HookAdditionalMonitoredObjects.
        /// </summary>
        protected virtual void UnhookAdditionalMonitoredObjects()
        {
        }

        /// <summary>
        /// Subclasses return true when they have extra objects, so hooking and unhooking happen
        /// even without shared ones.
        /// </summary>
        protected virtual bool IsAdditionalMonitoredObjectsAvailable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True when either the subclass set or the shared set has entries; decides whether to
        /// unhook and hook again.
        /// </summary>
        protected bool IsMonitoredObjectsAvailable
        {
            get
            {
                return this.IsAdditionalMonitoredObjectsAvailable ||
                    ((this.monitoredObjects != null) && (0 < this.monitoredObjects.Count));
            }
        }

        /// <summary>
        /// Retrieves hmi object from attribute using a (red) type converter
        /// </summary>
        /// <param name="content">attribute content</param>
        /// <returns>handle to object or null, if fails</returns>
        private static IHmiObject GetHmiObjectFromConverter(ObjectAttribute content)
        {
            // A static method: converter lookups are cached per runtime type and member name
            // across all cells.
            IHmiObject hmiObject = content.ReferringObject as IHmiObject;
            string memberName = content.MemberName;
            if (hmiObject == null)
            {
                return null;
            }
            Type objectType = hmiObject.GetType();

            //Get TypeConverter of consumer.
            IDictionary typeList = null;
            // The cache is created lazily and not synchronized, so it is safe only on a single
            // thread.
            if (types == null)
            {
                types = new Hashtable();
            }
            else
            {
                // Per-type cache keyed by member name; a null value is stored on purpose to record
                // "no usable converter".
                typeList = types[objectType] as IDictionary;
            }

            TypeConverter typeConverter = null;

            bool found = false;
            if (typeList == null)
            {
                typeList = new Hashtable();
                types[objectType] = typeList;
            }
            else
            {
                //'typeList' holds list of properties of type 'objectType' published in 
                //the past for which not type converter exists
                found = typeList.Contains(memberName);
            }

            // Contains is needed rather than a null check, so that a cached null converter still
            // counts as known.
            if (!found)
            {
                //Try to find the PropertyDescriptor once and store the converter in 'typeList'.
                PropertyDescriptorCollection propertyDescriptors = TypeDescriptor.GetProperties(hmiObject);
                if (propertyDescriptors != null)
                {
                    PropertyDescriptor propertyDescriptor = propertyDescriptors.Find(memberName, false);
                    if (propertyDescriptor != null)
                    {
                        typeConverter = propertyDescriptor.Converter;
                        // Converters that can produce neither IHmiObject nor HmiObjectHandle are
                        // recorded as null.
                        if ((typeConverter != null) &&
                            !typeConverter.CanConvertTo(typeof(IHmiObject)) &&
                            !typeConverter.CanConvertTo(typeof(HmiObjectHandle)))
                        {
                            typeConverter = null;
                        }
                    }
                }
                // Both found and missing results are cached, so reflection runs once per type and
                // member.
                typeList[memberName] = typeConverter; //Store type converter or null, if no one found
            }
            else
            {
                //Test if exists
                typeConverter = typeList[memberName] as TypeConverter;
            }

            IHmiObject refObject = null;

            //Use type converter to convert a HmiObjectHandle to an IHmiObject
            if (typeConverter != null)
            {
                try
                {
                    object val = content.ReadAttribute();
                    // Direct conversion to IHmiObject is preferred; a handle is resolved in the
                    // owning object's context.
                    if (typeConverter.CanConvertTo(typeof(IHmiObject)))
                    {
                        refObject = typeConverter.ConvertTo(val, typeof(IHmiObject)) as IHmiObject;
                    }
                    else if (typeConverter.CanConvertTo(typeof(HmiObjectHandle)))
                    {
                        HmiObjectHandle handle = (HmiObjectHandle)typeConverter.ConvertTo(val, 
                            typeof(HmiObjectHandle));
                        refObject = handle.GetHmiObject(hmiObject.Context);
                    }
                }
                catch (OutOfMemoryException)
                {
                    throw;
                }
                catch (StackOverflowException)
                {
                    throw;
                }
                catch (SystemException ex)
                {
                    // Conversion failures are logged, and the cell gets no monitored object
                    // instead of the error propagating.
                    ErrorService.AddMessageToLogFile(content, ex);
                    refObject = null;
                }
            }

            return refObject;
        }

        /// <summary>
        /// Builds ReadOnly and CellInvalid flags; subclasses may add more conditions. Calls with a
        /// null content are valid.
        /// </summary>
        protected virtual CellRestrictions GetCellRestrictions(ObjectAttribute content)
        {
            //Guarded property access
            CellRestrictions restriction = CellRestrictions.None;
            try
            {
                if (content != null)
                {
                    IPropertyAccess refProperty = content.ReferringObject as IPropertyAccess;
                    if (refProperty != null)
                    {
                        if (refProperty.IsReadonly(content.MemberName))
                        {
                            restriction |= CellRestrictions.ReadOnly;
                        }
                        if (!refProperty.IsValid(content.MemberName))
                        {
                            restriction |= CellRestrictions.CellInvalid;
                        }
                        // The Deleted test is skipped once the cell is already invalid, since the
                        // flag cannot change.
                        if (((CellRestrictions.CellInvalid & restriction) == 0) &&
                            this.monitoredObjects != null && this.monitoredObjects.Contains(content.MemberName))
                        {
                            // A deleted referred object makes the cell invalid, even when its
                            // owner reports the property valid.
                            IHmiObjectState monitoredObject = monitoredObjects[content.MemberName] as IHmiObjectState;
                            if (monitoredObject != null && monitoredObject.Deleted)
                            {
                                restriction |= CellRestrictions.CellInvalid;
                            }
                        }
                    }
                }
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (Exception e)
            {
                ErrorService.AddMessageToLogFile(this, e);
                // On failure the cell becomes read-only, which also drops any CellInvalid flag set
                // earlier.
                restriction = CellRestrictions.ReadOnly;
            }

            return restriction;
        }

        /// <summary>
        /// handy accesss to monitored objects 
        /// </summary>
        private IDictionary MonitoredObjects
        {
            get
            {
                // Allocated on first write only; readers inside this class check the field for
                // null directly.
                if (monitoredObjects == null)
                {
                    monitoredObjects = new ListDictionary();
                }
                return monitoredObjects;
            }
        }

        /// <summary>
        /// Checks for 'Text' monitored property, which affects the content of double monitored property
        /// </summary>
        /// <returns>true, if check succeeds</returns>
        private bool CheckCultureProperty()
        {
            // Only text or UI text objects whose links include "Text" make the cell react to
            // culture-named changes.
            bool addCultureProp = false;
            if (this.monitoredObjects != null && (0 < this.monitoredObjects.Count) &&
                this.property2Property != null && (0 < this.property2Property.Count))
            {
                foreach (DictionaryEntry entry in this.monitoredObjects)
                {
                    IHmiObject head = entry.Value as IHmiObject;
                    string memberName = entry.Key as string;
                    if (head != null && 
                       (TypeResolver.IsTextObject(head.HmiType) || TypeResolver.IsUITextObject(head.HmiType)))
                    {
                        IList properties = this.property2Property[memberName] as IList;
                        if (properties != null && properties.Contains("Text"))
                        {
                            addCultureProp = true;
                            break;
                        }
                    }
                }
            }

            return addCultureProp;
        }

        /// <summary>
        /// Checks whether the hmi object depends on the project language
        /// </summary>
        /// <param name="hmiObject">hmi object to check</param>
        /// <returns>true, if the object is a text, UI text or text image object</returns>
        private bool CheckProjectLanguageDependent(IHmiObject hmiObject)
        {
            // Text images count for language dependence, but not for CheckCultureProperty.
            return hmiObject != null && (TypeResolver.IsTextObject(hmiObject.HmiType) || 
                TypeResolver.IsUITextObject(hmiObject.HmiType) || TypeResolver.IsTextImage(hmiObject.HmiType));
        }

        /// <summary>
        /// Get the manager host from the referred object
        /// </summary>
        private IManagerHost ManagerHost
        {
            get
            {
                // Cached after the first successful lookup; it stays null, and is looked up again,
                // while the referring object has no context.
                if (this.managerHost == null)
                {
                    if (base.Content != null)
                    {
                        IHmiObject referringObject = base.Content.ReferringObject as IHmiObject;
                        if (referringObject != null && referringObject.Context != null)
                        {
                            // The context is cast to IServiceProvider directly; a context without
                            // that interface throws here.
                            this.managerHost = ((IServiceProvider)referringObject.Context).GetService(
                                typeof(IManagerHost)) as IManagerHost;
                        }
                    }
                }
                return this.managerHost;
            }
        }
        #endregion
    }
}
