/*
 * Supplies, caches and notifies the property adapters of one code block.
 * GetOrCreatePropertyAdapter maps attribute key strings to concrete adapter types. Many keys are
 * gated on block type, subtype, language, event links, openness mode or a feature switch. Each
 * non-null adapter it creates is stored in the shared Dictionary and has its read-only state
 * applied, and keys it does not know go to the base class. FirePropertyChangedEvent turns a model
 * attribute change into events on registered adapters, redirecting some model attributes to the
 * keys of adapters that depend on them. Adding, removing and read-only refreshing of adapters
 * forward to the base implementation.
 */
using BlockLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
namespace Siemens.Welrator.PlcLanguages.BlockLogic {
    using System;
    using System.Diagnostics;
    using System.Linq;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Block.Compiler.Query;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Blocks.Create;
    using Siemens.Welrator.Lang.Model.Program;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Query;
    using Siemens.Welrator.Lang.Types.Interfaces.TypeSystem;
    using Siemens.Welrator.PlcLanguages.OOC.BlockLogic;
    using Siemens.Welrator.PlcLanguages.OOC.Property;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.Lang.Blocks.BlockLogic._BusinessLogic._PropertyAdapter.Plus;
    using Siemens.Welrator.Lang.Blocks.DOL.OB;
    using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
    /// <summary>
    /// Adapter dictionary for one code block. Dictionary, BlockBL, IsOnlineDictionary,
    /// IsReadOnlyContext and the Internal* helpers used below come from
    /// PropertyAdapterDictionaryBase.
    /// </summary>
    internal class PropertyAdapterDictionaryPlusCodeBlock : PropertyAdapterDictionaryBase, IPropertyAdapterDictionary, IIecplPropertyContainer, Siemens.Automation.Basics.DataBinding.IPropertyContainer {
        #region Constructor and Create

        /// <summary>
        /// The block goes to the base with null as the second argument and nothing else is set
        /// here, so the hard-coded adapters are only built on first lookup in
        /// GetOrCreatePropertyAdapter.
        /// </summary>
        public PropertyAdapterDictionaryPlusCodeBlock(ICodeBlock block): base(block, null) {
        }

        #endregion

        #region IPropertyAdapterDictionary support

