/*
 * Works out which editor, types and picker settings apply to one property shown through an
 * IUITypeAdapter, and exposes them through IEditingInfo. The constructor first reads
 * ApplicableTypes attributes on the property and falls back to an IApplicableTypes service when no
 * attribute yields types; it then selects the editing type that matches the property's current
 * HmiObjectHandle value. Per-type settings go into ParametersHolder entries keyed by the first
 * type of each attribute, and matching instance fields keep the last values written. Parameters,
 * ValidationStyle and AdditionalSelector read the holder of the current default type when no
 * service is used, and the fields otherwise. SetEditingType switches the default type and editor
 * name and records the choice for later calls.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
    /// <summary>
    /// Class that holds the data about the editor that can be invoked.
    /// </summary>
    public class EditorChooser : IEditingInfo, IDisposable
    {
        /// <summary>
        /// Source of the property name, instance, selected objects and services; every lookup in
        /// this class goes through it, and most calls cast it to IServiceProvider.
        /// </summary>
        private readonly IUITypeAdapter uiTypeAdapter;
        private Type defaultType;
        /// <summary>
        /// Reset clears this during construction; the attribute path restores the default editor
        /// name only when the adapter has an instance.
        /// </summary>
        private string editorName = ApplicableTypeDefaultEditor;
        private bool emptyItemRequired = true;
        /// <summary>
        /// Set by every ApplicableTypes attribute processed, so after sorting it holds the picker
        /// type of the attribute with the highest SortIndex, and IsBrowser depends on that one.
        /// </summary>
        private ObjectPickerTypes oPickerType = ObjectPickerTypes.Filtered;

        private bool multipleTypesDefined;
        private IHmiObjectMemberSelector userDefinedSelector;
        private ValidationStyle validationStyle = ValidationStyle.None;
        /// <summary>
        /// Last type applied through SetEditingType; a repeated call with the same type skips the
        /// editor lookup, and SelectedHmiType returns this value.
        /// </summary>
        private Type previousType;
        private string previousTypeName = String.Empty;
        private string customDefinedPropertyName = String.Empty;
        private IList types;
        private bool browsingWithoutParentFolder;
        private IHmiObject parentFolder;
        /// <summary>
        /// True once types come from the IApplicableTypes service instead of attributes; from then
        /// on, Parameters, ValidationStyle and AdditionalSelector ignore the per-type holders and
        /// read the instance fields.
        /// </summary>
        private bool useService;
        private bool canCreateNewObjects = true;
        private bool isArrayTagEnabled;
        private bool isStructureTagEnabled;
        private bool bSpecialEditorDefined;
        /// <summary>
        /// Used only when no holder exists for the default type; an external SetEditingType call
        /// clears it, and the call made while reading the property's initial value leaves it
        /// unchanged.
        /// </summary>
        private bool typeUpdateRequired = true;

        // So far we did not have these objects disposable - so instead of
        // refactoring all derived classes (we would have to make a lot of them to be dispodable)
        // we will store the needed infos to this center class
        private Hashtable typesEditorsMapping;
        /// <summary>
        /// Keyed by Type and holding ApplicableTypeEntry values; a type appears here only when its
        /// attribute names an editor, and an empty or absent table makes SetEditingType do nothing
        /// in the attribute path.
        /// </summary>
        private Hashtable typeConverterResolver;
        /// <summary>
        /// Keyed by the simple Type.Name rather than the Type, so two types with the same name in
        /// different namespaces share one converter entry and the later one wins.
        /// </summary>
        private Hashtable propertyTypeMapper;
        /// <summary>
        /// Keyed by the adapter instance's string form followed by the property name, with the last
        /// stored default type as value.
        /// </summary>
        private Hashtable typeToPropertyHolder;  // Key: Type, Value: ParameterHolder

        /// <summary>
        /// Set when an attribute carries the disabled marker name; a null default type then counts
        /// as the disabled choice.
        /// </summary>
        private bool bDisableSupported;
        /// <summary>
        /// Raised only around the SetEditingType call made from
        /// InitializeEditingTypeFromPropertyValue, so the TypeUpdateRequired flags stay true for
        /// the first real request.
        /// </summary>
        private bool localRequest;

        #region Static

        internal const string ApplicableTypeDefaultEditor = "UIObjectPickerEditor";

        private static Icon CachedDisabledIcon;

        /// <summary>
        /// Loads the icon from this class's resources on first access and caches it in a static
        /// field shared by all instances; if loading throws, the result is null, nothing is cached,
        /// and the next access tries again.
        /// </summary>
        public static Icon DisabledIcon
        {
            get
            {
                var icon = CachedDisabledIcon;

                if (icon is null)
                {
                    var resManager = new ResourceManager(typeof(EditorChooser));

                    if (!(resManager is null))
                    {
                        try
                        {
                            icon = (Icon) resManager.GetObject("DisabledMenuEntry.Icon");
                            CachedDisabledIcon = icon;
                            FrameworkBugFix.UpdateIconSize(CachedDisabledIcon);
                        }
                        catch (Exception ex)
                        {
                            UITypeControlBase.CheckRethrowGlobalExceptions(Assembly.GetExecutingAssembly(), ex);
                            icon = null;
                        }
                        finally
                        {
                            resManager.ReleaseAllResources();
                        }
                    }
                }

                return icon;
            }
        }

        /// <summary>
        /// The text is read from resources on every access and never cached; it stays "Disabled" if
        /// the lookup throws once the exception has been handed to CheckRethrowGlobalExceptions.
        /// </summary>
        public static string DisabledText
        {
            get
            {
                var resultText = "Disabled";

                var resManager = new ResourceManager(typeof(EditorChooser));
                if (!(resManager is null))
                {
                    try
                    {
                        resultText = resManager.GetString("DisabledMenuEntry.Text");
                    }
                    catch (Exception ex)
                    {
                        UITypeControlBase.CheckRethrowGlobalExceptions(Assembly.GetExecutingAssembly(), ex);
                        resultText = "Disabled";
                    }
                    finally
                    {
                        resManager.ReleaseAllResources();
                    }
                }

                return resultText;
            }
        }

        #endregion

        #region Construction & Destruction

        /// <summary>
        /// The order matters: RetrieveSupportedTypes fills the type tables and default type, which
        /// InitializeEditingTypeFromPropertyValue needs to map the stored value onto an editing
        /// type.
        /// </summary>
        public EditorChooser(IUITypeAdapter typeAdapter)
        {
            uiTypeAdapter = typeAdapter;
            RetrieveSupportedTypes();
            InitializeEditingTypeFromPropertyValue();
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region Public

        #region IEditingInfo Members

        /// <summary>
        /// Gets the default type.
        /// </summary>
        /// <value>The default type.</value>
        public Type DefaultType => defaultType;

        /// <summary>
        /// Gets the name of the editor.
        /// </summary>
        /// <value>The name of the editor.</value>
        public string EditorName => editorName;

        /// <summary>
        /// Gets a value indicating whether [multiple types defined].
        /// </summary>
        /// <value>
        /// <c>true</c> if [multiple types defined]; otherwise, <c>false</c>.
        /// </value>
        public bool MultipleTypesDefined => multipleTypesDefined;

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        public object[] Parameters
        {
            // The element order is fixed at twelve entries, and both branches must keep it:
            // default type, picker type, selector, empty item flag, validation style, custom
            // property name, browsing flag, parent folder, array flag, structure flag, create
            // flag, type update flag. The holder branch uses per-type settings for the current
            // default type, while the picker type and parent folder always come from the fields.
            get
            {
                if (!useService && GetParametersHolder() is { } holder)
                {
                    return new object[]{defaultType,
                                      oPickerType,
                                      holder.UserDefinedSelector,
                                      holder.EmptyItemRequired,
                                      holder.CurrentValidationStyle,
                                      holder.CustomDefinedPropertyName,
                                      holder.BrowsingWithoutParentFolder,
                                      parentFolder,
                                      holder.IsArrayTagEnabled,
                                      holder.IsStructureTagEnabled,
                                      holder.CanCreateNewObjects,
                                      holder.TypeUpdateRequired};
                }

                return new object[]{defaultType,
                                  oPickerType,
                                  userDefinedSelector,
                                  emptyItemRequired,
                                  validationStyle,
                                  customDefinedPropertyName,
                                  browsingWithoutParentFolder,
                                  parentFolder,
                                  isArrayTagEnabled,
                                  isStructureTagEnabled,
                                  canCreateNewObjects,
                                  typeUpdateRequired,};
            }
        }

        /// <summary>
        /// Gets the types.
        /// </summary>
        /// <value>The types.</value>
        public IList Types => types;

        /// <summary>
        /// Gets the store value for type.
        /// </summary>
        /// <param name="editingType">Type of the editing.</param>
        /// <returns></returns>
        public object GetStoredValueForEditingType(Type editingType)
        {
            // Returns the last stored value of the mapping entry for the type; when there is no
            // entry but the disabled option is supported, it returns HmiObjectHandle.Empty, and it
            // returns null in every other case, including a null mapping.
            if (typesEditorsMapping != null)
            {
                ApplicableTypeEntry applEntry = null;
                if (null != editingType)
                {
                    applEntry = typesEditorsMapping[editingType] as ApplicableTypeEntry;
                }

                if (applEntry != null)
                    return applEntry.LastStoredValue;
                if (bDisableSupported)
                    return HmiObjectHandle.Empty;
            }
            return null;
        }

        /// <summary>
        /// Sets the type of the editing.
        /// </summary>
        /// <param name="editingType">Type of the editing.</param>
        /// <returns></returns>
        public string SetEditingType(Type editingType)
        {
            var resultEditorName = String.Empty;

            // The full switch runs only when the type differs from the previous one and at least
            // one type has a mapped editor; otherwise, the attribute path returns an empty string.
            if ((editingType != previousType) && (typesEditorsMapping != null) &&
                (0 < typesEditorsMapping.Count))
            {
                // The editor name taken from the entry here is overwritten by GetEditorName below,
                // so the service's answer wins whenever it is available.
                previousType = editingType;

                ApplicableTypeEntry applEntry = null;
                if (null != editingType)
                {
                    applEntry = typesEditorsMapping[editingType] as ApplicableTypeEntry;
                }
                if (applEntry != null)
                    resultEditorName = applEntry.EditorName;
                // For a type that is not a mapping key, and while no service is used,
                // SetDefaultType keeps the old default type but still stores it; a null type
                // clears the default, which counts as the disabled choice.
                SetDefaultType(editingType);

                if (null != editingType)
                {
                    SetCurrentConverter();
                }

                editorName = GetEditorName(editingType);
                resultEditorName = editorName;
            }

            // NOTE : Tag in Dynamics, MessageClass as property are using same AppTypeAttribute, we
            // consider it is Dynamics case if user do not explicitly set it via AdditionalFilterAttribute
            // - recognize MessageClass as direct Tag property (we use selectionFilter of AdditionalFilterAttribute
            // to exclude MessageClass and only provide tags), editor will skip this call and do dynamic filtering(check OPCUaDynamicChooser_Load)
            if (null != editingType && useService)
            {
                // The service path rebuilds the selector from scratch on every call, even for a
                // repeated type. The validation style is not reset first, so a value raised to
                // OnlyExistingObjects by an earlier type stays in force.
                SetDefaultType(editingType);
                userDefinedSelector = null;
                SetFilterFromService(null);
                SetValidationRequiredFromService(null);
                editorName = GetEditorName(editingType);
                resultEditorName = editorName;

            }

            // After an external call, the flag is cleared on the holder of the new default type if
            // one exists; otherwise, it is cleared on the field.
            if (!localRequest)
            {
                if (GetParametersHolder() is { } holder)
                    holder.TypeUpdateRequired = false;
                else typeUpdateRequired = false;
            }

            return resultEditorName;
        }

        /// <summary>
        /// Gets the selected type.
        /// </summary>
        /// <value>The type of the selected.</value>
        public Type SelectedHmiType => previousType;

        #endregion

        #region IDisposable Members

        protected virtual void Dispose(bool bDisposing)
        {
        }

        #endregion

        #endregion

        #region Internal

        internal bool IsDisabledTypeSupported => bDisableSupported;

        /// <summary>
        /// True only when the disabled option is supported and no default type is set, which
        /// happens after SetEditingType is called with null.
        /// </summary>
        internal bool IsDisabledTypeSelected
        {
            get
            {
                var result = false;
                if (bDisableSupported)
                    result = null == defaultType;
                return result;
            }
        }

        /// <summary>
        /// A null type counts as selectable, and so does any type without a holder. Holders created
        /// from attributes copy the attribute's UserSelectable value, so only attribute-defined
        /// types can be marked unselectable.
        /// </summary>
        internal bool IsTypeUserSelectable(Type editingType)
        {
            if (editingType == null)
            {
                return true;
            }

            ParametersHolder holder = null;
            if (typeToPropertyHolder != null && typeToPropertyHolder.Contains(editingType))
            {
                holder = typeToPropertyHolder[editingType] as ParametersHolder;
            }

            return holder?.UserSelectable ?? true;
        }

        /// <summary>
        /// Follows the same source rule as Parameters: the holder of the current default type when
        /// it exists and no service is used, and the field otherwise.
        /// </summary>
        internal ValidationStyle ValidationStyle
        {
            get
            {
                if (!useService && GetParametersHolder() is {} holder)
                {
                    return holder.CurrentValidationStyle;
                }

                return validationStyle;
            }
        }

        /// <summary>
        /// Builds the selector passed to the picker from two sources. In the attribute path, it
        /// starts from a clone of the holder's selector, so added filters do not change the stored
        /// one; in the service path, it starts from the shared field itself. Filters from
        /// IAdditionalFilter objects among the selected objects are added only for the
        /// OnlyCreatedObjects and Both validation styles.
        /// </summary>
        internal IHmiObjectMemberSelector AdditionalSelector
        {
            get
            {
                IHmiObjectMemberSelector selector = null;
                IHmiObjectMemberSelector result = null;

                if (!useService)
                {
                    if (GetParametersHolder() is { } holder)
                    {
                        result = holder.UserDefinedSelector.Clone() as IHmiObjectMemberSelector;
                    }
                }
                else
                {
                    result = userDefinedSelector;
                }

                var applType = ValidationStyle;
                if (uiTypeAdapter != null && (ValidationStyle.OnlyCreatedObjects == applType || ValidationStyle.Both == applType))
                {
                    var propName = uiTypeAdapter.PropertyName;
                    var records = UITypeControlBase.IAdditionalFilterFromObjects(uiTypeAdapter.SelectedObjects);
                    if (records != null)
                    {
                        // The first non-null filter becomes the chain head and later ones are
                        // added to it; for example, filters F1, null, F2 give F1 with F2 added.
                        foreach (var additionalFilter in records)
                        {
                            var otherSelector = additionalFilter.AdditionalFilter(propName, DefaultType);
                            if (otherSelector != null)
                            {
                                if (selector is null)
                                    selector = otherSelector;
                                else
                                    selector.AddFilter(otherSelector);
                            }
                        }
                    }
                }

                if (result != null)
                {
                    result.AddFilter(selector);
                }
                else
                {
                    result = selector;
                }

                return result;
            }
        }

        internal bool IsSpecialEditorDefined => bSpecialEditorDefined;

        /// <summary>
        /// Returns an empty string, never null, when the type is null, there is no mapping, or the
        /// type has no mapped editor.
        /// </summary>
        internal string GetEditorByEditingType(Type editingType)
        {
            var editor = string.Empty;
            if ((null != editingType) && (typesEditorsMapping != null))
            {
                var applEntry = typesEditorsMapping[editingType] as ApplicableTypeEntry;
                if (applEntry != null)
                    editor = applEntry.EditorName;
            }
            return editor;
        }

        #endregion

        #region Private

        /// <summary>
        /// Returns the per-type settings for the current default type, or null when no default type
        /// is set or it has no holder, such as in the service path.
        /// </summary>
        private ParametersHolder GetParametersHolder()
        {
            if (typeToPropertyHolder != null && null != defaultType &&
                typeToPropertyHolder.Contains(defaultType))
            {
                return typeToPropertyHolder[defaultType] as ParametersHolder;
            }
            return null;
        }

        /// <summary>
        /// Reset-Method to initialize all members
        /// </summary>
        private void Reset()
        {
            // The four type tables, bDisableSupported, multipleTypesDefined and defaultType are
            // not reset here; RetrieveSupportedTypes relies on this running before any type is
            // read.
            oPickerType = ObjectPickerTypes.Filtered;
            types = null;
            useService = false;
            editorName = string.Empty;
            emptyItemRequired = true;
            validationStyle = ValidationStyle.None;
            userDefinedSelector = null;
            previousTypeName = string.Empty;
            previousType = null;
            customDefinedPropertyName = String.Empty;
            browsingWithoutParentFolder = false;
            parentFolder = null;
            canCreateNewObjects = true;
            bSpecialEditorDefined = false;
        }

        /// <summary>
        /// Retrieve the supported types for the UITypeAdapter.
        /// </summary>
        private void RetrieveSupportedTypes()
        {
            // Attributes take priority over the service; the service is asked only when no
            // attribute produced a list and the picker type read from the attributes is not
            // Browser.
            Reset();
            if (uiTypeAdapter != null)
            {
                types = RetrieveTypesFromUIAdapter();
                if (types == null && !IsBrowser)
                {
                    types = RetrieveTypesUsingService();
                    useService = true;
                    if (types != null)
                        multipleTypesDefined = types.Count > 1;
                }

                if (types != null)
                {
                    SetDefaultTypeAsFirstInList();
                    // A special editor counts as defined when a list was found and it is
                    // non-empty, the picker is a browser, or an editor name is set; if both
                    // sources return null, it stays false.
                    if ((types.Count > 0) || IsBrowser || (!string.IsNullOrEmpty(editorName)))
                    {
                        bSpecialEditorDefined = true;
                    }
                }
            }
        }

        /// <summary>
        /// Retrieve types from UITypeAdapter.
        /// </summary>
        /// <returns>null if nothing found.</returns>
        private IList RetrieveTypesFromUIAdapter()
        {
            IList results = null;

            ArrayList retList = null;
            var bDefaultTypeSet = false;

            // Without an instance, nothing is read and null is returned, so the constructor falls
            // through to the service.
            if (uiTypeAdapter.Instance != null)
            {
                editorName = ApplicableTypeDefaultEditor;

                // The default type can overrule the systematic definition for search the property info
                var searchPropertyFromType = uiTypeAdapter.SelectedType;
                // For components, the HMI proxy's type is searched first, and the property is
                // looked up again on the adapter's selected type if the proxy does not declare it.
                if (uiTypeAdapter.Instance is IComponent)
                {
                    var proxy = HmiObjectHelper.IHmiObjectProxyFromObject(uiTypeAdapter.Instance);
                    if (proxy != null)
                    {
                        searchPropertyFromType = proxy.GetType();
                    }
                }

                // Get the attributes from the property
                MemberInfo[] mInfos = null;
                if (searchPropertyFromType != null)
                {
                    mInfos = searchPropertyFromType.GetMember(uiTypeAdapter.PropertyName);
                    if ((mInfos == null) || (mInfos.Length == 0))
                    {
                        searchPropertyFromType = uiTypeAdapter.SelectedType;
                        mInfos = searchPropertyFromType.GetMember(uiTypeAdapter.PropertyName);
                    }
                }

                if ((mInfos != null) && (mInfos.Length > 0))
                {
                    // Only the first member found by name is inspected, so for overloaded or
                    // hidden members, the attributes of mInfos[0] decide.
                    var appTyps =
                        (ApplicableTypes[])Attribute.GetCustomAttributes(mInfos[0], typeof(ApplicableTypes));
                    appTyps = FilterApplicableTypes(appTyps);
                    if (appTyps != null)
                    {
                        multipleTypesDefined = appTyps.Length > 1;
                        if (multipleTypesDefined)
                        {
                            // Bubble sort by ascending SortIndex that keeps equal indices in
                            // declared order; for example, indices 3, 1, 2 become 1, 2, 3, and
                            // later loops process attributes in that order.
                            for (var i = 1; i < appTyps.Length; i++)
                            {
                                for (var j = 0; j < appTyps.Length - i; j++)
                                {
                                    if (appTyps[j].SortIndex > appTyps[j + 1].SortIndex)
                                    {
                                        var x = appTyps[j];
                                        appTyps[j] = appTyps[j + 1];
                                        appTyps[j + 1] = x;
                                    }
                                }
                            }
                        }

                        foreach (var appTyp in appTyps)
                        {
                            oPickerType = appTyp.ObjectPickerType;

                            if (retList == null)
                                retList = new ArrayList();

                            // An attribute whose first type name is the disabled marker adds no
                            // type to the list; it only enables the disabled choice, and if it is
                            // marked as default, the editor name is cleared so no editor opens for
                            // the default.
                            var disabledTypeName = appTyp != null && appTyp.ApplicableTypeNames is { } appTypeNames && appTypeNames.Length > 0 ? appTypeNames[0] : string.Empty;
                            if (disabledTypeName == "#DisabledSpecialApplicableType")
                            {
                                bDisableSupported = true;
                                if (appTyp.IsDefaultType)
                                    editorName = String.Empty;
                            }
                            else if (appTyp.Types != null)
                            {
                                // Only the first type of each attribute is registered.
                                // When two attributes share the same first type, the later
                                // holder replaces the earlier one.
                                if ((appTyp.Types.Length > 0) && (null != appTyp.Types[0]))
                                {
                                    var holder = new ParametersHolder();
                                    // The holder is registered before the setters fill it; each
                                    // setter also overwrites the shared field, so after the loop,
                                    // the fields hold the values of the last processed attribute.
                                    AddPropertyHolder(appTyp.Types[0], holder);
                                    retList.Add(appTyp.Types[0]);

                                    SetEditor(appTyp);
                                    SetConverter(appTyp);
                                    SetFilter(appTyp, holder);
                                    SetEmptyItem(appTyp, holder);
                                    SetValidationStyle(appTyp, holder);
                                    SetCustomPropertyName(appTyp, holder);
                                    SetBrowsingWithoutParentFolder(appTyp, holder);
                                    SetParentFolder();
                                    SetIsArrayTagEnabled(appTyp, holder);
                                    SetIsStructureTagEnabled(appTyp, holder);
                                    SetCanCreateNewObjects(appTyp, holder);
                                    holder.UserSelectable = appTyp.UserSelectable;
                                    if (appTyp.IsDefaultType)
                                    {
                                        defaultType = appTyp.Types[0];
                                        bDefaultTypeSet = true;
                                    }
                                }
                            }
                        }

                        results = retList;

                        // if a single type is defined then use it
                        if (results != null && results.Count == 1 && !bDefaultTypeSet && !bDisableSupported)
                        {
                            defaultType = (Type)results[0];
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Keeps only the attributes that the HmiObject behind the adapter accepts for this
        /// property. If the instance is not an HmiObject, or the check throws, the unfiltered array
        /// is returned and the exception is logged.
        /// </summary>
        private ApplicableTypes[] FilterApplicableTypes(ApplicableTypes[] applicableTypes)
        {
            try
            {
                var instance = HmiObjectHelper.IHmiObjectFromObject(uiTypeAdapter.Instance, true);
                if (instance is HmiObject hmiObject)
                {
                    return applicableTypes
                        .Where(x => hmiObject.IsValidApplicableType(uiTypeAdapter.PropertyName, x))
                        .ToArray();
                }
            }
            catch (Exception exception)
            {
                ErrorService.AddMessageToLogFile(this, exception);
            }

            return applicableTypes;
        }

        /// <summary>
        /// A later holder for the same type replaces the earlier one.
        /// </summary>
        private void AddPropertyHolder(Type t, ParametersHolder holder)
        {
            if (typeToPropertyHolder == null)
                typeToPropertyHolder = new Hashtable();
            typeToPropertyHolder[t] = holder;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is browser.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is browser; otherwise, <c>false</c>.
        /// </value>
        private bool IsBrowser => oPickerType == ObjectPickerTypes.Browser;


        /// <summary>
        /// Sets the type of the default.
        /// </summary>
        private void SetDefaultType(Type newDefaultType)
        {
            // A non-null type becomes the default only when it has a mapped editor or the service
            // path is active; otherwise, the previous default stays, and that value is what gets
            // stored.
            if (null != newDefaultType)
            {
                if ((typesEditorsMapping != null) &&
                    typesEditorsMapping.ContainsKey(newDefaultType))
                {
                    defaultType = newDefaultType;
                }
                else
                    if (useService)
                    {
                        defaultType = newDefaultType;
                    }
            }
            else
                defaultType = null;

            StoreType(defaultType);
        }

        private void SetDefaultTypeAsFirstInList()
        {
            // Moves the default type to the front without changing the order of the others; for
            // example, [A, B, C] with default C becomes [C, A, B]. Lists of one element and
            // defaults that are absent or already first are left as they are.
            if ((types != null) && (types.Count > 1))
            {
                var idx = types.IndexOf(defaultType);
                if (idx > 0)
                {
                    types.RemoveAt(idx);
                    types.Insert(0, defaultType);
                }
            }
        }

        /// <summary>
        /// Sets the editor.
        /// </summary>
        /// <param name="appTyp">The app typ.</param>
        private void SetEditor(ApplicableTypes appTyp)
        {
            // Attributes without an editor name add no mapping entry, so their types cannot be
            // chosen by SetEditingType or matched by EditingTypeFromGivenType.
            if (!string.IsNullOrEmpty(appTyp.Editor))
            {
                if (typesEditorsMapping == null)
                {
                    typesEditorsMapping = new Hashtable(2);
                }

                var key = appTyp.Types[0];
                if (!typesEditorsMapping.Contains(key))
                {
                    typesEditorsMapping.Add(key, new ApplicableTypeEntry(appTyp.Editor, key));
                }
                else
                {
                    typesEditorsMapping[key] = new ApplicableTypeEntry(appTyp.Editor, key);
                }

                // Only an attribute marked as default sets the editor name; otherwise, the value
                // from an earlier step is kept.
                if (appTyp.IsDefaultType)
                {
                    editorName = appTyp.Editor;
                }
            }
        }

        /// <summary>
        /// Sets the converter.
        /// </summary>
        /// <param name="appTyp">The app typ.</param>
        private void SetConverter(ApplicableTypes appTyp)
        {
            if (appTyp.TypeConverter != null)
            {
                if (typeConverterResolver == null)
                {
                    typeConverterResolver = new Hashtable();
                }

                if (!typeConverterResolver.Contains(appTyp.Types[0].Name))
                {
                    typeConverterResolver.Add(appTyp.Types[0].Name, appTyp.TypeConverter);
                }
                else
                {
                    typeConverterResolver[appTyp.Types[0].Name] = appTyp.TypeConverter;
                }
            }
        }

        /// <summary>
        /// Stores the type.
        /// </summary>
        /// <param name="t">The t.</param>
        private void StoreType(Type t)
        {
            if (propertyTypeMapper == null)
                propertyTypeMapper = new Hashtable();

            if (uiTypeAdapter != null)
            {
                // The key uses the instance's ToString result, so two instances with the same
                // string form and property share one entry; for example, an instance shown as
                // "Screen_1" and property "Tag" give the key "Screen_1Tag".
                var propName = $"{uiTypeAdapter.Instance}{uiTypeAdapter.PropertyName}";
                if (propertyTypeMapper.Contains(propName))
                    propertyTypeMapper[propName] = t;
                else
                    propertyTypeMapper.Add(propName, t);
            }
        }

        /// <summary>
        /// Resolves the message class type converter.
        /// </summary>
        private void SetCurrentConverter()
        {
            TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Common.Base.MessageClassTypeConverter", null);
        }

        /// <summary>
        /// Sets the filter.
        /// </summary>
        /// <param name="appType">Type of the app.</param>
        private void SetFilter(ApplicableTypes appType, ParametersHolder holder)
        {
            // Builds a fresh selector from the attribute's InitData each time; the clone stored in
            // the holder keeps each type's selector separate from the shared field, which the next
            // attribute overwrites.
            userDefinedSelector =
                new MemberSelector(new ExcludeFilter(true, true, true),
                    new StringFilter(appType.InitData), null);
            holder.UserDefinedSelector = userDefinedSelector.Clone() as IHmiObjectMemberSelector;
        }

        private void SetFilterFromService(IApplicableTypes objectPickerService)
        {
            try
            {
                // A null argument makes the method fetch the service from the adapter, which is
                // how SetEditingType calls it.
                objectPickerService ??=
                    ((IServiceProvider)uiTypeAdapter).GetService(typeof(IApplicableTypes)) as IApplicableTypes;
                if (objectPickerService != null)
                {
                    var selector = objectPickerService.GetFilter(uiTypeAdapter.PropertyName, defaultType);
                    if (selector != null)
                    {
                        // The service filter is merged into the existing selector rather than
                        // replacing it. SetEditingType clears this selector before each call,
                        // so filters from earlier types do not accumulate on it.
                        if (userDefinedSelector != null)
                        {
                            userDefinedSelector.AddFilter(selector);
                        }
                        else
                        {
                            userDefinedSelector = selector;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // On failure, the selector is cleared before the exception is handed to
                // CheckRethrowGlobalExceptions, so the picker never keeps a partly merged filter.
                userDefinedSelector = null;
                UITypeControlBase.CheckRethrowGlobalExceptions(this, exception);
            }
        }

        private void SetEmptyItem(ApplicableTypes appTyp, ParametersHolder holder)
        {
            emptyItemRequired = appTyp.EmptyItemRequired;
            holder.EmptyItemRequired = appTyp.EmptyItemRequired;
        }

        private void SetValidationStyle(ApplicableTypes appTyp, ParametersHolder holder)
        {
            validationStyle = appTyp.ValidationStyle;
            holder.CurrentValidationStyle = appTyp.ValidationStyle;
        }

        private void SetValidationRequiredFromService(IApplicableTypes objectPickerService)
        {
            try
            {
                objectPickerService ??=
                    ((IServiceProvider)uiTypeAdapter).GetService(typeof(IApplicableTypes)) as IApplicableTypes;
                // This can only raise the style to OnlyExistingObjects; a false answer leaves the
                // current style unchanged. Exceptions that do not derive from SystemException are
                // not caught here.
                if ((objectPickerService != null) &&
                    (objectPickerService.GetValidationRequired(uiTypeAdapter.PropertyName, defaultType)))
                {
                    validationStyle = ValidationStyle.OnlyExistingObjects;
                }
            }
            catch (InvalidCastException exception)
            {
                UITypeControlBase.CheckRethrowGlobalExceptions(this, exception);
            }
            catch (SystemException exception)
            {
                UITypeControlBase.CheckRethrowGlobalExceptions(this, exception);
            }
        }

        private void SetCustomPropertyName(ApplicableTypes appTyp, ParametersHolder holder)
        {
            customDefinedPropertyName = appTyp.CustomDefinedPropertyName;
            holder.CustomDefinedPropertyName = appTyp.CustomDefinedPropertyName;
        }

        private void SetBrowsingWithoutParentFolder(ApplicableTypes appTyp, ParametersHolder holder)
        {
            browsingWithoutParentFolder = appTyp.BrowsingWithoutParentFolder;
            holder.BrowsingWithoutParentFolder = appTyp.BrowsingWithoutParentFolder;
        }

        private void SetParentFolder()
        {
            parentFolder = null;
        }

        private void SetIsArrayTagEnabled(ApplicableTypes appTyp, ParametersHolder holder)
        {
            isArrayTagEnabled = appTyp.IsArrayTagEnabled;
            holder.IsArrayTagEnabled = appTyp.IsArrayTagEnabled;
        }

        private void SetIsStructureTagEnabled(ApplicableTypes appTyp, ParametersHolder holder)
        {
            isStructureTagEnabled = appTyp.IsStructureTagEnabled;
            holder.IsStructureTagEnabled = appTyp.IsStructureTagEnabled;
        }

        private void SetCanCreateNewObjects(ApplicableTypes appTyp, ParametersHolder holder)
        {
            canCreateNewObjects = appTyp.CreateAllowed;
            holder.CanCreateNewObjects = appTyp.CreateAllowed;
        }

        /// <summary>
        /// Returns null when the adapter offers no IApplicableTypes service or the service says to
        /// ignore this property. Otherwise, it reads the type list and default type, then the
        /// filter, validation, editor, browsing, array, structure and parent folder settings for
        /// that default type; these depend on defaultType, so it is set first.
        /// </summary>
        private IList RetrieveTypesUsingService()
        {
            IList result = null;
            var objectPickerService =
                ((IServiceProvider)uiTypeAdapter).GetService(typeof(IApplicableTypes)) as IApplicableTypes;
            if (objectPickerService != null && !ShouldIgnoreForThisProperty(objectPickerService, uiTypeAdapter.PropertyName))
            {
                result = objectPickerService.ApplicableTypes(uiTypeAdapter.PropertyName);
                defaultType = objectPickerService.DefaultType(uiTypeAdapter.PropertyName);
                SetFilterFromService(objectPickerService);
                SetValidationRequiredFromService(objectPickerService);
                if ((null != defaultType))
                    editorName = GetEditorName(defaultType);
                browsingWithoutParentFolder =
                    objectPickerService.BrowsingWithoutParentFolder(uiTypeAdapter.PropertyName, defaultType);

                isArrayTagEnabled = objectPickerService.IsArrayTagEnabled(defaultType);
                isStructureTagEnabled = objectPickerService.IsStructureTagEnabled(defaultType);
                parentFolder = objectPickerService.ParentFolder(defaultType);
            }

            return result;
        }

        /// <summary>
        /// editorName is cleared whenever the service implements the extended interface, whether or
        /// not the property is ignored.
        /// </summary>
        private bool ShouldIgnoreForThisProperty(IApplicableTypes objectPickerService, string propertyName)
        {
            var shouldIgnore = false;
            if (objectPickerService is IApplicableTypesExtended extendedService)
            {
                shouldIgnore = extendedService.ShouldIgnoreForProperty(propertyName);
                editorName = string.Empty; // Ensures the selection box not invoked.
            }

            return shouldIgnore;
        }

        private void InitializeEditingTypeFromPropertyValue()
        {
            // Runs only for properties of type HmiObjectHandle. The handle's stored HMI type is
            // used, or the default type when the handle has none, and the result is mapped onto a
            // registered editing type before being applied.
            if (uiTypeAdapter != null && uiTypeAdapter.Instance != null && uiTypeAdapter.PropertyDescriptor != null &&
                typeof(HmiObjectHandle) == uiTypeAdapter.PropertyDescriptor.PropertyType)
            {
                var value = uiTypeAdapter.PropertyDescriptor.GetValue(uiTypeAdapter.Instance) as HmiObjectHandle?;
                if (value.HasValue)
                {
                    var storedType = value.Value.HmiType ?? defaultType;
                    var editType = EditingTypeFromGivenType(storedType);
                    if (editType != null)
                    {
                        // localRequest is raised only around this call so that SetEditingType
                        // leaves the TypeUpdateRequired flags set.
                        localRequest = true;
                        SetEditingType(editType);
                        localRequest = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the given type unchanged when there is no mapping or it is a mapping key.
        /// Otherwise, it asks IApplicableTypesService for the types each key covers and returns the
        /// first key that lists the given type; for example, a subtype X that is not a key but is
        /// listed under key K yields K. It returns null when nothing matches, no service exists, or
        /// the search throws.
        /// </summary>
        private Type EditingTypeFromGivenType(Type givenType)
        {
            var resultType = givenType;
            if ((null != givenType) && (typesEditorsMapping != null) && (0 < typesEditorsMapping.Count))
            {
                var applEntry = typesEditorsMapping[givenType] as ApplicableTypeEntry;
                if (applEntry == null)
                {
                    resultType = null;
                    if (uiTypeAdapter != null)
                    {
                        var applTypeProvider =
                            ((IServiceProvider)uiTypeAdapter).GetService(typeof(IApplicableTypesService)) as
                                IApplicableTypesService;
                        if (applTypeProvider != null)
                        {
                            try
                            {
                                foreach (Type passType in typesEditorsMapping.Keys)
                                {
                                    var types = applTypeProvider.GetApplicableTypes(passType);
                                    if (types != null)
                                    {
                                        types.Reset();

                                        // The search stops at the first match, so when several
                                        // keys cover the same type, the key enumerated first wins,
                                        // and Hashtable key order is not defined.
                                        while ((null == resultType) && (types.MoveNext()))
                                        {
                                            if ((types.Current as Type) == givenType)
                                            {
                                                resultType = passType;
                                            }
                                        }
                                    }
                                    if (null != resultType)
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                resultType = null;
                                UITypeControlBase.CheckRethrowGlobalExceptions(Assembly.GetExecutingAssembly(), ex);
                            }
                        }
                    }
                }
            }
            return resultType;
        }
        /// <summary>
        /// Starts from the mapped editor, which is an empty string for unmapped types. When the
        /// IApplicableTypes service is available, its answer for the property and type replaces
        /// that value.
        /// </summary>
        private string GetEditorName(Type newEditingType)
        {
            string newEditorName;
            newEditorName = GetEditorByEditingType(newEditingType);
            if (newEditorName != null)
            {
                var objectPickerService =
                    ((IServiceProvider)uiTypeAdapter).GetService(typeof(IApplicableTypes)) as IApplicableTypes;
                if (objectPickerService != null)
                {
                    newEditorName = objectPickerService.GetEditor(uiTypeAdapter.PropertyName, newEditingType);
                }
            }

            return newEditorName;
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Snapshot of the picker settings for one applicable type, filled from its attribute. The
        /// constructor defaults match the instance field defaults, except UserSelectable, which
        /// starts false until RetrieveTypesFromUIAdapter copies the attribute's value.
        /// </summary>
        private class ParametersHolder
        {
            public ParametersHolder()
            {
                EmptyItemRequired = true;
                CurrentValidationStyle = ValidationStyle.None;
                CustomDefinedPropertyName = string.Empty;
                BrowsingWithoutParentFolder = false;
                IsArrayTagEnabled = false;
                IsStructureTagEnabled = false;
                CanCreateNewObjects = true;
                TypeUpdateRequired = true;
            }

            internal bool CanCreateNewObjects { get; set; }

            internal bool EmptyItemRequired { get; set; }

            internal bool IsArrayTagEnabled { get; set; }

            internal bool IsStructureTagEnabled { get; set; }

            internal bool BrowsingWithoutParentFolder { get; set; }

            internal ValidationStyle CurrentValidationStyle { get; set; }

            internal IHmiObjectMemberSelector UserDefinedSelector { get; set; }

            internal string CustomDefinedPropertyName { get; set; }

            internal bool TypeUpdateRequired { get; set; }

            internal bool UserSelectable { get; set; }
        }

        #endregion
    }
}
