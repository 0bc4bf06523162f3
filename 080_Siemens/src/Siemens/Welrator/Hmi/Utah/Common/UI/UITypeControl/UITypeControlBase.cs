using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using PControl = System.Windows.Forms.Control;
using PPanel = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Panel;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
	/// <summary>
	/// Base Class for UI Type Controls.
	/// </summary>
	[Designer(typeof(UITypeControlDesigner))]
	public class UITypeControlBase : UITypeEditorHost, IHmiHelpObjectSupport,
		IAutoCompletionSelectedSolution, IControlDisplayLabel, ISaveCommandListener,
		IValueProvider, IRawElementProviderSimple
	{
		#region Private fields
        internal static string ObjectNameDebugString = "UITypeControl";
        internal static string Error = ObjectNameDebugString + ".Error";
        internal static string Warning = ObjectNameDebugString + ".Warning";
        internal static string Trace = ObjectNameDebugString + ".Trace";

        internal static string TraceValidState = Trace + ".PropertyValidState";
        internal static string TraceDetailedValidState = Trace + ".PropertyValidStateDetails";
        internal static string TraceReadWriteState = Trace + ".PropertyReadWriteState";
        internal static string TraceDetailedReadWriteState = Trace + ".PropertyReadWriteStateDetails";
        internal static string TraceIntellisense = Trace + ".Intellisense";
        internal static string WarningIntellisense = Warning + ".Intellisense";
        internal static string TraceKeyInput = Trace + ".KeyInputHandling";
        internal static string TraceUserInputConstraints = Trace + ".UserInputConstraints";
        internal static string TraceDropDownHolder = Trace + ".DropDownHolder";
        internal static string TraceControlDispose = Trace + ".ControlDispose";
        internal static string TraceControlCreation = Trace + ".ControlCreate";

        /// <summary>
        /// Back Color for valid properties
        /// </summary>
        public static Color PropertyValidBackColor = Colors.InputFieldValidBackground;

        /// <summary>
        /// Back color for invalid properties
        /// </summary>
        public static Color PropertyInvalidBackColor = Colors.InputFieldInvalidBackground;

        /// <summary>
        /// Back color for not editable properties.
        /// </summary>
        public static Color PropertyDisabledBackColor = Colors.InputFieldReadOnlyBackground;

        /// <summary>
        /// Cache for control icons displayed for instance of this type editor.
        /// </summary>
        private static Hashtable InstanceTypeIconTable;

        /// <summary>
        /// Specifies the Width of the Edit button for the Modal/Drdown Editors
        /// </summary>
        public const int EditButtonWidth = 15;

        /// <summary>
        /// Specifies the Height of the Edit button for the Modal/DropDown Editors
        /// </summary>
        public const int EditButtonHeight = 16;

        /// Holds the Object Renamed callback used to RefreshContent
        private ObjectRenamedEventHandler objRenamedEventHandler;

        /// Holds the Object Changed callback used to RefreshContent
        private ObjectChangedEventHandler objChangedEventHandler;

        /// Holds the handle of the hooked object
        private HmiObjectHandle hookedObjectHandle;

        /// Holds the Context in which the HmiObject is returned.
        private IContext hookedContext;

        /// Describes if the Currently Processed property is an Enum.
        private bool bIsEnumProperty = false;

        /// Describes if the object is a Dynamics Object - then we don't need to convert and validate again.
        private bool isDynamicsObject = false;

        /// Flag, that is used to determine, if a language change is currently taking place.
        private bool isDevelopmentLanguageChanging = false;

        /// The value of the property before the dropdown editor was started.
        private object originalPropertyValue;

        /// The value of the property before we load the dropdown editor.
        private object storedPropertyValue;

        /// The current value of the property.
        private object propertyValue;

        /// Holds a custom type editor (UITypeEditor).
        private UITypeEditor customTypeEditor;

        /// holds the panel for edit control an image control - could be null
        private PPanel editPanel = null;

        /// Holds the Picture Box for the Edit Object Dropdown
        private System.Windows.Forms.PictureBox editPictureBox = null;

        /// Holds the Edit Control for the Dropdown editor.
        protected TypeControlTextBox editControl = null;

        /// Holds the Edit Button for the Edit Object dropdown
        protected TypeControlOpenEditorButton editButton = null;

        /// Holds the border style of the inner text control / panel
        protected BorderStyle borderStyle;

        /// Holds the control used for inplace editing.
        protected IHmiUITypeEditorControl inPlaceControl = null;

        /// The collection of control properties that should be applied to the inner control (if available - and if supported).
        private ControlPropertiesCollection controlPropertiesCollection = null;

        /// Holds a hashtable for forwarded properties and their values
        private Hashtable forwardProperties = null;

        /// holds a flag that specifies if the control has a dynamic height (minimum height).
        private bool autoHeight = false;

        private Size pictureBoxSize = new Size(23, 16);
        private BorderStyle pictureBoxBorderStyle = BorderStyle.FixedSingle;
        private ContentAlignment textAlign = ContentAlignment.MiddleLeft;
        private ContentAlignment controlAlign = ContentAlignment.MiddleRight;
        private bool bOutsideEnabled = true;
        private bool bOutsideEditEnabled = true;
        private UITypeEditorEditStyle customEditStyle = UITypeEditorEditStyle.None;
        private bool showValue = true;
        private string customUITypeEditor = "";

        /// <summary>
        /// The current valid state of the property.
        /// </summary>
        private ThreeStateBool propertyValidState = ThreeStateBool.ThreeState;


        /// overridden editor image
        private Bitmap editorBitmap = null;


        /// overridden editor image rectangle - still has a size property which can be used for performance!
        private Rectangle editorImageRectangle;

        private bool inRefreshContent = false;
        private string executingPath = null;


        private bool bIsHelpAttached = false;

        /// <summary>
        ///  Do not use the edit/ref control events (OnLostFocus, TextChanged etc.)
        /// </summary>
        private bool bBlockEvents = false;

        /// <summary>
        /// Flag to determine whether control is in initializing state.
        /// </summary>
        private int isInitializing = 0;

        /// <summary>
        /// The type editor / converter (combination of default and special editors)
        /// </summary>
        private EditorChooser multiEditorChooser = null;

        /// <summary>
        /// Multi Type Editing dropdown button.
        /// </summary>
        private TypeControlChooseEditorButton multiChooserButton;

        /// <summary>
        /// Holds the reason for property validity with a possible huge string.
        /// </summary>
        private MultiLanguageStringData propertyInvalidReason = null;

        /// <summary>
        /// Holds the type for specifying the custom resource for editor button
        /// </summary>
        private Type customEditButtonResourceType;

        /// <summary>
        /// Holds the id of the edit button
        /// </summary>
        private string customEditButtonResourceId;

        /// <summary>
        /// Holds the localized help string for edit button.
        /// </summary>
        private string customEditButtonHelpString;


        /// <summary>
        /// Tracks whether we are performing a task that may cause an edit terminate.
        /// If so we suppress the default behavior.
        /// </summary>
        private PerformingTask performingTask = null;

        /// <summary>
        /// flag that determines, whether the type editor configuration is currently changing.
        /// </summary>
        private bool bIsEditorChanging = false;

        /// <summary>
        /// Flag that determines whether we are done and ready to dispose the type 
        /// </summary>
        private bool bReadyToDisposePending = false;

        /// <summary>
        /// A counter that records leaving the edit control without entering an editor (e.g.
        /// allow only one leave, if not in editor. Second time will terminate .
        /// </summary>
        private int userLeaveCount = 0;

        /// <summary>
        /// Set to true, if the refreshContent function should be called if the 
        /// focus is left.
        /// </summary>
        private bool bRefreshOnLeave = false;

        /// <summary>
        /// Flag that determines, whether we're in InPlace or EditTextBox and need commit on leave.
        /// </summary>
        private bool bIsInGrid = false;

        /// <summary>
        /// Flag that determines, whether we're in InPlace or EditTextBox and need commit on leave.
        /// </summary>
        private bool commitOnLeave = false;

        /// <summary>
        /// Class that is used for drag drop operations. Client of this control should access IDragDropInformation.
        /// Merger will be set in OnGotFocus and deleted in OnLostFocus.
        /// </summary>
        private IProjectMergerDragDrop projectMerger;

        /// <summary>
        /// True if setTools options Dialog is active.
        /// </summary>
        private bool toolsOptionsActive = false;

        /// <summary>
        /// Used when the td Options are Active.
        /// </summary>
        private object theLastPropertyValue;

        #endregion Private fields

        #region Static Helper Methods

        /// <summary>
        /// Checks exceptions and rethrows critical ones (OutOfMemoryException, StackoverflowException).
        /// Other exceptions will be logged as error messages to log file.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="ex">Exception thrown.</param>
        internal static void CheckRethrowGlobalExceptions(object sender, Exception ex) {
            // Out-of-memory and stack-overflow errors are never swallowed. Every other exception
            // is only logged.
            if(ex is OutOfMemoryException || ex is StackOverflowException) {
                throw ex;
            }
            ErrorService.AddMessageToLogFile(sender, ex);
        }

        /// <summary>
        /// Adds an info message to error service. Replaces Trace.WriteLineIf.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="message">Message.</param>
        internal static void AddInfoMessageToLogFile(object sender, string message) {
            if(!string.IsNullOrEmpty(message)) {
                ErrorService.AddMessage(sender, OutputChannels.LogFile, 0, MessageLevels.Information, message);
            }
        }

        /// <summary>
        /// Adds an Error message to Error Service. Replaces Trace.Error.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="message">Message.</param>
        internal static void AddErrorMessageToLogFile(object sender, string message) {
            if(message != null && message != string.Empty) {
                ErrorService.AddMessage(sender, OutputChannels.LogFile, 0, MessageLevels.Error, message);
            }
        }

        /// <summary>
        /// Creates a IPropertyValid[] or null if sourceObjects is null out of sourceObjects.
        /// </summary>
        /// <param name="sourceObjects">sourceObjects to transform</param>
        /// <returns>an array of IPropertyValid</returns>
        public static IPropertyValid[] IPropertyValidFromObjects(object[] sourceObjects)
        {
            IPropertyValid[] destObjects = null;

            if(sourceObjects != null && sourceObjects.Length > 0)
            {
                destObjects = new IPropertyValid[sourceObjects.Length];
                for(int i = 0 ; i < sourceObjects.Length ; i++)
                {
                    destObjects[i] = HmiObjectHelper.IPropertyValidFromObject(sourceObjects[i]);

                }
            }

            return destObjects;
        }

        /// <summary>
        /// Creates a IAdditionalFilter[] or null if sourceObjects is null out of sourceObjects.
        /// </summary>
        /// <param name="sourceObjects">sourceObjects to transform</param>
        /// <returns>an array of IAdditionalFilter</returns>
        internal static IAdditionalFilter[] IAdditionalFilterFromObjects(object[] sourceObjects) {
            IAdditionalFilter[] destObjects = null;

            if(sourceObjects != null && sourceObjects.Length > 0) {
                destObjects = new IAdditionalFilter[sourceObjects.Length];
                for(int i = 0 ; i < sourceObjects.Length ; i++) {
                    destObjects[i] = sourceObjects[i] as IAdditionalFilter;
                    if(destObjects[i] == null) {
                        destObjects[i] = HmiObjectHelper.IHmiObjectFromObject(sourceObjects[i]) as IAdditionalFilter;
                    }
                }
            }

            return destObjects;
        }

        /// <summary>
        /// Get the hmi device of all objects passed.
        /// </summary>
        /// <param name="queryObjects">Objects to query</param>
        /// <returns>The device, or null</returns>
        internal static IHmiObject GetHMIDeviceOfObjects(object[] queryObjects)
        {
            IHmiObject hmiDevice = null;

            if(queryObjects != null && queryObjects.Length > 0)
            {
                IHmiObject baseObj = HmiObjectHelper.IHmiObjectFromObject(queryObjects[0]);
                if(baseObj != null)
                {
                    hmiDevice = baseObj.Device;
                }

                // Returns a device only if every object resolves to a device. One unresolved
                // object gives null. The device returned is the last object's device, so the
                // devices are not compared with each other.
                for(int i = 1; i < queryObjects.Length; i++)
                {
                    if(hmiDevice != null)
                    {
                        baseObj = (IHmiObject) HmiObjectHelper.IHmiObjectFromObject(queryObjects[i]);
                        if(baseObj != null)
                        {
                            hmiDevice = baseObj.Device;
                        }
                        else
                        {
                            hmiDevice = null;
                        }
                    }
                }
            }
            return hmiDevice;
        }

        /// <summary>
        /// Determines whether all property types are identical.
        /// </summary>
        /// <param name="propDescriptors">The property descriptors.</param>
        /// <returns>Null if not, or all the same type.</returns>
        internal static Type GetMatchingPropertyType(PropertyDescriptor[] propDescriptors) {
            Type typeRequested = null;

            if(propDescriptors != null && 0 < propDescriptors.Length) {
                bool bIsIdentical = true;
                try {
                    // Types are compared pairwise with the neighbour. Example: [int, int, string]
                    // fails at i=2.
                    for(int i = 1; i < propDescriptors.Length && bIsIdentical != false ; i++) {
                        bIsIdentical = propDescriptors[i - 1].PropertyType == propDescriptors[i].PropertyType;
                    }
                }
                catch(Exception e) {
                    CheckRethrowGlobalExceptions(System.Reflection.Assembly.GetExecutingAssembly(), e);
                    bIsIdentical = false;
                }
                if(bIsIdentical) {
                    typeRequested = propDescriptors[0].PropertyType;
                }
            }

            return typeRequested;
        }

        /// <summary>
        /// Returns the localized name of the type requested with a # prepended (the instance property explorer expects this),
        /// if that fails we return the type name with # prepended.0
        /// </summary>
        /// <param name="typeRequested">The type for which we need the name.</param>
        /// <param name="context">Utah Context.</param>
        /// <returns>The name</returns>
        internal static string InternationalNameForType(Type typeRequested, IContext context) {
            string retVal = null;

            if(null != typeRequested && context != null) {
                IHmiProject currentProject = context.Project as IHmiProject;

                if(currentProject != null && currentProject.ManagersInfoPool != null) {
                    NodePoolInfo poolInfo = currentProject.ManagersInfoPool.GetNodeInfoFromInfoPool(typeRequested);
                    if(poolInfo != null) {
                        retVal = poolInfo.DefaultName;
                    }

                    if(retVal == null) {
                        retVal = GetObjectFromResources(typeRequested.FullName + ".DisplayName") as string;
                    }
                    if(retVal == null) {
                        retVal = "#" + typeRequested.Name;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Determines if a property is valid. It especially evaluates UITypeAdapter information.
        /// </summary>
        /// <param name="objectToCheck">Object containing the property.</param>
        /// <param name="propertyDescriptor">The property descriptor.</param>
        /// <param name="context">A Utah Context.</param>
        /// <param name="uiTypeAdapter">A UI Type Adapter for accessing values.</param>
        /// <param name="propertyInvalidReason">The reason why a property is invalid. The user can access the string using Format Message.</param>
        /// <returns>True if valid.</returns>
        public static bool IsValidProperty(object objectToCheck, PropertyDescriptor propertyDescriptor, IContext context, IUITypeAdapter uiTypeAdapter, out MultiLanguageStringData propertyInvalidReason) {
            bool bIsValid = true;
            propertyInvalidReason = null;

            if(objectToCheck != null && propertyDescriptor != null && !string.IsNullOrEmpty(propertyDescriptor.Name)) {
                IPropertyValid propertyValid = HmiObjectHelper.IPropertyValidFromObject(objectToCheck);
                if(propertyValid != null) {
                    try {
                        bIsValid = propertyValid.IsValid(propertyDescriptor.Name, out propertyInvalidReason);
                    }
                    catch(Exception e) {
                        CheckRethrowGlobalExceptions(System.Reflection.Assembly.GetExecutingAssembly(), e);
                        bIsValid = false;
                    }
                }

                if(bIsValid) {
                    if(propertyDescriptor.Converter != null) {
                        try {
                            // Deletion is checked only for handle properties, or when an adapter
                            // is given and the property is not an Image.
                            if((propertyDescriptor.PropertyType == typeof(HmiObjectHandle)) ||
                                (propertyDescriptor.PropertyType != typeof(Image) && uiTypeAdapter != null)) {
                                object propValue = propertyDescriptor.GetValue(objectToCheck);

                                if(bIsValid && context != null && propValue is HmiObjectHandle) {
                                    HmiObjectHandle objectHandle = (HmiObjectHandle) propValue;
                                    IHmiObjectState stateTestingObject = objectHandle.GetHmiObject(context) as IHmiObjectState;

                                    if(stateTestingObject != null) {
                                        // A handle pointing to a deleted or destroyed object makes
                                        // the property invalid, even when IsValid accepted it.
                                        bIsValid = !stateTestingObject.Deleted && !stateTestingObject.Destroyed;
                                    }
                                }
                            }
                        }
                        catch(Exception e) {
                            CheckRethrowGlobalExceptions(System.Reflection.Assembly.GetExecutingAssembly(), e);
                            bIsValid = false;
                        }
                    }
                    else {
                        // A property without a converter is treated as invalid.
                        bIsValid = false;
                    }
                }
            }

            return bIsValid;
        }

        /// <summary>
        /// Finds an appropriate icon for the instance type requested. It relys on names provided
        /// by HMI OBjects (icon list folder) icon image folder_closed.ico / page_closed.ico and
        /// adds special handling for structure instances (appropriate icon picked out of the
        /// structures resource stream).
        /// </summary>
        /// <param name="typeRequested">The type of the instance.</param>
        /// <param name="context">The context in which to resolve the request.</param>
        /// <returns></returns>
        public static Icon InstanceIconForType(Type typeRequested, IContext context) {
            Icon iconReturn = null;

            if(null != typeRequested) {
                if(InstanceTypeIconTable == null) {
                    InstanceTypeIconTable = new Hashtable();
                }
                iconReturn = InstanceTypeIconTable[typeRequested.FullName] as Icon;

                // A cached null entry marks a type known to have no icon, so lookup is not
                // repeated. Pool icons are cached only when found.
                if(iconReturn == null && !InstanceTypeIconTable.ContainsKey(typeRequested.FullName) && context != null) {
                    IHmiProject currentProject = context.Project as IHmiProject;

                    if(currentProject != null && currentProject.ManagersInfoPool != null) {
                        NodePoolInfo info = currentProject.ManagersInfoPool.GetNodeInfoFromInfoPool(typeRequested);
                        if(info != null) {
                            iconReturn = info.IconFolderClosed;
                        }
                    }

                    if(iconReturn != null) {
                        InstanceTypeIconTable[typeRequested.FullName] = iconReturn;
                    }
                }

                if(iconReturn == null && !InstanceTypeIconTable.ContainsKey(typeRequested.FullName)) {
                    // last try - type
                    iconReturn = GetObjectFromResources(typeRequested.FullName + ".Icon") as Icon;
                    // This entry is stored even when null, so a failed lookup is cached too.
                    InstanceTypeIconTable[typeRequested.FullName] = iconReturn;
                }
            }   // if(null != typeRequested)

            return iconReturn;
        }

        /// <summary>
        /// Returns the object stored in the resources under the given key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The object or null.</returns>
        private static object GetObjectFromResources(String key) {
            object result = null;

            try {
                // A missing resource set counts as no entry.
                result = new ResourceManager(typeof(UITypeControlBase)).GetObject(key);
            }
            catch(MissingManifestResourceException)
            {
                result = null;
            }
            return result;
        }

        #endregion Static Helper Methods

        /// <summary>
        /// Raised before a property value is written to a selected object.
        /// </summary>
        public event UIPropertyChangedEventHandler UIPropertyChanged;

        /// <summary>
        /// Raised when the control has finished its work and may be disposed.
        /// </summary>
        public event EventHandler WorkDoneReadyToDispose;

        /// <summary>
        /// Gets the context of the adapter or, if not set, the one of the type editor.
        /// </summary>
        private IContext UtahContext {
            get {
                IContext context = uiTypeAdapter.Context;
                if(context == null) {
                    IUtahContext iUtahContext = TypeEditor as IUtahContext;
                    if(iUtahContext != null) {
                        context = iUtahContext.UtahContext;
                    }
                }
                return context;
            }
        }

        /// <summary>
        /// Implementation of IAutoCompletionSelectedSolution, used to pass on result of symbolic name selection.
        /// </summary>
        object IAutoCompletionSelectedSolution.Solution {
            set {
                IHmiObject solutionObject = value as IHmiObject;

                if(solutionObject != null) {
                    SetNewPropertyValue(solutionObject.Handle, this.propertyValue);
                }
            }
        }

        /// <summary>
        /// For Key Input Support. After EditBox Usage, it's empty. Quite necessary for Outside Decoration. As base class
        /// we provide: Edit control, Inplace control and the Edit Button.
        /// </summary>
        /// <param name="args">The PreviewKeyDown event.</param>
        virtual public void ProcessKey(KeyPressEventArgs args) {
            // Character 8 is Backspace. It clears the text instead of inserting.
            bool bIsBackSpace = args.KeyChar == 8;

            if(editControl != null) {
                if(bOutsideEditEnabled) {
                    try {
                        if(!bIsBackSpace && editControl.Enabled && !editControl.ReadOnly) {
                            // The first key typed into the outside-decorated control replaces the
                            // whole text, like starting input in a grid cell. Disallowed keys
                            // simply leave it empty.
                            editControl.Text = string.Empty;
                            if(editControl.IsKeyAllowed(args.KeyChar)) {
                                editControl.Text = args.KeyChar.ToString();
                            }
                        }
                        else if(bIsBackSpace && editControl.Enabled && !editControl.ReadOnly) {
                            editControl.Text = string.Empty;
                        }

                        editControl.SelectionLength = 0;
                        editControl.SelectionStart = (editControl.Text != null) ? editControl.Text.Length : 0;
                    }
                    catch(ArgumentOutOfRangeException e)
                    {
                        ErrorService.AddMessageToLogFile(this, e);
                    }
                    catch(Exception e) {
                        CheckRethrowGlobalExceptions(this, e);
                    }
                    // The text is marked modified even when the key was rejected, so the cleared
                    // text is still validated on leave.
                    editControl.Modified = true;
                }
            }
            else if(inPlaceControl != null && bOutsideEditEnabled) {
                IPropagateKeyAndMouseEvents inplace = inPlaceControl as IPropagateKeyAndMouseEvents;

                if(inplace != null) {
                    inplace.PropagateKey(args);
                }
                else if(!bIsBackSpace) {
                    inPlaceControl.Value = args.KeyChar.ToString();
                }
            }
        }   // ProcessKey(KeyPressEventArgs args)


        /// <summary>
        /// For mouse input support (e.g. set cursor).
        /// </summary>
        /// <param name="args">The MouseUp event</param>
        virtual public void ProcessMouseClick(MouseEventArgs args) {
            IPropagateKeyAndMouseEvents inplace = inPlaceControl as IPropagateKeyAndMouseEvents;

            if(inplace != null) {
                inplace.PropagateMouseClick(args);
            }
        }

        #region Constructors / Destructor / Initialization

        /// <summary>
        /// Creates a control without context, type and property.
        /// </summary>
        public UITypeControlBase() : this(null, null, string.Empty) {
        }

        /// <summary>
        /// Creates a control for the given context.
        /// </summary>
        /// <param name="context">The context in which the property should be examined.</param>
        public UITypeControlBase(IContext context) : this(context, null, string.Empty) {
        }

        /// <summary>
        /// Creates a control for the given context, type and property.
        /// </summary>
        /// <param name="context">The context in which the property should be examined.</param>
        /// <param name="typePrototype">The type of the edited objects.</param>
        /// <param name="propertyName">The name of the edited property.</param>
        public UITypeControlBase(IContext context, Type typePrototype, string propertyName) {
            decoratorStyle = DecoratorStyle.Default;
            decoratorType = DecoratorType.Outside;
            Font = FontMetrics.DefaultFont;
            borderStyle = BorderStyle.None;

            uiTypeAdapter.Context = context;
            uiTypeAdapter.SelectedType = typePrototype;
            uiTypeAdapter.PropertyName = propertyName;

            editorImageRectangle = new Rectangle(0, 0, pictureBoxSize.Width, pictureBoxSize.Height);
            editorBitmap = new Bitmap(pictureBoxSize.Width, pictureBoxSize.Height, PixelFormat.Format32bppArgb);

            UpdateControlValidColors(ThreeStateBool.True);
        }

        /// <summary>
        /// Releases all sub controls, editors and the editor image.
        /// </summary>
        /// <param name="fDisposing">True if disposing.</param>
        protected override void Dispose(bool fDisposing) {
            if(fDisposing) {
                if(IsPerformingTask) {
                    AddErrorMessageToLogFile(this, "The object is being disposed while performing a task!");
                }

                UnHookObjectEvents();
                DisposeOldControls(true);

                IDisposable disposableChooser = multiEditorChooser;
                if(disposableChooser != null) {
                    disposableChooser.Dispose();
                }
                multiEditorChooser = null;
                customTypeEditor = null;

                if(editorBitmap != null) {
                    editorBitmap.Dispose();
                    editorBitmap = null;
                }
            }
            base.Dispose(fDisposing);
        }

        /// <summary>
        /// Raises the WorkDoneReadyToDispose event.
        /// </summary>
        private void FireReadyToDispose() {
            if(WorkDoneReadyToDispose != null) {
                WorkDoneReadyToDispose(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raises the WorkDoneReadyToDispose event once (postponed if the handle exists).
        /// </summary>
        private void TriggerReadyToDispose() {
            // The bReadyToDisposePending latch ensures WorkDoneReadyToDispose is raised at most
            // once per control instance. The flag is never reset.
            if(!IsDisposed && WorkDoneReadyToDispose != null && !bReadyToDisposePending) {
                bReadyToDisposePending = true;
                // When a window handle exists, the event is posted through BeginInvoke.
                // Subscribers then dispose the control only after the current call stack, which
                // may still be running code of this control, has unwound.
                if(IsHandleCreated) {
                    BeginInvoke(new System.Windows.Forms.MethodInvoker(FireReadyToDispose));
                    return;
                }
                FireReadyToDispose();
            }
        }

        /// <summary>
        /// The decoration type of the control.
        /// </summary>
        [Category("Decorator")]
        [Description("Specify the type of the decoration to be used. The decoration type specifies mainly the location of the decoration (inside/outside).")]
        [DefaultValue(DecoratorType.Outside)]
        public override DecoratorType DecorationType {
            get {
                return base.DecorationType;
            }
            set {
                base.DecorationType = value;
            }
        }

        /// <summary>
        /// The decoration style of the control.
        /// </summary>
        [Category("Decorator")]
        [Description("Specify the decoration style to be used for this control.")]
        [DefaultValue(DecoratorStyle.Default)]
        public override DecoratorStyle DecorationStyle {
            get {
                return base.DecorationStyle;
            }
            set {
                base.DecorationStyle = value;
            }
        }

        /// <summary>
        /// Sets the selected object(s) to be edited in the adapter.
        /// </summary>
        /// <param name="mySelectedObject">Single object - or null.</param>
        /// <param name="mySelectedObjects">array - or null.</param>
        private void SetSelectedObjectOrObjectArray(object mySelectedObject, object[] mySelectedObjects) {
            if(uiTypeAdapter != null) {
                uiTypeAdapter.SetSelectedObjects(mySelectedObject, mySelectedObjects);
            }
        }

        /// <summary>
        /// Called when ProjectExplorer wants to show Expanded Keys.
        /// </summary>
        /// <param name="mySelectedObject">The Object which is being edited/viewed
        ///		by HMIExplorer. Objects are always derived from hmiobject.</param>
        /// <param name="mySelectedObjects">an Array of objects which represents the Object's parent
        ///		up to the root (Top down).</param>
        /// <param name="propertyName">The name of the currenlty selected Property</param>
        /// <param name="context">The Context in which the property should be examined.</param>
        virtual public void OnEdit(object mySelectedObject, object[] mySelectedObjects, String propertyName, IContext context) {
            InitializeHmiData(mySelectedObject, mySelectedObjects, propertyName, context, false, false, true);
        }


        /// <summary>
        /// Resolves additional type information on selected object - proposed editor and
        /// the converter used to draw each proposed editor.
        /// </summary>
        private void GetEditorAndConverter() {
            String prevSpecialEditorName = null;

            if(multiEditorChooser != null) {
                prevSpecialEditorName = multiEditorChooser.EditorName;
                ((IDisposable)multiEditorChooser).Dispose();
                multiEditorChooser = null;
            }

            multiEditorChooser = new EditorChooser(uiTypeAdapter);

            // HMIDynamics - we do not use any specialized editing mechanism.
            if(multiEditorChooser.IsSpecialEditorDefined) {
                // if current project is HMIDynamics proj and GetCustomutoEditor was forced, don't use the proposed editor.
                if(isDynamicsObject || customUITypeEditor == null || customUITypeEditor == "") {
                    try {
                        String curSpecEditorName = multiEditorChooser.EditorName;
                        // Only a change of editor name rebuilds the editor. With the same name,
                        // the existing controls are refreshed in place.
                        if(prevSpecialEditorName != curSpecEditorName) {
                            SetEditor(curSpecEditorName);
                        }
                        else {
                            InitializeComponents();
                            RefreshContent();
                            EnableAndFocusControls(true);
                            UpdateInputConstraints();
                        }
                    }
                    catch(Exception e) {
                        CheckRethrowGlobalExceptions(this, e);
                    }
                    return;
                }   // if(isDynamicsObject || customUITypeEditor == null || customUITypeEditor == "")
            }   // if(multiEditorChooser.IsSpecialEditorDefined)

            // The fallback order is: dynamics objects use their inplace control copy; otherwise a
            // configured custom editor is resolved and the property default applies.
            if(isDynamicsObject) {
                GetEditorForDynamicsObject();
            }
            else {
                GetCustomUITypeEditor(customUITypeEditor);
                GetEditorFromObjectProperty();
                InitializeComponents();
            }
        }

        /// <summary>
        /// Returns whether we use multiselection or not.
        /// </summary>
        private bool IsMultiSelection() {
            if(uiTypeAdapter != null && uiTypeAdapter.SelectedObject != null
                && uiTypeAdapter.SelectedObjects != null && 1 < uiTypeAdapter.SelectedObjects.Length) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets editor from a property.
        /// </summary>
        private void GetEditorFromObjectProperty() {
            if(uiTypeAdapter.SelectedObject != null && uiTypeAdapter.PropertyDescriptor != null) {
                try {
                    // Image properties are never read here. Their value is represented as null.
                    if(uiTypeAdapter.PropertyDescriptor.PropertyType == typeof(Image)) {
                        originalPropertyValue = null;
                        storedPropertyValue = null;
                    }
                    else {
                        originalPropertyValue = uiTypeAdapter.PropertyDescriptor.GetValue(uiTypeAdapter.SelectedObject);
                        storedPropertyValue = originalPropertyValue;
                    }
                }
                catch(Exception e) {
                    CheckRethrowGlobalExceptions(this, e);
                    originalPropertyValue = null;
                    storedPropertyValue = null;
                }

                // we cannot use olde value - e.g. propertyValue = originalPropertyValue - here, as it might be a property
                // from another object: e.g. if we are overwriting a sampling of a message, which is about null beforehand.
                IsMultiSelection();
            }
            propertyValue = originalPropertyValue;
        }

        /// <summary>
        /// Gets editor with special in-place editor support for HMIObjects (we don't use type editors for this case only).
        /// </summary>
        private void GetEditorForDynamicsObject() {
            GetUITypeEditorForInPlaceControls();

            // Provide the Context for the IUtahContext interface.
            if(TypeEditor is IUtahContext) {
                ((IUtahContext) TypeEditor).UtahContext = uiTypeAdapter.Context;
            }

            InitializeComponents();

            // Creates a copy of the control with dynamic settings.
            PControl copiedObj = null;
            IInplaceControl iInplaceControl = TypeEditor as IInplaceControl;
            if(iInplaceControl != null) {
                if(controlPropertiesCollection == null) {
                    copiedObj = iInplaceControl.Copy();
                }
                else {
                    copiedObj = iInplaceControl.Copy(controlPropertiesCollection);
                }
            }
            if(copiedObj == null) {
                return;
            }

            // Check each propertie of the object.
            object selObject = uiTypeAdapter.SelectedObject;
            object[] selArray = { selObject };
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(selObject);

            foreach(PropertyDescriptor propDesc in properties) {
                if(propDesc != null) {
                    // Iterate through the components of the copy and check if one of them is equal
                    //  to the property name.
                    for(int i = 0; i < copiedObj.Controls.Count; i++) {
                        UITypeControlBase uiTypeCtrl = copiedObj.Controls[i] as UITypeControlBase;

                        if(uiTypeCtrl != null && uiTypeCtrl.Tag != null) {
                            string ctrlName = uiTypeCtrl.Tag.ToString();

                            try {
                                // Initialize for each component of ui type the corresponding data.
                                if(ctrlName == propDesc.Name) {
                                    uiTypeCtrl.InitializeHmiData(
                                        selObject, selArray, ctrlName, uiTypeAdapter.Context);
                                }
                            }
                            catch(Exception e) {
                                CheckRethrowGlobalExceptions(this, e);
                            }
                        }
                    }   // for(int i = 0; i < copiedObj.Controls.Count; i++)
                }
            }   // foreach(PropertyDescriptor propDesc in properties)
        }

        /// <summary>
        /// Disposes all old controls - called when initializing and disposing.
        /// </summary>
        /// <param name="bDisposing">True if disposing.</param>
        private void DisposeOldControls(bool bDisposing) {
            // Events are blocked during teardown and the previous state is restored afterwards,
            // because this method is also called in the middle of an edit.
            bool bOldBlockEvents = bBlockEvents;

            bBlockEvents = true;
            SuspendLayout();

            try {
                AttachDragDropEvents(false);
                HookObjectEvents(null, null);
                AttachHelpEvents(false);

                // Do Cleanup
                DisposeInPlaceControl(bDisposing);
                DisposeEditControl(bDisposing);
                DisposeEditorChooserButton(bDisposing);
                DisposeEditButton(bDisposing);
                DisposePictureBox(bDisposing);
                DisposeEditPanel(bDisposing);
            }
            finally {
                ResumeLayout();
                bBlockEvents = bOldBlockEvents;
            }
        }

        /// <summary>
        /// Detaches all necessary handlers, fixes focus and releases the inplace control. Called in dispose 
        /// or new init.
        /// </summary>
        /// <param name="bDisposing">True if currently disposing.</param>
        private void DisposeInPlaceControl(bool bDisposing) {
            if(inPlaceControl != null) {
                inPlaceControl.ValueChanged -= new EventHandler(OnInPlaceControlValueChanged);

                IKeyPressed iHandleKeyPressed = inPlaceControl as IKeyPressed;
                if(iHandleKeyPressed != null) {
                    iHandleKeyPressed.KeyPressed -= new KeyEventHandler(InPlaceControlKeyPressedEvent_Handler);
                }

                PControl inPlaceControlResource = inPlaceControl as PControl;
                if(inPlaceControlResource != null) {
                    // Fix focus issues. When new initialized it should stay always focused!
                    FixFocus(inPlaceControlResource);
                    if(Controls.Contains(inPlaceControlResource)) {
                        Controls.Remove(inPlaceControlResource);
                    }
                    inPlaceControlResource.Dispose();
                }
                inPlaceControl = null;
            }
        }

        /// <summary>
        /// Disposes an open edit button.
        /// </summary>
        /// <param name="bDisposing">True if disposing</param>
        private void DisposeEditButton(bool bDisposing) {
            if(editButton != null) {
                FixFocus(editButton);
                if(Controls.Contains(editButton)) {
                    Controls.Remove(editButton);
                }
                editButton.Dispose();
                editButton = null;
            }
        }

        /// <summary>
        /// Disposes the edit and multi editor chooser.
        /// </summary>
        /// <param name="bDisposing">True if disposing.</param>
        private void DisposeEditorChooserButton(bool bDisposing) {
            if(multiChooserButton != null) {
                // While the editor is being switched, the chooser button is kept so the user's
                // pending choice is preserved. It is removed only on real disposal.
                if(bDisposing ||  !bIsEditorChanging) {
                    FixFocus(multiChooserButton);
                    if(Controls.Contains(multiChooserButton)) {
                        Controls.Remove(multiChooserButton);
                    }
                    multiChooserButton.Dispose();
                    multiChooserButton = null;
                }
            }
        }

        /// <summary>
        /// Disposes the text box for textual edit support.
        /// </summary>
        /// <param name="bDisposing">True if disposing.</param>
        private void DisposeEditControl(bool bDisposing) {
            if(editControl != null) {
                RemoveAutoCompletionSupport();
                if(editPanel != null && editPanel.Controls.Contains(editControl)) {
                    FixFocus(editPanel);
                    editPanel.Controls.Remove(editControl);
                }
                else if(Controls.Contains(editControl)) {
                    FixFocus(editControl);
                    Controls.Remove(editControl);
                }
                editControl.Dispose();
                editControl = null;
            }
        }

        /// <summary>
        /// Disposes and closes the edit panel.
        /// </summary>
        /// <param name="bDisposing">True if disposing.</param>
        private void DisposeEditPanel(bool bDisposing) {
            if(editPanel != null) {
                FixFocus(editPanel);
                if(Controls.Contains(editPanel)) {
                    Controls.Remove(editPanel);
                }
                editPanel.Dispose();
                editPanel = null;
            }
        }

        /// <summary>
        /// Disposes and clears the picture box control.
        /// </summary>
        /// <param name="bDisposing">True if disposing.</param>
        private void DisposePictureBox(bool bDisposing) {
            if(editPictureBox != null) {
                // FixFocus is called on the panel, not the picture box, because the picture box
                // has TabStop false and only the panel can hold focus.
                FixFocus(editPanel);
                if(editPanel != null && editPanel.Controls.Contains(editPictureBox)) {
                    editPanel.Controls.Remove(editPictureBox);
                }
                editPictureBox.Image = null;
                editPictureBox.Dispose();
                editPictureBox = null;
            }
        }


        /// <summary>
        /// Fixes a focusControl if it's focussed while it is about to be disposed.
        /// </summary>
        /// <param name="checkControl">The control to be checked.</param>
        private void FixFocus(PControl checkControl) {
            // Disposing a focused child would drop the focus. It is therefore moved to the
            // previous control first, or to this control.
            if(checkControl != null && !checkControl.IsDisposed && checkControl.ContainsFocus) {
                PControl next = GetNextControl(checkControl, false);
                if(next != null) {
                    next.Focus();
                }
                else {
                    Focus();
                }
            }
        }

        /// <summary>
        /// Called when ProjectExplorer wants to show Expanded Keys.
        /// </summary>
        /// <param name="bIsDynamics">True if we're on a Dynamics Object.</param>
        /// <param name="mySelectedObject">The Object which is being edited/viewed
        ///		by HMIExplorer. Objects are always derived from hmiobject.</param>
        /// <param name="mySelectedObjects">an Array of objects which represents the Object's parent
        ///		up to the root (Top down).</param>
        /// <param name="propertyName">The name of the currenlty selected Property</param>
        /// <param name="utahContext">The Context in which the property should be examined.</param>
        public void InitializeHmiData(bool bIsDynamics, object mySelectedObject, object[] mySelectedObjects, String propertyName, IContext utahContext) {
            InitializeHmiData(mySelectedObject, mySelectedObjects, propertyName, utahContext, bIsDynamics, true, false);
        }

        /// <summary>
        /// Called when ProjectExplorer wants to show Expanded Keys.
        /// </summary>
        /// <param name="mySelectedObject">The Object which is being edited/viewed
        ///		by HMIExplorer. Objects are always derived from hmiobject.</param>
        /// <param name="mySelectedObjects">an Array of objects which represents the Object's parent
        ///		up to the root (Top down).</param>
        /// <param name="propertyName">The name of the currenlty selected Property</param>
        /// <param name="utahContext">The Context in which the property should be examined.</param>
        /// <param name="bIsDynamics">True if ui type control is on HMIDynamics Object, FALSE otherwise</param>
        /// <param name="bHookDragDropAndRenamed">True indicates that drag drop and object renamed events are attached.</param>
        /// <param name="bInGrid">True indicates that InplaceEditor is displayed on the HMI-Explorer</param>
        private void InitializeHmiData(object mySelectedObject, object[] mySelectedObjects, String propertyName, IContext utahContext, bool bIsDynamics, bool bHookDragDropAndRenamed, bool bInGrid) {
            if(!IsDisposed) {
                bool bNeedRecreateOnInit = true;

                try {
                    SuspendLayout();
                    try {
                        // Set the initialization flag to true to suppress notifications
                        //	while we populate
                        isInitializing++;

                        bIsInGrid = bInGrid;

                        // see, if we really need a recreate or all controls we can save.
                        if(uiTypeAdapter != null) {
                            bNeedRecreateOnInit = NeedRecreateOnInitialize(uiTypeAdapter.SelectedObject,
                                                                           uiTypeAdapter.SelectedObjects,
                                                                           mySelectedObject,
                                                                           mySelectedObjects,
                                                                           uiTypeAdapter.Context,
                                                                           utahContext);
                        }

                        if(bNeedRecreateOnInit)     
                        {
                            DisposeOldControls(false);
                        }
                        isDynamicsObject = bIsDynamics;

                        borderStyle = BorderStyle.FixedSingle;

                        try {
                            // Remember what object we've handling
                            uiTypeAdapter.Context = utahContext;
                            uiTypeAdapter.PropertyName = propertyName;
                            SetSelectedObjectOrObjectArray(mySelectedObject, mySelectedObjects);

                            // evaluate special cases: don't evaluate if null
                            if(mySelectedObject != null) {
                                GetEditorAndConverter();
                            }
                            bIsEnumProperty = false;
                            if(uiTypeAdapter.SelectedObject != null && uiTypeAdapter.PropertyDescriptor != null) {
                                bIsEnumProperty = (null != uiTypeAdapter.PropertyDescriptor.PropertyType
                                    && uiTypeAdapter.PropertyDescriptor.PropertyType.IsEnum);
                            }

                            customEditButtonResourceType = null;
                            customEditButtonResourceId = null;
                            customEditButtonHelpString = null;

                            // Evaluate resource of custom edit button of ui type editor.
                            if(TypeEditor is ICustomEditButton) {
                                ICustomEditButton customEditButton = TypeEditor as ICustomEditButton;
                                if(customEditButton != null) {
                                    customEditButtonResourceType =  customEditButton.ResourceType(uiTypeAdapter);
                                    if(null != customEditButtonResourceType) {
                                        customEditButtonResourceId = customEditButton.ButtonId(uiTypeAdapter);
                                        String customEditButtonTooltipId = customEditButton.ToolTipId(uiTypeAdapter);
                                        if(!string.IsNullOrEmpty(customEditButtonTooltipId)) {
                                            ResourceManager rm = null;
                                            try {
                                                rm = new ResourceManager(
                                                    customEditButtonResourceType);
                                                customEditButtonHelpString = rm.GetString(customEditButtonTooltipId);
                                            }
                                            catch(MissingManifestResourceException) {
                                                customEditButtonHelpString = string.Empty;
                                            }
                                            finally {
                                                rm = null;
                                            }
                                        }
                                    }
                                }
                            }   // if(TypeEditor is ICustomEditButton)

                            // Changed for better performance. As the dynamics GCProp can also call InitializeHmiData we
                            // should not attach the drag drop events again!
                            if(bHookDragDropAndRenamed) {
                                AttachDragDropEvents(true);
                            }
                        }
                        catch(Exception e) {
                            CheckRethrowGlobalExceptions(this, e);
                        }
                        finally {
                            // This finally block also runs after a failed editor setup, so event
                            // hooks, enabled state and IME mode always reflect the new selection.
                            HookObjectEvents(this.propertyValue, UtahContext);
                            EnableAndFocusControls(true);
                            UpdateKeyboardAndIMEMode(uiTypeAdapter.PropertyDescriptor);
                        }
                    }
                    finally {
                        // Turn off initializing (notifications on)
                        isInitializing--;
                        // The counter is clamped at zero. An unbalanced decrement elsewhere would
                        // otherwise block notifications forever.
                        if(0 > isInitializing) {
                            isInitializing = 0;
                        }
                        UpdateInputConstraints();
                    }
                }
                finally {
                    ResumeLayout(true);
                }
            }
        }


        /// <summary>
        /// Determines whether all components should be recreated in InitializeHmiData()
        /// i.e. compares selected objects and uses IContext to determine whether we're 
        /// in the same project -> if not we need to recreate the controls.
        /// </summary>
        /// <param name="oldSelObject">The previously seleced object.</param>
        /// <param name="oldSelObjects">The previously seleced objects.</param>
        /// <param name="newSelObject">The new seleced object.</param>
        /// <param name="newSelObjects">The new seleced objects.</param>
        /// <param name="oldContext">The old context.</param>
        /// <param name="newContext">The new context.</param>
        /// <returns></returns>
        protected virtual bool NeedRecreateOnInitialize(object oldSelObject, object[] oldSelObjects, object newSelObject, object newSelObjects, IContext oldContext, IContext newContext) {
            // no special handling: recreate everything it changed.
            bool bNeedRecreateOnInit = true;

            // The controls are kept when the same object is selected again, or when another object
            // is selected in the same context. A context change with both objects non-null
            // recreates the controls only if an inplace control exists. A change from or to null
            // always recreates them.
            if(oldSelObject != newSelObject) {
                if(oldSelObject != null && newSelObject != null) {
                    if(oldContext == newContext) {
                        bNeedRecreateOnInit = false;
                    }
                    else {
                        bNeedRecreateOnInit = inPlaceControl != null;       // InPlaceSupport
                    }
                }
            }   // we selected another object again or the context changed .. recreate
            else {
                bNeedRecreateOnInit = false;    // okay, keep the old one!
            }

            return bNeedRecreateOnInit;
        }


        /// <summary>
        /// Updates keyboard and ime mode using the control an property attributes.
        /// </summary>
        /// <param name="propertyDescriptor">The property which should be analyzed.</param>
        private void UpdateKeyboardAndIMEMode(PropertyDescriptor propertyDescriptor) {
            if(propertyDescriptor != null && editControl != null && editControl.Enabled && !editControl.ReadOnly) {
                // set the control attribute from the property attributes.
                AttributeCollection attributes = propertyDescriptor.Attributes;
                if(attributes != null && 0 < attributes.Count) {
                    for(int i = 0; i < attributes.Count; i++) {
                        RequiredKeyboardAndImeModeAttribute iMEKeyboardAttribute = attributes[i]
                            as RequiredKeyboardAndImeModeAttribute;
                        if(iMEKeyboardAttribute != null) {
                            editControl.IMEAndKeyboardAttribute = iMEKeyboardAttribute;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns user input constraints for properties HmiObjectHandle.Name otherwise null.
        /// </summary>
        /// <returns>User input constraints or null.</returns>
        private IUserInputConstraints GetHmiObjectHandlePropertyNameConstraints() {
            if(uiTypeAdapter != null && uiTypeAdapter.PropertyDescriptor != null && !string.IsNullOrEmpty(uiTypeAdapter.PropertyName)
                && uiTypeAdapter.PropertyDescriptor.PropertyType == typeof(HmiObjectHandle)) {
               // Handle-typed properties fall back to name rules: the name service's dead
               // characters and a maximum length of 128.
               return new BasicUserInputConstraints(NameServiceGlobal.DeadCharacters, 128);
            }
            return null;
        }

        /// <summary>
        /// Tell the inplace ui type editor control about the HmiObject property restrictions
        /// like e.g. for an integer the min and max allowed values
        /// </summary>
        public void UpdateInputConstraints() {
            // Constraints are computed only outside initialisation, only with a selection, and
            // only when some editor can actually take input.
            if(isInitializing == 0 && uiTypeAdapter.SelectedObjects != null && uiTypeAdapter.SelectedObjects.Length != 0) {
                if((editControl != null && editControl.UserCanEdit) || (base.Enabled && inPlaceControl is IInPlaceUICues)) {
                    // if a constraint could be determined:
                    bool bOneValidConstraint = false;

                    // First get the default input constraint.
                    IUserInputConstraints defaultInputConstraint = DefaultInputConstraint();

                    // Then the user input constraints from the objects.
                    IPropertyValid[] iPropertyValidArray = IPropertyValidFromObjects(uiTypeAdapter.SelectedObjects);

                    // An array holding constraints specified by all objects
                    IUserInputConstraints[] constraintArray = null;

                    if(iPropertyValidArray != null) {
                        // Slot 0 is reserved for the default type constraint. Slots 1..n hold the
                        // constraints from each selected object. Example: three objects give an
                        // array of length 4. Entries may be null.
                        constraintArray = new IUserInputConstraints[iPropertyValidArray.Length + 1];
                        if(defaultInputConstraint != null) {
                            constraintArray[0] = defaultInputConstraint;
                            bOneValidConstraint = true;
                        }

                        for(int i = 0 ; i < iPropertyValidArray.Length ; i++) {
                            if(iPropertyValidArray[i] != null) {
                                constraintArray[i + 1] = iPropertyValidArray[i].GetUserInputConstraints(uiTypeAdapter.PropertyName);
                            }
                            else {
                                constraintArray[i + 1] = null;
                            }
                            if(constraintArray[i + 1] != null) {
                                bOneValidConstraint = true;
                            }
                        }
                    }
                    // If we found no specific constraints
                    // take default input constraint (if given)
                    else if(defaultInputConstraint != null) {
                        constraintArray = new IUserInputConstraints[1];
                        constraintArray[0] = defaultInputConstraint;
                        bOneValidConstraint = true;
                    }

                    // if we did not found any constraint yet
                    // check whether we are dealing with an HmiObjectHandle.Name property
                    if(!bOneValidConstraint)
                    {
                        IUserInputConstraints hmiObjectHandlePropertyNameConstraint =
                            GetHmiObjectHandlePropertyNameConstraints();
                        if(hmiObjectHandlePropertyNameConstraint != null)
                        {
                            constraintArray = new IUserInputConstraints[1];
                            constraintArray[0] = hmiObjectHandlePropertyNameConstraint;
                            bOneValidConstraint = true;
                        }
                    }

                    // if there are no constraints defined
                    // - there is no sense in comparing just null values..
                    if(!bOneValidConstraint) {
                        constraintArray = null;
                    }

                    // if edit box is present
                    if(editControl != null) {
                        editControl.UserInputConstraints = constraintArray;
                    }

                    // if inplace editing is supported
                    IInPlaceUICues iInPlaceUICues = inPlaceControl as IInPlaceUICues;
                    if(iInPlaceUICues != null) {
                        iInPlaceUICues.UserInputConstraints = constraintArray;
                    }
                }   // if editBox is ment to be used
            }
        }

        /// <summary>
        /// Creates a default input constraint for the property type if the property object type is enabled for input constraints.
        /// This implementation works for integer types.
        /// </summary>
        /// <returns>A valid input constraint.</returns>
        private IUserInputConstraints DefaultInputConstraint() {
            IUserInputConstraints defaultInputConstraint = null;
            if(uiTypeAdapter != null && uiTypeAdapter.PropertyDescriptor != null && !string.IsNullOrEmpty(uiTypeAdapter.PropertyName)) {
                Type propertyType = uiTypeAdapter.PropertyDescriptor.PropertyType;
                if(propertyType == typeof(System.Int16) || propertyType == typeof(System.Int32) || propertyType == typeof(System.Int64)
                    || propertyType == typeof(System.UInt16) || propertyType == typeof(System.UInt32) || propertyType == typeof(System.UInt64)) {
                    // get the object's proxy (here we accept only hmi device proxies, no further chaining at present)
                    IHmiDeviceProxy hmiDeviceProxy = HmiObjectHelper.IHmiDeviceProxyFromObject(uiTypeAdapter.SelectedObject);
                    if(hmiDeviceProxy != null && uiTypeAdapter.PropertyName != null) {
                        // get min and max value
                        PropertyResults minResult = PropertyResults.Ok;
                        PropertyResults maxResult = PropertyResults.Ok;

                        object minValue = hmiDeviceProxy.GetMinValue(uiTypeAdapter.PropertyName, out minResult);
                        object maxValue = hmiDeviceProxy.GetMaxValue(uiTypeAdapter.PropertyName, out maxResult);

                        // Integer properties get a range only when the device proxy supplies both
                        // a minimum and a maximum successfully.
                        if(maxResult == PropertyResults.Ok && minResult == PropertyResults.Ok) {
                            // create input constraint object
                            defaultInputConstraint = new BasicUserInputConstraints(propertyType, minValue, maxValue);
                        }
                    }
                }
                else if(propertyType == typeof(System.Double) || propertyType == typeof(System.Single)) {
                    // In this case we use the standard
                    // input constraints like a floating point number with 3 decimal places.
                    defaultInputConstraint = new BasicUserInputConstraints(propertyType);
                }
            }
            return defaultInputConstraint;
        }

        /// <summary>
        /// Gets called by Project Explorer when the user performs a refresh.
        /// This function uses the currently selected object and its property
        /// and loaded the property's information into the control.
        /// </summary>
        /// <param name="mySelectedObject">The Object which is being edited/viewed
        ///		by HMIExplorer. Objects are always derived from hmiobject.</param>
        /// <param name="mySelectedObjects">an Array of objects which represents the Object's parent
        ///		up to the root (Top down).</param>
        /// <param name="myPropertyName">The name of the currently selected Property</param>
        /// <param name="context">The context in which to evaluate the data.</param>
        public void InitializeHmiData(object mySelectedObject, object[] mySelectedObjects, String myPropertyName, IContext context) {
            InitializeHmiData(false, mySelectedObject, mySelectedObjects, myPropertyName, context);
        }

        /// <summary>
        /// Refresh the content of the control. 
        /// </summary>
        /// <param name="mySelectedObject">The Object which is being edited/viewed
        ///		by HMIExplorer. Objects are always derived from hmiobject.</param>
        /// <param name="mySelectedObjects">an Array of objects which represents the Object's parent
        ///		up to the root (Top down).</param>
        public void RefreshContent(object mySelectedObject, object[] mySelectedObjects) {
            if(!IsDisposed) {
                AttachDragDropEvents(true);         // required for old behavior: InPlaceFacility initialization resulted in Project/Device non-editable.
                SetSelectedObjectOrObjectArray(mySelectedObject, mySelectedObjects);
                RefreshContent();
            }
        }


        /// <summary>
        /// Refresh the content of the control. Normally, the seleced object/objects have already set, so just
        /// work with these values.
        /// </summary>
        public void RefreshContent() {
            // The inRefreshContent flag prevents recursion. Start on an inplace control, or Text
            // assignments, can raise events that would call RefreshContent again.
            if(!IsDisposed && !inRefreshContent) {
                if(uiTypeAdapter != null && uiTypeAdapter.SelectedObject != null && uiTypeAdapter.PropertyDescriptor != null) {
                    inRefreshContent = true;

                    // A refresh re-synchronises with the model, so the Tab-leave counter and a
                    // pending refresh-on-leave are reset.
                    userLeaveCount = 0;
                    bRefreshOnLeave = false;

                    try {
                        // before writting properties, refresh the property value.
                        object oldPropVal = this.propertyValue;
                        try {
                            if(uiTypeAdapter.PropertyDescriptor.PropertyType == typeof(Image)) {
                                this.propertyValue = null;
                            }
                            else {
                                this.propertyValue = uiTypeAdapter.PropertyDescriptor.GetValue(uiTypeAdapter.SelectedObject);
                            }
                        }
                        catch(Exception e) {
                            CheckRethrowGlobalExceptions(this, e);
                        }
                        // The editor image is redrawn only if the value changed both by Equals and
                        // by reference. A null old value skips the redraw.
                        if(oldPropVal != null && !oldPropVal.Equals(this.propertyValue) && this.propertyValue != oldPropVal) {
                            RefreshEditorImage(false);
                        }

                        // After a refresh, the original and stored values equal the model value.
                        // Undo and change detection then measure edits from this point.
                        this.originalPropertyValue = this.propertyValue;
                        this.storedPropertyValue = this.propertyValue;

                        if(editControl != null) {
                            editControl.Text = ObjectDataToString(this.propertyValue);
                            editControl.Modified = false;
                        }

                        if(inPlaceControl != null) {
                            PControl inPlaceControlResource = inPlaceControl as PControl;

                            if((inPlaceControlResource != null && !inPlaceControlResource.IsDisposed)
                                || inPlaceControlResource == null) {
                                IControlDisplayLabel iCDL = inPlaceControlResource as IControlDisplayLabel;
                                if(iCDL != null) {
                                    iCDL.Text = this.Text;
                                    iCDL.TextAlign = textAlign;
                                    iCDL.ControlAlign = controlAlign;
                                }

                                inPlaceControl.Start(uiTypeAdapter, uiTypeAdapter.Context, this.propertyValue);
                            }
                        }
                    }
                    catch(Exception e) {
                        CheckRethrowGlobalExceptions(this, e);
                    }
                    finally {
                        // Hooks, enabled state and constraints are updated in the finally block,
                        // so a failing GetValue still leaves a consistent control.
                        inRefreshContent = false;

                        HookObjectEvents(this.propertyValue, UtahContext);
                        EnableAndFocusControls(false);
                        UpdateInputConstraints();
                    }
                }
            }
        }


        /// <summary>
        /// Refresh the content of the control with a pseudo property value.
        /// </summary>
        /// 
        /// <param name="newPropertyValue">new property value (e.g. ReadOnly is
        /// a string but we use a combobox which needs a localized value.</param>
        public void RefreshContentReplacingPropertyValue(object newPropertyValue) {
            // This does not check IsDisposed, unlike RefreshContent.
            if(!inRefreshContent) {
                if(uiTypeAdapter != null) {
                    inRefreshContent = true;

                    userLeaveCount = 0;
                    bRefreshOnLeave = false;

                    try {
                        // before writting properties, refresh the property value.
                        object oldPropVal = this.propertyValue;
                        this.propertyValue = newPropertyValue;
                        if(oldPropVal != null && !oldPropVal.Equals(this.propertyValue) && this.propertyValue != oldPropVal) {
                            RefreshEditorImage(false);
                        }

                        this.originalPropertyValue = this.propertyValue;
                        this.storedPropertyValue = this.propertyValue;

                        if(editControl != null) {
                            editControl.Text = ObjectDataToString(this.propertyValue);
                            editControl.Modified = false;
                        }

                        if(inPlaceControl != null) {
                            inPlaceControl.Start(uiTypeAdapter, uiTypeAdapter.Context, this.propertyValue);
                        }
                    }
                    catch(Exception e) {
                        CheckRethrowGlobalExceptions(this, e);
                    }
                    finally {
                        inRefreshContent = false;

                        HookObjectEvents(this.propertyValue, UtahContext);
                        EnableAndFocusControls(false);
                        UpdateInputConstraints();
                    }
                }
            }
        }

        /// <summary>
        /// Transfers focus to the UI type control editor component.
        /// </summary>
        public void FocusComponent() {
            if(Visible) {
                if(editControl != null && editControl.Visible && editControl.Enabled) {
                    editControl.Focus();
                }
                else if(inPlaceControl != null) {
                    inPlaceControl.FocusInternal();
                }
                else if(editButton != null) {
                    Focus();
                }
                else {
                    Focus();
                }
                if(!ContainsFocus) {
                    Focus();
                }
                CheckFocus();
            }
        }

        /// <summary>
        /// Event raised when the UI type control terminates editing.
        /// </summary>
        public event EventHandler EditTerminated;


        /// <summary>
        /// Called by Type Editor when it wants to terminate the Edit.
        /// </summary>
        virtual public void OnEditTerminated() {
            // terminate any inplace editors...
            if(inPlaceControl is Control) {
                // tell the control to throw this OnLostFocus event
                inPlaceControl.End();
            }
            else {
                CloseDropDown();        // in all site implementations.
            }

            // From here on, focus-lost and click callbacks from the sub controls are ignored. This
            // stops them from starting a second commit while editing is being torn down.
            bBlockEvents = true;

            // Perform action if we are not currently validating "manually"
            // this will cause a Refresh, so don't update again.
            if(!IsPerformingTask) {
                try {
                    ValidateAndCommitChanges(ValidateCommitReason.EditTerminated);
                }
                catch(Exception e) {
                    CheckRethrowGlobalExceptions(this, e);
                }
                // After the commit, the original and stored values are aligned with the current
                // value. A later Escape or UndoChanges therefore restores this committed value,
                // not the value from before editing began.
                originalPropertyValue = this.propertyValue;
                storedPropertyValue = this.propertyValue;

                TriggerReadyToDispose();
            }
            else {
                performingTask.ReceivedOnEditTerminated = true;
                AddInfoMessageToLogFile(this, "Received OnEditTerminated, but still performing some task!");
            }
        }

        /// <summary>
        /// Called after performing the current task on Terminate Edit.
        /// </summary>
        virtual protected void OnEditTerminatedAfterPerformingTask() {
            bBlockEvents = true;
            TriggerReadyToDispose();
        }

        /// <summary>
        /// Gets editor chooser.
        /// </summary>
        internal EditorChooser EditorChooser
        {
            get {
                return multiEditorChooser;
            }
        }

        #endregion Constructors / Destructor / Initialization

        #region General Construction Code

        /// <summary>
        /// Creates sub controls.
        /// </summary>
        private void InitializeComponents() {
            SuspendLayout();
            Font = FontMetrics.DefaultFont;

            try {

                if(multiEditorChooser != null && multiEditorChooser.MultipleTypesDefined) {
                    AddMultiChooserButton();
                    if(!multiEditorChooser.IsDisabledTypeSelected) {
                        if(UITypeEditorEditStyle.None == EditStyle) {
                            if(!AddInPlaceControl()) {
                                AddEditPanel();
                            }
                        }
                        else {
                            AddEditButton(false);
                            AddEditPanel();
                        }
                    }
                }
                else {
                    if(TypeEditor != null) {
                        switch(EditStyle) {
                        case UITypeEditorEditStyle.None:
                            if(AddInPlaceControl()) {
                                if((TypeEditor is IInplaceControl) && inPlaceControl != null && inPlaceControl.RequireAdditionalEditor) {
                                    // add just the button.
                                    AddEditButton(true);
                                }

                                // DynamicsHelper: directly pass the propertyValue to the control
                                if(isDynamicsObject && uiTypeAdapter != null && uiTypeAdapter.SelectedObject != null) {
                                    propertyValue = uiTypeAdapter.SelectedObject;
                                    originalPropertyValue = propertyValue;
                                    storedPropertyValue = propertyValue;

                                    inPlaceControl.Start(uiTypeAdapter, uiTypeAdapter.Context, propertyValue);
                                }
                            }
                            else {
                                DisposeEditButton(false);
                                AddEditPanel();
                            }
                            break;
                        case UITypeEditorEditStyle.DropDown:
                            AddEditButton(false);
                            // The internal image editor shows only its button, with no panel.
                            if(TypeEditor.ToString() != "Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIInternalImageEditor") {
                                AddEditPanel();
                            }
                            break;
                        case UITypeEditorEditStyle.Modal:
                            AddEditButton(false);
                            AddEditPanel();
                            break;
                        }
                    }
                    else {
                        AddEditPanel();             // default..
                    }
                }
            }
            catch(Exception e) {
                CheckRethrowGlobalExceptions(this, e);
            }
            finally {
                ResumeLayout(false);
                bBlockEvents = false;
            }

            // Always create everything, then do attach and re-attaching.
            AttachHelpEvents(true);
            RefreshAutoCompletionSupport();
        }

        #endregion General Construction Code

        #region Controls Creation and Disposal

        /// <summary>
        /// Adds a panel control which is used to display a picturebox control and
        /// a text edit control. The panel has a minimum height.
        /// </summary>
        private void AddEditPanel() {
            propertyValue = originalPropertyValue;

            // if there is no editor around, directly add an edit box instead.
            if(TypeEditor == null || !TypeEditor.GetPaintValueSupported()) {
                AddEditBox();
            }
            else {
                int nMultiChooserButtonWidth = 0;
                if(multiChooserButton != null) {
                    nMultiChooserButtonWidth = multiChooserButton.Width;
                }
                int nEditButtonWidth = 0;
                if(editButton != null) {
                    nEditButtonWidth = editButton.Width;
                }

                // add a new panel, if it does not exist.
                if(editPanel == null) {
                    editPanel = new PPanel();
                    Controls.Add(editPanel);
                    editPanel.BorderStyle = BorderStyle.None;
                    editPanel.Font = this.Font;
                }
                Rectangle rcInitalEditable = ClientRectWithoutDecorator;
                editPanel.SuspendLayout();


                try {
                    // set the border style for the panel.
                    editPanel.SetBounds(
                        rcInitalEditable.Left + nMultiChooserButtonWidth,
                        rcInitalEditable.Top,
                        rcInitalEditable.Width - nMultiChooserButtonWidth
                        - (EditStyle != UITypeEditorEditStyle.None ? nEditButtonWidth : 0),
                        rcInitalEditable.Height);

                    // now add the two controls to the panel
                    Rectangle rc = editPanel.ClientRectangle;

                    // create the image box.
                    if(editPictureBox == null) {
                        editPictureBox = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.PictureBox();
                        editPictureBox.BorderStyle = pictureBoxBorderStyle;
                        editPictureBox.TabStop = false;
                        editPictureBox.TabIndex = 0;
                    }
                    // The picture box is centred against the font height. Example: height 20 and
                    // font height 13 give top 2.
                    editPictureBox.SetBounds(2, rc.Top + (rc.Height - this.Font.Height) / 2 - 1,
                        pictureBoxSize.Width, pictureBoxSize.Height);
                    RefreshEditorImage(true);

                    // add the edit control.
                    if(editControl == null) {
                        editControl = new TypeControlTextBox(this);
                        editControl.TabStop = true;
                        editControl.Enabled = bOutsideEditEnabled;
                        editControl.BackColor = PropertyValidBackColor;
                        editControl.Name = "editControl";
                        editControl.TabIndex = 2;
                        editControl.TextAlign = HorizontalAlignment.Left;

                    }
                    editControl.Text = ObjectDataToString(originalPropertyValue);
                    editControl.Modified = false;

                    editControl.SetAutotestInfo(CreateAutotestInfo("EDIT_"));

                    if(showValue) {
                        // Example with the default 23x16 picture box: the text starts 28 pixels
                        // in, and its width is the panel width minus 21.
                        editControl.SetBounds(rc.Left + pictureBoxSize.Width + 5, rc.Top + (rc.Height - this.Font.Height) / 2 - 1,
                            rc.Width - pictureBoxSize.Height - 5, rc.Height);
                    }
                    else {
                        editControl.Visible = false;
                    }

                    // set the height for the parent control so it matches.
                    if(autoHeight) {
                        Height = editPanel.Height;
                    }

                    // add the controls to the panel.
                    if(!editPanel.Controls.Contains(editControl)) {
                        editPanel.Controls.Add(editControl);
                    }

                    if(!editPanel.Controls.Contains(editPictureBox)) {
                        editPanel.Controls.Add(editPictureBox);
                    }
                }
                finally {
                    editPanel.ResumeLayout(false);
                }
            }
        }

        /// <summary>
        /// Adds a simple text box to the control. The text displayed uses the
        /// converter to convert the property to a string.<br></br>
        /// </summary>
        private void AddEditBox() {
            bool bIsFirstCreation = false;

            // Create the controls.
            if(editControl == null) {
                bIsFirstCreation = true;
                editControl = new TypeControlTextBox(this);
                editControl.TabStop = true;
                editControl.Enabled = bOutsideEditEnabled;
                editControl.BackColor = PropertyValidBackColor;
                editControl.TabIndex = 1;
                editControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            }

            // Check any bounds of the textbox.
            AdaptEditControlBounds();

            // assign the text to the text box.
            editControl.Text = ObjectDataToString(originalPropertyValue);
            editControl.Modified = false;

            editControl.SetAutotestInfo(CreateAutotestInfo("EDIT_"));

            if(bIsFirstCreation) {
                SuspendLayout();
                BackColor = editControl.BackColor;
                Controls.Add(editControl);
                ResumeLayout(false);
            }
        }

        /// <summary>
        /// Removes and initializes autocompletion support for editControl.
        /// </summary>
        private void RefreshAutoCompletionSupport() {
            RemoveAutoCompletionSupport();
            InitializeAutoCompletionSupport();
        }

        /// <summary>
        /// Removes auto completion support.
        /// </summary>
        private void RemoveAutoCompletionSupport() {
            if(editControl != null && editControl.SolutionProvider != null) {
                editControl.SolutionProvider.TypeDescriptorContext = null;
                editControl.SolutionProvider.CompletionType = null;
                editControl.SolutionProvider = null;
                editControl.FinishProvider = null;
            }
        }

        /// <summary>
        /// Initializes auto completion support.
        /// </summary>
        private void InitializeAutoCompletionSupport() {
            if(editControl != null && TypeEditor != null) {
                editControl.SolutionProvider = TypeEditor as IAutoCompletionSolutionProvider;
                if(editControl.SolutionProvider == null) {
                    // Additionally support IServiceProvider if TypeEditor implements it (see ISGraphUIObjectPickerEditor).
                    IServiceProvider serviceProvider = TypeEditor as IServiceProvider;
                    if(serviceProvider != null) {
                        editControl.SolutionProvider = serviceProvider.GetService(
                            typeof(IAutoCompletionSolutionProvider)) as IAutoCompletionSolutionProvider;
                    }
                }

                if(editControl.SolutionProvider != null) {
                    editControl.FinishProvider = this;
                    editControl.SolutionProvider.TypeDescriptorContext = uiTypeAdapter;

                    // Update the rest.
                    UpdateAutoCompletionSolutionProvider();
                }
            }
        }

        /// <summary>
        /// Updates the auto completion solution provider.
        /// </summary>
        virtual protected void UpdateAutoCompletionSolutionProvider() {
            if(editControl != null && uiTypeAdapter != null) {
                IAutoCompletionSolutionProvider solutionProvider = editControl.SolutionProvider;

                if(solutionProvider != null) {
                    solutionProvider.AdditionalSelector = null;
                    solutionProvider.SolutionValidCallback = null;

                    if(multiEditorChooser != null) {
                        solutionProvider.CompletionType = multiEditorChooser.DefaultType;
                        solutionProvider.AdditionalSelector = multiEditorChooser.AdditionalSelector;

                        if(Siemens.Welrator.Hmi.Utah.Common.Base.ValidationStyle.IntellisenseCompatible == multiEditorChooser.ValidationStyle
                            || Siemens.Welrator.Hmi.Utah.Common.Base.ValidationStyle.Both == multiEditorChooser.ValidationStyle) {
                            solutionProvider.SolutionValidCallback = IPropertyValidFromObjects(uiTypeAdapter.SelectedObjects);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an edit button with the correct style to the control.
        /// </summary>
        /// <param name="bAdditionalTypeEditor">True if it's an additional type editor.</param>
        private void AddEditButton(bool bAdditionalTypeEditor) {
            // align the button.
            Rectangle rect = ClientRectWithoutDecorator;

            // if not already created, create the default one.
            if(editButton == null) {
                editButton = new TypeControlOpenEditorButton(this);
                editButton.Size = new Size(EditButtonWidth, rect.Height);
                editButton.Location = new Point(rect.Left + rect.Width - editButton.Width, rect.Top);
                editButton.Dock = DockStyle.Right;
            }

            editButton.SetAutotestInfo(CreateAutotestInfo("BUTTON_"));

            // set edit button style according to type editor type: modal or dropdown
            if((null != customEditButtonResourceType) && !string.IsNullOrEmpty(customEditButtonResourceId)) {
                editButton.CustomResourceType = customEditButtonResourceType;
                editButton.CustomResourceButton = customEditButtonResourceId;
                editButton.EditorButtonStyle = OpenEditorButtonStyle.Custom;
            }
            else if(bIsEnumProperty) {
                editButton.EditorButtonStyle = OpenEditorButtonStyle.Enum;
            }
            else {
                switch(EditStyle) {
                case UITypeEditorEditStyle.Modal:
                    editButton.EditorButtonStyle = OpenEditorButtonStyle.Modal;
                    break;
                case UITypeEditorEditStyle.DropDown:
                    editButton.EditorButtonStyle = OpenEditorButtonStyle.DropDown;
                    break;
                default:
                    if(bAdditionalTypeEditor) {
                        editButton.EditorButtonStyle = OpenEditorButtonStyle.DropDown;
                    }
                    else {
                        editButton.EditorButtonStyle = OpenEditorButtonStyle.None;
                    }
                    break;
                }
            }

            if(!Controls.Contains(editButton)) {
                SuspendLayout();
                editButton.Visible = true;
                Controls.Add(editButton);

                // Re-Align the text control.
                AdaptEditControlBounds();

                ResumeLayout(true);
            }
        }

        /// <summary>
        /// Removes the edit button if present and re-aligns the edit control.
        /// </summary>
        private void RemoveEditButton() {
            if(editButton != null && Controls.Contains(editButton)) {
                Controls.Remove(editButton);
                AdaptEditControlBounds();
            }
        }

        /// <summary>
        /// Adds a multi chooser button
        /// </summary>
        private void AddMultiChooserButton() {
            // align the button.
            Rectangle rect = ClientRectWithoutDecorator;

            // if not already created, create the default one.
            if(multiChooserButton == null) {

                multiChooserButton = new TypeControlChooseEditorButton(this);
                multiChooserButton.BeginInit();
                multiChooserButton.TabStop = false;
                multiChooserButton.TabIndex = 2;
                multiChooserButton.Size = new Size(multiChooserButton.Width, rect.Height);
                multiChooserButton.Location = new Point(rect.Left, rect.Top);
                multiChooserButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;

                multiChooserButton.BackColor = Color.FromKnownColor(KnownColor.Control);
                multiChooserButton.ForeColor = Color.FromKnownColor(KnownColor.ControlText);

                multiChooserButton.SetSelectableTypes(multiEditorChooser.Types, UtahContext);
                multiChooserButton.EndInit();
            }

            // show it...
            if(multiChooserButton != null) {
                multiChooserButton.Visible = true;
                multiChooserButton.SetAutotestInfo(CreateAutotestInfo("MENU_"));
                if(!Controls.Contains(multiChooserButton)) {
                    Controls.Add(multiChooserButton);
                    // Re-Align the text control.
                    AdaptEditControlBounds();
                }
                if(!bIsEditorChanging) {
                    multiChooserButton.CurrentEditingType = multiEditorChooser.DefaultType;
                }
            }
        }

        /// <summary>
        /// Removes the multi chooser button.
        /// </summary>
        private void RemoveMultiChooserButton() {
            if(multiChooserButton != null && Controls.Contains(multiChooserButton)) {
                multiChooserButton.Visible = false;
                Controls.Remove(multiChooserButton);
                AdaptEditControlBounds();
            }
        }

        /// <summary>
        /// Aligns the edit control (text or special) to the client rect without decorator.
        /// </summary>
        protected virtual void AdaptEditControlBounds() {
            Rectangle rect = ClientRectWithoutDecorator;

            if(multiChooserButton != null && multiChooserButton.Visible == true) {
                rect.X += multiChooserButton.Width;
                rect.Width -= multiChooserButton.Width;
            }
            if(editButton != null && editButton.Visible) {
                rect.Width -= editButton.Width;
            }

            if(editPanel != null) {
                editPanel.SetBounds(rect.X, rect.Top, rect.Width, rect.Height);
            }

            if(editControl != null) {
                if(editPanel != null && editPanel == editControl.Parent) {
                    // we have a different layout to place the edit box.
                    rect = editPanel.ClientRectangle;
                    // Inside the panel, the text box starts to the right of the picture box.
                    rect.X = rect.X + ((editPictureBox != null) ? (editPictureBox.Left + editPictureBox.Width) : 0);
                    rect.Width = rect.Width - ((editPictureBox != null) ? (editPictureBox.Left + editPictureBox.Width) : 0);
                }

                // The text box is centred vertically, with the offset clamped at zero when the
                // font is taller than the area. Example: height 20 and font height 13 give offset
                // 3.
                int nHCentered = System.Math.Max(0, (rect.Height - this.Font.Height) / 2);
                editControl.SetBounds(rect.X + 2, rect.Top + nHCentered, rect.Width - 2 - 2, rect.Height - nHCentered);
            }
            else if(inPlaceControl != null) {
                PControl inPlaceControlResource = inPlaceControl as PControl;
                if(inPlaceControlResource != null) { // verification see InitializeComponents, inplaceControl supporting editing always is a Control.
                    // Some controls forward the OnResize to the inner complex control with the correct size!
                    //  Feasible: DropDownControl and inner mtbDropDownControl. SetBounds would overwrite the values again!
                    inPlaceControlResource.Location = rect.Location;

                    inPlaceControlResource.Size = rect.Size;
                }
            }
        }

        #endregion Controls Creation and Disposal


        #region Event Handlers / Event Code

        /// <summary>
        /// Re-aligns the inner controls after a new layout.
        /// </summary>
        /// <param name="lEvent">Layout event.</param>
        protected override void OnLayout(LayoutEventArgs lEvent) {
            base.OnLayout(lEvent);

            // New layout is done - update the inner of the control.
            AdaptEditControlBounds();
        }


        /// <summary>
        /// Performs the painting. Called by the framework.
        /// </summary>
        /// <param name="pe">Paint event.</param>
        protected override void OnPaint(PaintEventArgs pe) {
            if(!OnPaintControl(pe)) {
                base.OnPaint(pe);
            }
        }

        /// <summary>
        /// Performs the painting of the non editable - non inplace area.
        /// </summary>
        /// <param name="pe">Paint event.</param>
        protected override void OnPaintBackground(PaintEventArgs pe) {
            if(!OnPaintControl(pe)) {
                base.OnPaintBackground(pe);
            }
        }


        /// <summary>
        /// Performs the painting of the non editable - non inplace area.
        /// </summary>
        /// <param name="pe">Paint event.</param>
        private bool OnPaintControl(PaintEventArgs pe) {
            bool bPerformed = false;

            if(!DesignMode) {
                if(DecoratorType.Inside == decoratorType) {
                    bPerformed = true;

                    // paint background, before inner decorator (try catch block, see bug #2174: OOM will be thrown).
                    try {
                        pe.Graphics.Clear(BackColor);
                    }
                    catch(System.Runtime.InteropServices.ExternalException) {
                        // do nothing
                    }

                    // paint inner decorator with complete client area
                    DecoratorPaint.PaintInnerDecorator(pe.Graphics, decoratorStyle,
                                                       ClientRectangle.X, ClientRectangle.Y,
                                                       ClientRectangle.Width, ClientRectangle.Height);
                }
            }
            else {
                // (note: normally) nothing is done here in design mode.
                bPerformed = true;
            }

            return bPerformed;
        }

        /// <summary>
        /// Gets client rect without decorator.
        /// </summary>
        private Rectangle ClientRectWithoutDecorator {
            get {
                Rectangle rc = ClientRectangle;
                if(decoratorType == DecoratorType.Inside) {
                    DecoratorDimension dim = DecoratorPaint.GetDecoratorDimension(decoratorStyle);
                    rc.Width -= dim.Left + dim.Right;
                    rc.Height -= dim.Top + dim.Bottom;
                    rc.X += dim.Left;
                    rc.Y += dim.Top;
                }
                return rc;
            }
        }

        /// <summary>
        /// Refreshes the editor image.
        /// </summary>
        /// <param name="forceRefresh">Forces an update.</param>
        private void RefreshEditorImage(bool forceRefresh) {
            if(propertyValue == null || TypeEditor == null || editPictureBox == null) {
                return;
            }

            // update the image only, if the property changed.
            if(forceRefresh || storedPropertyValue == null || !storedPropertyValue.Equals(propertyValue)
                    || propertyValue != storedPropertyValue) {
                // first set the correct bitmap size.
                editPictureBox.Size = editorImageRectangle.Size;

                using(Graphics g = Graphics.FromImage(editorBitmap)) {
                    PaintValueEventArgs ev = new PaintValueEventArgs(null, propertyValue, g, editorImageRectangle);
                    TypeEditor.PaintValue(ev);
                    editPictureBox.Image = editorBitmap;
                }
            }
        }

        /// <summary>
        /// Converts an object to its string representation using the assigned 
        /// type converter of the type attached to the UITypeControl.
        /// </summary>
        /// <param name="propertyValueSource">The object to convert</param>
        /// <returns>Returns the converted string or an empty string if it fails.</returns>
        protected virtual String ObjectDataToString(object propertyValueSource) {
            String strData = null;

            if(uiTypeAdapter?.TypeConverter != null) {
                try {
                    // A null value yields an empty string. The exception is Image properties,
                    // where the converter is asked to describe null.
                    if(propertyValueSource != null || uiTypeAdapter.PropertyDescriptor?.PropertyType == typeof(Image)) {
                        strData = uiTypeAdapter.TypeConverter.ConvertToString(uiTypeAdapter, System.Globalization.CultureInfo.CurrentUICulture, propertyValueSource);
                        // as a fallback use the ToString method, good if ITypeConverter is not implemented on the given type
                        if(strData == null) {
                            strData = (propertyValueSource != null) ? propertyValueSource.ToString() : null;
                        }
                    }
                }
                catch(NotSupportedException e)
                {
                    strData = null;
                    ErrorService.AddMessageToLogFile(this, e);
                }
            }
            return strData ?? string.Empty;
        }

        /// <summary>
        /// Tests if the passed in object can be converted using the 
        /// type converter that is defined by the PropertyValue.
        /// </summary>
        /// <param name="iAdapter">An UI Type Adapter</param>
        /// <param name="sourceValue">Value to test</param>
        /// <param name="invalidReason">Reason for invalid property value.</param>
        /// <param name="convertedValue">Some handlers convert values and pass their destination back using this parameter.</param>
        /// <returns>Returns whether it can or not.</returns>
        private bool ConvertAndValidateProperty(IUITypeAdapter iAdapter, object sourceValue, out object invalidReason, out object convertedValue) {
            // default is true
            bool ok = true;
            invalidReason = null;
            convertedValue = null;

            if(sourceValue != null) {
                // check if adapter is valid
                ok = (iAdapter != null && iAdapter.TypeConverter != null);

                if(ok) {
                    try {
                        // 2006-05-23: extend the calls to use CanConvertFrom and ConvertFrom also. This is necessary if we try to convert
                        // numeric values: the is e.g. Int32 is not convertible to a Single andy more.
                        ok = CanConvertInternal(iAdapter, iAdapter.TypeConverter, iAdapter.PropertyDescriptor.PropertyType, sourceValue.GetType());
                        convertedValue = ConvertInternal(iAdapter, iAdapter.TypeConverter, iAdapter.PropertyDescriptor.PropertyType, sourceValue.GetType(), sourceValue);

                        if(ok) {
                            IPropertyValid[] iPropertyValidArray = IPropertyValidFromObjects(iAdapter.SelectedObjects);

                            if(iPropertyValidArray != null) {
                                string propertyName = iAdapter.PropertyName;

                                // Validation stops at the first object that rejects the value. The
                                // reason is taken from that object if it supplied one.
                                for(int i = 0 ; i < iPropertyValidArray.Length && ok != false; i++) {
                                    if(iPropertyValidArray[i] != null) {
                                        try {
                                            // check the value, whether this is a valid property for
                                            // the current object. PropertyValid is not sensible to types
                                            // such as ComThemeColor vs Color.
                                            MultiLanguageStringData localInvalidReason = null;
                                            ok = iPropertyValidArray[i].IsValid(propertyName, convertedValue, out localInvalidReason);
                                            if(!ok && localInvalidReason != null) {
                                                invalidReason = localInvalidReason;
                                            }
                                        }
                                        catch(Exception e) {
                                            CheckRethrowGlobalExceptions(this, e);
                                            convertedValue = null;
                                            ok = false;
                                        }
                                    }
                                }
                            }
                        }   // if(ok) can convert value from string (or other numeric) to property value.
                    }
                    catch(NotSupportedException e) {
                        convertedValue = null;
                        ok = false;
                        invalidReason = e.Message;
                    }
                    catch(Exception e) {
                        CheckRethrowGlobalExceptions(this, e);
                        ok = false;
                    }

                }       // if(ok) - check if adapter is ok.

            }   // if sourceValue[] is not null

            return ok;
        }


        /// <summary>
        /// Determines whether the requested conversion is okay (i.e. can be (by experience knowledge/thinking) performed).
        /// </summary>
        /// <param name="typeDescriptor">a type description context, normally the uiTypeAdapter</param>
        /// <param name="typeConverter">the requested conversion.</param>
        /// <param name="targetType">Target type of a conversion</param>
        /// <param name="sourceType">Source type of a conversion.</param>
        /// <returns>True if conversion requested, otherwise false.</returns>
        private bool CanConvertInternal(ITypeDescriptorContext typeDescriptor, TypeConverter typeConverter, Type targetType, Type sourceType) {
            // When neither type is known, the conversion counts as possible. When only one is
            // known, it counts as impossible.
            Boolean bOk = null == targetType && null == sourceType;

            if(!bOk && null != targetType && null != sourceType) {
                bOk = typeConverter.CanConvertTo(typeDescriptor, targetType);
                if(!bOk) {
                    bOk = (targetType == sourceType);
                }
                if(!bOk && targetType == typeof(Image)) {
                    bOk = sourceType.IsSubclassOf(targetType);
                }

                // 2006-07-19: convert from any enum to string is possible
                if(!bOk) {
                    bOk = sourceType.IsEnum;
                }

                // 2006-05-23: Some conversion needed (e.g. for special callbacks we use the UIInternalString editor combobox.
                //             as UIInternalString is not allowed to be used for reading and writing string we cannot convert from string)
                if(!bOk) {
                    bOk = typeConverter.CanConvertFrom(typeDescriptor, typeof(string));
                }
            }
            return bOk;
        }

        /// <summary>
        /// Performs conversion of source value for property type sourceType. This function must throw an appropriate exception if we need to tell
        /// the user that conversion should have been ok, but failed miserably.
        /// </summary>
        /// <param name="typeDescriptor">Utah type adapter functions as such, process <see cref="UITypeControlBase.ConvertAndValidateProperty"/>.</param>
        /// <param name="typeConverter">the type converter set may convert: one value from type red is converted to red but another type blue isn't allowed.</param>
        /// <param name="targetType">Target type of a conversion</param>
        /// <param name="sourceType">Source type of a conversion.</param>
        /// <returns>The converted value or null. Exceptions may be thrown.</returns>
        /// <param name="sourceValue">source value to convert into type sourceType. Conversion is believed to be possible.</param>
        private object ConvertInternal(ITypeDescriptorContext typeDescriptor, TypeConverter typeConverter, Type targetType, Type sourceType, object sourceValue) {
            object convertedValue = null;

            if(typeDescriptor != null && typeConverter != null && (null != sourceType)) {
                // The converter's own source conversion comes first. Infinity is rejected
                // explicitly because range filters do not catch it.
                if(typeConverter.CanConvertFrom(typeDescriptor, sourceType)) {
                    convertedValue = typeConverter.ConvertFrom(typeDescriptor, null, sourceValue);

                    // Special treatment for infinite values. Not detected by converter filters (int min max).
                    if((convertedValue is Double && Double.IsInfinity((double) convertedValue))
                        || (convertedValue is Single && Single.IsInfinity((float) convertedValue))) {
                        throw new OverflowException(String.Format("{0} is t\too large or too small", convertedValue));
                    }
                }
                else if(targetType == sourceType) {
                    // this is o.k.
                    convertedValue = sourceValue;
                }
                else if(targetType == typeof(Image) && sourceType.IsSubclassOf(targetType)) {
                    // this is o.k., too.
                    convertedValue = sourceValue;
                }
                else if(sourceValue != null && sourceType.IsEnum) {
                    // As enums are value types, they are stored in a boxed value.
                    // Unboxing it with the correct type converts it to its integer
                    // representation. Other TypeConverter implementations, for example
                    // web services, will fail when trying to convert this into a string.
                    // The "unbox" step will allow all other TypeConverters to convert it correctly.
                    try {
                        convertedValue = Convert.ChangeType(sourceValue, targetType);
                    }
                    catch(Exception e) {
                        CheckRethrowGlobalExceptions(this, e);
                        convertedValue = null;
                        // The enum unboxing failure is re-thrown as NotSupportedException. The
                        // caller treats that as invalid input with a message rather than as an
                        // unexpected error.
                        throw new NotSupportedException();
                    }
                }
                // 2006-05-23: Fallback to the string form of the property string value (This is
                //             typically applicable for special "editors" -- neither own editors
                //             nor full custom editor either System.Drawing.Design.UITypeEditor)
                else if(sourceValue != null && typeConverter.CanConvertFrom(typeof(string))) {
                    String sourceString = sourceValue.ToString();
                    try {
                        convertedValue = typeConverter.ConvertFrom(typeDescriptor, null, sourceString);
                    }
                    catch(NotSupportedException) {
                        // Rethrow unchanged
                        throw;
                    }
                    catch(Exception e) {
                        CheckRethrowGlobalExceptions(this, e);
                        throw new NotSupportedException();
                    }
                }
                else {
                    // A result what the user can live with?
                    throw new NotSupportedException();
                }
            }

            return convertedValue;
        }

        /// <summary>
        /// Gets the current property value from the editbox or the inplace editor.
        /// </summary>
        /// <param name="bForceRead">True if we start explicte conversion, even if 
        /// there is nothing to tell.</param>
        /// <returns>Property Value.</returns>
        private object ReadPropertyValue(bool bForceRead) {
            object retVal = null;

            // An inplace control always supplies its value. A text box supplies its text only when
            // modified or when forced. Otherwise null is returned, and CommitChanges writes
            // nothing.
            if(inPlaceControl != null) {
                retVal = inPlaceControl.Value;
            }
            else if(editControl != null) {
                if(bForceRead || editControl.Modified) {
                    retVal = editControl.Text;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Called before performing a throwing task (for example validating and setting
        /// values or undoing changes).
        /// </summary>
        private void StartPerformingTask() {
            if(performingTask == null) {
                performingTask = new PerformingTask();
            }

            // The first call creates the tracker lazily. After that the same instance is reused,
            // so the flags for pending terminate requests survive between tasks.
            performingTask.Counter++;
        }

        /// <summary>
        /// Called after performing a task. Decrements the startPerformingTasks counter.
        /// </summary>
        private void EndPerformingTask() {
            // Each StartPerformingTask call must be paired with exactly one EndPerformingTask
            // call, normally in a finally block. The counter lets nested tasks run, for example
            // CommitDropDownChanges inside SetNewPropertyValue. A terminate request that arrives
            // while the counter is above zero is only recorded. It is replayed when the outermost
            // task ends.
            if(performingTask != null) {
                // one task ready..
                performingTask.Counter--;

                // check if events where received and call them, if we have zero anymore
                if(performingTask.Counter == 0) {
                    // Replay happens only when the last nested task finishes. A pending
                    // OnTerminateEdit takes precedence. If both flags were set, only the
                    // terminate-edit flag is acted on and cleared in this pass.
                    if(performingTask.ReceivedOnTerminateEdit) {
                        OnTerminateEditAfterPerformingTask();
                        performingTask.ReceivedOnTerminateEdit = false;
                    }
                    else if(performingTask.ReceivedOnEditTerminated) {
                        OnEditTerminatedAfterPerformingTask();
                        performingTask.ReceivedOnEditTerminated = false;
                    }
                }
                // Assertion.
                if(performingTask.Counter < 0) {
                    AddErrorMessageToLogFile(this, "Number of EndPerformingTask-Calls does not match calls to StartPerformingTask!");
                }
            }
        }

        /// <summary>
        /// Determines whether we're performing a task.
        /// </summary>
        private bool IsPerformingTask {
            get {
                bool isPerformingTask = false;
                if(performingTask != null) {
                    isPerformingTask = performingTask.Counter != 0;
                }
                return isPerformingTask;
            }
        }


        /// <summary>
        /// Validates and Sets the property value using the Converter. It is something like
        /// ValidateAndSetPropertyValue, as it also commits changes.
        /// </summary>
        /// <param name="reason">The store reason for the method call.</param>
        /// <returns>Status of the commit.</returns>
        internal ValidationAndCommitStatus ValidateAndCommitChanges(ValidateCommitReason reason) {
            ValidationAndCommitStatus status = new ValidationAndCommitStatus();

            // Edit was terminated: perform no action if the changed property was not touched. Also only perform read write access commit
            // if we have a value to read - e.g. inplace editors provide modified state, edit text boxes - we do not now this until now...
            // allow: name field is label -> default (Name).. xxxx but should not be written.
            status.IsInPlaceControl = (inPlaceControl != null);
            // An inplace editor that reports itself as unmodified is treated as valid and nothing
            // is written. No task is started and no transaction is opened.
            if(inPlaceControl != null) {
                IModifiable iModifiable = inPlaceControl as IModifiable;
                if(iModifiable != null && !iModifiable.Modified) {
                    status.ValidProperty = true;
                    status.ValueCommitted = false;
                    return status;
                }
            }

            StartPerformingTask();
            try {
                // first try converting and validating the input.
                bool bOldModified = (editControl != null) && editControl.Modified;

                // A plain text box only takes part in validation when its Modified flag is set. An
                // unchanged text is never converted or written back.
                if(status.IsInPlaceControl || bOldModified) {
                    object invalidProperty;
                    object convertedValue = null;

                    // 2006-06-20: create transaction before convert (as before validate introduced in V2.0 we must
                    // convert before actually validate the output and we want to undo easily if validation has failed.
                    bool bExternalTransactionCreated = CreateTransactionBeforeConversion;

                    // 2006-07-05: Forcibly clear the attribute delegates if property isn't mergable (bug #3286: multiple objects deletable after
                    // changes at localized text since single names are indeed localized but cannot read multiple objects localized names with default culture)
                    bool bIsMergeableProperty = IsMergeableProperty(uiTypeAdapter.PropertyDescriptors);

                    // The undo transaction is opened before conversion. If validation fails,
                    // everything done during conversion can then be rolled back with
                    // FinishUtahTransaction(false).
                    if(bExternalTransactionCreated) {
                        uiTypeAdapter.CreateEditPropertyTransaction(false, true);
                    }

                    object tmpPropValue = ReadPropertyValue(true);
                    try {
                        bool isValidProperty = ConvertAndValidateProperty(uiTypeAdapter, tmpPropValue, out invalidProperty, out convertedValue);

                        if(!isValidProperty) {
                            if(ValidateCommitReason.InPlaceValueChanged == reason ||
                                 ValidateCommitReason.LeaveEditor == reason) {
                                ShowUserInvalidValueNotification(invalidProperty);
                            }
                        }

                        bool bForceWrite = false;

                        // Only a save command forces the write. Forcing bypasses the
                        // stored-versus-current equality check in CommitChanges, so the same value
                        // is rewritten.
                        if(reason == ValidateCommitReason.ForceSave) {
                            bForceWrite = true;
                        }

                        // For a mergeable property the value is committed even when validation
                        // failed. The RefreshContent call in the invalid branch then re-reads the
                        // model so the control shows the stored value again.
                        if(bIsMergeableProperty) {
                            status.ValueCommitted = CommitChanges(convertedValue, bForceWrite, true, bExternalTransactionCreated);

                            // if we stay in editor (e.g. the InPlace Dropdown keep open if invalid value) we must reset the value,
                            // or it will(!) stay there.
                            // => CommitChanges() has set the (invalid) value (converted) to the properties - revert the change now!
                            if(!isValidProperty) {
                                // This re-reads the property from the model. An inplace dropdown
                                // that stays open on invalid input would otherwise keep showing
                                // the rejected value.
                                RefreshContent();
                            }
                            status.ValidProperty = isValidProperty;
                        }
                        else if(isValidProperty) {
                            // Valid: Write Values - to all of them since the properties are exactly the same.
                            CommitChanges(convertedValue, bForceWrite, true, bExternalTransactionCreated);
                            status.ValueCommitted = isValidProperty;
                            status.ValidProperty = isValidProperty;
                        }
                        else {
                            // Invalid: Undo Changes -> clear all changes.
                            if(bExternalTransactionCreated) {
                                uiTypeAdapter.FinishUtahTransaction(false);
                            }
                            status.ValueCommitted = isValidProperty;
                            status.ValidProperty = isValidProperty;
                        }

                        // 2006-06-20: we must refresh the control background to display valid/invalid correctly after analyzing both
                        // validity and ok to commit.
                        if(isValidProperty) {
                            UpdateControlValidColors(ThreeStateBool.True);
                        }
                        else {
                            UpdateControlValidColors(ThreeStateBool.False);
                        }

                        // When the input was invalid and nothing was committed, the control is
                        // refreshed when focus leaves (see OnLeave). This discards the rejected
                        // text.
                        bRefreshOnLeave = !status.ValidProperty && !status.ValueCommitted;        // we didn't change.. But we were invalid, so refresh
                        if(editControl != null) {
                            editControl.Modified = false;
                        }
                    }
                    catch(Exception e) {
                        // If an exception escapes validation or commit, the transaction is rolled
                        // back, but only when this method opened it.
                        CheckRethrowGlobalExceptions(this, e);

                        // Exception occured:: rollback?
                        if(bExternalTransactionCreated) {
                            uiTypeAdapter.FinishUtahTransaction(false);
                        }
                    }   // except
                }   // if control text/inplace updated (inplaceControl.Modified = true or editControl.Modified = true).
                else {
                    // no change occured
                    status.ValidProperty = true;
                    status.ValueCommitted = false;
                }

                // tell the inplace/edit control, not to commit the last entry.
                // If the change was invalid, it would not occur to the inner edit control anyway.
                if(reason == ValidateCommitReason.ForceSave) {
                    RefreshContent();
                }
            }
            finally {
                EndPerformingTask();
            }

            return status;
        }


        /// <summary>
        /// Returns whether we shall ask for a user open transaction on getting the value from an inplace or edit textbox
        /// and so on: provide CreateEditPropertyTransaction(, true); UndoHandler.EndUtahTransaction(true/false) calls.
        /// </summary>
        private bool CreateTransactionBeforeConversion {
            get {
                return true;
            }
        }

        /// <summary>
        /// If we get an invalid value, show it to the user using balloon, miclicktip or ... .
        /// </summary>
        /// <param name="invalidReason">The reason why the value was not valid.</param>
        private void ShowUserInvalidValueNotification(object invalidReason) {
            // if we should remain in editor do something about it: Display microclick to user.
            String invalReason = null;
            if(invalidReason != null) {
                if(invalidReason is MultiLanguageStringData) {
                    invalReason = new MultiLanguageString(invalidReason as MultiLanguageStringData).ToString();
                }
                else if(invalidReason is string) {
                    invalReason = invalidReason as string;
                }
                else {
                    invalReason = invalidReason.ToString();
                }
            }
            else {
                invalReason = new MultiLanguageString("UnknownInvalidReason", typeof(UITypeControlBase)).ToString();
            }

            if(inPlaceControl != null) {
                IInPlaceUICues propCheck = inPlaceControl as IInPlaceUICues;
                if(propCheck != null) {
                    // 2006-03-21: ShowBalloon for inplaceControl RadioButtonList does not work because the window is destroyed soon.
                    propCheck.ShowInvalidReason(invalReason);
                }
            }
            else {
                editControl.ShowBalloon(invalReason);
            }
        }

        /// <summary>
        /// Commits changes: reads the current input value and writes it to the property.
        /// </summary>
        private void CommitChanges() {
            object newValue = null;
            try {
                newValue = ReadPropertyValue(false);
            }
            catch(Exception e) {
                CheckRethrowGlobalExceptions(this, e);
            }
            CommitChanges(newValue, false, false, false);
        }

        /// <summary>
        /// Updates boxed dropdownbox and writes multiple values using the value  and force write values.
        /// </summary>
        /// <param name="newValue">Value to store internally in property when converted value or inPlace input or (notExplicit) string value</param>
        /// <param name="bForceWrite">A flag to determine whether to force writing a value to the model.</param>
        /// <param name="bIsConvertedValue">True if new value was converted from an input source: don't care about multiselections: set to
        /// boxed value, otherwise evaluate input sources first.</param>
        /// <param name="bExternalTransactionCreated">True indicates we created the external Undo/Redo transaction and want to 
        /// finish it - not our caller.</param>
        private bool CommitChanges(object newValue, bool bForceWrite, bool bIsConvertedValue, bool bExternalTransactionCreated) {
            bool bRetVal = false;

            // Fix: Export/Dynamics: A property for which an editor is used will not be written if SetEditor is not called upon
            // refresh content - optimization is okay - but when forcing export we do have to rewrite the options!
            PropertyDescriptor propDescriptor = (uiTypeAdapter != null) ? uiTypeAdapter.PropertyDescriptor : null;

            // Now write possibly changed value..

            if(newValue != null && uiTypeAdapter != null && propDescriptor != null) {
                // A transaction is opened here only when the caller did not open one. Either way
                // it is finished within this method.
                if(!bExternalTransactionCreated) {
                    uiTypeAdapter.CreateEditPropertyTransaction(false, true);
                }

                try {
                    // A value that is already converted is taken as is. Otherwise the current
                    // propertyValue is converted back through the type converter. The newValue
                    // argument itself is then not used for the write.
                    if(bIsConvertedValue) {
                        this.propertyValue = newValue;
                    }
                    else if(uiTypeAdapter.TypeConverter != null) {
                        // Convert the value back to the original type..
                        if(uiTypeAdapter.TypeConverter.CanConvertFrom(propertyValue.GetType())) {
                            try {
                                this.propertyValue = uiTypeAdapter.TypeConverter.ConvertFrom(uiTypeAdapter
                                             , null, this.propertyValue);
                            }
                            catch(NotSupportedException e) {
                                ErrorService.AddMessageToLogFile(this, e);
                            }
                        }

                        // Check if we changed a decimal type control
                        else if(propertyValue is decimal && !(uiTypeAdapter.TypeConverter is DecimalConverter)) {
                            // String does not support numbers > byte.MaxValue and
                            // throws an exception - that's why the "solution" is here ;)
                            String strVal = propertyValue.ToString();
                            if(uiTypeAdapter.TypeConverter.CanConvertFrom(strVal.GetType())) {
                                try {
                                    propertyValue = uiTypeAdapter.TypeConverter.ConvertFrom(uiTypeAdapter, null, strVal);
                                }
                                catch(NotSupportedException e) {
                                    ErrorService.AddMessageToLogFile(this, e);
                                }
                            }
                        }
                    }   // else if(uiTypeAdapter.TypeConverter != null)

                    // Multi-selection uses its own write path unless the write is forced, the
                    // value is an AS address handle, or the development language is changing. In
                    // those cases all objects are written through the single-value branch below.
                    if(IsMultiSelection() && !bForceWrite && !this.KnownMultiSelectionExclude && !isDevelopmentLanguageChanging) {
                        // Only applicable for multiple selections: exclude these cases from prior optimizations
                        // (multiple ASs and so on - we know that they are readonly at all and that this attribute IS readonly)
                        bRetVal = WritePropertyValueToMultiSelection();
                    }
                    else if(bForceWrite || (this.storedPropertyValue == null && this.propertyValue != null)
                            || (this.storedPropertyValue != null && !this.storedPropertyValue.Equals(this.propertyValue))) {
                        // Property has changed or it is forced to write property value
                        WriteThePropertyValue(new object[1] { this.propertyValue });
                        this.storedPropertyValue = this.propertyValue;
                        bRetVal = true;
                    }

                    if(editControl != null) {
                        editControl.Modified = false;

                        // (#3938): refresh to invalidate values and update (EditControl still has modified text - converted text is not set.
                        // Text is updated in RefreshContent, TypeEditor could chance when updated within PropertyChanged anyway).
                        RefreshEditorImage(true);
                    }

                    // The transaction is committed with true, and the finally block then calls
                    // FinishUtahTransaction(false) unconditionally. The commit therefore has to
                    // come first, and the adapter has to treat a second finish as a no-op for the
                    // already-closed transaction. On any exception only the false call runs, which
                    // rolls the write back.
                    uiTypeAdapter.FinishUtahTransaction(true);
                }
                catch(NotSupportedException e) {
                    // error if conversion is not possible
                    ErrorService.AddMessageToLogFile(this, e);
                }
                catch(Exception e) {
                    CheckRethrowGlobalExceptions(this, e);
                }
                finally {
                    uiTypeAdapter.FinishUtahTransaction(false);
                }
            }
            else if(bExternalTransactionCreated) {
                uiTypeAdapter.FinishUtahTransaction(false);
            }

            return bRetVal;
        }

        /// <summary>
        /// Tells us that the development language is changing (we take special care of MultiLangStrings 
        /// which store the language with the string).
        /// </summary>
        public void DevelopmentLanguageChanging() {
            isDevelopmentLanguageChanging = true;
            try {
                // commit changes if required (e.g. multilangstring - we've stored it in the wrong language - fix it). Has no impact
                // on non multilanguageString property values.
                string propertyType = uiTypeAdapter.PropertyDescriptor.PropertyType.FullName;
                if(propertyType.StartsWith("Siemens.Welrator.Hmi.Utah.") && propertyType.EndsWith("Common.Base.HmiObjectHandle")) {
                    CommitChanges();
                }
                return;
            }
            catch {
                // valid for every property type: CTEditReferenceControl would have CopyOnWrite values of required actions and so on
                // we may try to cast a simple double value to a HmiObject handle... anyway...
            }
            finally {
                isDevelopmentLanguageChanging = false;
            }
        }

        /// <summary>
        /// Determines, whether the property value for this handled object is
        /// supposed to be non-reusable across multiple objects
        /// </summary>
        private bool IsPropertyNonReusable {
            get {
                bool bNonReusable = false;

                if(propertyValue is HmiObjectHandle) {
                    bNonReusable = !HmiObjectConstants.IsReusableHmiType(((HmiObjectHandle) (propertyValue)).HmiType);
                }
                return bNonReusable;
            }
        }


        /// <summary>
        /// Determines whether the multiselection should always(for performance) be enforced to StringRepresentation.
        /// </summary>
        private bool KnownMultiSelectionExclude {
            get {
                bool bMultiSelectionProblem = false;

                if(propertyValue is HmiObjectHandle) {
                    // we know that IDs (1:1 unique device access areas) are non-reusable. <see cref="CTDeviceConnectionEditor"/>
                    bMultiSelectionProblem = TypeResolver.IsASAddress(((HmiObjectHandle) (propertyValue)).HmiType);
                }
                return bMultiSelectionProblem;
            }
        }

        /// <summary>
        /// Converts the string to the corresponding object and tries to write
        /// it using the proxy.
        /// Only used for writing non-reusable property values spanning multiple objects
        /// at the time.
        /// </summary>
        /// <returns>True if we could write or else false.</returns>
        private bool WritePropertyValueUsingStringConversion() {
            bool bWroteOk = false;

            // Check if we can write proprty value.
            if(uiTypeAdapter != null && uiTypeAdapter.TypeConverter != null
                && uiTypeAdapter.TypeConverter.CanConvertTo(typeof(string))) {
                try {
                    string strProp = ObjectDataToString(propertyValue);
                    // The write happens only if the string converts back to a value equal to the
                    // current one. This guarantees the per-object conversion reproduces the same
                    // value.
                    if(uiTypeAdapter.TypeConverter.CanConvertFrom(strProp.GetType()) &&
                        object.Equals(uiTypeAdapter.TypeConverter.ConvertFrom(uiTypeAdapter, null, strProp), propertyValue)) {
                        WriteThePropertyValue(new object[1] {
                            propertyValue
                        }, true, strProp);
                        bWroteOk = true;
                    }
                }
                catch(NotSupportedException e) {
                    ErrorService.AddMessageToLogFile(this, e);
                }
                catch(FormatException e) {
                    ErrorService.AddMessageToLogFile(this, e);
                }
            }

            return bWroteOk;
        }

        /// <summary>
        /// Writes the property value(s) to the multi selection.
        /// </summary>
        /// <returns>True if a value was written.</returns>
        private bool WritePropertyValueToMultiSelection() {
            bool retVal = false;

            // We have to use a different way of writing if the property is 
            // non reuseable, e.g. for ID access of device connections
            if(IsPropertyNonReusable) {
                // Read the propertyValue from the (text) edit box (forced reading)
                object newValue = ReadPropertyValue(true);
                if(!(newValue is HmiObjectHandle)) {
                    // We are dealing with an non-reusable property type (currently ID)
                    // That can hold everything but HmiObjectHandles
                    // => Write the prop value to all selected objects
                    //  => Write via WritePropertyValue that contains a texual converion for IDs, AddressAreaBit and
                    //     range and a cell created property transaction
                    WriteThePropertyValue(new object[1] {
                        propertyValue
                    }, true, newValue);
                    retVal = true;
                }
                else {
                    // The non-reusable property has the special type HmiObjectHandle
                    //  e.g. PGT-PLC-Connection
                    // => We need to convert each time
                    //    - Write the string representation of the HmiObjectHandle
                    //    - Text in ComboBox needs to be transfered
                    //      to the object via ConvertFrom of converter / WriteThePropertyValue
                    retVal = WritePropertyValueUsingStringConversion();
                }
            }   // if we change a non-reusable attribute we need special treatment
            else if(this.storedPropertyValue == null && this.propertyValue != null
                  || this.storedPropertyValue != null && !this.storedPropertyValue.Equals(this.propertyValue)) {
                // Probably we have addtionally convert first (#3985: name in entertextwithstatus changes)
                // Changes have occured: care about string conversion as source of errors, use directly WritePropertyValue
                WriteThePropertyValue(new object[1] {
                    propertyValue
                });
                this.storedPropertyValue = this.propertyValue;
                retVal = true;
            }
            // Careful: Brushes are value types - but the brush value does not change since the brush pointer is still there.
            //   Thus WriteThePropertyValue is neither called nor correctly called: the old actions result in an empty writes..
            else {
                if(uiTypeAdapter != null && uiTypeAdapter.PropertyDescriptor != null
                    && uiTypeAdapter.PropertyDescriptor.PropertyType != null) {

                    if(uiTypeAdapter.PropertyDescriptor.PropertyType.IsValueType
                        || uiTypeAdapter.PropertyDescriptor.PropertyType == typeof(string)) {
                        WriteThePropertyValue(new object[1] {
                            propertyValue
                        });
                        retVal = true;
                    }
                    else {
                        retVal = WritePropertyValueUsingStringConversion();
                    }
                }
                else {
                    retVal = WritePropertyValueUsingStringConversion();
                }
            }

            return retVal;
        }


        /// <summary>
        /// Writes the propertyvalue to the selectionobject(s)
        /// This function can write multiple properties to multiple objects,
        /// <br/>
        /// between the selected objects and the property values they cannot vary, they reside on the supplied 
        /// Utah UI Type Adapter.
        /// </summary>
        /// <param name="writeValues">Indexed parallel to the propertyNames in
        ///		<see cref="UITypeControlBase.WriteThePropertyValue(object[]) "/> each to write property values are specified.</param>
        private void WriteThePropertyValue(object[] writeValues) {
            WriteThePropertyValue(writeValues, false, null);
        }


        /// <summary>
        /// Writes the propertyvalue to the selectionobject(s)
        /// This function can write multiple properties to multiple objects,
        /// between the selected objects and the property values they cannot vary, they reside on the supplied 
        /// Utah UI Type Adapter.
        /// </summary>
        /// <param name="writeValues">Indexed parallel to the propertyNames in
        ///		<see cref="UITypeControlBase.WriteThePropertyValue(object[]) "/> each to write property values are specified.</param>
        /// <param name="convert">True if the written value is a converted (HmiObjectHandle) value. False, if it is just
        /// raw string data.</param>
        /// <param name="valueBeforeConversion">Set when converting an object. It can be the typed Property State (bit address) or the string value
        /// (e.g. HmiObjectHandle notation).</param>
        private void WriteThePropertyValue(object[] writeValues, bool convert, object valueBeforeConversion) {
            // While the tools options page is active, nothing is written to the model. Only the
            // first value is remembered for later use.
            if(!toolsOptionsActive) {
                // Care about the empty cases here too..
                PropertyDescriptor[] propDescriptors = uiTypeAdapter.PropertyDescriptors;
                object[] selectedObjects = uiTypeAdapter.SelectedObjects;

                // want empty selections to be okay here too.
                if(writeValues != null && propDescriptors != null && selectedObjects != null
                    && propDescriptors.Length == selectedObjects.Length) {
                    // Sure about multiple/singleselection?
                    // This predicate is independent of me using multiple values to
                    // overcome multiselection problems when using non-reusable properties.
                    // (CTDeviceConnection here)
                    // It rather depends on the type of the property in most cases.
                    // =>  For other property values that span multiple objects in the 
                    //     multiselection case this might not hold
                    bool bIsMultiSelection = (writeValues.Length == selectedObjects.Length);

                    for(int i = 0; i < selectedObjects.GetLength(0); i++) {
                        // 2006-02-14: Added check: if property writing is not successful the user should undo!
                        bool bOkEnough = true;
                        // Careful: multiselections throw with type mismatch (well reusable property - non-reusable property)
                        // or other property values -> If they use non-reuasble property values, use the integral first element!
                        object valueToWrite = writeValues[0];

                        // Property may have to be converted * if the property did not change from the entering of the control
                        // (if it changed: raw string source: change string source first, and convert it into the target type)
                        if(convert && selectedObjects[i] != null) {
                            object savedSelectedObject = uiTypeAdapter.SelectedObject;

                            try {
                                object localInvalidObject;
                                object localConvertedValue;

                                // evaluate the converted value using the current selected property changed object
                                // and convert it into the appropriate value to write
                                uiTypeAdapter.SelectedObject = selectedObjects[i];

                                // 2006-07-19: Write *anyway* if we have a chance to convert
                                //   (completely right: BitAddressState vs string - but we're still having a good chance...)
                                if(ConvertAndValidateProperty(uiTypeAdapter, valueBeforeConversion, out localInvalidObject, out localConvertedValue)
                                    || localConvertedValue != null) {
                                    valueToWrite = localConvertedValue;
                                }
                            }
                            finally {
                                uiTypeAdapter.SelectedObject = savedSelectedObject;
                            }
                        }



                        // raise event and/or write property
                        if(UIPropertyChanged != null) {
                            try {
                                UITypePropertyChangedEventArgs e = null;
                                if(bIsMultiSelection) {
                                    // different property values for multiple objects selected
                                    e = new UITypePropertyChangedEventArgs(selectedObjects[i],
                                                                           propDescriptors[i], writeValues[i]);
                                }
                                else {
                                    // same property values for multiple objects selected
                                    e = new UITypePropertyChangedEventArgs(selectedObjects[i],
                                                                           propDescriptors[i], valueToWrite);
                                }
                                UIPropertyChanged(this, e);
                                // A UIPropertyChanged subscriber can veto the write for this
                                // object through ShouldWrite. If the handler throws, the write
                                // still goes ahead.
                                bOkEnough = e.ShouldWrite;
                            }
                            catch(Exception e) {
                                CheckRethrowGlobalExceptions(this, e);
                            }
                        }

                        // write property only, if no event is assigned or if requested by event
                        if(bOkEnough) {
                            try {
                                if(bIsMultiSelection) {
                                    propDescriptors[i].SetValue(selectedObjects[i], writeValues[i]);
                                }
                                else {
                                    propDescriptors[i].SetValue(selectedObjects[i], valueToWrite);
                                }
                            }
                            catch(Exception e) {
                                CheckRethrowGlobalExceptions(this, e);
                            }
                        }
                    }   // go through all objects to write
                }   // if we have zero objects do nothing..
            }
            else {
                if(writeValues != null) {
                    StoreTheLastValue(writeValues[0]);
                }
            }
        }

        /// <summary>
        /// Flushes the undo cache and resets the property to the original value.
        /// </summary>
        private void UndoChanges() {
            // undo, if its a valid propertyName and the property has
            //  not been set to the original value restore the original
            //  value. Assertion: Writing on zero objects does not make sense..
            if(uiTypeAdapter != null && uiTypeAdapter.PropertyDescriptor != null) {
                // Any open transaction is rolled back first. Then the original value is written
                // back, outside any transaction opened here.
                uiTypeAdapter.FinishUtahTransaction(false);
                WriteThePropertyValue(new object[] { originalPropertyValue });
                storedPropertyValue = originalPropertyValue;
            }

            // reset the edit or inplace control.
            if(editControl != null) {
                editControl.Text = ObjectDataToString(originalPropertyValue);
                editControl.Modified = false;
            }
            else if(inPlaceControl != null) {
                inPlaceControl.Start(uiTypeAdapter, uiTypeAdapter.Context, originalPropertyValue);
            }

            // set the invalid reason...
            propertyInvalidReason = null;
            // Validity is re-evaluated against the restored value, and the background colour is
            // updated to match.
            propertyValidState = this.IsValidProperty();
            UpdateControlValidColors(propertyValidState);
        }

        /// <summary>
        /// Called by the popup to simulate a button click on the the UI type control.
        /// </summary>
        public void DoButtonClick() {
            if(!IsDisposed) {
                EnableAndFocusControls(true);
                OpenEditorControl();
            }
        }


        /// <summary>
        /// Called by the constructor to assign the help events to the edit
        /// boxes. Only used once.
        /// </summary>
        /// <param name="bAttach">Describes whether we attach or detach.</param>
        private void AttachHelpEvents(bool bAttach) {
            // allow attaching/detaching multiple times: e.g. Frame is attached to a cell grid:
            // 1) Remove old visual components - 2) create new visual components of right type - 3) attach 
            // them to cell grid - 4) calculate new preferred height (for AutoHeight requests).
            if(bAttach != bIsHelpAttached) {
                bIsHelpAttached = bAttach;
                IHmiHelp ihh = HelpIDResolver.GetInstance().IHelp;
                if(ihh != null) {
                    if(editPanel != null) {
                        if(bAttach) {
                            ihh.RegisterHelpInterface(this, editPanel);
                        }
                        else {
                            ihh.UnregisterHelp(editPanel);
                        }
                    }

                    if(editButton != null) {
                        if(bAttach) {
                            ihh.RegisterHelpInterface(this, editButton);
                        }
                        else {
                            ihh.UnregisterHelp(editButton);
                        }
                    }

                    if(editControl != null) {
                        if(bAttach) {
                            ihh.RegisterHelpInterface(this, editControl);
                        }
                        else {
                            ihh.UnregisterHelp(editControl);
                        }
                    }

                    if(editPictureBox != null) {
                        if(bAttach) {
                            ihh.RegisterHelpInterface(this, editPictureBox);
                        }
                        else {
                            ihh.UnregisterHelp(editPictureBox);
                        }
                    }

                    if(inPlaceControl != null) {
                        if(bAttach) {
                            ihh.RegisterHelpInterface(this, inPlaceControl);
                        }
                        else {
                            ihh.UnregisterHelp(inPlaceControl);
                        }
                    }

                    if(multiChooserButton != null) {
                        if(bAttach) {
                            ihh.RegisterHelpInterface(this, multiChooserButton);
                        }
                        else {
                            ihh.UnregisterHelp(multiChooserButton);
                        }
                    }
                }
            }
        }

        // re-entrancy guard for opening the editor.
        private bool openAllowed = true;

        /// <summary>
        /// Opens the editor control with the correct editing style.
        /// </summary>
        private void OpenEditorControl() {
            // The openAllowed flag guards against re-entry. A type editor's modal loop can pump
            // messages that would otherwise open a second editor. The finally block re-arms the
            // guard even when the editor throws.
            if(openAllowed) {
                openAllowed = false;

                try {
                    // Edit Button is only visible if a type editor is there.. set in ConstructUI
                    if(!IsDisposed && editButton != null && editButton.Parent != null && editButton.Visible) {
                        bBlockEvents = true;

                        if(uiTypeAdapter.TypeConverter != null && TypeEditor != null && uiTypeAdapter.SelectedObject != null
                            && uiTypeAdapter.PropertyDescriptor != null) {
                            try {
                                object propertyValue = uiTypeAdapter.PropertyDescriptor.GetValue(uiTypeAdapter.SelectedObject);
                                object retVal = TypeEditor.EditValue(uiTypeAdapter, uiTypeAdapter, propertyValue);

                                // Type editor was called: control  may be disposed already (event code is executed in type editors again).
                                // Return if so.
                                if(IsDisposed) {
                                    return;
                                }

                                // Keep Focus with minimum degree and restore focus in SetNewPropertyValue! postponed is not enough!
                                if(ContainsFocus) {
                                    CheckFocus();
                                }
                                else if(TopLevelControl != null) {
                                    FocusComponent();
                                }


                                // Add the ability to change the return value before it is stored..
                                PreprocessingPropertyValue(ref retVal, propertyValue);

                                SetNewPropertyValue(retVal, propertyValue);
                            }
                            catch(Exception e) {
                                CheckRethrowGlobalExceptions(this, e);
                            }
                        }
                        // This line is skipped on the early return after disposal, and the flag is
                        // cleared only when the button path was taken.
                        bBlockEvents = false;
                    }
                }
                finally {
                    openAllowed = true;
                }
            }
        }


        /// <summary>
        /// Allows to change the property value returned by the type editor.
        /// </summary>
        /// <param name="newPropertyValue">The property value before passing on to SetNewProperty value.</param>
        /// <param name="oldPropertyValue">The old property value.</param>
        virtual protected void PreprocessingPropertyValue(ref object newPropertyValue, object oldPropertyValue) {
        }

        /// <summary>
        /// Writes the property if applicable and fires OnEditTerminated to the ITypeEditor Interface.
        /// </summary>
        /// <param name="newValue">New property value.</param>
        /// <param name="oldValue">Old property value.</param>
        private void SetNewPropertyValue(object newValue, object oldValue) {
            // 2004-07-26: UndoHandler needs a "Transaction" scope! Otherwise graphCellUIType has no transaction
            // open: Cell Grid stays empty or does not mark all operations with the same user token!
            if(uiTypeAdapter.TypeConverter != null && TypeEditor != null && uiTypeAdapter.SelectedObject != null
                && uiTypeAdapter.PropertyDescriptor != null) {
                object invalidReason = null;
                object convertedValue = null;
                bool validProperty = false;

                StartPerformingTask();

                try {
                    // Added 03/21: Validate before SetValue..
                    if(newValue != null) {
                        validProperty = ConvertAndValidateProperty(uiTypeAdapter, newValue, out invalidReason, out convertedValue);
                        // 2006-07-19: allow move even if conversion is not successful but at least possible to deal with..
                        if(validProperty) {
                            propertyValue = convertedValue;
                        }
                        else {
                            if(convertedValue != null && oldValue != newValue) {
                                propertyValue = convertedValue;
                            }
                            else {
                                // don't store or we'll assert in undocommit!
                                this.propertyValue = oldValue;
                            }
                        }
                    }
                    else {
                        // 2006-07-19: If the dropdown editor returns null (e.g. the font editor) we take it as it is.
                        propertyValue = newValue;
                    }

                    // Write the property back and perform required actions (e.g. s. filenames need a relative-> absolute conversion)
                    CommitDropDownChanges(oldValue);

                    // if PropertyChanged was called by dropdown editor we must update propertyValue local member (#4114)
                    // this may cause ConvertAndValidate returns true and the value is updated correctly in database (result cell OK).
                    IHmiUITypeEditor hmiUITypeEditor = TypeEditor as IHmiUITypeEditor;
                    // Some editors change the model while committing. For those, validity is
                    // recomputed from the editor's returned value.
                    if(hmiUITypeEditor != null && hmiUITypeEditor.ReevaluateAfterCommit) {
                        validProperty = ConvertAndValidateProperty(uiTypeAdapter, newValue, out invalidReason, out convertedValue);
                    }

                    if(validProperty) {
                        if(oldValue != newValue) {
                            UpdateControlValidColors(ThreeStateBool.True);
                        }
                    }
                    else {
                        // not valid, enforce command validation called on leave editor.
                        propertyValidState = ThreeStateBool.False;
                        UpdateControlValidColors(propertyValidState);
                        ShowUserInvalidValueNotification(invalidReason);
                    }
                }
                finally {
                    EndPerformingTask();
                }

                // Now we have to care about: isValidHmiObject/arrayindex: keep the dropdown open, don't terminate the edit.
                // convertedValue may still be valid even if the property is not! It's not valid to have an empty name but it can be converted
                // to an HmiObjectHandle! (See validateLeave()).
                if(validProperty) {
                    // seems to be valid, tell outer controls to end the edit (and webdirect user to select control)
                    OnTerminateEdit();

                    IHmiUITypeEditor iter = TypeEditor as IHmiUITypeEditor;
                    if(iter != null) {
                        iter.OnEditTerminated(this);
                    }
                }
            }   // if TypeConverter != null & TypeEditor != null & SelectedObject != null & PropertyDescriptor != null
        }

        /// <summary>
        /// If a dropdown editor is used, we need to store the value, if changed.
        /// </summary>
        /// <param name="oldPropertyValue">The old property value (stored temporarily).</param>
        private void CommitDropDownChanges(object oldPropertyValue) {
            StartPerformingTask();

            try {
                // refresh editor picturebox, if required.
                RefreshEditorImage(true);

                // This is a reference comparison. An equal boxed value returned as a new instance
                // is still written in its own transaction.
                if(oldPropertyValue != propertyValue) {
                    uiTypeAdapter.CreateEditPropertyTransaction(false, true);
                    try {
                        WriteThePropertyValue(new object[1] {
                            propertyValue
                        });
                        uiTypeAdapter.FinishUtahTransaction(true);
                    }
                    catch(Exception e) {
                        CheckRethrowGlobalExceptions(this, e);
                        // If the write fails, the transaction is rolled back and the local value
                        // is reverted to the old value.
                        propertyValue = oldPropertyValue;
                        uiTypeAdapter.FinishUtahTransaction(false);
                    }
                }

                // set the new property value.
                if(editControl != null) {
                    try {
                        editControl.Text = ObjectDataToString(propertyValue);
                        editControl.Modified = false;
                        // This return still runs the finally block, so the task counter stays
                        // balanced.
                        return;
                    }
                    catch(Exception e) {
                        CheckRethrowGlobalExceptions(this, e);
                        propertyValue = oldPropertyValue;
                    }
                }
            }
            finally {
                EndPerformingTask();
            }
        }

        /// <summary>
        /// Is called after a task which has terminated a edit.
        /// </summary>
        private void OnTerminateEditAfterPerformingTask() {
            OnTerminateEdit();
        }

        /// <summary>
        /// Called to to terminate editing mode in the container - not explicitly sent by designer but on many occasions
        /// where it could be okay to finish editing. The handler performs obsolete pretermination of editing.
        /// 
        /// HmiObject: if not sent, the control will not be built again with the new object(s). In the case of the owner
        /// still selected the TypeControl manages this situation. 
        /// </summary>
        virtual protected void OnTerminateEdit() {
            // While a validate or commit task is running, firing EditTerminated could make the
            // host dispose this control in the middle of the write. The request is therefore
            // remembered and replayed from EndPerformingTask.
            if(!IsPerformingTask) {
                try {
                    if(EditTerminated != null) {
                        EditTerminated(this, new EventArgs());
                    }
                }
                catch(Exception e) {
                    CheckRethrowGlobalExceptions(this, e);
                }
                finally {
                    // If performing task we will call trigger when task is finished.
                    TriggerReadyToDispose();
                }
            }
            else {
                if(performingTask != null) {
                    performingTask.ReceivedOnTerminateEdit = true;
                }
                AddInfoMessageToLogFile(this, "Received OnTerminateEdit, but still performing some task!");
            }
        }

        /// <summary>
        /// Called if the size of the control changes.
        /// </summary>
        /// <param name="e">A standard event args.</param>
        protected override void OnResize(EventArgs e) {
            if(editControl != null) {
                // Center the edit control vertically using its preferred height.
                Size sizeClient = ClientSize;
                Point loc = editControl.Location;

                // The text box is centred using its preferred height.
                loc.Y = (sizeClient.Height - editControl.PreferredHeight) / 2;
                editControl.Location = loc;
            }

            // The updated size is exposed to PropertyGrids hosting UITypeControlBase.
            base.OnResize(e);
        }


        /// <summary>
        /// Called when the control is loosing the focus.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLeave(EventArgs e) {
            try {
                if(commitOnLeave) {
                    ValidateAndCommitChanges(ValidateCommitReason.LeaveEditor);
                }
            }
            catch(Exception exp) {
                CheckRethrowGlobalExceptions(this, exp);
            }
            finally {
                // raising the event it always better
                base.OnLeave(e);
            }

            // There is only one reason to call refreshContent. When inside grid user selects second cell
            // and chooses color purple the property page says invalid and no value change occurs.
            if(bRefreshOnLeave && IsHandleCreated) {
                // The refresh is posted so it runs after focus has left. Running it synchronously
                // inside OnLeave would interfere with the focus change.
                BeginInvoke(new System.Windows.Forms.MethodInvoker(RefreshContent));
            }
        }


        /// <summary>
        /// Implementation of the IKeyPressed interface. 
        /// </summary>
        /// <param name="sender">the sender object.</param>
        /// <param name="args">the KeyPressed event.</param>
        private void InPlaceControlKeyPressedEvent_Handler(object sender, KeyEventArgs args) {
            args.Handled = PerformKeyAction(sender, args.KeyData);
        }


        /// <summary>
        /// Do the required action for TAB/ESC/F4/Enter key event.
        /// </summary>
        /// <param name="sender">the sender object.</param>
        /// <param name="keyData">Pressed key.</param>
        /// <returns>True if the action was carried out, false otherwise.</returns>
        internal bool PerformKeyAction(object sender, Keys keyData) {
            bool bValue = false;
            Keys key = keyData & Keys.KeyCode;
            Keys modifiers = keyData & Keys.Modifiers;

            // The switch is on the full key data, so Enter with a modifier does not match here and
            // falls to the default branch.
            switch(keyData) {
            case Keys.Enter:
            case Keys.F2:
            case Keys.Tab:
            case Keys.Tab | Keys.Shift:
                // must validate the current entry.
                // reset flag used when entering control.
                try {
                    ValidationAndCommitStatus status = ValidateAndCommitChanges(ValidateCommitReason.KeyAction);
                    // If Tab it might lead to termination, if invalid we stay - anyway, no other key codes do reach this code.

                    if(key == Keys.Tab) {
                        // 2006-06-20: limit number of stays when editor is not opened: allow one leave without open editor
                        // but if we have left before and did not use the editor in between we'll leave second time - otherwise
                        // we'll stay forever esp. when the edit button is used even if valid input entered.
                        if(status.ValidProperty) {
                            userLeaveCount = 0;
                        }
                        else {
                            userLeaveCount++;
                        }
                    }

                    // An invalid value blocks leaving the control only once. Example: first Tab on
                    // invalid text gives count 1, and the user stays. The second Tab gives count
                    // 2, and editing terminates anyway.
                    if(status.ValidProperty || (!status.ValidProperty && userLeaveCount > 1)) {
                        if(key == Keys.Tab && bRefreshOnLeave && editControl != null && editControl.Visible) {
                            bRefreshOnLeave = false;
                            BeginInvoke(new System.Windows.Forms.MethodInvoker(RefreshContent));
                        }

                        OnTerminateEdit();
                    }
                    else {
                        bValue = true;
                    }
                }
                catch(Exception e) {
                    CheckRethrowGlobalExceptions(this, e);
                    bValue = false;
                }
                break;
            default:
                // Escape restores the original value before terminating. Calling OnTerminateEdit
                // first would let the host dispose the control with the edited value still in
                // place.
                if(key == Keys.Escape && (int) modifiers == 0) {
                    // Abort Editing
                    UndoChanges();
                    OnTerminateEdit();
                    bValue = true;
                }
                else if((key == Keys.F4 && (int) modifiers == 0) || (key == Keys.Down && modifiers == Keys.Alt)) {
                    // Open Editor Control
                    OpenEditorControl();
                    bValue = true;
                }
                else if(keyData == Keys.Left || keyData == Keys.Right) {
                    // keep moving left/right while value is allowed
                    bValue = false;
                }
                // get next value when at readonly edit control and up/down key pressed and enum value
                else if(editControl != null && editControl.ReadOnly && editButton != null && editButton.Parent != null
                   && ((keyData & Keys.Alt) != Keys.Alt)           // alt not pressed
                   && ((keyData & Keys.Shift) != Keys.Shift)       // shift not pressed
                   && ((keyData & Keys.Control) != Keys.Control)   // ctrl not pressed
                   ) {
                    if(bIsEnumProperty && Keys.Up == keyData) {
                        NextEnumValue(1);
                    }
                    else if(bIsEnumProperty && Keys.Down == keyData) {
                        NextEnumValue(-1);
                    }
                    else {
                        editControl.SelectAll();
                        OpenEditorControl();
                    }
                    bValue = true;
                }
                break;
            }

            return bValue;
        }


        /// <summary>
        /// Overwritten to support e.g. Modal Editors.
        /// </summary>
        /// <param name="keyData">A key.</param>
        protected override bool ProcessDialogKey(Keys keyData) {
            bool bRetVal = PerformKeyAction(this, keyData);

            // if we havn't done so us the UITypeHost to open the drop down etc.
            if(!bRetVal) {
                // Keys not consumed here go to the host, which opens dropdowns and handles
                // standard navigation.
                bRetVal = base.ProcessDialogKey(keyData);
            }

            return bRetVal;
        }

        /// <summary>
        /// Converts the edit box text to an Object using the type converter.
        /// </summary>
        /// <returns>Returns the Object.</returns>
        private Object ConvertEditBoxTextToObject() {
            String strText = editControl.Text;
            object convertValue = null;

            if(uiTypeAdapter != null && uiTypeAdapter.TypeConverter != null && uiTypeAdapter.PropertyDescriptor != null) {
                try {
                    convertValue = uiTypeAdapter.TypeConverter.ConvertFromString(uiTypeAdapter, strText);
                }
                catch(Exception e) {
                    CheckRethrowGlobalExceptions(this, e);
                }
            }

            return convertValue;
        }

        internal bool PropagateTextBoxFilterCharInputConstraints(string testString, ref string resultString, bool bNotifyBalloon) {
            return FilterCharInputConstraints(testString, ref resultString, bNotifyBalloon);
        }

        internal bool PropagateTextBoxIsCharacterMatchingInputConstraints(char charCode, bool bNotifyBalloon) {
            return IsCharacterMatchingInputConstraints(charCode, bNotifyBalloon);
        }

        internal bool PropagateTextBoxIsInputConstraintsValidValue(string textBefore, string textAfter, bool bNotifyBalloon) {
            return IsInputConstraintsValidValue(textBefore, textAfter, bNotifyBalloon);
        }


        /// <summary> 
        /// SmartTextBox.FilterCharInputConstraints in the editControl calls this method. 
        /// </summary>
        /// <param name="testString">Text from the currently focused control</param>
        /// <param name="resultString">String that is inserted instead of the original string.</param>
        /// <param name="bNotifyBalloon">True if a balloon tooltip notifies the user of an invalid input.</param>
        /// <returns>False if the text cannot be inserted, else true.</returns>
        protected virtual bool FilterCharInputConstraints(String testString, ref String resultString, bool bNotifyBalloon) {
            return editControl.FilterCharInputConstraintsBaseCallback(testString, ref resultString, bNotifyBalloon);
        }


        /// <summary>
        ///  SmartTextBox.IsInputConstraintsValid in the editControl
        /// calls this function.
        /// </summary>
        /// <param name="charCode">single char being are changed in the textbox</param>
        /// <param name="bNotifyBalloon">True if a balloon tooltip notifies the user of an invalid input.</param>
        /// <returns>False if the character does not match the constraints.</returns>
        protected virtual bool IsCharacterMatchingInputConstraints(char charCode, bool bNotifyBalloon) {
            return editControl.IsCharacterMatchingInputConstraintsBaseCallback(charCode, bNotifyBalloon);
        }


        /// <summary>
        /// SmartTextBox.IsInputConstraintsValid in the editControl
        /// calls this function.
        /// </summary>
        /// <param name="textBefore">the original text</param>
        /// <param name="textAfter">the new prospective text</param>
        /// <param name="bNotifyBalloon">True if a balloon tooltip notifies the user of an invalid input.</param>
        /// <returns>False if the input is not valid.</returns>
        protected virtual bool IsInputConstraintsValidValue(String textBefore, String textAfter, bool bNotifyBalloon) {
            return editControl.IsInputConstraintsValidValueBaseCallback(textBefore, textAfter, bNotifyBalloon);
        }

        /// <summary>
        /// The user input constraints - read-only.
        /// </summary>
        public IUserInputConstraints[] UserInputConstraints {
            get {
                return (editControl != null) ? editControl.UserInputConstraints : null;
            }
        }

        /// <summary>
        /// Callback for SolutionFinishProvider.
        /// </summary>
        /// <param name="sender">X</param>
        /// <param name="e">X</param>
        internal void PropagateLostFocus(object sender, EventArgs e) {
            // The commit on focus loss is skipped while events are blocked, and also while the
            // text box is hidden, detached or unmodified.
            if(!bBlockEvents && editControl != null && sender == editControl
                && !editControl.IsDisposed && editControl.Visible && editControl.Parent != null && Parent != null
                  && editControl.Modified) {
                // 1. get text of property.
                string propertyValueChange = null;
                bool ok = true;
                try {
                    propertyValueChange = ObjectDataToString(propertyValue);
                }
                catch(Exception exp) {
                    CheckRethrowGlobalExceptions(this, exp);
                    ok = false;
                }

                // The commit runs only if the text differs from the current value's display
                // string. Retyping the same text writes nothing.
                if(ok && propertyValueChange != editControl.Text) {
                    // 2. We changed it.. okay, validate and commit the changes.
                    ValidateAndCommitChanges(ValidateCommitReason.FocusLost);
                }

                // Any transaction still open, for example from typing, is rolled back after the
                // commit attempt.
                if(uiTypeAdapter != null) {
                    uiTypeAdapter.FinishUtahTransaction(false);
                }

                // 3. fire base control OnLostFocus.
                this.OnLostFocus(null);
            }   // we lostFocus - and we're not in DesignMode.
        }

        /// <summary>
        /// Callback for Edit Button + Enter which opens the control.
        /// </summary>
        /// <param name="sender">X</param>
        /// <param name="e">X</param>
        internal void PropagateClick(object sender, EventArgs e) {
            if(!bBlockEvents && !IsDisposed && editButton != null && sender == editButton) {
                OpenEditorControl();
            }
        }

        /// <summary>
        /// Keydown guard, checked while user terminates editmode from editcontrol using cursor keys.
        /// </summary>
        /// <param name="sender">X</param>
        /// <param name="e">X</param>
        internal void PropagateKeyDown(object sender, KeyEventArgs e) {
        }

        #endregion Event Handlers / Event Code

        #region Simple Element Creation - InitalizeHmiData

        /// <summary>
        /// Retrieves an UI type convert or editor directly from UITypeAdapter - if the parent
        /// is an InPlace Grid Control.
        /// </summary>
        private void GetUITypeEditorForInPlaceControls() {
            // If aggregated InPlace Editor control (CTDynamicsGUIObjectProperty) typeEditor is null: 
            //  now look for aggregated control editor which is relevant for InPlace Dropdown editing
            if(TypeEditor == null && isDynamicsObject && uiTypeAdapter != null) {
                GetCustomUITypeEditor(uiTypeAdapter.PropertyName);          // if we expect the parent to be the dynamics inplace editor.
            }
        }

        /// <summary>
        /// Replaces the user interface with a new inplace element.
        /// </summary>
        private bool AddInPlaceControl() {
            try {
                GetUITypeEditorForInPlaceControls();

                // Provide the Context for the IUtahContext interface.
                if(TypeEditor is IUtahContext && uiTypeAdapter != null) {
                    ((IUtahContext) TypeEditor).UtahContext = uiTypeAdapter.Context;
                }

                if(TypeEditor is IInplaceControl) {
                    // Create Control.
                    Control ctrlResource = inPlaceControl as Control;
                    bool bCreateAnewOne = false;
                    // A previously created inplace control may have been disposed externally. It
                    // has to be recreated rather than reused.
                    if(ctrlResource != null && ctrlResource.IsDisposed) {
                        bCreateAnewOne = true;            // Fix ToolsOptions IPE: Control was created - disposed on close - we use the (wrong) old one on recreate again!!
                    }

                    if(null == inPlaceControl || bCreateAnewOne) {
                        ((IInplaceControl) TypeEditor).IsInGrid = this.bIsInGrid;

                        // Create a copy of the interface.
                        Control copiedPropControl = null;
                        if(controlPropertiesCollection == null) {
                            copiedPropControl = ((IInplaceControl) TypeEditor).Copy();
                        }
                        else {
                            copiedPropControl = ((IInplaceControl) TypeEditor).Copy(controlPropertiesCollection);
                        }

                        if(copiedPropControl != null) {
                            // Check if the element has a name and use the name as any propertyName
                            // it can be $OBJECTNAME!
                            if(copiedPropControl.Controls != null && 0 != copiedPropControl.Controls.Count
                                && uiTypeAdapter != null && !string.IsNullOrEmpty(uiTypeAdapter.PropertyName)) {
                                // Changed: 04-12-2006: can be overwritten only: they are already in use otherwise, e.g. parent frame in webdirect client
                                // (all TagEntries of input objects are messed up because NAME is identical for various input/output pairs of frames!)
                                // DynamicsGUIObjectProperty is not relevant since it has zero name.
                                TemplateUIEditorControl uiEditorControl = copiedPropControl as TemplateUIEditorControl;
                                // The inner control name is overwritten only where the template
                                // allows it, because several frames may share the same inner name.
                                if(uiEditorControl != null && uiEditorControl.NameCanBeOverwrite) {
                                    copiedPropControl.Controls[0].Name = uiTypeAdapter.PropertyName;
                                }
                            }

                            IControlDisplayLabel iCDL = copiedPropControl as IControlDisplayLabel;
                            if(iCDL != null) {
                                iCDL.Text = this.Text;
                                iCDL.TextAlign = textAlign;
                                iCDL.ControlAlign = controlAlign;

                                copiedPropControl.Font = this.Font;
                            }

                            inPlaceControl = copiedPropControl as IHmiUITypeEditorControl;
                            ForwardPropertiesToObject(inPlaceControl);
                            ResizeInPlaceControl();
                            copiedPropControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                            Controls.Add(copiedPropControl);
                            copiedPropControl.TabIndex = 1;

                            if(inPlaceControl != null) {
                                // Start the control and tell it when anything changed..
                                inPlaceControl.Start(uiTypeAdapter, uiTypeAdapter.Context, propertyValue);
                                inPlaceControl.PropertyDescriptor = uiTypeAdapter.PropertyDescriptor;

                                // Reset the inplace control value now. The inplace control should already mark the cell as modified.
                                RefreshContent();

                                inPlaceControl.ValueChanged += new EventHandler(this.OnInPlaceControlValueChanged);

                                // Attach Keypressed event.
                                IKeyPressed iHandleKeyPressed = inPlaceControl as IKeyPressed;
                                if(iHandleKeyPressed != null) {
                                    iHandleKeyPressed.KeyPressed += new KeyEventHandler(InPlaceControlKeyPressedEvent_Handler);
                                }
                            }
                        }
                    }
                    else {
                        inPlaceControl.Start(uiTypeAdapter, uiTypeAdapter.Context, propertyValue);
                        inPlaceControl.PropertyDescriptor = uiTypeAdapter.PropertyDescriptor;

                        RefreshContent();
                    }   // if(this.inPlaceControl == null || createAnewOne)

                    // Returns true whenever the editor supports inplace editing, even if Copy
                    // returned null and no control was added.
                    return true;
                }
            }
            catch(Exception e) {
                CheckRethrowGlobalExceptions(this, e);
            }

            return false;
        }

        /// <summary>
        /// Sets bounds of the inplacecontrol.
        /// </summary>
        private void ResizeInPlaceControl() {
            Control ctrlResource = inPlaceControl as Control;
            if(ctrlResource != null) {
                Rectangle rect = ClientRectWithoutDecorator;
                if(multiChooserButton != null) {
                    rect.X += multiChooserButton.Width;
                    rect.Width -= multiChooserButton.Width;
                }
                if(editButton != null) {
                    rect.Width -= editButton.Width;
                }

                // Align new control with old control.
                ctrlResource.Location = rect.Location;
                if(autoHeight && inPlaceControl != null && inPlaceControl.AutoHeight) {
                    this.Height = ctrlResource.Height;
                    ctrlResource.Width = rect.Width;
                }
                else {
                    ctrlResource.Size = rect.Size;
                }
            }
        }


        /// <summary>
        /// 1. Laedt ueber die Assemblybrowse Methode auf Basis des Strings <B> EditorName </B>
        ///		das geforderte TypeEditorObject
        ///	2. Ueberprueft obs eine Editorklasse ist
        ///	4. Traegt es in die Type Editor Liste ein.
        /// </summary>
        /// <param name="editorName">[Assembly].EditorName</param>
        /// <returns>True, if the editor was found.</returns>
        private bool GetCustomUITypeEditor(String editorName) {
            return GetCustomUITypeEditor(editorName, null);
        }


        /// <summary>
        /// 1. Laedt ueber die Assemblybrowse Methode auf Basis des Strings <B> EditorName </B>
        ///		das geforderte TypeEditorObject
        ///	2. Ueberprueft obs eine Editorklasse ist
        ///	4. Traegt es in die Type Editor Liste ein.
        /// </summary>
        /// <param name="editorName">[Assembly].EditorName</param>
        /// <param name="parameters">The parameters given to the UI Type Editor constructor, maybe null</param>
        /// <returns>True, if the editor was found.</returns>
        private bool GetCustomUITypeEditor(String editorName, Object[] parameters) {
            bool bRetVal = false;

            // UIObjectPicker is maintained in an Assembly definable by ', ' - hand over only editor name.
            if(editorName.IndexOf(',') > 0) {
                editorName.Replace(".dll", "");
                String[] tmpList = editorName.Split(',');

                // format namespace.typename, assembly.dll
                string typeFullName = "";
                string assembly = "";

                // namespace
                if(tmpList[0] != String.Empty) {
                    typeFullName = tmpList[0].Trim();
                }

                // assembly
                if(tmpList[1] != String.Empty) {
                    assembly = tmpList[1].Trim();
                }

                bRetVal = GetEditorFromFullNameAndAssembly(typeFullName, assembly, parameters);
            }
            if(!bRetVal) {
                bRetVal = GetEditorFromAssembly(editorName, "Startup.dll", parameters);
            }

            return bRetVal;
        }

        /// <summary>
        /// This new method retrieves the TypeEditor of the specified full name and assembly
        /// </summary>
        /// <param name="fullName"></param>
        /// <param name="assembly"></param>
        /// <param name="parameters">The parameters given to the UI Type Editor constructor, maybe null</param>
        /// <returns></returns>
        private bool GetEditorFromFullNameAndAssembly(string fullName, string assembly, object[] parameters) {

            // 1st try to get the type from type hash-tables - e.g. DynamicsObjectPicker is in a different 
            //  assembly then the one we're in (Welrator.Hmi.Utah.Common.UI.dll - default for eventpropagations)
            Type typeReference = TypeResolver.Resolve(fullName, assembly);

            if(null != typeReference) {
                IHmiUITypeEditor iObj = null;
                if(parameters == null) {
                    iObj = (IHmiUITypeEditor)Activator.CreateInstance(typeReference);
                }
                else {
                    iObj = (IHmiUITypeEditor)Activator.CreateInstance(typeReference, parameters);
                }


                UITypeEditor typeEditor = iObj as UITypeEditor;
                if(typeEditor != null) {
                    this.customTypeEditor = typeEditor;
                    this.customEditStyle = customTypeEditor.GetEditStyle(uiTypeAdapter);
                    return true;
                }   // if(typeEditor != null)
            }   // if(null != refType)
            return false;
        }

        /// <summary>
        /// Returns a TypeEditor from an assembly with a name and the parameter names passed
        /// </summary>
        /// <param name="editorName"></param>
        /// <param name="assemblyName"></param>
        /// <param name="parameters">The parameters given to the UI Type Editor constructor, maybe null</param>
        /// <returns></returns>
        private bool GetEditorFromAssembly(String editorName, String assemblyName, Object[] parameters) {
            if(!String.IsNullOrEmpty(editorName)) {
                //assembly loading by check all imports
                if(String.IsNullOrEmpty(executingPath)) {
                    executingPath = GetExecutingPath();
                }

                Assembly theAssembly = FindAssembly(executingPath, assemblyName);
                if(null == theAssembly) {
                    return false;
                }

                Type[] types = null;
                if(null != theAssembly) {
                    try {
                        types = theAssembly.GetExportedTypes();
                    }
                    catch(Exception e) {
                        CheckRethrowGlobalExceptions(this, e);
                        return false;
                    }
                }
                Type refType = null;
                if(null != types) {
                    foreach(Type tp in types) {
                        // The first exported type matching either the short name or the full name
                        // is taken, so an ambiguous short name resolves to the first in export
                        // order.
                        if(tp.Name == editorName || tp.FullName == editorName) {
                            refType = tp;
                            break;
                        }
                    }
                }
                if(null != refType) {
                    IHmiUITypeEditor coco = null;
                    if(parameters != null) {
                        coco = (IHmiUITypeEditor)Activator.CreateInstance(refType, parameters);
                    }
                    else {
                        coco = (IHmiUITypeEditor)Activator.CreateInstance(refType);
                    }


                    UITypeEditor typeEditor = coco as UITypeEditor;
                    if(typeEditor != null) {
                        this.customTypeEditor = typeEditor;
                        this.customEditStyle = customTypeEditor.GetEditStyle(uiTypeAdapter);
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the matching assembly at the current path by checking 
        ///  programfiles..\SF using directory and subdirectory search.
        /// </summary>
        /// <param name="directory">Directory To Search.</param>
        /// <param name="assemblyName">Name of the Assembly to find.</param>
        /// <returns>The located assembly or null.</returns>
        private Assembly FindAssembly(string directory, string assemblyName) {
            Assembly tmpAssembly = null;
            if(null != directory && null != assemblyName) {
                if(System.IO.Directory.Exists(directory)) {
                    string path = System.IO.Path.Combine(directory, assemblyName);
                    if(System.IO.File.Exists(path)) {
                        try {
                            tmpAssembly = UtahAssemblyResolver.LoadFromAssemblyPath(path);
                        }
                        catch(Exception e) {
                            CheckRethrowGlobalExceptions(this, e);
                        }
                    }
                }
            }
            return tmpAssembly;
        }


        /// <summary>
        /// Called when InPlaceEditor value changed: transport information back to ISGraphUIObjectProperty.
        /// </summary>
        /// <param name="sender">IInPlaceEditor sending information.</param>
        /// <param name="args">X</param>
        private void OnInPlaceControlValueChanged(Object sender, EventArgs args) {
            // Value changes during initialisation or refresh come from Start calls, not from the
            // user, so they are ignored.
            if(isInitializing == 0 && !inRefreshContent) {
                IHmiUITypeEditorControl curHmiUITypeEditorControl = sender as IHmiUITypeEditorControl;
                // Events from an earlier, replaced inplace control are ignored.
                if(inPlaceControl != null && inPlaceControl == curHmiUITypeEditorControl) {
                    // Call helper Perform Task from within ValidateAndCommitChange API to make sure the property has been set before
                    // validating and writing. Otherwise in a multi selection case we'd overwrite the first cells value time and time again..
                    // And we delay the user interaction until the user has left the inplace control - unless it leaves the property
                    // in an invalid state - then we show the user what's wrong, but continue managing the value for him.
                    ValidateAndCommitChanges(ValidateCommitReason.InPlaceValueChanged);
                }
            }
        }

        #endregion Simple Element Creation - InitalizeHmiData

        #region Properties, Getter and Setter methods

        /// <summary> 
        /// Returns the type editor if one is associated with the property.  If the
        /// property is readonly it returns null.
        /// We special case css properties and try to determine what the type
        /// editor is based on the current context.<br></br>
        /// Normally ITypeEditableUI interface is called first, then we try to determine the correct value.
        /// </summary>
        public UITypeEditor TypeEditor {
            get {
                if(customTypeEditor != null) {
                    return customTypeEditor;
                }
                else {
                    if(uiTypeAdapter != null) {
                        return uiTypeAdapter.TypeEditor;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the edit style we've chosen to use for the type editor.
        /// </summary>
        private UITypeEditorEditStyle EditStyle {
            get {
                if(customTypeEditor != null) {
                    return customEditStyle;
                }
                else {
                    if(uiTypeAdapter != null) {
                        return uiTypeAdapter.EditStyle;
                    }
                }
                return UITypeEditorEditStyle.None;
            }
        }


        /// <summary>
        /// Gets the execute path of selected object
        /// </summary>
        /// <returns>Assembly String Path</returns>
        private string GetExecutingPath() {
            string retVal = null;

            // try from service resolver - if available
            if(uiTypeAdapter.Context != null) {
                IConfiguration config = uiTypeAdapter.Context.GetService(typeof(IConfiguration)) as IConfiguration;
                if(config != null) {
                    retVal = config.BaseDirectory;
                }
            }

            if(null == retVal) {
                retVal = System.Environment.CurrentDirectory;
            }

            return retVal;
        }

        /// <summary>
        /// Properties that will be forwarded to the inner control if supported.
        /// </summary>
        [Browsable(false)]
        [Localizable(false)]
        [DefaultValue(null)]
        [Category("Siemens Custom Properties")]
        [Description("")]
        public Hashtable ForwardProperties {
            get {
                return forwardProperties;
            }
            set {
                this.forwardProperties = value;
            }
        }

        /// <summary>
        /// Forwards properties to an destination object.
        /// </summary>
        /// <param name="destObj">The destination objects.</param>
        private void ForwardPropertiesToObject(object destObj) {
            // Check if one object is not null.
            if(destObj != null && forwardProperties != null && 0 < forwardProperties.Count) {
                // Init and check with the properties of the object.
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(destObj);
                if(properties != null && 0 < properties.Count) {

                    // For each key of the forwardProperties check the name in the given pool!
                    foreach(object key in forwardProperties.Keys) {
                        String name = key as String;
                        if(name != null) {
                            // Set the values to the destination object.
                            PropertyDescriptor descr = properties[name];
                            if(descr != null) {
                                object forwardedValue = forwardProperties[key];
                                if(forwardedValue != null) {
                                    if(descr.Converter.CanConvertFrom(forwardedValue.GetType())) {
                                        forwardedValue = descr.Converter.ConvertFrom(forwardedValue);
                                    }
                                }
                                try {
                                    descr.SetValue(destObj, forwardedValue);
                                }
                                catch(Exception e) {
                                    CheckRethrowGlobalExceptions(this, e);
                                }
                            }
                        }   // if(name != null)
                    }   // foreach(object key in forwardProperties.Keys)
                }   // if(properties != null && 0 < properties.Count)
            }   // if(destObj != null && 0 < forwardProperties.Count)
        }

        #region IControlDisplayLabel Interface

        /// <summary>
        /// Decorated description if true show the value - else hide it (for IInplaceEditor like dropdown control that 
        /// show the content by themselves.
        /// </summary>
        [Localizable(false)]
        [DefaultValue(true)]
        [Category("Siemens Custom Properties")]
        [Description("If this property is set to true (default), the control displays the property value as text also.")]
        public bool ShowValue {
            get { return showValue; }
            set { showValue = value; }
        }

        /// <summary>
        /// Gets or sets whether changes are validated and committed when the control is left.
        /// </summary>
        [Localizable(false)]
        [DefaultValue(false)]
        [Category("Siemens Custom Properties")]
        public bool CommitOnLeave
        {
            get { return commitOnLeave; }
            set { commitOnLeave = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the edit  component is enabled.
        /// This has nothing do with the locking state. It's just so we don't
        /// have to keep track of the diffrent edit boxes the outside world
        /// can still disable and enable the Edit control but then the editbox
        /// controls are out of sync.
        /// </summary>
        [Localizable(false)]
        [DefaultValue(true)]
        [Category("Siemens Custom Properties")]
        [Description("The consumer can specify, whether the control can be edited or not. This will override any internal checks.")]
        public bool EditEnabled {
            get { return bOutsideEditEnabled; }
            set {
                if(value != bOutsideEditEnabled) {
                    bOutsideEditEnabled = value;
                    UpdateControlEnabledState();
                }
            }
        }

        /// <summary>
        /// Gets or sets a text label alignment for control outside editing.
        /// </summary>
        [Localizable(true)]
        [Browsable(true)]
        [DefaultValue(System.Drawing.ContentAlignment.MiddleLeft)]
        [Category("Siemens Custom Properties")]
        [Description("Specifies the alignment of the label text that is used as a description within the control.")]
        public System.Drawing.ContentAlignment TextAlign {
            get { return textAlign; }
            set {
                if(value != textAlign) {
                    textAlign = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a text label alignment for control inside editing.
        /// </summary>
        [Localizable(true)]
        [Browsable(true)]
        [DefaultValue(System.Drawing.ContentAlignment.MiddleRight)]
        [Category("Siemens Custom Properties")]
        [Description("Specifies the alignment of the control that is used for editing the property.")]
        public System.Drawing.ContentAlignment ControlAlign {
            get { return controlAlign; }
            set {
                if(value != controlAlign) {
                    controlAlign = value;
                    Invalidate();
                }
            }
        }


        /// <summary>
        /// Gets or sets the text associated with this control. A Label derived control.
        /// </summary>
        [Localizable(true)]
        [Browsable(true)]
        [DefaultValue("")]
        [Category("Siemens Custom Properties")]
        [Description("The text to be displayed as a description for the user.")]
        override public string Text {
            get {
                return base.Text;
            }
            set {
                base.Text = value;
                Invalidate();
            }
        }

        #endregion IControlDisplayLabel Interface

        /// <summary>
        /// Sets the control width for outside pictures (e.g. HMI project planning wizard start - 
        /// at the left the font picture and at the right the type-in-control).
        /// </summary>
        [DefaultValue("0")]
        [Category("Siemens Custom Properties")]
        [Description("The width of the control. This value is used if a text-label is available to specify the width of the control (the text will use the remaining space).")]
        [Obsolete("This property has no effect. Please don't use!")]
        public int ControlWidth {
            set {
            }
        }

        /// <summary>
        /// Gets/Sets custom UI type editor - overriding property used when a UI type editor cannot be chosen
        /// </summary>
        [Localizable(false)]
        [DefaultValue("")]
        [Browsable(true)]
        [Category("Siemens Custom Properties")]
        [Description("If the control should not use the type editor associated with the property, you can specify a different type editor to be used.")]
        public String CustomUITypeEditor {
            get { return customUITypeEditor; }
            set { customUITypeEditor = value; }
        }

        #region Inplace Editing related stuff

        /// <summary>
        /// Gets or sets the ControlPropertiesCollection. Used for InPlace Editing support for UITypeControlBase.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Siemens Custom Properties")]
        public ControlPropertiesCollection ControlPropertiesCollection {
            get {
                if(controlPropertiesCollection == null) {
                    controlPropertiesCollection = new ControlPropertiesCollection();
                }
                return controlPropertiesCollection;
            }
            set {
                controlPropertiesCollection = value;
            }
        }

        /// <summary>
        /// This property allows to specify whether the control should automatically adapt the height to the inner control.
        /// </summary>
        [Localizable(false)]
        [DefaultValue(false)]
        [Category("Siemens Custom Properties")]
        [Description("This property allows to specify whether the control should automatically adapt the height to the inner control.")]
        public bool AutoHeight {
            get { return autoHeight; }
            set { autoHeight = value; }
        }

        #endregion Inplace Editing related stuff

        /// <summary>
        /// Gets the value of the property the user interface is currently editing.
        /// </summary>
        [Browsable(false)]
        public object PropertyValue {
            get {
                return propertyValue;
            }
        }


        /// <summary>
        /// Dimensions of the editor image in the edit control.
        /// </summary>
        [Localizable(false)]
        [DefaultValue(typeof(Size), "23,16")]
        [Category("Siemens Custom Properties")]
        [Description("Size of the bitmap shown in the edit area.")]
        public Size PictureBoxSize {
            get { return pictureBoxSize; }
            set {
                // The bitmap is recreated at the new size, and the old one is disposed to release
                // its GDI handle.
                pictureBoxSize = value;
                editorImageRectangle = new Rectangle(new Point(0, 0), pictureBoxSize);
                if(editorBitmap != null) {
                    editorBitmap.Dispose();
                    editorBitmap = null;
                }
                editorBitmap = new Bitmap(pictureBoxSize.Width, pictureBoxSize.Height, PixelFormat.Format32bppArgb);

                if(editPictureBox != null) {
                    editPictureBox.Image = null;
                    editPictureBox.Size = pictureBoxSize;
                }
                RefreshEditorImage(true);
            }
        }

        /// <summary>
        /// Border style of the editor image in the edit control.
        /// </summary>
        [Localizable(false)]
        [DefaultValue(BorderStyle.FixedSingle)]
        [Category("Siemens Custom Properties")]
        [Description("Border style of the bitmap shown in the edit area.")]
        public BorderStyle PictureBoxBorderStyle {
            get { return pictureBoxBorderStyle; }
            set {
                pictureBoxBorderStyle = value;
                if(editPictureBox != null) {
                    editPictureBox.BorderStyle = value;
                }
            }
        }
        #endregion Properties, Getter and Setter methods

        #region IHmiHelp methods

        #region IHmiHelpObjectSupport Members

        string IHmiHelpObjectSupport.GetHelpString(Object sender, System.Drawing.Point ptMouse) {
            string ret = string.Empty;
            // The custom button tooltip takes precedence. After it come the radio-button-specific
            // help, the property help, the descriptor description and the Tag.
            if(editButton == sender) {
                ret = customEditButtonHelpString;
            }

            if(string.IsNullOrEmpty(ret) && uiTypeAdapter != null) {
                HelpIDResolver res = HelpIDResolver.GetInstance();

                Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RadioButton rb = sender as Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RadioButton;
                string propertyName = uiTypeAdapter.PropertyName;

                // First search for a radio button property specific help id.
                if(rb != null) {
                    propertyName = propertyName + "." + rb.Name;

                    if(res != null)
                        ret = res.Manager.FindText(uiTypeAdapter, propertyName);

                    // Look if for the whole object the Help topic can be found.
                    if(string.IsNullOrEmpty(ret)) {
                        ret = res.Manager.FindText(uiTypeAdapter, uiTypeAdapter.PropertyName);

                    }
                }
                else if(res != null)
                    ret = res.Manager.FindText(uiTypeAdapter, propertyName);


                // Check if the custom help has also not found something.
                if(String.IsNullOrEmpty(ret) && uiTypeAdapter.PropertyDescriptor != null) {
                    ret = uiTypeAdapter.PropertyDescriptor.Description;
                }
            }

            if(String.IsNullOrEmpty(ret) && Tag != null) {
                ret = Tag.ToString();
            }

            MultiLanguageString invalidReason = null;

            switch(propertyValidState) {
            case ThreeStateBool.True:
                string addInfo = GetAdditionalToolTipDisplayInformation(uiTypeAdapter);
                if(!string.IsNullOrEmpty(addInfo)) {
                    ret += "\n" + addInfo;
                }
                break;
            // A mixed validity across a multi-selection adds the generic reason text.
            case ThreeStateBool.ThreeState:
                if(invalidReason == null) {
                    invalidReason = new MultiLanguageString("SomePropertiesInvalid", typeof(UITypeControlBase));
                }
                break;
            default:
                // Local invalid reason get first preference, they're reflecting the manually checked properties.
                if(propertyInvalidReason != null) {
                    invalidReason = new MultiLanguageString(propertyInvalidReason);
                }

                if(invalidReason == null) {
                    invalidReason = new MultiLanguageString("PropertyInvalidReasonUnknown", typeof(UITypeControlBase));
                }
                break;
            }

            // prepend reason why the property is not valid to the tooltip.
            if(null != invalidReason) {
                ret += "\n" + invalidReason.ToString();
            }

            return ret;
        }

        /// <summary>
        /// Returns some additional information on the actually displayed object. The distinguished address and the optionally
        /// defined valid object keys are returned.
        /// </summary>
        /// <param name="uiTypeAdapter">The UI Type Adapter where we must perform queries.</param>
        /// <returns>Simple display info.</returns>
        private string GetAdditionalToolTipDisplayInformation(IUITypeAdapter uiTypeAdapter) {
            string ret = string.Empty;
            if(uiTypeAdapter != null
                && uiTypeAdapter.PropertyDescriptor != null && uiTypeAdapter.SelectedObject != null) {
                // 1st. Get the value according to the currently attached property descriptor.
                object value = uiTypeAdapter.PropertyDescriptor.GetValue(uiTypeAdapter.SelectedObject);
                if(value != null) {
                    IHmiObject iHmiObject = null;

                    // 1st. get the hmiobject of the context.
                    if(value is HmiObjectHandle) {
                        iHmiObject = ((HmiObjectHandle) value).GetHmiBaseObject(uiTypeAdapter.Context);
                    }
                    else {
                        iHmiObject = Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers.HmiObjectHelper.IHmiObjectFromObject(value);

                        // special handling needed for COM Theme: color has no hmiobject..
                        if(iHmiObject == null && value is System.Drawing.Color) {
                            System.Drawing.Color color = (System.Drawing.Color) value;
                            ret = "(R=" + color.R + " G=" + color.G + " B=" + color.B + ")";
                        }

                        // special handling needed for complex colord
                        else if(iHmiObject == null && value is ComplexColor) {
                            ComplexColor complexColor = value as ComplexColor;
                            if(complexColor != null) {
                                if(complexColor.IsSimpleColor) {
                                    if(complexColor.SimpleColor.IsSolidColor) {
                                        // concatenate color values properly
                                        String formattedValue =
                                              $"(R={complexColor.SimpleColor.ColorValue.R} " + 
                                              $"G={complexColor.SimpleColor.ColorValue.G} " + 
                                              $"B={complexColor.SimpleColor.ColorValue.B} " +
                                              $"A={Convert.ToInt32((complexColor.SimpleColor.ColorValue.A / 255f) * 100f)}%)";

                                        ret = formattedValue;
                                    }
                                    else {
                                        ret = complexColor.SimpleColor.ThemeColor;
                                    }
                                }
                                // just localize strings send from client for complex colors
                                else {
                                    ret = new MultiLanguageString("Linear", typeof(UITypeControlBase)).ToString();
                                }
                            }
                        }
                    }

                    // If we have got one (e.g. a Bit Address or an HmiObject, special case = (HmiObject?..!).
                    if(iHmiObject != null && iHmiObject.BaseHmiObject.HmiType != TypeResolver.TextObject) {
                        string name = iHmiObject.Name;
                        if(name != iHmiObject.DisplayNameLocalized) {
                            String tmpName = iHmiObject.TechnologicalName;
                            // If the technological name ends with the internal name, that suffix
                            // is replaced by the localized display name.
                            if(tmpName.EndsWith(name)) {
                                int pos = tmpName.LastIndexOf(name);
                                tmpName = tmpName.Remove(pos, tmpName.Length - pos);
                                ret = tmpName + iHmiObject.DisplayNameLocalized;
                            }
                            else {
                                ret = iHmiObject.TechnologicalName;
                            }
                        }
                        else {
                            ret = iHmiObject.TechnologicalName;
                        }
                    }
                }
            }
            return ret;
        }

        HelpSupportType IHmiHelpObjectSupport.GetSupportType() {
            return HelpSupportType.ClueManager;
        }

        string IHmiHelpObjectSupport.GetHelpKey(Object sender, System.Drawing.Point ptMouse) {
            string retVal = "";
            if(uiTypeAdapter != null) {
                string propOrOperation = uiTypeAdapter.PropertyName;
                object propVal = this.PropertyValue;
                // A non-dropdown enum value uses the value itself as the help key, unless the
                // editor forbids enum help IDs.
                if(propVal != null && propVal.GetType().IsEnum && uiTypeAdapter.EditStyle != UITypeEditorEditStyle.DropDown) {
                    if(!(TypeEditor is IHmiUITypeEditor) || ((IHmiUITypeEditor) TypeEditor).IsEnumHelpIdAllowed) {
                        propOrOperation = propVal.ToString();
                    }
                }
                retVal = uiTypeAdapter.SelectedType.ToString() + "_" + propOrOperation;
            }
            return retVal;
        }

        Rectangle IHmiHelpObjectSupport.GetHelpObjectRectangle(Object sender) {
            Rectangle retVal = Rectangle.Empty;

            if(editControl != null) {
                retVal = new Rectangle(editControl.Location, editControl.Size);
            }
            else if(inPlaceControl is Control) {
                retVal = new Rectangle(((PControl) inPlaceControl).Location, ((PControl) inPlaceControl).Size);
            }

            return retVal;
        }

        String IHmiHelpObjectSupport.HelpFile(Object sender) {
            // this means to take the one which is in the helpmanager.
            return null;
        }

        String IHmiHelpObjectSupport.GetActualValue(Object sender, String key) {
            return "Not yet implemented!";
        }

        #endregion IHmiHelpObjectSupport Members


        #endregion IHmiHelp methods

        /// <summary>
        /// Enables an edit control.
        /// </summary>
        public void EnableControls() {
            EnableAndFocusControls(false);
        }

        /// <summary>
        /// Enables/Disables the edit control as it is decided by the property of the UITypeAdapter.
        /// </summary>
        /// <param name="bCheckFocus">Describes whether the focus should be checked or not.</param>
        private void EnableAndFocusControls(bool bCheckFocus) {
            // Check for Readonly and other reasons to disable the user to select a different way.
            UpdateControlEnabledState();
            propertyInvalidReason = null;
            propertyValidState = this.IsValidProperty();
            UpdateControlValidColors(propertyValidState);

            if(bCheckFocus) {
                CheckFocus();
            }
        }

        /// <summary>
        /// Assures that focus is transfered to our controls.
        /// </summary>
        private void CheckFocus() {
            if(ContainsFocus) {
                if(editControl != null && editControl.Visible && editControl.Enabled && !editControl.ReadOnly) {
                    // First try to focus the edit box.
                    // Careful: rare case that the focus was on the control and we must move it to a new control - becomes
                    // in valid: (WebDirect: isReadOnly property disables the edit button) focus was previously set to
                    // the edit text box (using (editControl == null)) but this time we must use the last assigned control:
                    // the edit button (even if it is invisible!)
                    if(!editControl.Focused && editButton != null && !editButton.Focused) {
                        editControl.Focus();
                    }
                }
                else if(inPlaceControl != null) {
                    Control inPlaceControlResource = inPlaceControl as Control;
                    if(inPlaceControlResource != null) {
                        inPlaceControlResource.Focus();
                    }
                }
                else if(editButton != null && !editButton.Focused) {
                    editButton.Focus();
                }
            }
        }

        /// <summary>
        /// Changes the different controls availables according to the Readonlystate of the property.
        /// </summary>
        private void UpdateControlEnabledState() {
            bool bEditEnabled = true;
            bool bEditButtonEnabled = true;
            bool bMultiChooserEnabled = true;
            bool bEditTextBoxEnabled = true;

            // bOutsideEnabled set by the host overrides all property-based checks. When false,
            // everything is disabled.
            if(bOutsideEnabled) {
                if(uiTypeAdapter != null && uiTypeAdapter.SelectedObject != null
                          && uiTypeAdapter.PropertyDescriptor != null) {
                    // Query if the property is readonly.
                    if(ThreeStateBool.False == IsReadOnlyProperty()) {
                        // can set possibly a new value
                        bEditEnabled = true;
                        // can enter text (no enter text or drop down control)
                        bEditButtonEnabled = true;
                        // when multiple types are defines - we allow switching editor.
                        bMultiChooserEnabled = (multiEditorChooser != null && multiEditorChooser.MultipleTypesDefined);

                        // can modify the value using the edit box.
                        // Quick-Fix against infinite recursion as in #3014: EnumConverters must not allow writing their values, it is enough to provide select buttons
                        // with table, like color dreams.
                        if(bIsEnumProperty) {
                            bEditTextBoxEnabled = false;
                        }
                        else {
                            bEditTextBoxEnabled = bOutsideEditEnabled;
                        }
                    }
                    else {
                        // property readonly (or partly readonly)
                        bEditEnabled = (editControl != null);
                        // no other source may assign a value
                        bEditButtonEnabled = false;
                        // inflexible since we cannot set a new value
                        bEditTextBoxEnabled = false;
                        // also don't support different editors.
                        bMultiChooserEnabled = false;
                    }
                }
                else {
                    // no object selected or something like this.
                    // Do support "propertyless" notation
                    bEditEnabled = (editControl != null);
                    // but none of our editors can work without a property: default, drop-down or inplace.
                    bEditButtonEnabled = false;
                    bEditTextBoxEnabled = false;
                    bMultiChooserEnabled = false;
                }
            }
            else {
                // completely disabled.
                bEditEnabled = false;
                bEditButtonEnabled = false;
                bEditTextBoxEnabled = false;
                bMultiChooserEnabled = false;
            }

            // if the editor chooser says that the disabled type is selected, then we should ignore the rest..
            if(bMultiChooserEnabled && multiEditorChooser != null && multiEditorChooser.IsDisabledTypeSelected) {
                bEditButtonEnabled = false;
                bEditTextBoxEnabled = false;
                bMultiChooserEnabled = true;
            }

            // set the general state.
            base.Enabled = bEditEnabled;

            // update state of components.
            if(editControl != null) {
                editControl.ReadOnly = !bEditTextBoxEnabled;
                editControl.Enabled = bEditEnabled;
            }

            if(editButton != null) {
                if(bEditButtonEnabled) {
                    bool bAdditionalTypeEditor = false;
                    if(TypeEditor is IInplaceControl && inPlaceControl != null) {
                        bAdditionalTypeEditor = inPlaceControl.RequireAdditionalEditor;
                    }

                    AddEditButton(bAdditionalTypeEditor);
                    // Set the state.
                    bool bAcceptSelection = !bEditTextBoxEnabled || (editControl == null);
                    if(!bAcceptSelection && editControl != null
                        && editPanel != null && editPanel == editControl.Parent && !editControl.Visible) {
                        bAcceptSelection = true;
                    }
                    editButton.UserCanSelect = bAcceptSelection;
                }
                else {
                    RemoveEditButton();
                }
            }

            if(multiChooserButton != null) {
                if(bMultiChooserEnabled) {
                    AddMultiChooserButton();
                }
                else {
                    RemoveMultiChooserButton();
                }
            }
        }

        /// <summary>
        /// Sets the color of background according to current property validity, if the value is invalid
        /// the color is shown as halfway invalid color..
        ///	If the combo box is invalid or the editor is readonly, we re-brighten the backcolor..
        /// </summary>
        /// <param name="validState">The valid state.</param>
        private void UpdateControlValidColors(ThreeStateBool validState) {
            // first let's transport it to the outside world
            if(uiTypeAdapter != null && uiTypeAdapter.SelectedObject != null) {
                if(base.Enabled) {
                    if(multiEditorChooser == null || !multiEditorChooser.IsDisabledTypeSelected) {

                        // Assertion: control Enabled and typeChooser valid
                        switch(validState) {
                        case ThreeStateBool.True:
                            // 2005-05-04: BackColor is virtual. Use it only if it is supported (e.g. UIBasicHelpObjectPicker does not need this feature,
                            // and it prevents BackColor to apply if set in his constructor: Default control palette color).
                            BackColor = PropertyValidBackColor;
                            break;
                        case ThreeStateBool.ThreeState:
                            BackColor = PropertyInvalidBackColor;
                            break;
                        case ThreeStateBool.False:
                            BackColor = PropertyInvalidBackColor;
                            break;
                        }
                    }
                    else {
                        // we have a multitype environment and the disabled type was selected.
                        BackColor = PropertyDisabledBackColor;
                    }
                }
                else {
                    BackColor = PropertyDisabledBackColor;
                }
            }
            else {
                BackColor = PropertyDisabledBackColor;
            }

            if(editControl != null) {
                // A read-only text box without an editor button is shown in the disabled colours.
                // With a button it keeps the validity colours.
                if(editControl.ReadOnly) {
                    if(editButton == null || editButton.Parent == null) {
                        // If edit button is available update backcolor amongst with the inplace control: warning, the editControl must have its own backcolor!
                        // The focus is given to the outer editor: If we've set the readonly state on the inner editor - it will disable it..
                        editControl.BackColor = PropertyDisabledBackColor;      // caption...
                        editControl.ForeColor = Colors.InputFieldDisabledForeground;
                    }
                    else {
                        editControl.BackColor = BackColor;
                        editControl.ForeColor = ForeColor;
                    }
                }
                else {
                    editControl.BackColor = BackColor;
                    editControl.ForeColor = ForeColor;
                }
            }

            if(editControl != null) {
                // The control's background follows the text box, so both always match.
                BackColor = editControl.BackColor;
            }
            else {
                // to maintain inside decorator vs inplace editor (BackColor not yet set).
                this.BackColor = BackColor;
            }

            // Set the color (in case of some properties the color is not valid)
            if(inPlaceControl != null) {
                Control inPlaceControlResource = inPlaceControl as Control;
                // A disposed inplace control is skipped.
                if((inPlaceControlResource != null && !inPlaceControlResource.IsDisposed) || inPlaceControlResource == null) {
                    IInPlaceUICues iUPCues = inPlaceControl as IInPlaceUICues;
                    if(iUPCues != null) {
                        iUPCues.PropertyBackColor = BackColor;
                    }
                }
            }

            if(editPanel != null) {
                if(editControl != null) {
                    editPanel.BackColor = editControl.BackColor;
                }
                else {
                    editPanel.BackColor = this.BackColor;
                }
            }
        }

        /// <summary>
        /// Checks if a property is set to readonly. If all slected objects supports IPropertyAccess and all of
        /// them are on a project or device which is readonly, so is the property.
        /// </summary>
        /// <returns><see cref="ThreeStateBool"/></returns>
        private ThreeStateBool IsReadOnlyProperty() {
            // start readonly is enabled=false
            ThreeStateBool isReadOnly = (ThreeStateBool) (Enabled ? 0 : 1);

            // 2006-05-15: We're not allowed to modify property value if the equivalent component is disabled:
            // 2005-09-14: deny writing to readonly property.
            if(uiTypeAdapter != null && uiTypeAdapter.SelectedObject != null) {
                isReadOnly = (ThreeStateBool) ((IsReadOnlyProperty(uiTypeAdapter.SelectedObject, uiTypeAdapter.PropertyDescriptor)) ? 1 : 0);

                if(IsMultiSelection()) {
                    // get the objects to check
                    object[] objects = uiTypeAdapter.SelectedObjects;
                    PropertyDescriptor[] descriptors = uiTypeAdapter.PropertyDescriptors;

                    // Per-object checks require one descriptor per object.
                    if(objects.Length == descriptors.Length) {
                        // if the property is mergable check if one of the property is readonly (may not be dependent on object exclusively).
                        if(IsMergeableProperty(descriptors)) {
                            for(int i = 0; i < objects.Length; i++) {
                                // Once one object differs in read-only state from the primary, the
                                // result is ThreeState and the loop stops.
                                if(objects[i] != uiTypeAdapter.SelectedObject) {
                                    ThreeStateBool bNewReadonly = ThreeStateBool.True;
                                    // A null or non-browsable descriptor counts as read-only for
                                    // that object.
                                    if(descriptors[i] != null && descriptors[i].IsBrowsable) {
                                        if(!IsReadOnlyProperty(objects[i], descriptors[i])) {
                                            bNewReadonly = ThreeStateBool.False;
                                        }
                                    }
                                    if(isReadOnly != bNewReadonly) {
                                        isReadOnly = ThreeStateBool.ThreeState;
                                        break;          // we're complete..
                                    }   // if(isReadOnly != bNewReadonly)
                                }   // if(objects[i] != uiTypeAdapter.SelectedObject)
                            }       // for(int i=0;i < objects.Length;i++)
                        }   // if(IsMergableProperty(descriptors))
                        else {
                            // not mergable property: allow control disabling.
                            isReadOnly = ThreeStateBool.True;
                        }
                    }   // if multiple objects(objects.Length == descriptors.Length)
                    else {
                        //  allow control disabling, even if strange situation
                        isReadOnly = ThreeStateBool.True;
                    }
                }   // if(IsMultiSelection())
            }       // if UITypeAdapter != null & SelectedObject != null
            return isReadOnly;
        }

        /// <summary>
        /// Determingin whether the property is of HmiObjectType an UNDERLYING IPropertyAccess has Property Read Only State.
        /// </summary>
        /// <param name="objectToCheck">Object containing the Property: Used for property checking<br>If IPropertyAccess: if in
        /// a read only folder..</br></param>
        /// <param name="propertyDescriptor">Property Descriptor: Provides access to the Browelisible Attribute.</param>
        /// <returns></returns>
        private bool IsReadOnlyProperty(object objectToCheck, PropertyDescriptor propertyDescriptor) {
            bool isReadOnly = true;
            if(objectToCheck != null && propertyDescriptor != null) {
                // Programmatically used TraitEditor with readonly TypeControl
                //		level should depend on trait readonly state or else BasicHmiObject.ItemsReadonly property which is
                //		equivalent is always writable - since TypeControl module uses only ITypeEditableUI and not ITraitEditableUI.
                isReadOnly = propertyDescriptor.IsReadOnly;

                if(!isReadOnly) {
                    isReadOnly = IsReadOnlyProperty(Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers.HmiObjectHelper.IHmiObjectFromObject(objectToCheck),
                                            propertyDescriptor.Name);
                }
            }
            return isReadOnly;
        }

        /// <summary>
        /// Determines whether the (SelectedObject of the property has IsReadOnly (available in IPropertyAccess)
        /// </summary>
        /// <param name="hmiObject">Object of a property</param>
        /// <param name="propertyName">Name of the property</param>
        /// <returns>True, if readonly</returns>
        private bool IsReadOnlyProperty(IHmiObject hmiObject, String propertyName) {
            bool isReadOnly = false;

            // as in ProjectExplorer: use IsReadonly of IPropertyAccess
            if(hmiObject != null) {
                IPropertyAccess iHmiObject = hmiObject as IPropertyAccess;
                if(iHmiObject != null) {
                    isReadOnly = iHmiObject.IsReadonly(propertyName);
                }
            }
            return isReadOnly;
        }

        /// <summary>
        /// Determines, whether a property can be merged by the attributes.
        /// </summary>
        /// <param name="propertyDescriptors">Property descriptors for the objects.</param>
        /// <returns>True if all objects are the same otherwise false</returns>
        private bool IsMergeableProperty(PropertyDescriptor[] propertyDescriptors) {
            bool bRetVal = false;
            if(propertyDescriptors != null && 0 != propertyDescriptors.Length) {

                bRetVal = true;
                Type propertyType = null;
                ComplexColorType? complexColorType = null;

                for(int i = 0;i < propertyDescriptors.Length;i++) {
                    if(propertyDescriptors[i] != null) {
                        // Check if the property is mergeable.
                        MergablePropertyAttribute mergableAttr;

                        mergableAttr = propertyDescriptors[i].Attributes[typeof(MergablePropertyAttribute)]
                                    as MergablePropertyAttribute;
                        // A property is mergeable only if no descriptor forbids merging, all types
                        // are equal, and for ComplexColor all colour kinds match. A null
                        // descriptor makes it non-mergeable.
                        if(mergableAttr != null && !mergableAttr.AllowMerge) {
                            bRetVal = false;
                            break;
                        }
                        else {
                            // Check if the propertyType ist the same.
                            if(null == propertyType) {
                                propertyType = propertyDescriptors[i].PropertyType;

                                // Be carefull: cannot set ui color dreams mux to multiple...
                                if(propertyType == typeof(Siemens.Welrator.Hmi.Utah.Common.Base.ComplexColor)) {
                                    // check complex colors
                                    complexColorType = this.GetComplexColorType(propertyDescriptors[i]);
                                }
                            }
                            else {
                                if(propertyDescriptors[i].PropertyType != propertyType) {
                                    bRetVal = false;
                                    break;
                                }
                                else {
                                    // check complex color type to make sure it's identical 
                                    if(propertyType == typeof(Siemens.Welrator.Hmi.Utah.Common.Base.ComplexColor)) {
                                        ComplexColorType? complexColorType1 = this.GetComplexColorType(propertyDescriptors[i]);

                                        // not identical 
                                        if(!complexColorType1.Equals(complexColorType)) {
                                            bRetVal = false;
                                            break;
                                        }
                                    }
                                }

                            }
                        }
                    }
                    else {
                        bRetVal = false;
                        break;
                    }
                }
            }

            return bRetVal;
        }

        private ComplexColorType? GetComplexColorType(PropertyDescriptor propertyDescriptor) {
            ComplexColorType? complexColorType = null;

            foreach(Attribute attr in propertyDescriptor.Attributes) {
                ComplexColorTypeAttribute colorTypeAttribute = attr as ComplexColorTypeAttribute;

                if(colorTypeAttribute != null) {
                    complexColorType = colorTypeAttribute.ComplexColorType;
                    break;
                }
            }

            return complexColorType;
        }

        /// <summary>
        /// Determines whether a property is valid. It is if all selected objects can accept the supplied property value. If the property
        /// is not available or ivnalid it is valid per default as well.
        /// </summary>
        /// <returns>Three state bool True if property is valid, false if not in any instance else if.</returns>
        private ThreeStateBool IsValidProperty() {
            ThreeStateBool isValidProperty = ThreeStateBool.True;
            // now let's evaluate the readonly status..
            if(uiTypeAdapter != null && uiTypeAdapter.SelectedObject != null) {
                isValidProperty = (ThreeStateBool) ((IsValidProperty(uiTypeAdapter.SelectedObject
                                               , uiTypeAdapter.PropertyDescriptor
                                               , uiTypeAdapter.Context, uiTypeAdapter, out propertyInvalidReason)) ? 1 : 0);

                if(IsMultiSelection()) {
                    // get the objects to check
                    object[] objects = uiTypeAdapter.SelectedObjects;
                    PropertyDescriptor[] descriptors = uiTypeAdapter.PropertyDescriptors;

                    if(objects.Length == descriptors.Length) {
                        for(int i = 0; i < objects.Length; i++) {
                            if(uiTypeAdapter.SelectedObject != objects[i]) {
                                ThreeStateBool bNewIsValid;
                                MultiLanguageStringData localInvalidReason = null;
                                bNewIsValid = (ThreeStateBool) ((IsValidProperty(
                                            objects[i],
                                            descriptors[i],
                                            uiTypeAdapter.Context, uiTypeAdapter, out localInvalidReason)) ? 1 : 0);

                                // provide additional reason why we do not support multi selection...
                                if(propertyInvalidReason == null) {
                                    propertyInvalidReason = localInvalidReason;
                                }

                                // The first differing validity makes the result ThreeState. The
                                // first available reason is kept for the tooltip.
                                if(isValidProperty != bNewIsValid) {
                                    isValidProperty = ThreeStateBool.ThreeState;
                                    break;                          // ThreeState only is always the cumulative state set initialy(don't optimize to !=)
                                }
                            }   // if(objects[i] != uiTypeAdapter.SelectedObject)
                        }       // for(int i = 0;i < objects.Length;i++) 
                    }   // if they have same length as propertyDescriptors
                }   // if has multiple objects
            }       // if uiTypeAdapter != null & SelectedObject != null - else e.g. IPE_Panel
            return isValidProperty;
        }

        /// <summary>
        /// Retrieves a service from the type editor. This function looks up the 
        /// service using the typeDescriptor that is associated with the propertydescriptor
        /// the user interface typeeditor has.<br></br>
        /// After that accesses the parentMode of it and asks GetService for it.
        /// </summary>
        public override object GetService(System.Type serviceType) {
            object retVal = null;
            if(typeof(IGlobalFocusService) == serviceType) {
                // Pass the service up the parent chain
                // Assertion: We're in a special edit control - not that important.
                // If we're in a drop down editor the parent is the popup form <- popup frm is parent of DropDownContainer (InEdit mode)
                Control parentMode = Parent;
                if(parentMode != null) {
                    IServiceProvider isp = parentMode as IServiceProvider;
                    // e.g. if we use the Browse button in the editcontrol
                    if(isp != null) {
                        return isp.GetService(serviceType);
                    }
                    if(parentMode.Parent != null) {
                        IServiceProvider spAttempt2 = parentMode.Parent as IServiceProvider;
                        // This implements us not being InEditingMode - just design the ui at design time.
                        if(spAttempt2 != null) {
                            return spAttempt2.GetService(serviceType);
                        }
                    }
                }
                return retVal;
            }
            // Special case: editing info support.
            else if(typeof(IEditingInfo) == serviceType) {
                return this.multiEditorChooser;
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// Propagates (if possible) the editor changed event.
        /// </summary>
        /// <param name="sender">The sender of the event, an editor with multiple editing type.</param>
        /// <param name="e">Holds the editing type.</param>
        internal void PropagateEditorChanged(object sender, TypeEditorChangedEventArgs e) {
            if(multiEditorChooser != null) {
                bIsEditorChanging = true;
                try {
                    String newEditorName = multiEditorChooser.SetEditingType(e.EditingType);

                    // The value remembered for the new editing type is written with forced write,
                    // before the controls are rebuilt for that type.
                    object storedValue = multiEditorChooser.GetStoredValueForEditingType(e.EditingType);
                    CommitChanges(storedValue, true, true, false);

                    SetEditor(newEditorName);
                }
                catch(Exception ex) {
                    CheckRethrowGlobalExceptions(this, ex);
                }
                finally {
                    // The finally block clears the changing flag before focusing again, so the
                    // rebuilt chooser button receives the default type later.
                    bIsEditorChanging = false;
                    FocusComponent();
                }
            }
        }

        /// <summary>
        /// Sets a new editor using all available information.
        /// </summary>
        /// <param name="editorName">The name of the new editor.</param>
        private void SetEditor(string editorName) {
            // Only object-picker editors receive the chooser's constructor parameters. All other
            // editors are created without parameters.
            object[] parameters = null;
            if(!multiEditorChooser.IsDisabledTypeSelected && editorName != null
                && editorName.EndsWith("UIObjectPickerEditor")) {
                parameters = multiEditorChooser.Parameters;
            }

            ChangeCurrentEditor(editorName, parameters);
        }

        /// <summary>
        /// Changes the actually assigned TypeEditor with a new one.
        /// </summary>
        /// <param name="editorName">Class name of the new TypeEditor.</param>
        /// <param name="parameters">Array of parameters used by the constructor of the new TypeEditor
        /// or null.</param>
        public virtual void ChangeCurrentEditor(String editorName, object[] parameters) {
            // get the new editor.
            bool bFoundEditor = true;
            // When the disabled type is selected, no editor is loaded. The controls are still
            // rebuilt so the disabled state shows.
            if(!multiEditorChooser.IsDisabledTypeSelected) {
                bFoundEditor = GetCustomUITypeEditor(editorName, parameters);
            }

            if(bFoundEditor) {
                RefreshAfterNewEditor();
            }
        }

        /// <summary>
        /// Recreates the controls and initializes the particular one with the new
        /// current property value.
        /// </summary>
        private void RefreshAfterNewEditor() {
            // The order matters: dispose the old controls, read the fresh value, build the new
            // controls, then enable and constrain them.
            DisposeOldControls(false);

            GetEditorFromObjectProperty();

            InitializeComponents();
            EnableAndFocusControls(true);
            UpdateInputConstraints();
        }

        #region Implementation of IInvalidate

        /// <summary>
        /// Delegate for Clue Objects Picker.
        /// </summary>
        /// <param name="sender">X</param>
        /// <param name="args">X</param>
        protected void OnObjectRenamed(object sender, ObjectRenamedEventArgs args) {
            RefreshContent();
        }  // Implementation of IInvalidate ObjectRenamed


        /// <summary>
        /// Delegate for OnObjectChangedEvent raised from setting the referenced hmiobject in the context to null. 
        /// </summary>
        /// <param name="sender">X</param>
        /// <param name="args">X</param>
        protected void OnObjectChanged(object sender, ObjectChangedEventArgs args) {
            RefreshContent();
        }

        #endregion Implementation of IInvalidate


        /// <summary>
        /// Hooks to objectChanged event.
        /// </summary>
        /// <param name="propertyValue">Property Value to check for a hookable HmiObject.</param>
        /// <param name="utahContext">The Context in which to evaluate the object.</param>
        private void HookObjectEvents(Object propertyValue, IContext utahContext) {
            // The previous hooks are always removed first, so at most one object is hooked at a
            // time.
            UnHookObjectEvents();

            if(propertyValue is HmiObjectHandle) {
                HmiObjectHandle objHandle = (HmiObjectHandle) this.propertyValue;
                // Only non-empty handles are hooked. A rename or change of the referenced object
                // then triggers a refresh.
                if(!objHandle.IsEmpty) {
                    this.hookedObjectHandle = objHandle;
                    this.hookedContext = utahContext;
                    objChangedEventHandler = new ObjectChangedEventHandler(OnObjectChanged);
                    hookedObjectHandle.AddEventListener(utahContext, "ObjectChangedEvent", objChangedEventHandler);

                    objRenamedEventHandler = new ObjectRenamedEventHandler(OnObjectRenamed);
                    hookedObjectHandle.AddEventListener(utahContext, "ObjectRenamedEvent", objRenamedEventHandler);
                }
            }
        }    // HookObjectEvents


        /// <summary>
        /// UnHooks to objectChanged event.
        /// </summary>
        private void UnHookObjectEvents() {
            // check if the objectChangedEvent has been assigned.
            if(objRenamedEventHandler != null && null != objChangedEventHandler && null != hookedContext
                && HmiObjectHandle.Empty != hookedObjectHandle) {
                hookedObjectHandle.RemoveEventListener(hookedContext, "ObjectChangedEvent", objChangedEventHandler);
                objChangedEventHandler = null;

                hookedObjectHandle.RemoveEventListener(hookedContext, "ObjectRenamedEvent", objRenamedEventHandler);
                objRenamedEventHandler = null;

                hookedObjectHandle = HmiObjectHandle.Empty;
                hookedContext = null;
            }
        }    // UnHookObjectEvents

        /// <summary>
        /// Attaches to/from DragDrop events. Projectmerger must be marked with the [IsDragDropEvent]-Attribute.
        /// </summary>
        /// <param name="bAttach"></param>
        private void AttachDragDropEvents(bool bAttach) {
            // Drag and drop is attached at most once and only with a text box and a context.
            // Detaching reverses every registration.
            if(bAttach && projectMerger == null) {
                if(!IsDisposed && this.editControl != null
                                && uiTypeAdapter.Context != null) {
                    IFormatterService formatter = uiTypeAdapter.Context.GetService(typeof(IFormatterService))
                        as IFormatterService;
                    if(formatter != null) {
                        projectMerger = formatter.GetProjectMerger(uiTypeAdapter.Context) as IProjectMergerDragDrop;
                        if(projectMerger != null) {
                            projectMerger.RegisterForDragDrop(new PControl[] { this });
                            projectMerger.GetTargetEvent += ProjectMergerGetTargetEvent_Handler;
                            projectMerger.DragDropEvent += DragDropEvent_Handler;
                            this.AllowDrop = true;
                        }
                    }
                }
            }
            else if(!bAttach && projectMerger != null) {
                projectMerger.DragDropEvent -= DragDropEvent_Handler;
                projectMerger.GetTargetEvent -= ProjectMergerGetTargetEvent_Handler;
                projectMerger.UnregisterDragDrop();
                projectMerger = null;
                this.AllowDrop = false;
            }
        }

        /// <summary>
        /// Executed as callback from IProjectMergerDragDrop.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="args">GetTargetEventArgs with TargetProject = List of projects.</param>
        private void ProjectMergerGetTargetEvent_Handler(object sender, GetTargetEventArgs args) {
            if(args != null) {
                // The effect starts as None, so every early exit rejects the drop.
                args.DragEventArgs.Effect = DragDropEffects.None;

                if(editControl != null && editControl.Enabled && !editControl.ReadOnly
                    && args.Merger != null && !args.Merger.IsDifferentTargetProject()
                    ) {
                    IList rootObj = args.GetRootObjects();
                    if(rootObj != null && rootObj.Count == 1
                            && uiTypeAdapter != null && uiTypeAdapter.Context != null
                            && uiTypeAdapter.SelectedObjects != null && uiTypeAdapter.SelectedObjects.Length != 0
                            && !String.IsNullOrEmpty(uiTypeAdapter.PropertyName)) {
                        // If url only mark forwarding (e.g. GraphicList). If URL we also assure urlText is not markable but only url.
                        Type matchingPropertyType = GetMatchingPropertyType(uiTypeAdapter.PropertyDescriptors);
                        if(null != matchingPropertyType && matchingPropertyType == typeof(HmiObjectHandle)
                            && rootObj[0] is HmiObjectHandle) {
                            HmiObjectHandle mergeObject = (HmiObjectHandle) rootObj[0];
                            HmiObjectHandle hndSrc = mergeObject;
                            if(!hndSrc.IsEmpty) {
                                IHmiObject targetDevice = mergeObject.GetHmiObject(uiTypeAdapter.Context);
                                if(targetDevice != null) {
                                    targetDevice = targetDevice.Device;
                                    IHmiObject srcDevice = GetHMIDeviceOfObjects(uiTypeAdapter.SelectedObjects);
                                    // Allow dynamics Picker to Select objects from different devices
                                    // Don't show it, if the type is REF or if its address supporting REF UDT.
                                    bool bIsDynamicsBasedObject = false;

                                    for(int i = 0 ; i < uiTypeAdapter.SelectedObjects.Length ; i++) {
                                        // Objects of a namespace starting with
                                        // "Siemens.Welrator.Hmi.Utah.Dynamics" are dynamics
                                        // objects. For these, a source handle from another device
                                        // is not offered as a drop target.
                                        if(uiTypeAdapter.SelectedObjects[i].GetType().ToString().StartsWith("Siemens.Welrator.Hmi.Utah.Dynamics")) {
                                            bIsDynamicsBasedObject = true;
                                            break;
                                        }
                                    }

                                    bool bIsDevicesIdentical = (targetDevice == srcDevice);
                                    if(!bIsDynamicsBasedObject || bIsDevicesIdentical) {
                                        PerformProjectMergerGetTargetAction(uiTypeAdapter.SelectedObjects,
                                                            uiTypeAdapter.PropertyName, hndSrc,
                                                            args, bIsDevicesIdentical);
                                    }   // different devices?
                                }   // if(targetDevice != null) -> determining validity..
                            }   // if(!hndSrc.IsEmpty)
                        }   // if(matchingPropertyType == typeof(HmiObjectHandle))
                    }   // if selected object !=null, contents == 1...
                }   // if editControl.enabled
            }   // if(GetTargetEventArgs != null)
        }    // ProjectMergerGetTargetEvent_Handler


        /// <summary>
        /// Performs ProjectMergerGetTargetAction for one or many objects.
        /// </summary>
        /// <param name="targetObjects">Materialized (One or multiple selected) objects.</param>
        /// <param name="propertyName">Micro (affected) property.</param>
        /// <param name="mergeSourceHandle">The object we drag.</param>
        /// <param name="args">The DragEventArgs.</param>
        /// <param name="devicesIdentical">True if the devices are identical. It allows us to harness IPropertyValid for further speed improvement.</param>
        private void PerformProjectMergerGetTargetAction(object[] targetObjects,
            String propertyName, HmiObjectHandle mergeSourceHandle, GetTargetEventArgs args, bool devicesIdentical) {
            bool bOkToDrag = true;
            HmiObjectHandle[] targetHandles = new HmiObjectHandle[targetObjects.Length];
            IHmiObject[] curHmiObject = new IHmiObject[targetObjects.Length];
            // Dropping is allowed only if every selected object resolves to a non-empty handle,
            // using the instance proxy handle when one exists.
            for(int i = 0; i < targetHandles.Length && bOkToDrag != false; i++) {
                curHmiObject[i] = Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers.HmiObjectHelper.IHmiObjectFromObject(targetObjects[i]);
                if(curHmiObject[i] != null) {
                    targetHandles[i] = (curHmiObject[i].InstanceProxy != null)
                        ? curHmiObject[i].InstanceProxy.Handle : curHmiObject[i].Handle;
                }
                else {
                    bOkToDrag = false;
                }
                if(targetHandles[i].IsEmpty) {
                    bOkToDrag = false;
                }
            }   // initialize variables.

            if(bOkToDrag) {

                IList rootObj = args.Merger.GetRootObjectInfos();
                CanPasteResults canPasteResult = CanPasteResults.Disabled;
                DragDropEffects dragEffect = DragDropEffects.None;

                try {
                    for(int i = 0; bOkToDrag && i < targetHandles.Length; i++) {
                        bool bHandled = false;
                        if(targetObjects[i] is ITargetDragDrop) {
                            bHandled = ((ITargetDragDrop) targetObjects[i]).CanDrop(propertyName, args, ref bOkToDrag);
                        }
                        if(!bHandled) {
                            CanPasteResults r = args.Merger.CanPasteObjects(targetHandles[i], propertyName, rootObj);
                            bOkToDrag = (CanPasteResults.Ok == r);

                            if(bOkToDrag) {
                                // CanDrop is also tested in the drop event, so we may take advantage this too:
                                DragDropEffects dragDropEffect = ((ProjectMergerDragEventArgs) args).DetermineDragDropEffect(targetHandles[i],
                                                                              propertyName, rootObj, ref r);

                                // The first object sets the reference paste result and drag
                                // effect. Any later object with a different result rejects the
                                // drop.
                                if(i == 0) {
                                    canPasteResult = r;
                                    dragEffect = dragDropEffect;
                                }
                                if(canPasteResult == CanPasteResults.Disabled || (canPasteResult != r)) {
                                    bOkToDrag = false;
                                }

                                if(dragEffect == DragDropEffects.None || (dragEffect != dragDropEffect)) {
                                    bOkToDrag = false;
                                }

                                // 2006-05-29: If source addressed we must call Valid here too (all bit addresses of multiple objects, URLs, etc)
                                // but not to terminate early and IPV is checked here: in FER..
                                if(devicesIdentical) {
                                    if(bOkToDrag) {
                                        IPropertyValid ipv = curHmiObject[i].InstanceProxy as IPropertyValid;
                                        if(null != ipv) {
                                            // assert we may use RuntimeAddr (ref) and the same device is involved.
                                            bOkToDrag = (ipv.IsValid(propertyName, mergeSourceHandle));
                                        }   // if(null != ipv) 
                                    }   // if bOkToDrag
                                }   // if(devicesIdentical)
                            }   // if(bOkToDrag)
                        }   // if(!bHandled)
                    }   // for i...
                }
                catch(Exception e) {
                    CheckRethrowGlobalExceptions(this, e);
                    bOkToDrag = false;
                }

                // If here: valid OK -> no errors received -> 1st target settled, the dragEffect is also valid so we can skip
                // DventArgs Dragmove..
                if(bOkToDrag) {
                    // Only the first target is handed to the merger as the target. The drop
                    // handler applies the source to all objects.
                    args.SetTarget(targetHandles[0], propertyName);
                    args.DragEventArgs.Effect = DragDropEffects.Move;               // valid canDrop always OnLeave/OnEnter/..
                }
            }   // if(bOkToDrag)
        }    // PerformProjectMergerGetTargetAction


        /// <summary>
        /// Executed as callback from IProjectMergerDragDrop.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="args">DragDropEventArgs with TargetProject = List of projects.</param>
        private void DragDropEvent_Handler(object sender, DragDropEventArgs args) {
            if(args != null
                    && uiTypeAdapter != null && uiTypeAdapter.SelectedObjects != null
                    && uiTypeAdapter.SelectedObjects.Length != 0
                    && !String.IsNullOrEmpty(uiTypeAdapter.PropertyName)
                    && DragDropEffects.Move == args.DragEventArgs.Effect
                    ) {
                // Returning here bypasses the merger's standard drop code. This handler performs
                // the drop itself.
                args.DefaultBehavior = DragDefaultBehavior.BypassStandardCode;

                // Get the aggregated object or the selected object.
                bool bOkToDrag = true;
                ArrayList iTargetObjList = new ArrayList();
                IHmiObject[] curHmiObject = new IHmiObject[uiTypeAdapter.SelectedObjects.Length];
                for(int i = 0; i < curHmiObject.Length && bOkToDrag != false; i++) {
                    bool bIsTargetObject = false;
                    ITargetDragDrop curTargetObject = uiTypeAdapter.SelectedObjects[i] as ITargetDragDrop;
                    if(curTargetObject != null) {
                        bIsTargetObject = curTargetObject.CanDrop(uiTypeAdapter.PropertyName, (ProjectMergerDragEventArgs) args, ref bOkToDrag);
                        if(bIsTargetObject) {
                            iTargetObjList.Add(uiTypeAdapter.SelectedObjects[i]);
                            // Drop will be performed later in with a UNDO enveloping call
                            curHmiObject[i] = null;
                        }
                    }
                    if(!bIsTargetObject) {
                        curHmiObject[i] = Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers.HmiObjectHelper.IHmiObjectFromObject(uiTypeAdapter.SelectedObjects[i]);
                        if(curHmiObject[i] == null) {
                            bOkToDrag = false;
                        }
                    }
                }

                if(bOkToDrag) {
                    // Perform the real DragDropEvent.
                    uiTypeAdapter.CreateEditPropertyTransaction(false, true);
                    try {
                        IList rootObj = args.Merger.GetRootObjectInfos();
                        for(int i = 0; i < curHmiObject.Length && bOkToDrag != false; i++) {
                            bool bTargetObjDropPerformed = false;
                            if(0 < iTargetObjList.Count) {
                                ITargetDragDrop curTargetObject = uiTypeAdapter.SelectedObjects[i] as ITargetDragDrop;
                                if(curTargetObject != null && iTargetObjList.Contains(curTargetObject)) {
                                    // Funnel the Drop with CanDrop.
                                    curTargetObject.Drop(uiTypeAdapter.PropertyName, args);
                                    bTargetObjDropPerformed = true;
                                }
                            }
                            if(!bTargetObjDropPerformed) {
                                // e.g. CreatorPools.Handle referencing a Creator Base Pool Type
                                HmiObjectHandle handleToMerge = (curHmiObject[i].InstanceProxy != null)
                                            ? curHmiObject[i].InstanceProxy.Handle : curHmiObject[i].Handle;

                                CanPasteResults r = args.Merger.CanPasteObjects(handleToMerge, uiTypeAdapter.PropertyName, rootObj);
                                if(CanPasteResults.Ok == r) {
                                    // CanPaste for localized references need the check and all values are still set here
                                    // in the DropEvent: reevaluate type of drop event trough CanDrop...
                                    // setting in HandleToMerge the correct HmiObject.Component information.
                                    args.Merger.PasteObjects(handleToMerge, uiTypeAdapter.PropertyName, rootObj, r);
                                }
                            }
                        }   // for i...

                        // End UNDO Enveloping
                        uiTypeAdapter.FinishUtahTransaction(true);
                    }
                    catch(Exception e) {
                        CheckRethrowGlobalExceptions(this, e);
                        uiTypeAdapter.FinishUtahTransaction(false);
                    }   // try finally
                }   // if(bOkToDrag)
            }   // if(DragDropEffects.Move == args.DragEventArgs.Effect)
        }   // DragDropEvent_Handler


        /// <summary>
        /// Used for the weird tools options page treatment: value will be set later (when OK is pressed) - we must not use PropertyDescriptors (they are null).
        /// We use a special type(Utah IHmiObject) to set the new values on the OK button - therefore we cannot create a ToolsOptionsControl wrapper
        /// that understands PropertyDescriptor / SelectedObject. Since we cannot access the new value using PropertyDescriptors no more, we wrote this code.
        /// </summary>
        /// <param name="MyPropertyValue">Value to save in the ControlDescription (used later).</param>
        private void StoreTheLastValue(object MyPropertyValue) {
            theLastPropertyValue = MyPropertyValue;
        }

        /// <summary>
        /// Create a string for the autotest for this control together with the property that shall be displayed.
        /// </summary>
        /// <param name="prefix">Prefix for the autotest name</param>
        /// <returns></returns>
        protected string CreateAutotestInfo(string prefix) {
            return CreateAutotestInfo(prefix, string.Empty);
        }

        /// <summary>
        /// Create a string for the autotest for this control together with the property that shall be displayed.
        /// </summary>
        /// <param name="prefix">Prefix for the autotest name</param>
        /// <param name="suffix">Suffix for the autotest name</param>
        protected virtual string CreateAutotestInfo(string prefix, string suffix) {
            // Result format: <prefix><PropertyName><suffix>?<type name of the edited instance>
            //   e.g. EDIT_<PropertyName>?<HmiType>, BUTTON_..., MENU_...

            string strobj = string.Empty;
            IUITypeAdapter iuit = this.uiTypeAdapter;
            if(iuit != null) {
                // allow updating of PropertyName in multi selections
                if(iuit.PropertyName != null) {
                    strobj += iuit.PropertyName + suffix;
                }

                if(iuit.Instance != null) {
                    strobj += "?";
                    if(iuit.Instance is IHmiObject) {
                        strobj += ((IHmiObject) iuit.Instance).HmiType.Name;
                    }
                    else {
                        strobj += iuit.Instance.GetType().Name;
                    }
                }
            }
            return prefix + strobj;
        }

        /// <summary>
        /// Overriden, allows us to change the edit values as in KEYDOWN.
        /// </summary>
        /// <param name="mouseArgs">Event arguments</param>
        protected override void OnMouseWheel(MouseEventArgs mouseArgs) {
            base.OnMouseWheel(mouseArgs);

            // if the arrow keys should be processed.
            if(editControl != null && editButton != null && editButton.Parent != null) {
                // One wheel notch is 120 delta units. Example: a delta of 240 steps two values,
                // and a delta under 120 is ignored.
                int wheelCount = mouseArgs.Delta / 120;
                if(wheelCount != 0) {
                    NextEnumValue(wheelCount);
                }
            }
        }

        /// <summary>
        /// Selects the previous/next enum value is called in multiple situations. Actaully
        /// enum values can be choosen using either the cursor (up,down) keys or the wheel 
        /// on the mouse - the following values are selected depending on the index of the
        /// current value.
        /// </summary>
        /// <param name="count">Wheel count.</param>
        private void NextEnumValue(int count) {
            // Separate processing for the value.
            if(0 != count && uiTypeAdapter != null && uiTypeAdapter.PropertyDescriptor != null
                          && uiTypeAdapter.SelectedObject != null) {
                object retVal = uiTypeAdapter.PropertyDescriptor.GetValue(uiTypeAdapter.SelectedObject);
                if(retVal != null && retVal.GetType().IsEnum) {
                    // Get the current values, they depend on the enum as well as
                    // additional RangeAttibutes.
                    System.Array values = RetrieveAllowedEnumValues(retVal, this.uiTypeAdapter);

                    // Calculate the new enum value.
                    object newValue = CalculateNewEnumValue(retVal, values, count, false);

                    if(null != newValue) {       // need at least two values for this..
                        // The enum step writes directly through the descriptor, with no
                        // transaction, validation or UIPropertyChanged event.
                        uiTypeAdapter.PropertyDescriptor.SetValue(uiTypeAdapter.SelectedObject, newValue);
                        if(editControl != null) {
                            editControl.Text = ObjectDataToString(newValue);
                            editControl.Modified = false;
                        }
                    }   // if(null != newValue)
                }   // if(null != retVal && retVal.GetType().IsEnum)
            }   // if(0 != count ...)
        }    // NextEnumValue


        /// <summary>
        /// Retrieves the allowed enum values, they depend on the enum as well as
        /// additional RangeAttibutes.
        /// </summary>
        /// <param name="currentValue">Current value of the property/</param>
        /// <param name="ifUITypeAdapter">The adapter to provide type infos.</param>
        /// <returns>An array of the allowed enums.</returns>
        private System.Array RetrieveAllowedEnumValues(object currentValue, IUITypeAdapter ifUITypeAdapter) {
            System.Array allowedValues = null;

            if(null != currentValue) {
                allowedValues = Enum.GetValues(currentValue.GetType());

                RangeAttribute rangeAttributeDesc = null;

                // Get the range attribute which should be set on the Proxy object.
                IHmiObject hmiObj = Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers.HmiObjectHelper.IHmiObjectFromObject(ifUITypeAdapter.SelectedObject);
                if(hmiObj != null) {
                    if(hmiObj.Proxy != null) {
                        PropertyDescriptor descr = System.ComponentModel.TypeDescriptor.GetProperties(hmiObj.Proxy)[ifUITypeAdapter.PropertyName];
                        if(descr != null) {
                            rangeAttributeDesc = descr.Attributes[typeof(RangeAttribute)]
                                    as RangeAttribute;
                        }
                    }
                }
                else
                    rangeAttributeDesc = ifUITypeAdapter.PropertyDescriptor.Attributes[typeof(RangeAttribute)]
                            as RangeAttribute;

                if(null != rangeAttributeDesc) {
                    // A range attribute replaces the full enum value list with its allowed
                    // objects.
                    allowedValues = (object[]) rangeAttributeDesc.ValidObjects;
                }
            }   // if(null != currentValue)

            return allowedValues;
        }     // RetrieveAllowedEnumValues


        /// <summary>
        /// Decides on the need of sorting enum values using multiple mechanism, set by the derived type control.
        /// </summary>
        private bool DecideDisplaySorted() {
            // By default values are sorted by display text. The enum editor and
            // UnsortedEnumDisplay keep the declaration order.
            bool isSorted = true;        // activate sorting by default because we mostly do not know the allowed ranges (mtbCoverSwMode)

            object retVal = uiTypeAdapter.PropertyDescriptor.GetValue(uiTypeAdapter.SelectedObject);
            if(retVal != null) {
                // Get the range attribute which should be set on the Proxy object.
                IHmiObject hmiObj = Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers.HmiObjectHelper.IHmiObjectFromObject(uiTypeAdapter.SelectedObject);
                UnsortedEnumDisplay eShowRange = null;
                if(hmiObj != null) {
                    if(hmiObj.Proxy != null) {
                        PropertyDescriptor descr = System.ComponentModel.TypeDescriptor.GetProperties(hmiObj.Proxy)[uiTypeAdapter.PropertyName];
                        if(descr != null) {
                            if((descr.Attributes[typeof(EditorAttribute)] as EditorAttribute).EditorTypeName.StartsWith(
                                        "Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIEnumEditor,")) {
                                // Keep order for enums that require the order as defined in their language files
                                isSorted = false;
                            }
                            else {
                                eShowRange = descr.Attributes[typeof(UnsortedEnumDisplay)]
                                        as UnsortedEnumDisplay;
                            }
                        }
                    }
                }
                else {
                    // 2007-07-17: fix: UIEnumEditor also sorts enums: On project dependent enum values where bitmasks are used - e.g. TagCycle acquisition trigger (UIInternalEnumCombobox)
                    // sorting by name
                    if(
                        (uiTypeAdapter.PropertyDescriptor.Attributes[typeof(EditorAttribute)] as EditorAttribute).EditorTypeName.StartsWith(
                            "Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIEnumEditor,"
                            )
                      ) {
                        // Keep order for enums that require the order as defined in their language files
                        isSorted = false;
                    }
                    else {
                        eShowRange = uiTypeAdapter.PropertyDescriptor.Attributes[typeof(UnsortedEnumDisplay)]
                            as UnsortedEnumDisplay;
                    }
                }
                if(eShowRange != null) {
                    isSorted = false;   // use default behavior: unsorted display.
                }
            }
            return isSorted;
        }   // DecideDisplaySorted


        /// <summary>
        /// Reterives the enum values using the property descriptor array.
        /// </summary>
        /// <param name="currentValue">The current enum value.</param>
        /// <param name="propDescriptor">Property Descriptor for the property.</param>
        /// <param name="propDescriptors">Property Descriptor collection for propDescriptor param.</param>
        /// <returns>Returns all possible enum values (if no filter in effect), else the filtered ones.</returns>
        private System.Array RetrieveAllowedEnumValues(object currentValue,
                PropertyDescriptor propDescriptor, PropertyDescriptor[] propDescriptors) {
            System.Array allowedValues = null;

            if(null != currentValue) {
                allowedValues = Enum.GetValues(currentValue.GetType());

                // Check the range attribute.
                RangeAttribute rangeAttributeDesc = (propDescriptor.Attributes[typeof(RangeAttribute)]
                                                     as RangeAttribute);
                if(null != rangeAttributeDesc) {
                    allowedValues = (object[]) rangeAttributeDesc.ValidObjects;
                }
            }   // if(null != currentValue)

            return allowedValues;
        }   // RetrieveAllowedEnumValues


        /// <summary>
        /// Calculates the new enum value using the incrementCount and the max and min values.
        /// </summary>
        /// <param name="currentValue">The current enum value.</param>
        /// <param name="enumValuesAllowed">The allowed enum values.</param>
        /// <param name="incrementCount">The wheel delta.</param>
        /// <param name="bRollOver">Determines whether the value should roll over.</param>
        /// <returns>The new value or null.</returns>
        private object CalculateNewEnumValue(object currentValue, System.Array enumValuesAllowed, int incrementCount, bool bRollOver) {
            object newValue = null;

            // The sign is inverted: a positive count, from Up or from the wheel turned away from
            // the user, moves to a lower index in the sorted list.
            incrementCount = -incrementCount;
            // At least two allowed values are needed, otherwise nothing is changed.
            if(null != enumValuesAllowed && 1 < enumValuesAllowed.Length) {
                // Determine sorting: Keys (defined in their language files) or Value (ordered by you).
                if(DecideDisplaySorted()) {
                    // Localized sort enum values.
                    Array.Sort(enumValuesAllowed, new PropertyComparer(this));
                }   // if(DecideDisplaySorted())

                for(int i = 0;i < enumValuesAllowed.Length;i++) {
                    if(enumValuesAllowed.GetValue(i).Equals(currentValue)) {
                        try {
                            int postEnum = incrementCount + i;
                            // Stepping past either end clamps to the first or last value. At the
                            // end already, null is returned and nothing is written. Example: index
                            // 1 of 4 with step -3 gives the first value, and index 0 with step -1
                            // gives null.
                            if(0 > postEnum) {
                                if(0 != i) {
                                    newValue = enumValuesAllowed.GetValue(0);
                                }
                            }
                            else if((postEnum) >= enumValuesAllowed.Length) {
                                if(i != enumValuesAllowed.Length - 1) {
                                    newValue = enumValuesAllowed.GetValue(enumValuesAllowed.Length - 1);
                                }
                            }
                            else {
                                newValue = enumValuesAllowed.GetValue(postEnum);
                            }
                        }
                        catch(Exception e) {
                            CheckRethrowGlobalExceptions(this, e);
                            newValue = null;
                        }
                        break;
                    }   // if(curValue.Equals(currentValue))
                }    // for(int i = 0;i < enumValuesAllowed.Length;i++)
            }   // if(null != enumValuesAllowed && 1 < enumValuesAllowed.Length)

            return newValue;
        }   // CalculateNewEnumValue

        /// <summary>
        /// The control and the input area is only enabled if all selected 
        /// objects dependening on their readonly property state allow editing.
        /// </summary>
        public new bool Enabled {
            get {
                return bOutsideEnabled;
            }
            set {
                if(bOutsideEnabled != value) {
                    bOutsideEnabled = value;
                    EnableAndFocusControls(true);
                }
            }
        }   // Enabled


        /// <summary>
        /// Gets called if the control gets the focus.
        /// </summary>
        /// <param name="e">An empty standard event arguments.</param>
        protected override void OnGotFocus(EventArgs e) {
            PropagateGotFocus(this, e);

            base.OnGotFocus(e);
        }

        /// <summary>
        /// (Not available as interface method)
        /// Callback for SolutionFinishProvider: we try to retain focus with minimum degree.
        /// </summary>
        /// <param name="sender">IUITypeCotrol which was active as editor before.</param>
        /// <param name="e">X</param>
        internal void PropagateGotFocus(object sender, EventArgs e) {
            // Check for not currently got focus: We do not want to raise NativeGotFocus event in a native environment
            // (If we do so, the owning control recognizes an already active edit cell at this position.
            bool isFocused = ContainsFocus;

            // Prevent editBox outer caret left from being still visible (only inside decorator).
            if(editControl != null && sender != editControl && !editControl.Focused) {
                editControl.Focus();
            }

            // Prevent EditHost focus loss. But prevent notifying us if OnLostFocus wasn't called previously.
            if(!isFocused && this != sender) {
                base.OnGotFocus(e);
            }

            if(editControl != null && sender == editControl) {
                // Intellisense - update in most cases.
                UpdateAutoCompletionSolutionProvider();
            }
        }   //void PropagateGotFocus




        /// <summary>
        /// Checks whether to pass the up/down/enter/f4 refresh key action
        /// to the UITypeControlBase (used in eventpropagation and editcontrol)
        /// </summary>
        /// <param name="sender">The text control.</param>
        /// <param name="keyData">The keydata to process.</param>
        /// <returns>True, if to call PerformKeyAction.</returns>
        internal bool ShouldPropagateKeyToUITypeControl(object sender, Keys keyData) {
            bool retVal = false;

            Keys key = keyData & Keys.KeyCode;
            Keys modifiers = keyData & Keys.Modifiers;

            switch(key) {
            case Keys.Enter:
                // do not allow enter button to terminate editing if
                //    focus is already in the editbutton (inplace editor dropdown control)
                if(sender != editButton) {
                    // check with any unassigned key flags.
                    retVal = (int) modifiers == 0;
                }
                break;
            case Keys.F2:
                retVal = (modifiers == 0);
                break;
            case Keys.Tab:
                // Tab is passed on with or without Shift. Enter is not passed from the edit
                // button, so it can open the dropdown.
                retVal = (int) modifiers == 0 || modifiers == Keys.Shift;
                break;
            case Keys.Escape:
                retVal = modifiers == 0;
                break;
            case Keys.Up:
                if((int) modifiers == 0) {
                    // we allow moving over all enums
                    retVal = bIsEnumProperty && editControl != null && editButton != null && editButton.Parent != null;
                }
                else if(modifiers == Keys.Alt) {
                    retVal = editButton != null && editButton.Parent != null;
                }
                break;
            case Keys.Down:
                if((int) modifiers == 0) {
                    // we allow moving over all enums
                    retVal = bIsEnumProperty && editControl != null && editButton != null && editButton.Parent != null;
                }
                break;
            case Keys.F4:
                if((int) modifiers == 0) {
                    retVal = (editButton != null && editButton.Parent != null);
                }
                break;
            }

            return retVal;
        }   // ShouldPropagateKeyToUITypeControl


        #region Properties from Control for EditControl Property passing on to EventPropagation.

        /// <summary>
        /// Gets or sets the text property of the internal used edit control.
        /// </summary>
        protected String EditControlString {
            get {
                if(editControl != null) {
                    return editControl.Text;
                }
                else {
                    return "";
                }
            }
            set {
                if(editControl != null) {
                    editControl.Text = value;
                }
            }   // set property EditControlText
        }    // EditControlText


        /// <summary>
        /// Causes a Key Up event to check the new value.
        /// </summary>
        protected void CheckValid() {
            PerformKeyAction(this, Keys.Enter);
        }
        #endregion Properties from Control for EditControl Property passing on to EventPropagation.


        #region ISaveCommand Member

        /// <summary>
        /// Notifies the implementing object about command action.
        /// </summary>
        /// <param name="commandArgs">command object executed</param>
        public void NotifyCommandCalled(CommandArgs commandArgs) {
            if(commandArgs != null && commandArgs.IsCommand
                    && ISaveCommandListenerDefinitions.CommandsToEnforceTakeover.Contains(commandArgs.CommandID)) {
                ValidateAndCommitChanges(ValidateCommitReason.ForceSave);
            }   // if(commandArgs.IsCommand)
        }   // NotifyCommandCalled



        #endregion ISaveCommand Member

        #region IAutomationProxy

        /// <summary>
        /// Lets the autotest helper answer object requests before the default handling.
        /// </summary>
        /// <param name="m">The window message.</param>
        protected override void WndProc(ref Message m) {
            if(ControlExtension.HandleGetObjectMessageForAutoTest(this, ref m)) {
                return;
            }
            base.WndProc(ref m);
        }

        object IRawElementProviderSimple.GetPatternProvider(int patternId)
        {
            if (patternId.Equals(ValuePatternIdentifiers.Pattern.Id))

            {
                return this;
            }
            return null;
        }

        object IRawElementProviderSimple.GetPropertyValue(int propertyId)
        {
            if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id || propertyId == AutomationElementIdentifiers.LocalizedControlTypeProperty.Id)
            {
                // Automation reports a fixed name for the control type.
                return "UITypeControlBase";
            }
            else if (propertyId == AutomationElementIdentifiers.AutomationIdProperty.Id)
            {
                if (this.Tag != null)
                    return this.Tag;
                if (this.propertyValue != null)
                    return this.propertyValue;
                return "UITypeControlBase";
            }
            else if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
            {
                if (!String.IsNullOrEmpty(this.Name))
                    return this.Name;
                if (this.propertyValue != null)
                    return this.propertyValue;
                return "UITypeControlBase";
            }
            else if (propertyId == AutomationElementIdentifiers.ClassNameProperty.Id)
            {
                return this.GetType().ToString();
            }
            else if (propertyId == AutomationElementIdentifiers.HasKeyboardFocusProperty.Id)
            {
                // Focus and focusability are reported from the host-set enabled flag, not the
                // actual focus state.
                return this.Enabled;
            }
            else if (propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id)
            {
                return this.Enabled;
            }
            else if (propertyId == AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id)
            {
                return this.Enabled;
            }
            else
            {
                return null;
            }
        }

        IRawElementProviderSimple IRawElementProviderSimple.HostRawElementProvider
        {
            get
            {
                // Reading Handle creates the window if it does not exist yet.
                if (!this.IsDisposed)
                    return AutomationInteropProvider.HostProviderFromHandle(this.Handle);
                else
                    return null;
            }
        }

        ProviderOptions IRawElementProviderSimple.ProviderOptions
        {
            get { return ProviderOptions.ServerSideProvider; }
        }

        bool IValueProvider.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        string IValueProvider.Value
        {
            get
            {
                return this.PropertyValue?.ToString() ?? string.Empty;
            }
        }

        void IValueProvider.SetValue(string value)
        {
        }

        #endregion

        /// <summary>
        /// Counts running tasks and remembers terminate requests received meanwhile.
        /// </summary>
        internal class PerformingTask {
            public int Counter;
            public bool ReceivedOnTerminateEdit;
            public bool ReceivedOnEditTerminated;

            public PerformingTask() {
                Counter = 0;
                ReceivedOnTerminateEdit = false;
                ReceivedOnEditTerminated = false;
            }
        }

        /// <summary>
        /// Compares values by their displayed (converted) text.
        /// </summary>
        public class PropertyComparer : IComparer {
            private UITypeControlBase controlBase;

            public PropertyComparer(UITypeControlBase controlBase) {
                this.controlBase = controlBase;
            }

            public int Compare(object a, object b) {
                return string.Compare(controlBase.ObjectDataToString(a), controlBase.ObjectDataToString(b));
            }
        }

    }   // class UITypeControlBase
}       // namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