        /// <summary>
        /// Fires the event for every property that has registered at this property adapter dictionary.
        /// </summary>    
        public void FireAllPropertyChangedEvent() {
            // ToArray takes a snapshot first, so a handler that adds or removes adapters while the
            // events fire cannot break the enumeration with a collection-modified error.
            foreach (IPropertyAdapterExtend attribute in this.PropertyAdapterExtends.ToArray()) {
                // The argument is null, the same as in FirePropertyChangedEvent; each registered
                // adapter raises its own change notification.
                attribute.FirePropertyChangedEvent(null);
            }
        }
        /// <summary>
        /// Fires the event for one attribute.
        /// </summary>
        /// <param name="attributeSetName">The name of the attribute set.</param>
        /// <param name="attributeName">The name of the attribute.</param>
        public void FirePropertyChangedEvent(string attributeSetName, string attributeName) {
            // Builds the lookup key: set "A" and name "B" give "A.B", while a null or empty set
            // gives just "B".
            string attribute = string.IsNullOrEmpty(attributeSetName) ? attributeName : attributeSetName + "." + attributeName;
            // The as-cast yields null both when no adapter is registered under the key and when
            // the adapter is not an IPropertyAdapterExtend; either way the fallback branches run.
            var adapterExtend = this.GetPropertyAdapter(attribute) as IPropertyAdapterExtend;
            if (adapterExtend != null) adapterExtend.FirePropertyChangedEvent(null);
            else {
                // Some model attributes have no adapter under their own key but feed adapters
                // registered under other keys; this branch and the next three translate such a
                // change. attributeSetName must equal the interface's full type name exactly, so
                // set = typeof(IGeneralBlockSourceData).FullName with name "BlockLanguage" fires
                // LanguageType and LanguageString.
                if (attributeName == "BlockLanguage" && attributeSetName == typeof(IGeneralBlockSourceData).FullName) {
                    // Each dependent lookup is null-checked on its own, so a missing LanguageType
                    // adapter does not stop LanguageString from being notified.
                    adapterExtend = this.GetPropertyAdapter("LanguageType") as IPropertyAdapterExtend;
                    if (adapterExtend != null) adapterExtend.FirePropertyChangedEvent(null);
                    adapterExtend = this.GetPropertyAdapter("LanguageString") as IPropertyAdapterExtend;
                    if (adapterExtend != null) adapterExtend.FirePropertyChangedEvent(null);
                }
                else if (attributeName == "ConfiguredFlags" && attributeSetName == typeof(ICodeBlockData).FullName) {
                    // A ConfiguredFlags change refreshes the IecCheck adapter, which
                    // GetOrCreatePropertyAdapter builds from the IecCheck block attribute.
                    adapterExtend = this.GetPropertyAdapter("IecCheck") as IPropertyAdapterExtend;
                    if (adapterExtend != null) adapterExtend.FirePropertyChangedEvent(null);
                }
                else if (attributeName == "CopyProtectionPassword" && attributeSetName == typeof(IExpandoInformationData).FullName) {
                    // A password change updates both the status adapter and the button adapter, in
                    // that order.
                    adapterExtend = this.GetPropertyAdapter("CopyProtectionPasswordStatus") as IPropertyAdapterExtend;
                    if (adapterExtend != null) adapterExtend.FirePropertyChangedEvent(null);
                    adapterExtend = this.GetPropertyAdapter("CopyProtectionPasswordButton") as IPropertyAdapterExtend;
                    if (adapterExtend != null) adapterExtend.FirePropertyChangedEvent(null);
                }
                else if (attributeName == "ResourceHandling" && attributeSetName == typeof(IGeneralBlockSourceData).FullName) {
                    // ResourceHandling maps to the LowLatency key. When any mapped branch matches,
                    // InternalFirePropertyChangedEvent is not called for the original attribute.
                    adapterExtend = this.GetPropertyAdapter("PlcLanguages.BlockLogic.Block.LowLatency") as IPropertyAdapterExtend;
                    if (adapterExtend != null) adapterExtend.FirePropertyChangedEvent(null);
                }
                else {
                    // Reached only when there is no adapter under the combined key and the
                    // attribute is not in the mapping above; the original set and name are passed,
                    // not the combined key.
                    this.InternalFirePropertyChangedEvent(attributeSetName, attributeName);
                }
            }
        }
        /// <summary>
        /// Adds an attribute adapter
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="adapter"></param>
        public void AddAdapter(string attributeName, IPropertyAdapter adapter) {
            // Forwards to the base; the key used here is the same string later looked up by
            // GetPropertyAdapter and FirePropertyChangedEvent.
            this.InternalAddAdapter(attributeName, adapter);
        }
        /// <summary>
        /// Removes an attribute adapter
        /// </summary>
        /// <param name="attributeName"></param>
        public void RemoveAdapter(string attributeName) {
            // Forwards to the base. Dropping an entry is also what lets GetOrCreatePropertyAdapter
            // build a fresh adapter for that key on the next request.
            this.InternalRemoveAdapter(attributeName);
        }
        /// <summary>
        /// Updates read only states of all members of this collection.
        /// </summary>
        public void UpdateReadOnlyStates() {
            // Forwards to the base, which refreshes every registered adapter rather than only
            // newly created ones.
            this.InternalUpdateReadOnlyStates();
        }
        #endregion

        #region overrides
        /// <summary>
        /// This method is used to gain access to hard coded adapters.
        /// Called if no adapter has been found for a given attribute.
        /// </summary>
        /// <param name="attribute">the attribute for which we need an property adapter</param>
        /// <returns>the property adapter for the attribute</returns>        
        internal override IPropertyAdapter GetOrCreatePropertyAdapter(string attribute) {
            // Stays null in every case whose gate fails; a null result is returned but never
            // stored in Dictionary.
            IPropertyAdapter propertyAdapter;

            // if this method is called a second time return existing pa
            if (this.Dictionary.TryGetValue(attribute, out propertyAdapter)) return propertyAdapter;

            // Each case picks an adapter type and its arguments by key. When a case's gate fails,
            // the method returns null and nothing is cached, so the same gate is evaluated again
            // on the next request for that key.
            switch (attribute) {
                case "LocalDataLength": {
                        // Created for every block type with the final flag fixed to true, and
                        // without an attribute-set type.
                        propertyAdapter = new PropertyAdapterCodeBlock(this.BlockBL.CoreObject, null, "LocalDataLength", typeof(string), true);
                        break;
                    }
                case "Standard": {
                        //Blockstandard is not writable in online scope.

                        // Neuer PropertyAdapter erzeugen und eingeben, falls es das Attribut "Standard" schon gibt und der IsOnlineDictionary-Zustand geändert wurde.
                        // Wird beim Umschalten die Zielbaugruppe der Projektstruktur geändert (Offline/Online), so muss der PA neu erzeugt werden
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        // The attribute name comes from PLInterface.BlockAttribute.Standard's
                        // ToString, and the value is a bool in IExpandoInformationData; the final
                        // flag follows IsOnlineDictionary.
                        propertyAdapter = new PropertyAdapterCodeBlock(this.BlockBL.CoreObject, typeof(IExpandoInformationData), PLInterface.BlockAttribute.Standard.ToString(), typeof(bool), isOnlineDictionary);

                        break;
                    }
                case "BlockLocalErrorHandling": {
                        // Stored as a bool in the expando data for any block type, with the final
                        // flag fixed to true.
                        propertyAdapter = new PropertyAdapterPlusCodeBlock(this.BlockBL.CoreObject, typeof(IExpandoInformationData), "BlockLocalErrorHandling", typeof(bool), true);
                        break;
                    }
                case "ToFB_IDB": {
                        // Only when Blocktype is BlockClass.FB; any other block type returns null
                        // for this key.
                        if (BlockClass.FB == this.BlockBL.Blocktype) {
                            propertyAdapter = new PropertyAdapterPlusCodeBlock(this.BlockBL.CoreObject, typeof(IExpandoInformationData), "ToFB_IDB", typeof(bool), true);
                        }
                        break;
                    }
                case "OBCycleTimeInNs": {
                        // The assert reports a non-event block in debug builds only. The if below
                        // still guards release builds, where the assert is compiled out and such a
                        // block simply gets null.
                        Debug.Assert(this.BlockBL.Blocktype == BlockClass.Event);
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            propertyAdapter = new PropertyAdapterCycleTime(this.BlockBL.CoreObject);
                        }
                        break;
                    }
                case "CyclicTime": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        // The cyclic-time and phase-shift adapters exist only if the block has an
                        // event of CyclicInterruptEventData's type; without one, all four keys
                        // return null.
                        if (PropertyAdapterHelper.BlockHasEvent(this.BlockBL, CyclicInterruptEventData.FullName)) {
                            // The time unit is computed from the block by
                            // PropertyAdapterHelper.CalculateCyclicInterruptTimeunit, so the
                            // stored CyclicTime value is presented in that unit.
                            propertyAdapter = new PropertyAdapterCyclicInterrupt(this.BlockBL.CoreObject, "CyclicTime",
                                PropertyAdapterHelper.CalculateCyclicInterruptTimeunit(this.BlockBL), isOnlineDictionary, this.IecplFacade, this.CoreFacade);
                        }
                        break;
                    }
                case "CyclicTimeUs": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (PropertyAdapterHelper.BlockHasEvent(this.BlockBL, CyclicInterruptEventData.FullName)) {
                            // Reads the same "CyclicTime" attribute as the previous case, but with
                            // the unit fixed to TimeUnit.US. It is cached under its own key, so
                            // both adapters can exist side by side.
                            propertyAdapter = new PropertyAdapterCyclicInterrupt(this.BlockBL.CoreObject, "CyclicTime", TimeUnit.US, isOnlineDictionary, this.IecplFacade, this.CoreFacade);
                        }
                        break;
                    }
                case "PhaseShift": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (PropertyAdapterHelper.BlockHasEvent(this.BlockBL, CyclicInterruptEventData.FullName)) {
                            // Mirrors the CyclicTime case for the PhaseShift attribute, using the
                            // block-derived time unit.
                            propertyAdapter = new PropertyAdapterCyclicInterrupt(this.BlockBL.CoreObject, "PhaseShift",
                                PropertyAdapterHelper.CalculateCyclicInterruptTimeunit(this.BlockBL), isOnlineDictionary, this.IecplFacade, this.CoreFacade);
                        }
                        break;
                    }
                case "PhaseShiftUs": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (PropertyAdapterHelper.BlockHasEvent(this.BlockBL, CyclicInterruptEventData.FullName)) {
                            // Microsecond variant of PhaseShift, cached separately from the
                            // block-unit adapter.
                            propertyAdapter = new PropertyAdapterCyclicInterrupt(this.BlockBL.CoreObject, "PhaseShift",
                                TimeUnit.US, isOnlineDictionary, this.IecplFacade, this.CoreFacade);
                        }
                        break;
                    }
                case "CyclicTimeOpns": {
                    // Needs openness mode active in the block's working context and an event
                    // block. Unlike the CyclicTime cases it does not check for a cyclic interrupt
                    // event, and it passes true instead of the online flag.
                    if (OpnsStaticHelper.IsOpennessModeActive(this.BlockBL.CoreObject.GetWorkingContext()) && BlockClass.Event == this.BlockBL.Blocktype) {
                        propertyAdapter = new PropertyAdapterCyclicInterruptOpns(this.BlockBL.CoreObject, "CyclicTimeOpns", PropertyAdapterHelper.CalculateCyclicInterruptTimeunit(this.BlockBL), true, this.IecplFacade, this.CoreFacade);
                    }
                    break;
                }
                case "PhaseShiftOpns": {
                    if (OpnsStaticHelper.IsOpennessModeActive(this.BlockBL.CoreObject.GetWorkingContext()) && BlockClass.Event == this.BlockBL.Blocktype) {
                        // Same gates and arguments as CyclicTimeOpns, bound to the PhaseShiftOpns
                        // name.
                        propertyAdapter = new PropertyAdapterCyclicInterruptOpns(this.BlockBL.CoreObject, "PhaseShiftOpns", PropertyAdapterHelper.CalculateCyclicInterruptTimeunit(this.BlockBL), true, this.IecplFacade, this.CoreFacade);
                    }
                    break;
                }
                case "Priority": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        // Priority, MaxBufferedEvents, Threshold, TimeError, ReportEvents, PIP and
                        // the AllowedPIP keys all use PropertyAdapterOBAttributes and differ only
                        // in name and value type. Each is created for event blocks only and
                        // returns null otherwise.
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            propertyAdapter = new PropertyAdapterOBAttributes(this.BlockBL.CoreObject, "Priority", typeof(int), isOnlineDictionary);
                        }
                        break;
                    }
                case "TaskGroupName": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            // TaskGroupName uses its own adapter type, with the same event-block
                            // gate and online flag.
                            propertyAdapter = new PropertyAdapterMulticore(this.BlockBL.CoreObject, "TaskGroupName", isOnlineDictionary);
                        }
                        break;
                    }
                case "MaxBufferedEvents": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            propertyAdapter = new PropertyAdapterOBAttributes(this.BlockBL.CoreObject, "MaxBufferedEvents", typeof(int), isOnlineDictionary);
                        }
                        break;
                    }
                case "Threshold": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            propertyAdapter = new PropertyAdapterOBAttributes(this.BlockBL.CoreObject, "Threshold", typeof(int), isOnlineDictionary);
                        }
                        break;
                    }
                case "TimeError": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            propertyAdapter = new PropertyAdapterOBAttributes(this.BlockBL.CoreObject, "TimeError", typeof(bool), isOnlineDictionary);
                        }
                        break;
                    }
                case "EventModifiedTimeStamp": {
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            // For an online object, the offline counterpart is looked up through
                            // ISplOnlineService. If that service is absent, the null-conditional
                            // yields null and no adapter is created.
                            ICoreObject eventCoreObject = this.BlockBL.CoreObject;
                            if (eventCoreObject.IsTypeOf(typeof(OnlineObjectData))) {
                                eventCoreObject =eventCoreObject.GetCommonService<Siemens.Welrator.PlcLanguages.Online.ISplOnlineService>()?.FindOfflineObject(eventCoreObject);
                            }
                            if (eventCoreObject != null) {
                                // Follows HandledEvent links in reverse direction, giving the
                                // objects that point at this event. The collection is disposed
                                // when the using block ends, after the adapter has been
                                // constructed.
                                using (ICoreObjectCollection oLinks = eventCoreObject.GetLinkedObjects(ControllerEventHandlerData.HandledEvent, GetLinkedObjectsFlags.ReverseDirection)) {
                                    // Only the first linking object is used. A null or empty
                                    // collection leaves servedOBCoreObj null, so no adapter is
                                    // created.
                                    ICoreObject servedOBCoreObj = oLinks != null && oLinks.Count >= 1 ? oLinks[0] : null;
                                    if (servedOBCoreObj != null) {
                                        // The adapter receives the resolved (possibly offline)
                                        // event object and the linking object, not the original
                                        // online object.
                                        propertyAdapter = new PropertyAdapterEventModifiedTimeStamp(eventCoreObject, servedOBCoreObj);
                                    }
                                }
                            }
                        }
                        break;
                    }
                case "ReportEvents": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            propertyAdapter = new PropertyAdapterOBAttributes(this.BlockBL.CoreObject, "ReportEvents", typeof(bool), isOnlineDictionary);
                        }
                        break;
                    }
                    #region Time Of Day OB
                case "TimeOfDayExecution": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        // The subtype test is an exact, case-sensitive comparison with
                        // "OB.TimeOfDay"; event blocks of any other subtype get no time-of-day
                        // adapters.
                        if (BlockClass.Event == this.BlockBL.Blocktype && this.BlockBL.Subtype == "OB.TimeOfDay") {
                            propertyAdapter = new PropertyAdapterTimeOfDayExecution(this.BlockBL.CoreObject, "TimeOfDayExecution", isOnlineDictionary); ;
                        }
                        break;
                    }

                case "TimeOfDayStartDate": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;

                        if (BlockClass.Event == this.BlockBL.Blocktype && this.BlockBL.Subtype == "OB.TimeOfDay") {
                            // Start date, time of day, local time and system time all use
                            // PropertyAdapterTimeOfDaySettings with string values, each bound to
                            // its own attribute name.
                            propertyAdapter = new PropertyAdapterTimeOfDaySettings(this.BlockBL.CoreObject, "TimeOfDayStartDate", typeof(string), isOnlineDictionary);
                        }
                        break;
                    }
                case "TimeOfDayTimeOfDay": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype && this.BlockBL.Subtype == "OB.TimeOfDay") {
                            propertyAdapter = new PropertyAdapterTimeOfDaySettings(this.BlockBL.CoreObject, "TimeOfDayTimeOfDay", typeof(string), isOnlineDictionary);
                        }
                        break;
                    }
                case "TimeOfDayLocalSystem": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype && this.BlockBL.Subtype == "OB.TimeOfDay") {
                            // The local-system setting has a dedicated adapter type that takes no
                            // value type.
                            propertyAdapter = new PropertyAdapterTimeOfDayLocalSystem(this.BlockBL.CoreObject, "TimeOfDayLocalSystem", isOnlineDictionary);
                        }
                        break;
                    }
                case "TimeOfDayMode": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype && this.BlockBL.Subtype == "OB.TimeOfDay") {
                            // Unlike its neighbours, this key uses the generic string-attribute
                            // adapter in the "PlcLanguages.BlockLogic.PlusCodeBlock" namespace,
                            // set up through named arguments.
                            propertyAdapter = new PropertyAdapterStringAttribute(this.BlockBL.CoreObject, null, "TimeOfDayMode",
                                                "PlcLanguages.BlockLogic.PlusCodeBlock", readOnly: false, dynamicReadOnlyState: null, namespacePropertyAdapter: null);
                        }
                        break;
                    }
                case "TimeOfDayLocalTime": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype && this.BlockBL.Subtype == "OB.TimeOfDay") {
                            propertyAdapter = new PropertyAdapterTimeOfDaySettings(this.BlockBL.CoreObject, "TimeOfDayLocalTime", typeof(string), isOnlineDictionary);
                        }
                        break;
                    }
                case "TimeOfDaySystemTime": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype && this.BlockBL.Subtype == "OB.TimeOfDay") {
                            propertyAdapter = new PropertyAdapterTimeOfDaySettings(this.BlockBL.CoreObject, "TimeOfDaySystemTime", typeof(string), isOnlineDictionary);
                        }
                        break;
                    }
                #endregion
                case "OB_EventClass": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            // Event class and constant name are plain string attributes without an
                            // attribute-set type, exposed for event blocks only.
                            propertyAdapter = new PropertyAdapterPlusCodeBlock(this.BlockBL.CoreObject, null, "OB_EventClass", typeof(string), isOnlineDictionary);
                        }
                        break;
                    }
                case "OB_ConstantName": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            propertyAdapter = new PropertyAdapterPlusCodeBlock(this.BlockBL.CoreObject, null, "OB_ConstantName", typeof(string), isOnlineDictionary);
                        }
                        break;
                    }
                case "PIP": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            // PIP is read as a uint through the OB attribute adapter.
                            propertyAdapter = new PropertyAdapterOBAttributes(this.BlockBL.CoreObject, "PIP", typeof(uint), isOnlineDictionary);
                        }
                        break;
                    }
                case "OpnsUIntPip": {
                        if (BlockClass.Event == this.BlockBL.Blocktype && OpnsStaticHelper.IsOpennessModeActive(this.BlockBL.CoreObject.GetWorkingContext())) {
                            // The openness variant of PIP has a dedicated adapter that needs only
                            // the core object, gated like the other openness keys.
                            propertyAdapter = new PropertyAdapterPIPUInt(this.BlockBL.CoreObject);
                        }
                        break;
                    }
                case "AllowedPIP": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            propertyAdapter = new PropertyAdapterOBAttributes(this.BlockBL.CoreObject, "AllowedPIP", typeof(uint), isOnlineDictionary);
                        }
                        break;
                    }
                case "AllowedPIPName": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            propertyAdapter = new PropertyAdapterOBAttributes(this.BlockBL.CoreObject, "AllowedPIPName", typeof(uint), isOnlineDictionary);
                        }
                        break;
                    }
                case "WorkMemoryRequirement": {
                        // Work and load memory requirements are strings for every block type, with
                        // the final flag fixed to true.
                        propertyAdapter = new PropertyAdapterPlusCodeBlock(this.BlockBL.CoreObject, null, "WorkMemoryRequirement", typeof(string), true);
                        break;
                    }
                case "LoadMemoryRequirement": {
                        propertyAdapter = new PropertyAdapterPlusCodeBlock(this.BlockBL.CoreObject, null, "LoadMemoryRequirement", typeof(string), true);
                        break;
                    }
                #region Copy Protection
                case "CopyProtectionMode": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        // The copy-protection adapters are created regardless of block type.
                        propertyAdapter = new PropertyAdapterCopyProtectionMode(this.BlockBL.CoreObject, "CopyProtectionMode", isOnlineDictionary);
                        break;
                    }
                case "CopyProtectionAssignment": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        propertyAdapter = new PropertyAdapterCopyProtectionAssignment(this.BlockBL.CoreObject, "CopyProtectionAssignment", isOnlineDictionary);
                        break;
                    }
                case "CopyProtectionAssignmentText": {
                        // The text variant uses the same adapter type as CopyProtectionAssignment
                        // but always passes true.
                        propertyAdapter = new PropertyAdapterCopyProtectionAssignment(this.BlockBL.CoreObject, "CopyProtectionAssignmentText", true);
                        break;
                    }
                case "CopyProtectionPasswordStatus": {
                        // Takes no flag. This adapter and the button adapter are the ones notified
                        // by FirePropertyChangedEvent when CopyProtectionPassword changes.
                        propertyAdapter = new PropertyAdapterCopyProtectionPasswordStatus(this.BlockBL.CoreObject);
                        break;
                    }
                case "CopyProtectionPasswordButton": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        propertyAdapter = new PropertyAdapterCopyProtectionPasswordButton(this.BlockBL.CoreObject, isOnlineDictionary);
                        break;
                    }
                case "CopyProtectionSerialNumber": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        propertyAdapter = new PropertyAdapterCopyProtectionSerialNumber(this.BlockBL.CoreObject, "CopyProtectionSerialNumber", isOnlineDictionary);
                        break;
                    }
                case "StartInformation": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        // Unlike the copy-protection cases around it, StartInformation requires an
                        // event block.
                        if (BlockClass.Event == this.BlockBL.Blocktype) {
                            propertyAdapter = new PropertyAdapterStartInformation(this.BlockBL.CoreObject, "StartInformation", isOnlineDictionary);
                        }
                        break;
                    }
                #endregion
                case "DebugSwitch": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        // DebugSwitch is a string attribute for every block type, and its final
                        // flag follows the online state.
                        propertyAdapter = new PropertyAdapterPlusCodeBlock(this.BlockBL.CoreObject, null, "DebugSwitch", typeof(string), isOnlineDictionary);
                        break;
                    }
                case "ImplicitRegisterPassing": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        if (!isOnlineDictionary) { // we have to look at it only when we are not in OnlineDictionary
                            // Example: in an offline dictionary, a PLC scope other than
                            // PlcScope.Project and a language other than DB make the flag true; in
                            // project scope, or for a DB, it stays false. Only the local variable
                            // changes, not the dictionary's own IsOnlineDictionary.
                            isOnlineDictionary = this.BlockBL.PLC.PlcScope != PlcScope.Project
                                                    && this.BlockBL.Language != ProgrammingLanguage.DB;
                        }
                        propertyAdapter = new PropertyAdapterPlusCodeBlock(this.BlockBL.CoreObject, null, "ImplicitRegisterPassing", typeof(bool), isOnlineDictionary);
                        break;
                    }
                #region Isochronous related
                case "IsochronDelayTime":
                case "IsochronApplicationCycle": {
                        // Both keys share one case and pass attribute through, so each binds its
                        // own parameter. The explicit IBlock cast throws InvalidCastException if
                        // BlockBL does not implement IBlock. The flag is true when the dictionary
                        // is online or the context is read-only.
                        propertyAdapter = new PropertyAdapterIsochronParameters((IBlock)this.BlockBL, attribute,
                            typeof(System.UInt32), this.IsOnlineDictionary || this.IsReadOnlyContext);
                        break;
                    }
                case "IsochronAutomaticMinimum": {
                        // Same adapter and read-only rule as above, with a Boolean value type.
                        propertyAdapter = new PropertyAdapterIsochronParameters((IBlock)this.BlockBL, attribute,
                            typeof(System.Boolean), this.IsOnlineDictionary || this.IsReadOnlyContext);
                        break;
                    }
                case "IsochronDistributedIO": {
                        // Same adapter and read-only rule, with a String value type.
                        propertyAdapter = new PropertyAdapterIsochronParameters((IBlock)this.BlockBL, attribute,
                              typeof(System.String), this.IsOnlineDictionary || this.IsReadOnlyContext);
                        break;
                    }
                case "ApplicationCycleTime": {
                        // Same adapter and read-only rule, with a Double value type.
                        propertyAdapter = new PropertyAdapterIsochronParameters((IBlock)this.BlockBL, attribute,
                            typeof(System.Double), this.IsOnlineDictionary || this.IsReadOnlyContext);
                        break;
                    }
                #endregion
                #region Startpoint attributes
                case "IecCheck": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        // The attribute name comes from
                        // PLInterface.BlockAttribute.IecCheck.AsString(). This is the adapter
                        // refreshed when ConfiguredFlags changes.
                        propertyAdapter = new PropertyAdapterCodeBlock(this.BlockBL.CoreObject, null, PLInterface.BlockAttribute.IecCheck.AsString(), typeof(bool), isOnlineDictionary); break;
                    }
                case "GlobalEnabler": {
                        // The two enums are compared through their int values because they are
                        // different enum types. The adapter is created only for BRIVOBEX blocks.
                        if ((int)BlockLanguage.Brivobex == (int)this.BlockBL.Language) {
                            propertyAdapter = new PropertyAdapterPlusCodeBlock(this.BlockBL.CoreObject, null, "GlobalEnabler",
                                typeof(string), true); break;
                        }
                        // Languages other than Brivobex leave propertyAdapter null, so this key
                        // returns null for them.
                        break;
                    }
                case "SupervisionCategoriesString": {
                        // The adapter is created only for BRIVOBEX blocks and is always read-only.
                        if ((int)BlockLanguage.Brivobex == (int)this.BlockBL.Language) {
                            propertyAdapter = new PropertyAdapterPlusCodeBlock(this.BlockBL.CoreObject, null, "SupervisionCategoriesString",
                                typeof(string), true); break;
                        }
                        // Non-Brivobex blocks fall through here with no adapter.
                        break;
                    }
                case "MultiinstanceCapability": {
                        // Created only when AttributeIsSupported accepts this key for the block;
                        // otherwise the key returns null.
                        if (this.AttributeIsSupported(attribute)) {
                            propertyAdapter = new PropertyAdapterCodeBlock(this.BlockBL.CoreObject, typeof(IExpandoInformationData), "MultiinstanceCapability",
                                typeof(Boolean), true);
                        }
                        break;
                    }
                case "Licensed": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        // Licensed and Loadable are bool attributes for every block type, and
                        // their final flag follows the online state.
                        propertyAdapter = new PropertyAdapterCodeBlock(this.BlockBL.CoreObject, null, "Licensed",
                                typeof(bool), isOnlineDictionary);
                        break;
                    }
                case "Loadable": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        propertyAdapter = new PropertyAdapterCodeBlock(this.BlockBL.CoreObject, null, "Loadable",
                                typeof(bool), isOnlineDictionary);
                        break;
                    }
                #endregion
                #region OB Attributes
                case "OBInterfaceType":
                // The short and the fully qualified key both land here, but each adapter is cached
                // under the key it was requested with, so the two keys hold separate instances.
                case "PlcLanguages.BlockLogic.CodeBlock.OBInterfaceType": {
                        bool isOnlineDictionary = this.IsOnlineDictionary;
                        // Event blocks read OBInterfaceType through the OB attribute adapter,
                        // other blocks through the generic code-block adapter; both expose the
                        // value as OBInterfaceTypeOpns.
                        if (this.BlockBL.Blocktype == BlockClass.Event) {
                            propertyAdapter = new PropertyAdapterOBAttributes(this.BlockBL.CoreObject, "OBInterfaceType",
                                                            typeof(OBInterfaceTypeOpns), isOnlineDictionary);
                        }
                        else {
                            propertyAdapter = new PropertyAdapterCodeBlock(this.BlockBL.CoreObject, null, "OBInterfaceType",
                                                            typeof(OBInterfaceTypeOpns), isOnlineDictionary);
                        }
                        break;
                    }
                case "PlcLanguages.BlockLogic.Block.OrganizationBlockData": {
                        // Created for any block type from the core object alone, without a name or
                        // flag.
                        propertyAdapter = new PropertyAdapterOBData(BlockBL.CoreObject);
                        break;
                    }
                #endregion
                #region LoadableBinaries
                case "PlcLanguages.BlockLogic.Block.LoadableBinaries": {
                        // Same pattern as the OB data key: one argument and no gate.
                        propertyAdapter = new PropertyAdapterLoadableBinary(BlockBL.CoreObject);
                        break;
                    }
                    #endregion

                case "PlcLanguages.BlockLogic.Block.CodeBlockUserLibraryElementData": {
                        // The full key string is also passed as the adapter's name.
                        propertyAdapter = new PropertyAdapterUserLibraryElementData(this.BlockBL.CoreObject, "PlcLanguages.BlockLogic.Block.CodeBlockUserLibraryElementData");
                        break;
                    }
                case "PlcLanguages.BlockLogic.CodeBlock.LibraryConformance": {
                        if (this.AttributeIsSupported(attribute)) {
                            // Gated by AttributeIsSupported, and given only the prefix
                            // "PlcLanguages.BlockLogic.CodeBlock" rather than the full key.
                            propertyAdapter = new PropertyAdapterLibraryConformance(this.BlockBL.CoreObject, "PlcLanguages.BlockLogic.CodeBlock");
                        }
                        break;
                    }

                case "PlcLanguages.BlockLogic.CodeBlock.Simulation": {
                        // Created for any block type from the core object alone.
                        propertyAdapter = new PropertyAdapterSimulation(this.BlockBL.CoreObject);
                        break;
                    }
                case "PlcLanguages.BlockLogic.CodeBlock.VirtualPlc": {
                        // The core object is wrapped in the adapter's nested Services type before
                        // construction.
                        propertyAdapter = new PropertyAdapterVirtualPlc(new PropertyAdapterVirtualPlc.Services(this.BlockBL.CoreObject));
                        break;
                    }
                case "TransformationDBNumber": {
                        if (this.BlockBL.Blocktype == BlockClass.Event) {
                            // Event blocks only, exposed as UInt16 with the final flag fixed to
                            // true.
                            propertyAdapter = new PropertyAdapterOBAttributes(this.BlockBL.CoreObject, "TransformationDBNumber", typeof(UInt16), true);
                        }
                        break;
                    }
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDistributedIONumber": {
                        // Cached under the long key but bound to the short name
                        // IsochronDistributedIONumber, with the same online-or-read-only-context
                        // rule as the other isochron parameters.
                        bool readOnly = this.IsOnlineDictionary || this.IsReadOnlyContext;
                        propertyAdapter = new PropertyAdapterIsochronParameters((IBlock)this.BlockBL, "IsochronDistributedIONumber",
                            typeof(System.Int32), readOnly);
                        break;
                    }
                case "PlcLanguages.BlockLogic.Block.Retentivity": {
                        //If feature is enabled, return adapter
                        if (BlockUtil.IsRetentivityFeatureEnabled()) {
                            // When the feature is on, the read-only value follows only the online
                            // state; IsReadOnlyContext is not considered here.
                            bool readOnly = this.IsOnlineDictionary;
                            propertyAdapter = new PropertyAdapterRetentivity(BlockBL.CoreObject, readOnly);
                        }
                        break;
                    }
                default: {
                        // Unknown keys return straight from the base implementation, skipping the
                        // caching and read-only update below.
                        return base.GetOrCreatePropertyAdapter(attribute);
                    }
            }

            if (propertyAdapter != null) {
                // Runs only after the cache miss above, so this attribute string is not yet a key
                // and Add does not throw.
                this.Dictionary.Add(attribute, propertyAdapter);
                // A new adapter gets its read-only state applied once, before it is returned;
                // later refreshes go through UpdateReadOnlyStates.
                this.UpdateReadOnlyState(propertyAdapter);
            }
            // Null for keys whose gate failed, such as "Priority" on a non-event block.
            return propertyAdapter;
        }
        #endregion
    }
}
