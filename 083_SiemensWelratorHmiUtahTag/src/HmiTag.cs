namespace Siemens.Welrator.Hmi.Utah.Tag
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Text;
    using Siemens.Welrator.Hmi.Utah.Common;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Base.TypeConverters;
    using Siemens.Welrator.Hmi.Utah.Common.Localize;
    using Siemens.Welrator.Hmi.Utah.Common.Services;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
    using Siemens.Welrator.Hmi.Utah.Common.UI;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
    using Siemens.Welrator.Hmi.Utah.Communication;
    using Siemens.Welrator.Hmi.Utah.Device;
    using Siemens.Welrator.Hmi.Utah.Project;
    using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
    using Siemens.Welrator.Hmi.Utah.Text;
    using UITypeEditorLibrary = Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

    /// <summary>
    /// Class representing a tag.
    /// </summary>
    [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Localize.LocalizableTypeConverter, Common.Localize")]
    [ScriptEventGroup("TAG")]
    [ComparisonStyle(ComparisonStyles.DoNotCompareSubtypes, "ModifiedProperties;tagCore;deviceDefaultsSet;" +
        "persistObject;AreaPointerValid;TrendBufferValid;ArrayValid;IsArray;IsArrayElement;IsStructure;" +
        "IsStructureElement;IsPowerTag;AddressString;MultiplexEntries;ConnectableSymbol;PersistObject;ChildGuids")]
    public partial class HmiTag : HmiObject, IHmiTag, IHmiTagInternal, IServiceProvider
    {
        /// <summary>
        /// Tag core.
        /// </summary>
        [NoCompare]
        [UtahIgnore]
        private TagCore tagCore;

        /// <summary>
        /// Flag that indicates, whether the device defaults are already set or not.
        /// </summary>
        [NoCompare]
        [UtahIgnore]
        private bool deviceDefaultsSet;

        /// <summary>
        /// Flag that indicates, whether this tag is the target of a DoReplaceReference.
        /// </summary>
        private bool isReplaceTarget = false;

        /// <summary>
        /// IHmiTexts instance for ExportTextService.
        /// </summary>
        [UtahIgnore]
        [NoCompare]
        private IHmiObjects textManager;

        /// <summary>
        /// Gets or sets associated persist object.
        /// </summary>
        [NoCompare]
        private new TagPersistObject persistObject
        {
            get
            {
                return PersistObject as TagPersistObject;
            }
        }

        #region EventBlock
        [ScriptEvent(0)]
        public event EventHandler ChangeValue;

        [ScriptEvent(1)]
        public event EventHandler AboveUpperLimit;

        [ScriptEvent(2)]
        public event EventHandler BelowLowerLimit;

        internal void DummyMethodUsingEventsToSuppressCompilerWarningCS0067()
        {
            // dummy method only used to suppress warnings
            if (this.ChangeValue != null && this.AboveUpperLimit != null)
            {
                if (this.BelowLowerLimit != null)
                {
                    ;
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether this instance is the target of a replace.
        /// </summary>
        public bool IsReplaceTarget
        {
            get
            {
                return isReplaceTarget;
            }

            set
            {
                isReplaceTarget = value;
            }
        }

        /// <summary>
        /// Gets tag core.
        /// </summary>
        [NoCompare]
        [NotScan]
        internal TagCore TagCore
        {
            get
            {
                return tagCore;
            }
        }

        /// <summary>
        /// Constructor to create an instance of type HmiTag.
        /// </summary>
        public HmiTag()
            : this(TagChildTypes.None)
        {
        }

        /// <summary>
        /// Constructor to create an instance of type HmiTag.
        /// </summary>
        /// <param name="tagChildType">None if HmiTag
        /// Child if it is a proxy and must behave as a child on access
        /// Structure if it is a proxy and must behave as a structure on access
        /// </param>
        public HmiTag(TagChildTypes tagChildType)
            : base()
        {
            // The chosen core decides how every property below behaves: each getter and setter
            // first offers the access to the core and only touches the persist object when the
            // core declines. A value outside the three listed leaves tagCore null, and every later
            // access then throws.
            switch (tagChildType)
            {
                case TagChildTypes.None:
                    {
                        // Plain tag: the core owns its own state and lets the persist object hold
                        // the values.
                        this.tagCore = new TagCore(this);
                        break;
                    }

                case TagChildTypes.ArrayChild:
                    {
                        // Array element proxy: property access is routed to the array parent.
                        this.tagCore = new ArrayChildProxyCore(this);
                        break;
                    }

                case TagChildTypes.StructData:
                    {
                        // Structure member proxy: property access is routed to the structure
                        // parent.
                        this.tagCore = new StructureChildProxyCore(this);
                        break;
                    }
            }
        }

        /// <summary>
        /// Gets the IHmiObjects instance for HmiText Manager to use ExportTextService.
        /// </summary>
        private IHmiObjects TextManager
        {
            get
            {
                // Resolved lazily and cached; while no IManagerHost is registered this stays null,
                // and it is retried on every access.
                if (textManager == null)
                {
                    IManagerHost mgr = Context.GetService(typeof(IManagerHost)) as IManagerHost;
                    if (mgr != null)
                    {
                        textManager = mgr[TypeResolver.TextObject];
                    }
                }

                return textManager;
            }
        }

        /// <summary>
        /// Checks if a tag of type HmiTag could be used by the attribute.
        /// </summary>
        /// <param name="propertyName">name of the property</param>
        /// <param name="hmiHandle">handle</param>
        /// <returns>boolean</returns>
        private bool IsHmiTypeAllowedOnDevice(string propertyName, HmiObjectHandle hmiHandle)
        {
            bool retVal = true;
            // An empty handle is always allowed, so a cleared limit never gets filtered out.
            if (!hmiHandle.IsEmpty)
            {
                // Without a proxy there is nothing to check against, so the handle is reported as
                // allowed.
                IHmiObject owner = this.Proxy;
                if (owner != null)
                {
                    string hmiTypeFullName = hmiHandle.HmiTypeFullName;
                    retVal = ApplicableTypesSimplifier.IsApplicableType(owner, propertyName, hmiTypeFullName);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Is called before a modification by HmiObject.SetProperties.
        /// Prepares the object for modification, e.g. check in object in db when first modified.
        /// </summary>
        /// <param name="internalModification">True if modification caused by propagation.</param>
        /// <returns>Lock type of object after modification.</returns>
        protected override LockTypes PrepareModification(bool internalModification)
        {
            // The core decides whether this object needs a lock before modification. When it
            // declines, no check-in happens and UnChanged is returned.
            if (tagCore.PrepareModification)
            {
                return base.PrepareModification(internalModification);
            }
            else
            {
                return LockTypes.UnChanged;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether back references to referred objects have to be maintained.
        /// </summary>
        protected bool ModifyBackReferences
        {
            get
            {
                return tagCore.ModifyBackReferences;
            }
        }

        #region Strongly typed properties

        /// <summary>
        /// Called, when oldValue is replaced by newValue.
        /// </summary>
        /// <param name="oldValue">HmiObjectHandle of old object</param>
        /// <param name="newValue">HmiObjectHandle of new object</param>
        protected void DoHmiObjectHandleChanging(HmiObjectHandle oldValue, ref HmiObjectHandle newValue)
        {
            // A property must never refer to the tag itself. A self reference is turned back into
            // the old value, so the assignment becomes a no-op for the reference.
            if (newValue.Equals(Handle))
            {
                newValue = oldValue;
            }

            // Back references are only kept in step when the core asks for it. Old and new are
            // compared after the self-reference swap, so an undone assignment leaves the
            // references untouched.
            if (ModifyBackReferences)
            {
                if (!newValue.Equals(oldValue))
                {
                    // Removal comes before adding, so a handle that moved from old to new is
                    // counted once.
                    oldValue.RemoveBackReference(this);
                    newValue.AddBackReference(this);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the tag has child tags that internally use hard-coded predefined addresses such as flags, outputs or inputs.
        /// </summary>
        public static bool ConstantLimitsOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the tag implements arrays.
        /// </summary>
        public static bool ArrayValid
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the maximum leangth of a string.
        /// </summary>
        public static int MaxLength
        {
            get
            {
                return ushort.MaxValue;
            }
        }

        /// <summary>
        /// Gets max length of string for S7 Plus put get communication
        /// </summary>
        public static int WStringMaxLength_ForS7PlusPutGetConnection
        {
            get
            {
                // 16382 characters is the string limit applied to this connection type. Unlike
                // MaxLength, it is not derived from ushort.
                return 16382;
            }
        }

        /// <summary>
        /// Gets the maximum number of controller tags that can be created at runtime.
        /// </summary>
        public static long MaxNrOfControllerTags
        {
            get
            {
                return 8000;
            }
        }

        /// <summary>
        /// Gets maximum number of instances.
        /// </summary>
        public static long MaxNrOfInstances
        {
            get
            {
                return 8000;
            }
        }

        /// <summary>
        /// Gets the for controller name of the tag.
        /// </summary>
        public static int MaxLenOfDisplayName
        {
            get
            {
                return 80;
            }
        }

        /// <summary>
        /// Gets or sets a text object property.
        /// </summary>
        [Category("Comment")]
        [Description("Comment")]
        [TextObjectProperties(WordWrap = true)]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIHmiTextEditor, Startup", typeof(UITypeEditor))]
        public new string Comment
        {
            get
            {
                object retVal = null;
                // The pattern used by every property below: InternalGetProperty returning true
                // means the core (for example a child proxy) supplied the value, and the persist
                // object is not read.
                if (tagCore.InternalGetProperty("Comment", out retVal))
                {
                    return (string)retVal;
                }

                return persistObject.Comment;
            }

            set
            {
                // InternalSetProperty returning true means the core handled the write, and no
                // local change, lock or notification follows.
                if (tagCore.InternalSetProperty("Comment", value))
                {
                    return;
                }

                // A null stored value always counts as changed, so assigning null over null still
                // fires a change notification.
                if ((persistObject.Comment == null) || !(persistObject.Comment.Equals(value)))
                {
                    // Locking happens before the value is written, so the object is checked out
                    // before it is mutated.
                    base.PrepareModification();
                    string oldValue = persistObject.Comment;
                    persistObject.Comment = value;
                    OnObjectChanged("Comment", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the tag access mode.
        /// </summary>
        [Category("Addressing")]
        [DefaultValue(typeof(AddressAccessMode), "AbsoluteAccess")]
        [Editor(typeof(UITypeEditorLibrary.UIEnumComboEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(UIEnumTypeConverter))]
        public AddressAccessMode AccessMode
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("AccessMode", out retVal))
                {
                    return (AddressAccessMode)retVal;
                }

                return persistObject.AccessMode;
            }

            set
            {
                if (tagCore.InternalSetProperty("AccessMode", value))
                {
                    return;
                }

                if (!persistObject.AccessMode.Equals(value))
                {
                    base.PrepareModification();
                    AddressAccessMode oldValue = persistObject.AccessMode;
                    persistObject.AccessMode = value;
                    // The core is told before OnObjectChanged. OnObjectChanged for AccessMode also
                    // raises a rename, so dependants see the core's updated state.
                    tagCore.DoAccessModeChanged(oldValue, value);
                    OnObjectChanged("AccessMode", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Type used for the tag while communicating with the connected device.
        /// </summary>
        [Category("General")]
        [Description("DataType")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Tag.DataTypeConverter, Tag.TagManagers")]
        [Editor("Siemens.Welrator.Hmi.Utah.Communication.UIDataTypeEditor, Communication.ConnectionSnapIn", typeof(UITypeEditor))]
        [ApplicableTypes(".Tag.HmiDataType;.Tag.HmiStructure;.Tag.HmiEnum", "Siemens.Welrator.Hmi.Utah.Communication.UIDataTypeEditor, Communication.ConnectionSnapIn", "Siemens.Welrator.Hmi.Utah.Tag.DataTypeConverter, Tag.TagManagers", "", true)]
        [RefreshProperties(RefreshProperties.All)]
        [OpenReferenceCopy]
        [DisabledDataType("")]
        public HmiObjectHandle DataType
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("DataType", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.DataType;
            }

            set
            {
                if (tagCore.InternalSetProperty("DataType", value))
                {
                    return;
                }

                // Handles that compare equal but differ in HmiType still count as a change.
                // Without this, retyping a reference to the same object would be lost.
                if ((!persistObject.DataType.Equals(value)) || (persistObject.DataType.HmiType != value.HmiType))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.DataType;
                    // This may replace value with oldValue when the new handle is this tag itself;
                    // the persisted value is the adjusted one.
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.DataType = value;
                    // The core reacts to the type change, for example by rebuilding child members,
                    // after the new type has been persisted.
                    tagCore.DoDataTypeChanged(oldValue, value);
                    OnObjectChanged("DataType", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the start value of the tag.
        /// </summary>
        [Category("BaseValues")]
        [Description("StartValue")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.ConstValueTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIConstValueEditor, Startup", typeof(UITypeEditor))]
        public string StartValue
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("StartValue", out retVal))
                {
                    return (string)retVal;
                }

                return persistObject.StartValue;
            }

            set
            {
                if (tagCore.InternalSetProperty("StartValue", value))
                {
                    return;
                }

                if ((persistObject.StartValue == null) || !(persistObject.StartValue.Equals(value)))
                {
                    base.PrepareModification();
                    string oldValue = persistObject.StartValue;
                    persistObject.StartValue = value;
                    tagCore.DoStartValueChanged(oldValue, value);
                    OnObjectChanged("StartValue", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the PLC the tag refers to.
        /// </summary>
        [Category("General")]
        [Description("PLC")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandleTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIObjectPickerEditor, Startup", typeof(UITypeEditor))]
        [ApplicableTypes(".Communication.HmiConnection", "UIObjectPickerEditor", "", "Visible=1 AND Active=1", true, true, ValidationStyle.Default)]
        [DeepCopy]
        public HmiObjectHandle Connection
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("Connection", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.Connection;
            }

            set
            {
                if (tagCore.InternalSetProperty("Connection", value))
                {
                    return;
                }

                if (!persistObject.Connection.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.Connection;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.Connection = value;
                    tagCore.DoConnectionChanged(oldValue, value);
                    OnObjectChanged("Connection", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the display name of the tag.
        /// </summary>
        [Category("(General)")]
        [Description("DisplayName")]
        [TypeConverter(typeof(HmiTextTypeConverter))]
        [TextObjectProperties(IsMultiline = false, TextTypeId = (int)TextTypes.ErrorMessage)]
        [Editor(typeof(UIHmiSingleLineTextEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        public HmiObjectHandle DisplayName
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("DisplayName", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.DisplayName;
            }

            set
            {
                if (tagCore.InternalSetProperty("DisplayName", value))
                {
                    return;
                }

                if (!persistObject.DisplayName.Equals(value))
                {
                    base.PrepareModification();
                    // SetReference is called on the currently stored display name before the old
                    // value is captured.
                    DisplayName.SetReference(this, value);
                    HmiObjectHandle oldValue = persistObject.DisplayName;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.DisplayName = value;
                    OnObjectChanged("DisplayName", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the tag symbol used to address the tag on the PLC, e.g. for S7 PLCs "\standard\db5.{byte 2}".
        /// </summary>
        [Category("Addressing")]
        [Description("Symbol")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.SymbolTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Communication.UISymbolEditor, Communication.ConnectionSnapIn", typeof(UITypeEditor))]
        [ApplicableTypes(".Tag.HmiSymbol", "Siemens.Welrator.Hmi.Utah.Communication.UISymbolEditor, Communication.ConnectionSnapIn", "Siemens.Welrator.Hmi.Utah.Common.Base.SymbolTypeConverter, Common.Base.TypeConverters", "", true)]
        public HmiObjectHandle Symbol
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("Symbol", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.Symbol;
            }

            set
            {
                if (tagCore.InternalSetProperty("Symbol", value))
                {
                    return;
                }

                if (!persistObject.Symbol.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.Symbol;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.Symbol = value;
                    tagCore.DoSymbolChanged(oldValue, value);
                    OnObjectChanged("Symbol", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the address of the tag on the PLC, e.g. for Profinet "area = 4, dataFormat = FloatingPoint4Bytes, nOffset = 178, syntaxId = S7Hm, transportProtocol = PROFINET".
        /// </summary>
        [Category("Addressing")]
        [Description("Address")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Communication.ASAddressTypeConverter, Communication.Managers")]
        [Editor("Siemens.Welrator.Hmi.Utah.Communication.UIAddressEditor, Communication.ConnectionSnapIn", typeof(UITypeEditor))]
        [ApplicableTypes(".Communication.HmiAddress", "Siemens.Welrator.Hmi.Utah.Communication.UIAddressEditor, Communication.ConnectionSnapIn", "Siemens.Welrator.Hmi.Utah.Communication.ASAddressTypeConverter, Communication.Managers", "", true)]
        public HmiObjectHandle Address
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("Address", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.Address;
            }

            set
            {
                if (tagCore.InternalSetProperty("Address", value))
                {
                    return;
                }

                if (!persistObject.Address.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.Address;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.Address = value;
                    // Address changes carry no values to the core, which re-reads the persisted
                    // address itself.
                    tagCore.DoAddressChanged();
                    OnObjectChanged("Address", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the lower limit. Default: no limit observation.
        /// Type values: value (string, boolean, ...), PLC tag ("PLC1:\DB5.{bit 1}"), local tag (e.g. "flag1"; works also, when the tag has been created after the current dynamics object; only for alarm dynamics objects)
        /// </summary>
        [Category("Limits")]
        [Description("LimitLow")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.TagValueTypeConverter, Common.Base.TypeConverters")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [ApplicableTypes("#DisabledSpecialApplicableType", "", "", "", true)]
        [ApplicableTypes(".Tag.HmiConstValue", "UIConstValueEditor", "", "", false, (int)PropertyModes.ReadOnly)]
        [ApplicableTypes(".Tag.HmiTag", "UIObjectPickerEditor", "", "", false, true, ValidationStyle.Disallow, (int)PropertyModes.ReadOnlyAndGrayed)]

        public HmiObjectHandle LimitLow
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LimitLow", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                var lowLimit = persistObject.LimitLow;
                // A stored limit whose type is not applicable on the current device reads as
                // empty, while the stored value is kept. LimitLowChecked therefore reports false
                // for it.
                if (!IsHmiTypeAllowedOnDevice("LimitLow", lowLimit))
                {
                    lowLimit = HmiObjectHandle.Empty;
                }

                return lowLimit;
            }

            set
            {
                if (tagCore.InternalSetProperty("LimitLow", value))
                {
                    return;
                }

                if ((!persistObject.LimitLow.Equals(value)) || (persistObject.LimitLow.HmiType != value.HmiType))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.LimitLow;
                    // The core may rewrite the limit first, and the self-reference check runs on
                    // that result. This order keeps back references based on the final value.
                    tagCore.DoLimitChanging(oldValue, ref value);
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.LimitLow = value;
                    tagCore.DoLimitLowChanged(oldValue, value);
                    OnObjectChanged("LimitLow", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the LimitLowMessage.
        /// </summary>
        [Category("Limits")]
        [Description("LimitLowMessage")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.BooleanTypeConverter, Common.Base.TypeConverters")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIBooleanEditor, Startup", typeof(UITypeEditor))]
        public bool LimitLowMessage
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LimitLowMessage", out retVal))
                {
                    return (bool)retVal;
                }

                return persistObject.LimitLowMessage;
            }

            set
            {
                if (tagCore.InternalSetProperty("LimitLowMessage", value))
                {
                    return;
                }

                if (!persistObject.LimitLowMessage.Equals(value))
                {
                    base.PrepareModification();
                    bool oldValue = persistObject.LimitLowMessage;
                    persistObject.LimitLowMessage = value;
                    tagCore.DoLimitLowMessageChanged(oldValue, value);
                    OnObjectChanged("LimitLowMessage", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the LimitLowMessageHandle.
        /// </summary>
        [Category("Limits")]
        [Description("LimitLowMessageHandle")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandleTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIShowPropertiesEditor, Startup", typeof(UITypeEditor))]
        [ApplicableTypes(".Message.HmiAnalogMessage", "UIShowPropertiesEditor", "", "", true)]
        public HmiObjectHandle LimitLowMessageHandle
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LimitLowMessageHandle", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.LimitLowMessageHandle;
            }

            set
            {
                if (tagCore.InternalSetProperty("LimitLowMessageHandle", value))
                {
                    return;
                }

                if (!persistObject.LimitLowMessageHandle.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.LimitLowMessageHandle;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.LimitLowMessageHandle = value;
                    OnObjectChanged("LimitLowMessageHandle", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the upper limit in second range. Default: no limit observation (must be >= LimitLow).
        /// Type values: value (string, boolean, ...), PLC tag ("PLC1:\DB5.{bit 1}"), local tag (e.g. "flag1"; works also, when the tag has been created after the current dynamics object; only for alarm dynamics objects)
        /// </summary>
        [Category("Limits")]
        [Description("LimitLowHigh")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.TagValueTypeConverter, Common.Base.TypeConverters")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [ApplicableTypes("#DisabledSpecialApplicableType", "", "", "", true)]
        [ApplicableTypes(".Tag.HmiConstValue", "UIConstValueEditor", "", "", false, (int)PropertyModes.ReadOnly)]
        [ApplicableTypes(".Tag.HmiTag", "UIObjectPickerEditor", "", "", false, true, ValidationStyle.Disallow, (int)PropertyModes.ReadOnlyAndGrayed)]

        public HmiObjectHandle LimitLowHigh
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LimitLowHigh", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                var lowHighLimit = persistObject.LimitLowHigh;
                if (!IsHmiTypeAllowedOnDevice("LimitLowHigh", lowHighLimit))
                {
                    lowHighLimit = HmiObjectHandle.Empty;
                }

                return lowHighLimit;
            }

            set
            {
                if (tagCore.InternalSetProperty("LimitLowHigh", value))
                {
                    return;
                }

                if ((!persistObject.LimitLowHigh.Equals(value)) || (persistObject.LimitLowHigh.HmiType != value.HmiType))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.LimitLowHigh;
                    tagCore.DoLimitChanging(oldValue, ref value);
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.LimitLowHigh = value;
                    tagCore.DoLimitLowHighChanged(oldValue, value);
                    OnObjectChanged("LimitLowHigh", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the LimitLowHighMessage.
        /// </summary>
        [Category("Limits")]
        [Description("LimitLowHighMessage")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.BooleanTypeConverter, Common.Base.TypeConverters")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIBooleanEditor, Startup", typeof(UITypeEditor))]
        public bool LimitLowHighMessage
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LimitLowHighMessage", out retVal))
                {
                    return (bool)retVal;
                }

                return persistObject.LimitLowHighMessage;
            }

            set
            {
                if (tagCore.InternalSetProperty("LimitLowHighMessage", value))
                {
                    return;
                }

                if (!persistObject.LimitLowHighMessage.Equals(value))
                {
                    base.PrepareModification();
                    bool oldValue = persistObject.LimitLowHighMessage;
                    persistObject.LimitLowHighMessage = value;
                    tagCore.DoLimitLowHighMessageChanged(oldValue, value);
                    OnObjectChanged("LimitLowHighMessage", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the LimitLowHighMessageHandle.
        /// </summary>
        [Category("Limits")]
        [Description("LimitLowHighMessageHandle")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandleTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIShowPropertiesEditor, Startup", typeof(UITypeEditor))]
        [ApplicableTypes(".Message.HmiAnalogMessage", "UIShowPropertiesEditor", "", "", true)]
        public HmiObjectHandle LimitLowHighMessageHandle
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LimitLowHighMessageHandle", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.LimitLowHighMessageHandle;
            }

            set
            {
                if (tagCore.InternalSetProperty("LimitLowHighMessageHandle", value))
                {
                    return;
                }

                if (!persistObject.LimitLowHighMessageHandle.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.LimitLowHighMessageHandle;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.LimitLowHighMessageHandle = value;
                    OnObjectChanged("LimitLowHighMessageHandle", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the lower limit in first and upper in second range. Default: limits will be observed.
        /// Type values: value (string, boolean, ...), PLC tag ("PLC1:\DB5.{bit 1}"), local tag (e.g. "flag1"; works also, when the tag has been created after the current dynamics object; only for alarm dynamics objects)
        /// </summary>
        [Category("Limits")]
        [Description("LimitHighLow")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.TagValueTypeConverter, Common.Base.TypeConverters")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [ApplicableTypes("#DisabledSpecialApplicableType", "", "", "", true)]
        [ApplicableTypes(".Tag.HmiConstValue", "UIConstValueEditor", "", "", false, (int)PropertyModes.ReadOnly)]
        [ApplicableTypes(".Tag.HmiTag", "UIObjectPickerEditor", "", "", false, true, ValidationStyle.Disallow, (int)PropertyModes.ReadOnlyAndGrayed)]

        public HmiObjectHandle LimitHighLow
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LimitHighLow", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                var highLowLimit = persistObject.LimitHighLow;
                if (!IsHmiTypeAllowedOnDevice("LimitHighLow", highLowLimit))
                {
                    highLowLimit = HmiObjectHandle.Empty;
                }

                return highLowLimit;
            }

            set
            {
                if (tagCore.InternalSetProperty("LimitHighLow", value))
                {
                    return;
                }

                if ((!persistObject.LimitHighLow.Equals(value)) || (persistObject.LimitHighLow.HmiType != value.HmiType))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.LimitHighLow;
                    tagCore.DoLimitChanging(oldValue, ref value);
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.LimitHighLow = value;
                    tagCore.DoLimitHighLowChanged(oldValue, value);
                    OnObjectChanged("LimitHighLow", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the LimitHighLowMessage.
        /// </summary>
        [Category("Limits")]
        [Description("LimitHighLowMessage")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.BooleanTypeConverter, Common.Base.TypeConverters")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIBooleanEditor, Startup", typeof(UITypeEditor))]
        public bool LimitHighLowMessage
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LimitHighLowMessage", out retVal))
                {
                    return (bool)retVal;
                }

                return persistObject.LimitHighLowMessage;
            }

            set
            {
                if (tagCore.InternalSetProperty("LimitHighLowMessage", value))
                {
                    return;
                }

                if (!persistObject.LimitHighLowMessage.Equals(value))
                {
                    base.PrepareModification();
                    bool oldValue = persistObject.LimitHighLowMessage;
                    persistObject.LimitHighLowMessage = value;
                    tagCore.DoLimitHighLowMessageChanged(oldValue, value);
                    OnObjectChanged("LimitHighLowMessage", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the LimitHighLowMessageHandle.
        /// </summary>
        [Category("Limits")]
        [Description("LimitHighLowMessageHandle")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandleTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIShowPropertiesEditor, Startup", typeof(UITypeEditor))]
        [ApplicableTypes(".Message.HmiAnalogMessage", "UIShowPropertiesEditor", "", "", true)]
        public HmiObjectHandle LimitHighLowMessageHandle
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LimitHighLowMessageHandle", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.LimitHighLowMessageHandle;
            }

            set
            {
                if (tagCore.InternalSetProperty("LimitHighLowMessageHandle", value))
                {
                    return;
                }

                if (!persistObject.LimitHighLowMessageHandle.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.LimitHighLowMessageHandle;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.LimitHighLowMessageHandle = value;
                    OnObjectChanged("LimitHighLowMessageHandle", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the upper limit. Default: no limit observation (must be >= LimitHighLow).
        /// Type values: value (string, boolean, ...), PLC tag ("PLC1:\DB5.{bit 1}"), local tag (e.g. "flag1"; works also, when the tag has been created after the current dynamics object; only for alarm dynamics objects)
        /// </summary>
        [Category("Limits")]
        [Description("LimitHigh")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.TagValueTypeConverter, Common.Base.TypeConverters")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [ApplicableTypes("#DisabledSpecialApplicableType", "", "", "", true)]
        [ApplicableTypes(".Tag.HmiConstValue", "UIConstValueEditor", "", "", false, (int)PropertyModes.ReadOnly)]
        [ApplicableTypes(".Tag.HmiTag", "UIObjectPickerEditor", "", "", false, true, ValidationStyle.Disallow, (int)PropertyModes.ReadOnlyAndGrayed)]

        public HmiObjectHandle LimitHigh
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LimitHigh", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                var highLimit = persistObject.LimitHigh;
                if (!IsHmiTypeAllowedOnDevice("LimitHigh", highLimit))
                {
                    highLimit = HmiObjectHandle.Empty;
                }

                return highLimit;
            }

            set
            {
                if (tagCore.InternalSetProperty("LimitHigh", value))
                {
                    return;
                }

                if ((!persistObject.LimitHigh.Equals(value)) || (persistObject.LimitHigh.HmiType != value.HmiType))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.LimitHigh;
                    tagCore.DoLimitChanging(oldValue, ref value);
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.LimitHigh = value;
                    tagCore.DoLimitHighChanged(oldValue, value);
                    OnObjectChanged("LimitHigh", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the LimitHighMessage.
        /// </summary>
        [Category("Limits")]
        [Description("LimitHighMessage")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.BooleanTypeConverter, Common.Base.TypeConverters")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIBooleanEditor, Startup", typeof(UITypeEditor))]
        public bool LimitHighMessage
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LimitHighMessage", out retVal))
                {
                    return (bool)retVal;
                }

                return persistObject.LimitHighMessage;
            }

            set
            {
                if (tagCore.InternalSetProperty("LimitHighMessage", value))
                {
                    return;
                }

                if (!persistObject.LimitHighMessage.Equals(value))
                {
                    base.PrepareModification();
                    bool oldValue = persistObject.LimitHighMessage;
                    persistObject.LimitHighMessage = value;
                    tagCore.DoLimitHighMessageChanged(oldValue, value);
                    OnObjectChanged("LimitHighMessage", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the LimitHighMessageHandle.
        /// </summary>
        [Category("Limits")]
        [Description("LimitHighMessageHandle")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandleTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIShowPropertiesEditor, Startup", typeof(UITypeEditor))]
        [ApplicableTypes(".Message.HmiAnalogMessage", "UIShowPropertiesEditor", "", "", true)]
        public HmiObjectHandle LimitHighMessageHandle
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LimitHighMessageHandle", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.LimitHighMessageHandle;
            }

            set
            {
                if (tagCore.InternalSetProperty("LimitHighMessageHandle", value))
                {
                    return;
                }

                if (!persistObject.LimitHighMessageHandle.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.LimitHighMessageHandle;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.LimitHighMessageHandle = value;
                    OnObjectChanged("LimitHighMessageHandle", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value whether restricted linear scaling is used for the PLC variable value. LinearScaling is used for both directions: from PLC to OP and vice versa.
        /// Linear scaling is used also for simulation.
        /// </summary>
        [Category("Scaling")]
        [Description("LinearScaling")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.BooleanTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIBooleanEditor, Startup", typeof(UITypeEditor))]
        public bool LinearScaling
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LinearScaling", out retVal))
                {
                    return (bool)retVal;
                }

                return persistObject.LinearScaling;
            }

            set
            {
                if (tagCore.InternalSetProperty("LinearScaling", value))
                {
                    return;
                }

                if (!persistObject.LinearScaling.Equals(value))
                {
                    base.PrepareModification();
                    bool oldValue = persistObject.LinearScaling;
                    persistObject.LinearScaling = value;
                    OnObjectChanged("LinearScaling", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value observation range 1_L.
        /// </summary>
        [Category("Scaling")]
        [Description("ScalingOSLow")]
        public double ScalingOSLow
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("ScalingOSLow", out retVal))
                {
                    return (double)retVal;
                }

                return persistObject.ScalingOSLow;
            }

            set
            {
                if (tagCore.InternalSetProperty("ScalingOSLow", value))
                {
                    return;
                }

                if (!persistObject.ScalingOSLow.Equals(value))
                {
                    base.PrepareModification();
                    double oldValue = persistObject.ScalingOSLow;
                    persistObject.ScalingOSLow = value;
                    OnObjectChanged("ScalingOSLow", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value observation range 1_H.
        /// </summary>
        [Category("Scaling")]
        [Description("ScalingOSHigh")]
        public double ScalingOSHigh
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("ScalingOSHigh", out retVal))
                {
                    return (double)retVal;
                }

                return persistObject.ScalingOSHigh;
            }

            set
            {
                if (tagCore.InternalSetProperty("ScalingOSHigh", value))
                {
                    return;
                }

                if (!persistObject.ScalingOSHigh.Equals(value))
                {
                    base.PrepareModification();
                    double oldValue = persistObject.ScalingOSHigh;
                    persistObject.ScalingOSHigh = value;
                    OnObjectChanged("ScalingOSHigh", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of represented range 2_L.
        /// </summary>
        [Category("Scaling")]
        [Description("ScalingASLow")]
        public double ScalingASLow
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("ScalingASLow", out retVal))
                {
                    return (double)retVal;
                }

                return persistObject.ScalingASLow;
            }

            set
            {
                if (tagCore.InternalSetProperty("ScalingASLow", value))
                {
                    return;
                }

                if (!persistObject.ScalingASLow.Equals(value))
                {
                    base.PrepareModification();
                    double oldValue = persistObject.ScalingASLow;
                    persistObject.ScalingASLow = value;
                    OnObjectChanged("ScalingASLow", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of represented range 2_H.
        /// </summary>
        [Category("Scaling")]
        [Description("ScalingASHigh")]
        public double ScalingASHigh
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("ScalingASHigh", out retVal))
                {
                    return (double)retVal;
                }

                return persistObject.ScalingASHigh;
            }

            set
            {
                if (tagCore.InternalSetProperty("ScalingASHigh", value))
                {
                    return;
                }

                if (!persistObject.ScalingASHigh.Equals(value))
                {
                    base.PrepareModification();
                    double oldValue = persistObject.ScalingASHigh;
                    persistObject.ScalingASHigh = value;
                    OnObjectChanged("ScalingASHigh", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the acquisition trigger mode.
        /// </summary>
        [Category("General")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.UIEnumTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIEnumComboEditor, Startup", typeof(UITypeEditor))]
        public AcquisitionModes AcquisitionTriggerMode
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("AcquisitionTriggerMode", out retVal))
                {
                    return (AcquisitionModes)retVal;
                }

                return persistObject.AcquisitionTriggerMode;
            }

            set
            {
                if (tagCore.InternalSetProperty("AcquisitionTriggerMode", value))
                {
                    return;
                }

                if (!persistObject.AcquisitionTriggerMode.Equals(value))
                {
                    base.PrepareModification();
                    AcquisitionModes oldValue = persistObject.AcquisitionTriggerMode;
                    persistObject.AcquisitionTriggerMode = value;
                    tagCore.DoAcquisitionTriggerModeChanged(oldValue, value);
                    OnObjectChanged("AcquisitionTriggerMode", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the acquisition cycle.
        /// </summary>
        [Category("General")]
        [Description("AcquisitionCycle")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.CycleTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIObjectPickerEditor, Startup", typeof(UITypeEditor))]
        [ApplicableTypes(".Cycles.HmiCycle", "Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIObjectPickerEditor", "Siemens.Welrator.Hmi.Utah.Common.Base.CycleTypeConverter", "NOT (InternalCycleName = '$!123ScreenCycle456!$' OR InternalCycleName = '$!123TagCycle456!$')", true, false, ValidationStyle.AllowWithMessage)]
        public HmiObjectHandle AcquisitionCycle
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("AcquisitionCycle", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.AcquisitionCycle;
            }

            set
            {
                if (tagCore.InternalSetProperty("AcquisitionCycle", value))
                {
                    return;
                }

                if (!persistObject.AcquisitionCycle.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.AcquisitionCycle;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.AcquisitionCycle = value;
                    tagCore.DoAcquisitionCycleChanged(oldValue, value);
                    OnObjectChanged("AcquisitionCycle", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the count of elements in the array.
        /// </summary>
        [Category("General")]
        [Description("ArrayCount")]
        [RefreshProperties(RefreshProperties.All)]
        public int ArrayCount
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("ArrayCount", out retVal))
                {
                    return (int)retVal;
                }

                return persistObject.ArrayCount;
            }

            set
            {
                if (tagCore.InternalSetProperty("ArrayCount", value))
                {
                    return;
                }

                // ArrayCount raises no OnObjectChanged of its own; the notification is left to
                // DoArrayCountChanged.
                if (!persistObject.ArrayCount.Equals(value))
                {
                    base.PrepareModification();
                    int oldValue = persistObject.ArrayCount;
                    // The core can adjust or clamp the requested count before it is stored. Old
                    // and new are compared before this adjustment.
                    tagCore.DoArrayCountChanging(oldValue, ref value);
                    persistObject.ArrayCount = value;
                    tagCore.DoArrayCountChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether multiplexing is used.
        /// </summary>
        [Category("IndirectAddressing")]
        [Description("UseMultiplexing")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.BooleanTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIBooleanEditor, Startup", typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public bool UseMultiplexing
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("UseMultiplexing", out retVal))
                {
                    return (bool)retVal;
                }

                return persistObject.UseMultiplexing;
            }

            set
            {
                if (tagCore.InternalSetProperty("UseMultiplexing", value))
                {
                    return;
                }

                if (!persistObject.UseMultiplexing.Equals(value))
                {
                    base.PrepareModification();
                    bool oldValue = persistObject.UseMultiplexing;
                    persistObject.UseMultiplexing = value;
                    tagCore.DoUseMultiplexingChanged(oldValue, value);
                    OnObjectChanged("UseMultiplexing", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the array index tag if multiplexing is used.
        /// </summary>
        [Category("IndirectAddressing")]
        [Description("MultiplexIndex")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandleTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIObjectPickerEditor, Startup", typeof(UITypeEditor))]
        [ApplicableTypes(".Tag.HmiTag", "UIObjectPickerEditor", "", "UseMultiplexing=0", true, false, ValidationStyle.Disallow)]
        public HmiObjectHandle MultiplexIndex
        {
            // The multiplex getters read the persist object directly and skip the core, unlike the
            // setters.
            get
            {
                return persistObject.MultiplexIndex;
            }

            set
            {
                if (tagCore.InternalSetProperty("MultiplexIndex", value))
                {
                    return;
                }

                if (!persistObject.MultiplexIndex.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.MultiplexIndex;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.MultiplexIndex = value;
                    OnObjectChanged("MultiplexIndex", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the array.
        /// </summary>
        [Category("IndirectAddressing")]
        [Description("MultiplexArray")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandleTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIObjectPickerEditor, Startup", typeof(UITypeEditor))]
        [ApplicableTypes(".Tag.HmiTag", "UIObjectPickerEditor", "", "IsArray=1", true, false, ValidationStyle.Disallow)]
        public HmiObjectHandle MultiplexArray
        {
            get
            {
                return persistObject.MultiplexArray;
            }

            set
            {
                if (tagCore.InternalSetProperty("MultiplexArray", value))
                {
                    return;
                }

                if (!persistObject.MultiplexArray.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.MultiplexArray;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.MultiplexArray = value;
                    OnObjectChanged("MultiplexArray", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the list of tags which are accessed using multiplexing.
        /// </summary>
        [Category("IndirectAddressing")]
        [Description("MultiplexTags")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandleTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.MultiplexListEditor, Startup", typeof(UITypeEditor))]
        [ApplicableTypes(".Tag.HmiTag", "MultiplexListEditor", "", "", true)]
        public HmiObjectHandle MultiplexTags
        {
            get
            {
                return persistObject.MultiplexTags;
            }

            set
            {
                if (tagCore.InternalSetProperty("MultiplexTags", value))
                {
                    return;
                }

                if (!persistObject.MultiplexTags.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.MultiplexTags;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.MultiplexTags = value;
                    OnObjectChanged("MultiplexTags", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the structure entry tag.
        /// </summary>
        [Browsable(false)]
        public HmiObjectHandle StructureEntry
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("StructureEntry", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.StructureEntry;
            }

            set
            {
                if (tagCore.InternalSetProperty("StructureEntry", value))
                {
                    return;
                }

                if (!persistObject.StructureEntry.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.StructureEntry;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.StructureEntry = value;
                    tagCore.DoStructureEntryChanged(oldValue, value);
                    OnObjectChanged("StructureEntry", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets data log.
        /// </summary>
        [Category("DataLog")]
        [Description("Data Log")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandleTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIObjectPickerEditor, Startup", typeof(UITypeEditor))]
        [ApplicableTypes(".Logging.HmiDataLog", "UIObjectPickerEditor", "", "", true)]
        public HmiObjectHandle DataLog
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("DataLog", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.DataLog;
            }

            set
            {
                if (tagCore.InternalSetProperty("DataLog", value))
                {
                    return;
                }

                if (!persistObject.DataLog.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.DataLog;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.DataLog = value;
                    tagCore.DoDataLogChanged(oldValue, value);
                    OnObjectChanged("DataLog", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets value of the JobNumber.
        /// </summary>
        [Category("BaseValues")]
        [Description("JobNumber")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.JobNumberTypeConverter, Common.Base.TypeConverters")]
        public int JobNumber
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("JobNumber", out retVal))
                {
                    return (int)retVal;
                }

                return persistObject.JobNumber;
            }

            set
            {
                if (tagCore.InternalSetProperty("JobNumber", value))
                {
                    return;
                }

                if (!persistObject.JobNumber.Equals(value))
                {
                    base.PrepareModification();
                    int oldValue = persistObject.JobNumber;
                    // The core may rewrite the job number before it is stored. Through SetProperty
                    // this step runs only via this setter, which is why SavePreviousJobNumber
                    // exists.
                    tagCore.DoJobNumberChanging(oldValue, ref value);
                    persistObject.JobNumber = value;
                    OnObjectChanged("JobNumber", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets sort index.
        /// </summary>
        [Browsable(false)]
        public int SortIndex
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("SortIndex", out retVal))
                {
                    return (int)retVal;
                }

                return persistObject.SortIndex;
            }

            set
            {
                if (tagCore.InternalSetProperty("SortIndex", value))
                {
                    return;
                }

                if (!persistObject.SortIndex.Equals(value))
                {
                    base.PrepareModification();
                    int oldValue = persistObject.SortIndex;
                    persistObject.SortIndex = value;
                    OnObjectChanged("SortIndex", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets the length of the tag in bytes.
        /// </summary>
        [Category("General")]
        [Description("Length")]
        [MergableProperty(false)]
        public int Length
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("Length", out retVal))
                {
                    return (int)retVal;
                }

                return persistObject.Length;
            }

            set
            {
                if (tagCore.InternalSetProperty("Length", value))
                {
                    return;
                }

                if (!persistObject.Length.Equals(value))
                {
                    base.PrepareModification();
                    int oldValue = persistObject.Length;
                    persistObject.Length = value;
                    tagCore.DoLengthChanged(oldValue, value);
                    OnObjectChanged("Length", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the area pointer is valid.
        /// </summary>
        [Browsable(false)]
        [NoCompare]
        [NotScan]
        public bool AreaPointerValid
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("AreaPointerValid", out retVal))
                {
                    return (bool)retVal;
                }

                return persistObject.AreaPointerValid;
            }

            set
            {
                if (tagCore.InternalSetProperty("AreaPointerValid", value))
                {
                    return;
                }

                if (!persistObject.AreaPointerValid.Equals(value))
                {
                    base.PrepareModification();
                    bool oldValue = persistObject.AreaPointerValid;
                    persistObject.AreaPointerValid = value;
                    tagCore.DoAreaPointerValidChanged(oldValue, value);
                    OnObjectChanged("AreaPointerValid", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the trend buffer is valid.
        /// </summary>
        [Browsable(false)]
        [NoCompare]
        [NotScan]
        public bool TrendBufferValid
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("TrendBufferValid", out retVal))
                {
                    return (bool)retVal;
                }

                return persistObject.TrendBufferValid;
            }

            set
            {
                if (tagCore.InternalSetProperty("TrendBufferValid", value))
                {
                    return;
                }

                if (!persistObject.TrendBufferValid.Equals(value))
                {
                    base.PrepareModification();
                    bool oldValue = persistObject.TrendBufferValid;
                    persistObject.TrendBufferValid = value;
                    OnObjectChanged("TrendBufferValid", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether the tag contains an array.
        /// </summary>
        [Browsable(false)]
        [NoCompare]
        [NotScan]
        public bool IsArray
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("IsArray", out retVal))
                {
                    return (bool)retVal;
                }

                return persistObject.IsArray;
            }

            set
            {
                if (tagCore.InternalSetProperty("IsArray", value))
                {
                    return;
                }

                if (!persistObject.IsArray.Equals(value))
                {
                    base.PrepareModification();
                    bool oldValue = persistObject.IsArray;
                    persistObject.IsArray = value;
                    OnObjectChanged("IsArray", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the tag is an array element.
        /// </summary>
        [Browsable(false)]
        [NoCompare]
        [NotScan]
        public bool IsArrayElement
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("IsArrayElement", out retVal))
                {
                    return (bool)retVal;
                }

                return persistObject.IsArrayElement;
            }

            set
            {
                if (tagCore.InternalSetProperty("IsArrayElement", value))
                {
                    return;
                }

                if (!persistObject.IsArrayElement.Equals(value))
                {
                    base.PrepareModification();
                    bool oldValue = persistObject.IsArrayElement;
                    persistObject.IsArrayElement = value;
                    OnObjectChanged("IsArrayElement", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the struct contains structured data.
        /// </summary>
        [Browsable(false)]
        [NoCompare]
        public bool IsStructure
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("IsStructure", out retVal))
                {
                    return (bool)retVal;
                }

                return persistObject.IsStructure;
            }

            set
            {
                if (tagCore.InternalSetProperty("IsStructure", value))
                {
                    return;
                }

                if (!persistObject.IsStructure.Equals(value))
                {
                    base.PrepareModification();
                    bool oldValue = persistObject.IsStructure;
                    persistObject.IsStructure = value;
                    OnObjectChanged("IsStructure", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the tag is a structure element.
        /// </summary>
        [Browsable(false)]
        [NoCompare]
        public bool IsStructureElement
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("IsStructureElement", out retVal))
                {
                    return (bool)retVal;
                }

                return persistObject.IsStructureElement;
            }

            set
            {
                if (tagCore.InternalSetProperty("IsStructureElement", value))
                {
                    return;
                }

                if (!persistObject.IsStructureElement.Equals(value))
                {
                    base.PrepareModification();
                    bool oldValue = persistObject.IsStructureElement;
                    persistObject.IsStructureElement = value;
                    OnObjectChanged("IsStructureElement", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets whether the tag itself or any of its parents is a structure element.
        /// </summary>
        [Browsable(false)]
        [NoCompare]
        [NotScan]
        public bool IsStructureElementRecursive
        {
            get
            {
                if (IsStructureElement)
                {
                    return true;
                }

                // Only one level is checked: the tag itself and its direct parent, not the whole
                // ancestor chain.
                HmiTag parentTag = ParentHmiObject?.BaseHmiObject as HmiTag;
                if (parentTag != null && parentTag.IsStructureElement)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets or sets whether the tag is a power tag.
        /// </summary>
        [Browsable(false)]
        [NoCompare]
        [NotScan]
        public BoolOrUndefined IsPowerTag
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("IsPowerTag", out retVal))
                {
                    return (BoolOrUndefined)retVal;
                }

                return persistObject.IsPowerTag;
            }

            set
            {
                if (tagCore.InternalSetProperty("IsPowerTag", value))
                {
                    return;
                }

                if (!persistObject.IsPowerTag.Equals(value))
                {
                    base.PrepareModification();
                    BoolOrUndefined oldValue = persistObject.IsPowerTag;
                    persistObject.IsPowerTag = value;
                    OnObjectChanged("IsPowerTag", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the connectable symbol which represents the symbol taking user defined data type and the direct used controller data type into account.
        /// This property will be calculated by the system automatically and cannot be changed by the user.
        /// </summary>
        [Browsable(false)]
        [NoCompare]
        [NotScan]
        public HmiObjectHandle ConnectableSymbol
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("ConnectableSymbol", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.ConnectableSymbol;
            }

            set
            {
                // This setter skips the core hook, so proxies write this system-calculated symbol
                // straight into their own persist object.
                if (!persistObject.ConnectableSymbol.Equals(value))
                {
                    base.PrepareModification();
                    HmiObjectHandle oldValue = persistObject.ConnectableSymbol;
                    DoHmiObjectHandleChanging(oldValue, ref value);
                    persistObject.ConnectableSymbol = value;
                    OnObjectChanged("ConnectableSymbol", oldValue);
                }
            }
        }

        #region Data Logging

        /// <summary>
        /// Gets or sets data logging cycle.
        /// </summary>
        [Category("DataLog")]
        [Description("Data Log")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.CycleTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIObjectPickerEditor, Startup", typeof(UITypeEditor))]
        [ApplicableTypes(".Cycles.HmiCycle", "Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIObjectPickerEditor", "Siemens.Welrator.Hmi.Utah.Common.Base.CycleTypeConverter", "(CycleTime > 1000) OR (CycleUnit > 1)", true, true, ValidationStyle.AllowWithMessage)]
        public HmiObjectHandle LoggingCycle
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LoggingCycle", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.LoggingCycle;
            }

            set
            {
                if (tagCore.InternalSetProperty("LoggingCycle", value))
                {
                    return;
                }

                // Prototypes ignore all data logging settings. Writes are silently dropped with no
                // notification.
                if (!this.Prototype)
                {
                    if (!persistObject.LoggingCycle.Equals(value))
                    {
                        base.PrepareModification();
                        HmiObjectHandle oldValue = persistObject.LoggingCycle;
                        DoHmiObjectHandleChanging(oldValue, ref value);
                        persistObject.LoggingCycle = value;
                        OnObjectChanged("LoggingCycle", oldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets acquisition mode.
        /// </summary>
        [Category("DataLog")]
        [Description("Data Log")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.UIEnumTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIEnumComboEditor, Startup", typeof(UITypeEditor))]
        public AcquisitionModes AcquisitionMode
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("AcquisitionMode", out retVal))
                {
                    return (AcquisitionModes)retVal;
                }

                return persistObject.AcquisitionMode;
            }

            set
            {
                if (tagCore.InternalSetProperty("AcquisitionMode", value))
                {
                    return;
                }

                if (!this.Prototype)
                {
                    if (!persistObject.AcquisitionMode.Equals(value))
                    {
                        base.PrepareModification();
                        AcquisitionModes oldValue = persistObject.AcquisitionMode;
                        persistObject.AcquisitionMode = value;
                        OnObjectChanged("AcquisitionMode", oldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets value tolerance type.
        /// </summary>
        [Category("Trigger")]
        [Description("Data Log")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIEnumEditor, Startup", typeof(UITypeEditor))]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.UIEnumTypeConverter, Common.Base.TypeConverters")]
        public ToleranceOptions ToleranceOption
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("ToleranceOption", out retVal))
                {
                    return (ToleranceOptions)retVal;
                }

                return persistObject.ToleranceOption;
            }

            set
            {
                if (tagCore.InternalSetProperty("ToleranceOption", value))
                {
                    return;
                }

                if (!this.Prototype)
                {
                    if (!persistObject.ToleranceOption.Equals(value))
                    {
                        base.PrepareModification();
                        ToleranceOptions oldValue = persistObject.ToleranceOption;
                        persistObject.ToleranceOption = value;
                        OnObjectChanged("ToleranceOption", oldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets upper value option.
        /// </summary>
        [Category("Trigger")]
        [Description("Data Log")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIEnumEditor, Startup", typeof(UITypeEditor))]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.UIEnumTypeConverter, Common.Base.TypeConverters")]
        public ValueOptions UpperValueOption
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("UpperValueOption", out retVal))
                {
                    return (ValueOptions)retVal;
                }

                return persistObject.UpperValueOption;
            }

            set
            {
                if (tagCore.InternalSetProperty("UpperValueOption", value))
                {
                    return;
                }

                if (!this.Prototype)
                {
                    if (!persistObject.UpperValueOption.Equals(value))
                    {
                        base.PrepareModification();
                        ValueOptions oldValue = persistObject.UpperValueOption;
                        persistObject.UpperValueOption = value;
                        OnObjectChanged("UpperValueOption", oldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets upper value tag.
        /// </summary>
        [Category("Trigger")]
        [Description("Data Log")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandleTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIObjectPickerEditor, Startup", typeof(UITypeEditor))]
        [ApplicableTypes(".Tag.HmiTag", "UIObjectPickerEditor", "", "", true, false, ValidationStyle.Allow)]
        public HmiObjectHandle UpperValueTag
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("UpperValueTag", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.UpperValueTag;
            }

            set
            {
                if (tagCore.InternalSetProperty("UpperValueTag", value))
                {
                    return;
                }

                if (!this.Prototype)
                {
                    if (!persistObject.UpperValueTag.Equals(value))
                    {
                        base.PrepareModification();
                        HmiObjectHandle oldValue = persistObject.UpperValueTag;
                        DoHmiObjectHandleChanging(oldValue, ref value);
                        persistObject.UpperValueTag = value;
                        OnObjectChanged("UpperValueTag", oldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets upper value constant.
        /// </summary>
        [Category("Trigger")]
        [Description("Data Log")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.ConstValueTypeConverter, Common.Base.TypeConverters")]
        public string UpperValueConst
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("UpperValueConst", out retVal))
                {
                    return (string)retVal;
                }

                return persistObject.UpperValueConst;
            }

            set
            {
                if (tagCore.InternalSetProperty("UpperValueConst", value))
                {
                    return;
                }

                if (!this.Prototype)
                {
                    if ((persistObject.UpperValueConst == null) || !(persistObject.UpperValueConst.Equals(value)))
                    {
                        base.PrepareModification();
                        string oldValue = persistObject.UpperValueConst;
                        persistObject.UpperValueConst = value;
                        OnObjectChanged("UpperValueConst", oldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets lower value option.
        /// </summary>
        [Category("Trigger")]
        [Description("Data Log")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIEnumEditor, Startup", typeof(UITypeEditor))]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.UIEnumTypeConverter, Common.Base.TypeConverters")]
        public ValueOptions LowerValueOption
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LowerValueOption", out retVal))
                {
                    return (ValueOptions)retVal;
                }

                return persistObject.LowerValueOption;
            }

            set
            {
                if (tagCore.InternalSetProperty("LowerValueOption", value))
                {
                    return;
                }

                if (!this.Prototype)
                {
                    if (!persistObject.LowerValueOption.Equals(value))
                    {
                        base.PrepareModification();
                        ValueOptions oldValue = persistObject.LowerValueOption;
                        persistObject.LowerValueOption = value;
                        OnObjectChanged("LowerValueOption", oldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets lower value tag.
        /// </summary>
        [Category("Trigger")]
        [Description("Data Log")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.HmiObjectHandleTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.UIObjectPickerEditor, Startup", typeof(UITypeEditor))]
        [ApplicableTypes(".Tag.HmiTag", "UIObjectPickerEditor", "", "", true, false, ValidationStyle.Allow)]
        public HmiObjectHandle LowerValueTag
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LowerValueTag", out retVal))
                {
                    return (HmiObjectHandle)retVal;
                }

                return persistObject.LowerValueTag;
            }

            set
            {
                if (tagCore.InternalSetProperty("LowerValueTag", value))
                {
                    return;
                }

                if (!this.Prototype)
                {
                    if (!persistObject.LowerValueTag.Equals(value))
                    {
                        base.PrepareModification();
                        HmiObjectHandle oldValue = persistObject.LowerValueTag;
                        DoHmiObjectHandleChanging(oldValue, ref value);
                        persistObject.LowerValueTag = value;
                        OnObjectChanged("LowerValueTag", oldValue);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets lower value constant.
        /// </summary>
        [Category("Trigger")]
        [Description("Data Log")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.ConstValueTypeConverter, Common.Base.TypeConverters")]
        public string LowerValueConst
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("LowerValueConst", out retVal))
                {
                    return (string)retVal;
                }

                return persistObject.LowerValueConst;
            }

            set
            {
                if (tagCore.InternalSetProperty("LowerValueConst", value))
                {
                    return;
                }

                if (!this.Prototype)
                {
                    if ((persistObject.LowerValueConst == null) || !(persistObject.LowerValueConst.Equals(value)))
                    {
                        base.PrepareModification();
                        string oldValue = persistObject.LowerValueConst;
                        persistObject.LowerValueConst = value;
                        OnObjectChanged("LowerValueConst", oldValue);
                    }
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Returns whether a persist property has been modified.
        /// </summary>
        /// <param name="propName">A name of a persist property.</param>
        /// <returns>True if a persist property has been modified.</returns>
        public bool IsPropertyModified(string propName)
        {
            return false;
        }

        /// <summary>
        /// Adds a property in the modified list if it is not in the list.
        /// </summary>
        /// <param name="propName">A property name.</param>
        public void AddProperty(string propName)
        {
        }

        /// <summary>
        /// Forces OnObjectChanged even if no change.
        /// </summary>
        public void ForceOnObjectChanged()
        {
            // The current value is passed as the old value, so listeners get a Symbol change even
            // though nothing differs.
            OnObjectChanged("Symbol", persistObject.Symbol);
        }

        /// <summary>
        /// Check if a data type can be used by the selected communication driver.
        /// </summary>
        /// <param name="hmiDataType">data type to check</param>
        /// <returns>false if there was an incompatible data type found</returns>
        public bool IsDataTypeAvailableForPlc(IHmiObject hmiDataType)
        {
            // The proxy's DataType property carries the per-PLC list of disabled data types as an
            // attribute.
            PropertyInfo propInfo = Proxy?.GetType()?.GetProperty("DataType");
            IDataTypeInfoService iDataType = hmiDataType as IDataTypeInfoService;
            if (iDataType != null)
            {
                DisabledDataTypeAttribute attr = propInfo?.GetCustomAttribute(typeof(DisabledDataTypeAttribute), false) as DisabledDataTypeAttribute;
                string[] disabledDataTypes;
                // When a disabled-type list exists for this driver id and a proxy context is
                // available, that list alone decides, and the PLC service is not asked.
                if (attr != null && attr.PlcDisabledDataTypesMap != null && attr.PlcDisabledDataTypesMap.TryGetValue(iDataType.AsId, out disabledDataTypes) && disabledDataTypes != null)
                {
                    ITypeDescriptorContext pContext = Proxy as ITypeDescriptorContext;
                    if (pContext != null)
                    {
                        DataTypeConverter converter = new DataTypeConverter();
                        string dataTypeString = (string)converter.ConvertTo(pContext, null, hmiDataType.Handle, typeof(HmiObjectHandleTypeConverter.RangeString));
                        // The match ignores case and surrounding spaces in the list entries.
                        return !disabledDataTypes.Any(x => string.Equals(x.Trim(), dataTypeString, StringComparison.OrdinalIgnoreCase));
                    }
                }

                VelvoTroService plcService = Context.GetService(typeof(VelvoTroService)) as VelvoTroService;
                if (plcService != null)
                {
                    return plcService.IsDataTypeNameAllowed(iDataType.AsId, iDataType.AsTypeId, base.GetDeviceType());
                }
            }

            // When the object has no data type info, or no service is found, the type counts as
            // available.
            return true;
        }

        /// <summary>
        /// Returns the technological name without the folder (all left from the last backslash included).
        /// </summary>
        /// <returns>Technological name without folder.</returns>
        public string GetTechnologicalNameWithoutFolder()
        {
            int backSlash = TechnologicalName.LastIndexOf("\\");
            // A backslash at index 0 is treated as no folder, so "\x" is returned unchanged.
            // Example: "Folder\Tag1" gives "Tag1".
            return backSlash <= 0 ? TechnologicalName : TechnologicalName.Substring(backSlash + 1);
        }

        /// <summary>
        /// Gets a service.
        /// </summary>
        /// <param name="serviceType">service type</param>
        /// <returns>service</returns>
        public object GetService(Type serviceType)
        {
            // Services offered by the core take precedence over the context's services.
            object retVal = tagCore.GetService(serviceType);
            if (retVal == null && Context != null)
            {
                retVal = Context.GetService(serviceType);
            }

            return retVal;
        }

        /// <summary>
        /// Gets or sets a string containing a comma-separated list of modified properties.
        /// NOTE: Makes only sense in conjunction with the ProjectImportServices component!
        /// </summary>
        [NotScan]
        [Browsable(false)]
        [NoCompare]
        public string ModifiedProperties
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("ModifiedProperties", out retVal))
                {
                    return (string)retVal;
                }

                return persistObject.ModifiedProperties;
            }

            set
            {
                if (tagCore.InternalSetProperty("ModifiedProperties", value))
                {
                    return;
                }

                if ((persistObject.ModifiedProperties == null) || !(persistObject.ModifiedProperties.Equals(value)))
                {
                    base.PrepareModification();
                    string oldValue = persistObject.ModifiedProperties;
                    persistObject.ModifiedProperties = value;
                    OnObjectChanged("ModifiedProperties", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets the child count.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public int ChildCount
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("ChildCount", out retVal))
                {
                    return (int)retVal;
                }

                return persistObject.ChildCount;
            }

            set
            {
                if (tagCore.InternalSetProperty("ChildCount", value))
                {
                    return;
                }

                if (!persistObject.ChildCount.Equals(value))
                {
                    base.PrepareModification();
                    int oldValue = persistObject.ChildCount;
                    persistObject.ChildCount = value;
                    OnObjectChanged("ChildCount", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets the Guid's of all availalble childs.
        /// Needed for structure instances or tags with arrays.
        /// </summary>
        [Browsable(false)]
        [NoCompare]
        public Guid[] ChildGuids
        {
            get
            {
                return tagCore.ChildGuids;
            }
        }

        /// <summary>
        /// Gets or sets whether the hierarchy needs an update.
        /// </summary>
        [Browsable(false)]
        public bool UpdateHierarchy
        {
            get
            {
                object retVal = null;
                if (tagCore.InternalGetProperty("UpdateHierarchy", out retVal))
                {
                    return (bool)retVal;
                }

                return persistObject.UpdateHierarchy;
            }

            set
            {
                if (tagCore.InternalSetProperty("UpdateHierarchy", value))
                {
                    return;
                }

                if (!persistObject.UpdateHierarchy.Equals(value))
                {
                    base.PrepareModification();
                    bool oldValue = persistObject.UpdateHierarchy;
                    persistObject.UpdateHierarchy = value;
                    OnObjectChanged("UpdateHierarchy", oldValue);
                }
            }
        }

        /// <summary>
        /// Gets the tyep of tag core.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public TagCoreTypes CoreType
        {
            get
            {
                return tagCore.CoreType;
            }
        }

        /// <summary>
        /// Gets the address as string.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        [NoCompare]
        public string AddressString
        {
            get
            {
                return tagCore.GetAddressString();
            }
        }

        /// <summary>
        /// Gets the tag persist object.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        [NoCompare]
        internal TagPersistObject TagPersistObject
        {
            get
            {
                return persistObject;
            }
        }

        /// <summary>
        /// Gets the multiplex entries.
        /// </summary>
        [NoCompare]
        public string MultiplexEntries
        {
            get { return tagCore.MultiplexEntries; }
        }

        /// <summary>
        /// Adjusts the each offset of the current tag address according to a previous tag.
        /// </summary>
        /// <param name="previousTag">previous tag.</param>
        /// <returns>true, if an adjustment has been necessary</returns>
        public bool AdjustAddressOffset(IHmiTag previousTag)
        {
            return tagCore.AdjustAddressOffset(previousTag);
        }

        /// <summary>
        /// Save the previous job number if it is different.
        /// Necessary because SetProperty will not call XXXChanging.
        /// </summary>
        public void SavePreviousJobNumber()
        {
            tagCore.SavePreviousJobNumber();
        }

        /// <summary>
        /// Adjusts the length using the member values.
        /// </summary>
        public void AdjustLength()
        {
            tagCore.AdjustLength();
        }

        /// <summary>
        /// Forces the calculation of AreaPointerValid.
        /// </summary>
        /// <returns>AreaPointerValid, if changed</returns>
        public bool ForceAreaPointerValid()
        {
            return tagCore.ForceAreaPointerValid();
        }

        /// <summary>
        /// This method may only called directly after the converter.
        /// </summary>
        public void HandleProjectConverted()
        {
            tagCore.HandleProjectConverted();
        }

        /// <summary>
        /// Called on loading a project migrated from and old version.
        /// </summary>
        public void HandleProjectMigrated()
        {
            // Events are suspended while the core migrates, so intermediate states cause no
            // notifications. The finally block always resumes them, even if migration throws.
            SuspendEvents();
            try
            {
                tagCore.HandleProjectMigrated();
            }
            finally
            {
                ResumeEvents();
            }
        }

        /// <summary>
        /// Updates the IsPowerTag state if HmiName and InstanceId are empty.
        /// </summary>
        public void UpdatePowerTagState()
        {
            tagCore.UpdatePowerTagState();
        }

        /// <summary>
        /// Lets the core do a create if necessary.
        /// </summary>
        /// <param name="parentHmiObject">Parent Hmi object if created.</param>
        /// <param name="initData">Instance init data.</param>
        /// <param name="childHmiObject">Child if already created.</param>
        public void Create(IHmiObject parentHmiObject, IDictionary initData, IHmiObject childHmiObject)
        {
            tagCore.Create(parentHmiObject, initData, childHmiObject);
        }

        /// <summary>
        /// Gets the parent, delegates to core if this is a child proxy.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        [NoCompare]
        public IHmiObject ParentHmiObject
        {
            get
            {
                return tagCore.ParentHmiObject;
            }
        }

        /// <summary>
        /// Gets whether a lower limit is defined (LimitLow is not empty).
        /// </summary>
        [Category("Limits")]
        [Description("LimitLowChecked")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.BooleanTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIBooleanEditor, Startup", typeof(UITypeEditor))]
        [NoCompare]
        public bool LimitLowChecked
        {
            get
            {
                return (!LimitLow.IsEmpty);
            }
        }

        /// <summary>
        /// Gets whether an upper limit is defined (LimitHigh is not empty).
        /// </summary>
        [Category("Limits")]
        [Description("LimitHighChecked")]
        [TypeConverter("Siemens.Welrator.Hmi.Utah.Common.Base.BooleanTypeConverter, Common.Base.TypeConverters")]
        [Editor("Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary.UIBooleanEditor, Startup", typeof(UITypeEditor))]
        [NoCompare]
        public bool LimitHighChecked
        {
            get
            {
                return (!LimitHigh.IsEmpty);
            }
        }

        /// <summary>
        /// Prepares the session for later restore.
        /// </summary>
        /// <param name="properties">Properties should be saved to.</param>
        public void PrepareSave(IDictionary properties)
        {
            tagCore.PrepareSave(properties);
        }

        /// <summary>
        /// Restores the session from a previous save.
        /// </summary>
        /// <param name="properties">Properties which should be restored.</param>
        public void RestoreFromSave(IDictionary properties)
        {
            tagCore.RestoreFromSave(properties);
        }

        /// <summary>
        /// Triggers a PropertyModified other wise would not happen as the value is already correctly calculated.
        /// </summary>
        /// <param name="key">Property key</param>
        public void PropagateModified(string key)
        {
            tagCore.PropagateModified(key);
        }

        /// <summary>
        /// Merges a given init data dictionary with those of the child.
        /// </summary>
        /// <param name="initData">Given init data.</param>
        /// <returns>Merged init data for child.</returns>
        public IDictionary MergeChildInitData(IDictionary initData)
        {
            return tagCore.MergeChildInitData(initData);
        }

        /// <summary>
        /// If implemented in a derived class returns an array element for the index or the parent (in case of proxies).
        /// </summary>
        /// <param name="index">Index of an element or -1 for a proxy.</param>
        /// <param name="returnBase">Bare base proxy must be returned, not the decorated one.</param>
        /// <returns>A tag or the parent of a proxy.</returns>
        public IHmiObject GetArrayElement(int index, bool returnBase)
        {
            return tagCore.GetArrayElement(index, returnBase);
        }

        /// <summary>
        /// If implemented in a derived class returns structure element for the index or the parent (in case of proxies).
        /// </summary>
        /// <param name="index">Index of an element or -1 for a proxy.</param>
        /// <param name="returnBase">Bare base proxy must be returned, not the decorated one.</param>
        /// <returns>A tag or the parent of a proxy.</returns>
        public IHmiObject GetStructureElement(int index, bool returnBase)
        {
            return tagCore.GetStructureElement(index, returnBase);
        }

        /// <summary>
        /// Repairs the array elements, if the number of elements is false.
        /// </summary>
        public void RepairArrayElements()
        {
            tagCore.RepairArrayElements();
        }

        /// <summary>
        /// Method to check, if this tag has children WITHOUT loading the children (DB has more children than ChildCount specifies).
        /// </summary>
        /// <param name="hmiType">children type</param>
        /// <returns>True if the tag has children of this type, false if not</returns>
        public bool HasChildrenInternal(Type hmiType)
        {
            return tagCore.HasChildrenInternal(hmiType);
        }

        /// <summary>
        /// Adjust the address of the Children (if there are any)
        /// </summary>
        public void AdjustChildAddress()
        {
            tagCore.DoAdjustChildAddressInternal();
        }

        /// <summary>
        /// Checks, whether the tag is a structure instance tag, that is corrupt.
        /// Corrupt means, the number of child tags is too small for the assigned data type.
        /// </summary>
        /// <returns>True, if corrupt.</returns>
        internal bool IsStructureInstanceTagCorrupt()
        {
            bool isCorrupt = false;
            // A structure type that has already been deleted is skipped, so tags whose type may
            // come back are not flagged.
            HmiStructure dataType = DataType.GetHmiBaseObject(this.Context) as HmiStructure;
            if (dataType != null && dataType.Deleted)
            {
                return isCorrupt; // do not check tags with deleted data types, because they might have been restored, when dataType==null is used to call RepairStructureInstanceTags()
            }

            // Check database     
            MemberSelector memberSelector = new MemberSelector(
                ParentSelector.Create(this.Handle, string.Empty),
                new ExcludeFilter(allowCreate: true, allowDeleted: true, allowDestroyed: true),
                string.Empty);
            // Database children are loaded including created, deleted and destroyed ones, so
            // leftovers from earlier imports are counted.
            IList dbChilds = DAHelper.LoadObjects(this.Manager as IHmiObjectManagerDataAccess, memberSelector, true);

            // Check too few tags in memory
            IHmiStructureInternal structure = this.DataType.GetHmiBaseObject(this.Context) as IHmiStructureInternal;
            if (structure != null)
            {
                // For an array the expected number of children is the element count; otherwise it
                // is the number of structure entries.
                int requiredEntryCount     = this.IsArray ? this.ArrayCount : structure.StructureEntries.Count;
                int memberEntryChildCount = this.ChildCount;

                isCorrupt = requiredEntryCount != memberEntryChildCount;

                if (!isCorrupt)
                {
                    int tagEntryGuids = this.ChildGuids.Length;
                    // ChildCount, the GUID list and the requirement must all agree. Example: 3
                    // entries, ChildCount 3, but 2 GUIDs means corrupt.
                    isCorrupt = (requiredEntryCount != tagEntryGuids) || (memberEntryChildCount != tagEntryGuids);

                    if (!isCorrupt)
                    {
                        int dbChildCount = dbChilds.Count;
                        // The database may hold fewer children than expected but not more; surplus
                        // children mark the tag corrupt.
                        isCorrupt = (requiredEntryCount < dbChildCount) || (memberEntryChildCount < dbChildCount) || (tagEntryGuids < dbChildCount);
                    }
                }
            }

            return isCorrupt;
        }

        /// <summary>
        /// Repairs tags via ReplaceReference 
        /// </summary>
        internal void RepairStructureInstanceTag()
        {
            // Replace member: BO 369655 - creating children is not sufficient, if the HMI is started already or the children have HMI names and instance ids
            HmiObjectHandle orgTemplate = DataType;
            // Setting the type to empty and back forces the core to rebuild the members, because
            // assigning an equal handle is ignored by the setter.
            DataType = HmiObjectHandle.Empty;
            DataType = orgTemplate; // This has no effect if base type is just the same as the old one.

            // Replace children: After a import old children can remain if HMI names or ids are set.
            TakeOverChildrenOpenReferences(this, ignoreUniqueNames: true);

            // Print error message.
            ErrorService.AddMessage(this, OutputChannels.ApiMessage, 0, MessageLevels.Info, $"RepairHmiStructureInstanceTags_RepairService: tag '{this.Name}' repaired.", null, null);
        }

        /// <summary>
        /// Forces the replace reference to be copied, eventhough new object is not empty.
        /// </summary>
        /// <param name="state">Iterator state.</param>
        /// <returns>True, to copy reference, false otherwise.</returns>
        protected override bool ForceCopyReference(ObjectIteratorState state)
        {
            string refName = state.PropertyName;
            // The four alarm message handles are always carried over on replace, even when the new
            // object already has a value.
            if ((refName == "LimitHighMessageHandle") || (refName == "LimitHighLowMessageHandle") || (refName == "LimitLowHighMessageHandle") || (refName == "LimitLowMessageHandle"))
            {
                return true;
            }

            return base.ForceCopyReference(state);
        }

        /// <summary>
        /// Deletes a reference to the given object.
        /// </summary>
        /// <param name="state">Iterator informations.</param>
        /// <returns>Result of the delete operation.</returns>
        protected override ObjectIteratorResults DeleteReference(ObjectIteratorState state)
        {
            // REDMINE-122379: deletion of structure member does not deal with referrers of the member
            IHmiObject referTo = state.Current;
            // Members of a structure whose parent tag is the target of a replace keep their
            // referrers. This lets the replacement take them over instead of losing them.
            if (referTo is HmiTag)
            {
                if (!referTo.Parent.IsEmpty && ((HmiTag)referTo).IsStructureElement)
                {
                    if (referTo.Parent.GetHmiBaseObject(this.Context) is HmiTag)
                    {
                        if (((HmiTag)referTo.Parent.GetHmiBaseObject(this.Context)).IsReplaceTarget)
                        {
                            return ObjectIteratorResults.Default;
                        }
                    }
                }
            }

            return base.DeleteReference(state);
        }

        #region Check for conditions

        /// <summary>
        /// Filter all array elements from the references.
        /// </summary>
        /// <param name="handleList">Reference list.</param>
        /// <param name="context">Context.</param>
        /// <returns>Filtered list.</returns>
        protected override HmiObjectHandle[] FilterForwardReferencesForCompare(HmiObjectHandle[] handleList, IContext context)
        {
            List<HmiObjectHandle> result = new List<HmiObjectHandle>();
            foreach (HmiObjectHandle current in handleList)
            {
                IHmiObject referenced = current.GetHmiBaseObject(context);
                // Array elements, and any reference that does not resolve to a tag, are left out
                // of comparison, since elements are derived from their parent.
                if ((referenced is IHmiTag) && !((IHmiTag)referenced).IsArrayElement)
                {
                    result.Add(current);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Checks if the referenced object already belongs to the given device.
        /// </summary>
        /// <param name="source">Hmi object.</param>
        /// <param name="state">Iterator informations.</param>
        /// <returns>True by default.</returns>
        protected override bool IsReusableReference(IHmiObject source, ObjectIteratorState state)
        {
            ////  BO307391 Copy/Paste in HMI editor ignores device dependent default tags
            if (state.Current is HmiConstValue)
            {
                return false;
            }

            return base.IsReusableReference(source, state);
        }

        #endregion

        /// <summary>
        /// Gets or sets the parent, delegates to core if this is a child proxy.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        [NoCompare]
        public override HmiObjectHandle Parent
        {
            get
            {
                return tagCore.GetParent(base.Parent);
            }

            set
            {
                base.Parent = value;
            }
        }

        /// <summary>
        /// The outermost tag that holds this tag as (nested) child tag; the tag itself where it is
        /// no child tag.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        [NoCompare]
        public HmiObjectHandle Container
        {
            get
            {
                HmiObjectHandle container = this.Handle;
                HmiObjectHandle parent = this.Parent;
                while (!parent.IsEmpty && Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.IsTag(parent.HmiType))
                {
                    container = parent;
                    IHmiObject parentTag = parent.GetHmiBaseObject(this.Context);
                    if (parentTag == null)
                    {
                        break;
                    }
                    parent = parentTag.Parent;
                }
                return container;
            }
        }

        /// <summary>
        /// Gets the device this object belongs to.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override IHmiObject Device
        {
            get
            {
                return tagCore.GetDevice(base.Device);
            }
        }

        /// <summary>
        /// Gets or sets the object name, delegates to core if this is a child proxy.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override string Name
        {
            get
            {
                return tagCore.GetName(base.Name);
            }

            set
            {
                base.Name = tagCore.SetName(value);
            }
        }

        /// <summary>
        /// Gets or sets the object's Internalname. Delegates to core if this is a child proxy.
        /// For Historical reasons: Do not regenerate name if name is empty. Setting this property
        /// is discouraged for child proxies.
        /// </summary>
        [MergableProperty(false)]
        [Browsable(false)]
        [NotScan]
        public override string InternalName
        {
            get
            {
                // For child proxies the internal name comes from the core's name, not the stored
                // internal name.
                if (this.CoreType != TagCoreTypes.None)
                {
                    return tagCore.GetName(base.Name);
                }

                return base.InternalName;
            }
        }

        /// <summary>
        /// Gets the user friendly name taking the control language of the device into account.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override string UserFriendlyName
        {
            get
            {
                return tagCore.GetUserFriendlyName(base.UserFriendlyName);
            }
        }

        /// <summary>
        /// Gets the technological name of the object.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override string TechnologicalName
        {
            get
            {
                return tagCore.GetTechnologicalName(base.TechnologicalName);
            }
        }

        /// <summary>
        /// Moves the object in the hierarchy (changes ownership of a reference count).
        /// </summary>
        /// <param name="newParent">Handle of a new parent.</param>
        public override void Move(HmiObjectHandle newParent)
        {
            HmiObjectHandle oldParent = Parent;
            tagCore.DoMoving(oldParent, newParent);
            // When the tag moves under a tag parent, the stored parent handle is retagged with
            // this tag's HmiType.
            if (tagCore.IsChildTag(newParent))
            {
                HmiObjectHandle parent = TagPersistObject.Parent;
                parent = new HmiObjectHandle(HmiType, parent.Id);
                TagPersistObject.Parent = parent;
            }

            // Only a real parent change runs the base move and the DoMoved notification. DoMoving
            // and the retagging above always run.
            if (oldParent != newParent)
            {
                base.Move(newParent);
                tagCore.DoMoved(oldParent, Parent);
            }
        }

        /// <summary>
        /// Gets a value indicating whether different objects with the same name can be created
        /// at the same level of hierarchy.
        /// </summary>
        public override bool HasUniqueNames
        {
            get
            {
                return tagCore.GetHasUniqueNames(this.Parent, base.HasUniqueNames);
            }
        }

        /// <summary>
        /// Checks if the object will have unique names if moved.
        /// </summary>
        /// <param name="newParent">New parent.</param>
        /// <returns>True, if the object will have unique names.</returns>
        protected override bool WouldHaveUniqueNames(HmiObjectHandle newParent)
        {
            return tagCore.GetHasUniqueNames(newParent, base.WouldHaveUniqueNames(newParent));
        }

        /// <summary>
        /// Checks the state for changes -> used by CreateHmiObjectPersistObject model and DeleteHmiObjectPersistObject model.
        /// </summary>
        /// <param name="oldState">Old state - the state the persist object has before the model is applied.</param>
        /// <param name="newState">New state - the state the persist object has after the model is applied.</param>
        protected override void StateHasChanged(IDictionary oldState, IDictionary newState)
        {
            base.StateHasChanged(oldState, newState);
            // Connection and DataType are re-announced after create or delete so that name-based
            // dependants refresh.
            this.OnObjectChanged(AffectedCategories.InternalNameBased, "Connection", this.Connection);
            this.OnObjectChanged(AffectedCategories.InternalNameBased, "DataType", this.DataType);
            this.tagCore.StateHasChanged(oldState, newState);
        }

        /// <summary>
        /// Handles an internal property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">Old value of the property.</param>
        protected override void OnObjectChanged(string propertyName, object oldValue)
        {
            // IsPowerTag changes on internal managers go out as internal notifications only, and
            // AccessMode's rename is not raised in that path.
            if ("IsPowerTag" == propertyName && Manager is IInternalHmiObjectManager)
            {
                base.OnInternalObjectChanged("IsPowerTag", oldValue);
            }
            else
            {
                if (propertyName == "AccessMode")
                {
                    // A change of access mode is announced as a rename as well, because dependants
                    // key on the name.
                    OnObjectRenamed(Name);
                }

                base.OnObjectChanged(propertyName, oldValue);
            }
        }

        /// <summary>
        /// Handles object rename.
        /// </summary>
        /// <param name="oldName">Old name.</param>
        protected override void OnObjectRenamed(string oldName)
        {
            base.OnObjectRenamed(oldName);
            tagCore.OnObjectRenamed(oldName);
        }

        /// <summary>
        /// Gets allowed drag and drop effects depending on the context the object is currently used in.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override System.Windows.Forms.DragDropEffects AllowedDragDropEffects
        {
            get
            {
                System.Windows.Forms.DragDropEffects retVal = base.AllowedDragDropEffects;
                if (tagCore.IsChildTag(this.Parent))
                {
                    // Child tags may be copied or linked but never moved out of their parent.
                    retVal &= ~System.Windows.Forms.DragDropEffects.Move;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets the hmi object iterator containing selection criteria.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        protected override HmiObjectIterator Iterator
        {
            get
            {
                HmiObjectIterator iterator = base.Iterator;
                // Multiplex entries are loaded in list order unless a caller has already set a
                // sort.
                if (!iterator.ChildSorter.Contains(TypeResolver.MultiplexEntry))
                {
                    iterator.ChildSorter[TypeResolver.MultiplexEntry] = "ListIndex ASC";
                }

                return iterator;
            }
        }

        /// <summary>
        /// Checks whether loading the children is necessary or not.
        /// </summary>
        /// <param name="currentChildType">Child type to check.</param>
        /// <returns>True, if load is necessary, false if not.</returns>
        protected override bool IsChildLoadNecessary(Type currentChildType)
        {
            if (base.ChildLoadNecessary(currentChildType))
            {
                return true;
            }

            if (base.IsChildLoadNecessary4Type(this.Address, currentChildType))
            {
                return true;
            }

            if (base.IsChildLoadNecessary4Type(this.DisplayName, currentChildType))
            {
                return true;
            }

            if (base.IsChildLoadNecessary4Type(this.LimitHigh, currentChildType))
            {
                return true;
            }

            if (base.IsChildLoadNecessary4Type(this.LimitHighLow, currentChildType))
            {
                return true;
            }

            if (base.IsChildLoadNecessary4Type(this.LimitLowHigh, currentChildType))
            {
                return true;
            }

            if (base.IsChildLoadNecessary4Type(this.LimitLow, currentChildType))
            {
                return true;
            }

            if (base.IsChildLoadNecessary4Type(this.Symbol, currentChildType))
            {
                return true;
            }

            if (base.IsChildLoadNecessary4Type(this.ConnectableSymbol, currentChildType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether loading the references is necessary or not.
        /// </summary>
        /// <param name="currentChildType">Child type to check.</param>
        /// <returns>True, if load is necessary, false if not.</returns>
        protected override bool IsReferenceLoadNecessary(Type currentChildType)
        {
            if (base.IsReferenceLoadNecessary4Type(this.Address, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.DisplayName, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.AcquisitionCycle, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.Connection, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.DataLog, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.DataType, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.LimitHigh, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.LimitHighLow, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.LimitHighLowMessageHandle, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.LimitHighMessageHandle, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.LimitLowHigh, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.LimitLow, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.LimitLowHighMessageHandle, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.LimitLowMessageHandle, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.MultiplexArray, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.MultiplexIndex, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.MultiplexTags, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.StructureEntry, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.Symbol, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.ConnectableSymbol, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.LoggingCycle, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.UpperValueTag, currentChildType))
            {
                return true;
            }

            if (base.IsReferenceLoadNecessary4Type(this.LowerValueTag, currentChildType))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating if the object is being created.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override bool Creating
        {
            get
            {
                // Proxies may override the object state flags; otherwise the stored base state
                // applies.
                if (!tagCore.OverrideHmiObjectState)
                {
                    return base.Creating;
                }

                return tagCore.Creating;
            }
        }

        /// <summary>
        /// Gets a value indicating if the object is modified.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override bool Modified
        {
            get
            {
                if (!tagCore.OverrideHmiObjectState)
                {
                    return base.Modified;
                }

                return tagCore.Modified;
            }
        }

        /// <summary>
        /// Gets a value indicating if the object is locked by another user.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override bool Locked
        {
            get
            {
                if (!tagCore.OverrideHmiObjectState)
                {
                    return base.Locked;
                }

                return tagCore.Locked;
            }
        }

        /// <summary>
        /// Gets a value indicating if the object is write-protected.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override bool ReadOnly
        {
            get
            {
                if (!tagCore.OverrideHmiObjectState)
                {
                    return base.ReadOnly;
                }

                return tagCore.ReadOnly;
            }
        }

        /// <summary>
        /// Gets a value indicating if the object is being or has already been created.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override bool Created
        {
            get
            {
                if (!tagCore.OverrideHmiObjectState)
                {
                    return base.Created;
                }

                return tagCore.Created;
            }
        }

        /// <summary>
        /// Gets a value indicating if the object is being or has already been deleted.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override bool Deleted
        {
            get
            {
                if (!tagCore.OverrideHmiObjectState)
                {
                    return base.Deleted;
                }

                return tagCore.Deleted;
            }
        }

        /// <summary>
        /// Gets a value indicating if the object is being or has been destroyed.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override bool Destroyed
        {
            get
            {
                if (!tagCore.OverrideHmiObjectState)
                {
                    return base.Destroyed;
                }

                return tagCore.Destroyed;
            }
        }

        /// <summary>
        /// Gets a value indicating if the object is a prototype.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override bool Prototype
        {
            get
            {
                if (!tagCore.OverrideHmiObjectState)
                {
                    return base.Prototype;
                }

                return tagCore.Prototype;
            }
        }

        /// <summary>
        /// Gets a value indicating if the object is allowed to be removed from a collection.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override bool Removable
        {
            get
            {
                if (!tagCore.OverrideHmiObjectState)
                {
                    return base.Removable;
                }

                return tagCore.Removable;
            }
        }

        /// <summary>
        /// Gets a value indicating if the object has been flushed from the cache.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override bool Flushed
        {
            get
            {
                if (!tagCore.OverrideHmiObjectState)
                {
                    return base.Flushed;
                }

                return tagCore.Flushed;
            }
        }

        /// <summary>
        /// Gets or sets the objects persist objects.
        /// If set , writes given persist object into member, check HmiTypes and back references and deserizes all memeber
        /// from by calling expand methods.
        /// WARNING: Directly accessing a tag property could lead to side effects (expensive calculation)! Confer ElementExists / ChildElementExists
        /// for a possibility to discover properties without invoking the getter. Always use tagCore for property access or inside appliable types editor.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public override IHmiPersistObject Properties
        {
            get
            {
                return base.Properties;
            }

            set
            {
                // The persist object is assigned first, because the steps below and
                // ExpandProperties read it.
                base.persistObject = value;
                if (null == base.persistObject.HmiType)
                {
                    // A persist object without a type is stamped with this tag's type.
                    base.persistObject.HmiType = this.HmiType;
                }

                if (value.BackReferences != null)
                {
                    backReferences = new HmiObjectReferences(this, false);
                    backReferences.References = value.BackReferences;
                }

                if (value.ForwardReferences != null)
                {
                    forwardReferences = new HmiObjectReferences(this, true);
                    forwardReferences.References = value.ForwardReferences;
                }

                // Migrated data is marked so that the hierarchy is rebuilt.
                if (value.IsMigrated)
                {
                    UpdateHierarchy = true;
                }

                // Expansion runs last, after references are restored, so the core sees the
                // complete state.
                tagCore.ExpandProperties();
            }
        }

        /// <summary>
        /// Determines if a property is read only.
        /// Usually called from common propertygrid support.
        /// </summary>
        /// <param name="propertyName">Name of property to be read.</param>
        /// <returns>True if property is read only or not applicable in current context.</returns>
        protected override bool DoIsReadonly(string propertyName)
        {
            bool retVal = base.DoIsReadonly(propertyName);
            if (retVal == false)
            {
                // The core is only asked for named properties that the base did not already mark
                // read-only.
                if (!(propertyName == null || propertyName.Length == 0))
                {
                    retVal = tagCore.DoIsReadonly(propertyName);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the customer children which is necessary for rename and delete.
        /// </summary>
        /// <returns>children which needs to be processed during rename and delete.</returns>
        public override IHmiObjectHandleList GetCustomChildren()
        {
            HmiObjectHandleList retVal = null;
            HmiObjectHandle handle = this.MultiplexIndex;
            if (!handle.IsEmpty)
            {
                retVal = new HmiObjectHandleList();
                retVal.Add(handle);
            }

            return retVal;
        }

        /// <summary>
        /// Checks if a property contains a valid value.
        /// </summary>
        /// <param name="propertyName">Name of property.</param>
        /// <param name="valueToValidate">Value to check.</param>
        /// <param name="invalidReason">Text that tells why a value is invalid.</param>
        /// <param name="reason">Scenario in which DoIsValid is called. E.g. Api.SetProperty.</param>
        /// <returns>
        /// False if the value for the property is invalid, e.g. out of range.
        /// </returns>
        protected override bool DoIsValid(string propertyName, object valueToValidate, out MultiLanguageStringData invalidReason, ValidationScenario reason)
        {
            if (propertyName == "AcquisitionCycle")
            {
                // The acquisition cycle is not validated on a tag without a connection.
                if (Connection.IsEmpty)
                {
                    invalidReason = null;
                    return true;
                }
            }

            bool retVal = base.DoIsValid(propertyName, valueToValidate, out invalidReason, reason);
            if (retVal == true)
            {
                if (!(propertyName == null || propertyName.Length == 0))
                {
                    // The IsChanged bit of the scenario tells the core whether the value is a
                    // change.
                    retVal = tagCore.DoIsValid(propertyName, valueToValidate, ((int)reason & (int)ValidationScenario.IsChanged) != 0, out invalidReason, reason);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets an additional (user specific) filter to set.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <param name="applicableType">Applicable type.</param>
        /// <returns>Additional filter.</returns>
        protected override IHmiObjectMemberSelector DoAdditionalFilterEx(string propertyName, Type applicableType)
        {
            return tagCore.DoAdditionalFilterEx(propertyName, applicableType);
        }

        /// <summary>
        /// Gets applicable typcollection for a property name.
        /// </summary>
        /// <param name="typeToCreate">Type to create.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="filter">Filter String.</param>
        /// <returns>Init data.</returns>
        protected override IDictionary DoInitData(Type typeToCreate, string propertyName, string filter)
        {
            IDictionary retVal = base.DoInitData(typeToCreate, propertyName, filter);
            return tagCore.DoInitData(ref retVal, typeToCreate, propertyName, filter);
        }

        /// <summary>
        /// Returns user input constraints.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        /// <returns>User input constraints or NULL.</returns>
        protected override IUserInputConstraints DoGetUserInputConstraints(string propertyName)
        {
            IUserInputConstraints retVal = tagCore.DoGetUserInputConstraints(propertyName);
            if (retVal == null)
            {
                retVal = base.DoGetUserInputConstraints(propertyName);
            }

            return retVal;
        }

        /// <summary>
        /// Sets the value of the specified property.
        /// </summary>
        /// <param name="propertyName">Name of property to be set.</param>
        /// <param name="propertyValue">The new value of the property.</param>
        /// <param name="cloneReference">True means gets should return a clone in case of reference type.</param>
        /// <returns>Result of operation.</returns>
        protected override PropertyResults DoSetProperty(string propertyName, object propertyValue, bool cloneReference)
        {
            PropertyResults retVal = PropertyResults.NotMyProperty;
            TagPersistObject.PropertyIndex id = TagPersistObject.PropertyNameToIndex(propertyName);
            // A negative index means the name is not a tag property, and the base handles it.
            if (0 <= (int)id)
            {
                retVal = PropertyResults.Ok;
                try
                {
                    switch (id)
                    {
                        case TagPersistObject.PropertyIndex.AcquisitionCycle:
                            AcquisitionCycle = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.AcquisitionMode:
                            AcquisitionMode = (AcquisitionModes)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.AcquisitionTriggerMode:
                            AcquisitionTriggerMode = (AcquisitionModes)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.Address:
                            Address = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.AreaPointerValid:
                            AreaPointerValid = (bool)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.ArrayCount:
                            ArrayCount = (int)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.ChildCount:
                            ChildCount = (int)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.Comment:
                            Comment = (string)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.ConnectableSymbol:
                            ConnectableSymbol = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.Connection:
                            // The literal string "HmiObjectHandle.Empty", matched without regard
                            // to case, clears the connection; any other string fails the cast.
                            if ((propertyValue is string) && "HmiObjectHandle.Empty".Equals((string)propertyValue, StringComparison.InvariantCultureIgnoreCase))
                            {
                                Connection = HmiObjectHandle.Empty;
                            }
                            else
                            {
                                Connection = (HmiObjectHandle)propertyValue;
                            }

                            break;

                        case TagPersistObject.PropertyIndex.DataLog:
                            DataLog = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.DataType:
                            DataType = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.DisplayName:
                            DisplayName = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.IsArray:
                            IsArray = (bool)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.IsArrayElement:
                            IsArrayElement = (bool)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.IsPowerTag:
                            IsPowerTag = (BoolOrUndefined)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.IsStructure:
                            IsStructure = (bool)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.IsStructureElement:
                            IsStructureElement = (bool)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.JobNumber:
                            JobNumber = (int)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.Length:
                            {
                                // For string elements of an array inside a structure, the length
                                // is the type's byte count and the given value is ignored.
                                if (IsArrayElement)
                                {
                                    IHmiTag parentTag = ParentHmiObject.BaseHmiObject as IHmiTag;
                                    if ((parentTag != null) && (parentTag.IsStructureElement))
                                    {
                                        IDataTypeInfoService dataType = DataType.GetHmiBaseObject(Context) as IDataTypeInfoService;
                                        if ((dataType != null) && (dataType.InternalDataType == (int)InternalDataTypes.String))
                                        {
                                            // On top level, arrays and structures cannot be meta arrays, so this is done here only.
                                            Length = dataType.ByteCount;
                                            break;
                                        }
                                    }
                                }

                                if (IsStructure)
                                {
                                    IHmiStructure structure = DataType.GetHmiBaseObject(Context) as IHmiStructure;
                                    if (structure != null)
                                    {
                                        // Structure length is the whole structure length times the
                                        // array count. Example: 12 bytes times 4 elements gives
                                        // 48.
                                        Length = structure.GetStructureWholeLength() * ArrayCount;
                                        break;
                                    }
                                }

                                Length = (int)propertyValue;
                            }

                            break;

                        case TagPersistObject.PropertyIndex.LimitHigh:
                            LimitHigh = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LimitHighLow:
                            LimitHighLow = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LimitHighLowMessage:
                            LimitHighLowMessage = (bool)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LimitHighLowMessageHandle:
                            LimitHighLowMessageHandle = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LimitHighMessage:
                            LimitHighMessage = (bool)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LimitHighMessageHandle:
                            LimitHighMessageHandle = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LimitLow:
                            LimitLow = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LimitLowHigh:
                            LimitLowHigh = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LimitLowHighMessage:
                            LimitLowHighMessage = (bool)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LimitLowHighMessageHandle:
                            LimitLowHighMessageHandle = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LimitLowMessage:
                            LimitLowMessage = (bool)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LimitLowMessageHandle:
                            LimitLowMessageHandle = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LinearScaling:
                            LinearScaling = (bool)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LoggingCycle:
                            LoggingCycle = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LowerValueConst:
                            LowerValueConst = (string)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LowerValueOption:
                            LowerValueOption = (ValueOptions)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.LowerValueTag:
                            LowerValueTag = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.ModifiedProperties:
                            ModifiedProperties = (string)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.MultiplexArray:
                            MultiplexArray = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.MultiplexIndex:
                            MultiplexIndex = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.MultiplexTags:
                            MultiplexTags = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.ScalingASHigh:
                            ScalingASHigh = (double)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.ScalingASLow:
                            ScalingASLow = (double)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.ScalingOSHigh:
                            ScalingOSHigh = (double)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.ScalingOSLow:
                            ScalingOSLow = (double)propertyValue;
                            break;
                        case TagPersistObject.PropertyIndex.SortIndex:
                            SortIndex = (int)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.StartValue:
                            StartValue = (string)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.StructureEntry:
                            StructureEntry = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.Symbol:
                            Symbol = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.ToleranceOption:
                            ToleranceOption = (ToleranceOptions)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.TrendBufferValid:
                            TrendBufferValid = (bool)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.UpdateHierarchy:
                            UpdateHierarchy = (bool)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.UpperValueConst:
                            UpperValueConst = (string)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.UpperValueOption:
                            UpperValueOption = (ValueOptions)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.UpperValueTag:
                            UpperValueTag = (HmiObjectHandle)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.UseMultiplexing:
                            UseMultiplexing = (bool)propertyValue;
                            break;

                        case TagPersistObject.PropertyIndex.AccessMode:
                            AccessMode = (AddressAccessMode)propertyValue;
                            break;

                        default:
                            retVal = PropertyResults.NotMyProperty;
                            break;
                    }
                }
                catch (System.OutOfMemoryException)
                {
                    throw;
                }
                catch (System.StackOverflowException)
                {
                    throw;
                }
                catch (System.Exception)
                {
                    retVal = PropertyResults.SetValueFailed;
                }
            }
            else
            {
                retVal = base.DoSetProperty(propertyName, propertyValue, cloneReference);
            }

            return retVal;
        }

        /// <summary>
        /// Gets the value of the specified property.
        /// </summary>
        /// <param name="propertyName">Name of property to be read.</param>
        /// <param name="propertyResult">Result of operation.</param>
        /// <param name="cloneReference">True means gets should return a clone in case of reference type.</param>
        /// <param name="raw">True means for reference types the reference handles are returned or, if used with true/false, handles to constants instead of their values.</param>
        /// <returns>The value of the property.</returns>
        protected override object DoGetProperty(string propertyName, out PropertyResults propertyResult, bool cloneReference, bool raw)
        {
            object retVal = null;
            propertyResult = PropertyResults.NotMyProperty;
            TagPersistObject.PropertyIndex id = TagPersistObject.PropertyNameToIndex(propertyName);
            if (0 <= (int)id)
            {
                propertyResult = PropertyResults.Ok;
                switch (id)
                {
                    case TagPersistObject.PropertyIndex.AccessMode:
                        retVal = AccessMode;
                        break;

                    case TagPersistObject.PropertyIndex.AcquisitionCycle:
                        retVal = AcquisitionCycle;
                        break;

                    case TagPersistObject.PropertyIndex.AcquisitionMode:
                        retVal = AcquisitionMode;
                        break;

                    case TagPersistObject.PropertyIndex.AcquisitionTriggerMode:
                        retVal = AcquisitionTriggerMode;
                        break;

                    case TagPersistObject.PropertyIndex.Address:
                        retVal = Address;
                        break;

                    case TagPersistObject.PropertyIndex.AreaPointerValid:
                        retVal = AreaPointerValid;
                        break;

                    case TagPersistObject.PropertyIndex.ArrayCount:
                        retVal = ArrayCount;
                        break;

                    case TagPersistObject.PropertyIndex.ChildCount:
                        retVal = ChildCount;
                        break;

                    case TagPersistObject.PropertyIndex.Comment:
                        retVal = Comment;
                        break;

                    case TagPersistObject.PropertyIndex.ConnectableSymbol:
                        retVal = ConnectableSymbol;
                        break;

                    case TagPersistObject.PropertyIndex.Connection:
                        retVal = Connection;
                        break;

                    case TagPersistObject.PropertyIndex.DisplayName:
                        retVal = DisplayName;
                        break;

                    case TagPersistObject.PropertyIndex.DataLog:
                        retVal = DataLog;
                        break;

                    case TagPersistObject.PropertyIndex.DataType:
                        retVal = DataType;
                        break;

                    case TagPersistObject.PropertyIndex.IsArray:
                        retVal = IsArray;
                        break;

                    case TagPersistObject.PropertyIndex.IsArrayElement:
                        retVal = IsArrayElement;
                        break;

                    case TagPersistObject.PropertyIndex.IsPowerTag:
                        retVal = IsPowerTag;
                        break;

                    case TagPersistObject.PropertyIndex.IsStructure:
                        retVal = IsStructure;
                        break;

                    case TagPersistObject.PropertyIndex.IsStructureElement:
                        retVal = IsStructureElement;
                        break;

                    case TagPersistObject.PropertyIndex.JobNumber:
                        retVal = JobNumber;
                        break;

                    case TagPersistObject.PropertyIndex.Length:
                        retVal = Length;
                        break;

                    case TagPersistObject.PropertyIndex.LimitHigh:
                        retVal = LimitHigh;
                        break;

                    case TagPersistObject.PropertyIndex.LimitHighLow:
                        retVal = LimitHighLow;
                        break;

                    case TagPersistObject.PropertyIndex.LimitHighLowMessage:
                        retVal = LimitHighLowMessage;
                        break;

                    case TagPersistObject.PropertyIndex.LimitHighLowMessageHandle:
                        retVal = LimitHighLowMessageHandle;
                        break;

                    case TagPersistObject.PropertyIndex.LimitHighMessage:
                        retVal = LimitHighMessage;
                        break;

                    case TagPersistObject.PropertyIndex.LimitHighMessageHandle:
                        retVal = LimitHighMessageHandle;
                        break;

                    case TagPersistObject.PropertyIndex.LimitLow:
                        retVal = LimitLow;
                        break;

                    case TagPersistObject.PropertyIndex.LimitLowHigh:
                        retVal = LimitLowHigh;
                        break;

                    case TagPersistObject.PropertyIndex.LimitLowHighMessage:
                        retVal = LimitLowHighMessage;
                        break;

                    case TagPersistObject.PropertyIndex.LimitLowHighMessageHandle:
                        retVal = LimitLowHighMessageHandle;
                        break;

                    case TagPersistObject.PropertyIndex.LimitLowMessage:
                        retVal = LimitLowMessage;
                        break;

                    case TagPersistObject.PropertyIndex.LimitLowMessageHandle:
                        retVal = LimitLowMessageHandle;
                        break;

                    case TagPersistObject.PropertyIndex.LinearScaling:
                        retVal = LinearScaling;
                        break;

                    case TagPersistObject.PropertyIndex.LoggingCycle:
                        retVal = LoggingCycle;
                        break;

                    case TagPersistObject.PropertyIndex.LowerValueConst:
                        retVal = LowerValueConst;
                        break;

                    case TagPersistObject.PropertyIndex.LowerValueOption:
                        retVal = LowerValueOption;
                        break;

                    case TagPersistObject.PropertyIndex.LowerValueTag:
                        retVal = LowerValueTag;
                        break;

                    case TagPersistObject.PropertyIndex.ModifiedProperties:
                        retVal = ModifiedProperties;
                        break;

                    case TagPersistObject.PropertyIndex.MultiplexArray:
                        retVal = MultiplexArray;
                        break;

                    case TagPersistObject.PropertyIndex.MultiplexIndex:
                        retVal = MultiplexIndex;
                        break;

                    case TagPersistObject.PropertyIndex.MultiplexTags:
                        retVal = MultiplexTags;
                        break;

                    case TagPersistObject.PropertyIndex.Name:
                        retVal = Name;
                        break;

                    case TagPersistObject.PropertyIndex.ScalingASHigh:
                        retVal = ScalingASHigh;
                        break;

                    case TagPersistObject.PropertyIndex.ScalingASLow:
                        retVal = ScalingASLow;
                        break;

                    case TagPersistObject.PropertyIndex.ScalingOSHigh:
                        retVal = ScalingOSHigh;
                        break;

                    case TagPersistObject.PropertyIndex.ScalingOSLow:
                        retVal = ScalingOSLow;
                        break;

                    case TagPersistObject.PropertyIndex.SortIndex:
                        retVal = SortIndex;
                        break;

                    case TagPersistObject.PropertyIndex.StartValue:
                        retVal = StartValue;
                        break;

                    case TagPersistObject.PropertyIndex.StructureEntry:
                        retVal = StructureEntry;
                        break;

                    case TagPersistObject.PropertyIndex.Symbol:
                        retVal = Symbol;
                        break;

                    case TagPersistObject.PropertyIndex.ToleranceOption:
                        retVal = ToleranceOption;
                        break;

                    case TagPersistObject.PropertyIndex.TrendBufferValid:
                        retVal = TrendBufferValid;
                        break;

                    case TagPersistObject.PropertyIndex.UpdateHierarchy:
                        retVal = UpdateHierarchy;
                        break;

                    case TagPersistObject.PropertyIndex.UpperValueConst:
                        retVal = UpperValueConst;
                        break;

                    case TagPersistObject.PropertyIndex.UpperValueOption:
                        retVal = UpperValueOption;
                        break;

                    case TagPersistObject.PropertyIndex.UpperValueTag:
                        retVal = UpperValueTag;
                        break;

                    case TagPersistObject.PropertyIndex.UseMultiplexing:
                        retVal = UseMultiplexing;
                        break;

                    default:
                        propertyResult = PropertyResults.NotMyProperty;
                        break;
                }

                if (cloneReference && propertyResult == PropertyResults.Ok && retVal != null)
                {
                    // Properties marked as not clonable are returned as the original reference.
                    if (!CheckNotClonedAttribute(System.ComponentModel.TypeDescriptor.GetProperties(this)[propertyName], null))
                    {
                        cloneReference = false;
                    }

                    if (cloneReference)
                    {
                        object clone = CloneReferenceType(retVal);
                        // A failed clone is reported as GetValueFailed, and null is returned as
                        // the value.
                        if (clone == null)
                        {
                            propertyResult = PropertyResults.GetValueFailed;
                        }

                        retVal = clone;
                    }
                }
            }
            else
            {
                retVal = base.DoGetProperty(propertyName, out propertyResult, cloneReference, raw);
            }

            return retVal;
        }

        /// <summary>
        /// Deletes an object after checking for open references.
        /// If no references can be found the object is physically deleted.
        /// CAUTION: Also used internally by Undo, so it should not be overridden.
        /// </summary>
        /// <param name="root">Flag indicating if this is the root object of a delete operation.</param>
        public override void Delete(bool root)
        {
            // The core deletes first, before the base removes the tag; on undelete the order is
            // reversed.
            tagCore.Delete(root);
            base.Delete(root);
        }

        /// <summary>
        /// Cancels the deletion of an object and restores it to the live objects.
        /// NOTE: This operation will revert all modifications made to the object since the last delete.
        /// </summary>
        /// <param name="root">Flag indicating if this is the root object of an undelete operation.</param>
        public override void UnDelete(bool root)
        {
            base.UnDelete(root);
            tagCore.UnDelete(root);
        }

        /// <summary>
        /// Sets PLC dependent defaults if a prototype changes the device type.
        /// </summary>
        /// <param name="deviceType">Device type to set defaults for.</param>
        /// <param name="subType">Need in case of Multiple communication driver.</param>
        public override void SetDeviceDefaults(Type deviceType, Type subType)
        {
            // Defaults are applied only once per object. Prototypes count as done after loading.
            if (!this.deviceDefaultsSet && (null != deviceType) && (null != base.DeviceProxyService) && (null != this.Manager) && (null != persistObject))
            {
                IHmiDeviceProxy proxy = null;
                if (ProxyTypes.Instance == this.Manager.ProxyType)
                {
                    proxy = this.GetInstanceProxy(deviceType) as IHmiDeviceProxy;
                }
                else if (ProxyTypes.Remote == this.Manager.ProxyType)
                {
                    proxy = ((IInternalContext)this.manager).GetDeviceProxy(this, deviceType) as IHmiDeviceProxy;
                }

                if (proxy != null)
                {
                    Type type = persistObject.GetType();
                    if (null != type)
                    {
                        FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.NonPublic);
                        foreach (FieldInfo field in fields)
                        {
                            // Each writable field maps to a property name made by capitalising its
                            // first letter, for example "length" becomes "Length".
                            if (!field.IsInitOnly && !field.IsLiteral)
                            {
                                StringBuilder builder = new StringBuilder(field.Name);
                                builder[0] = char.ToUpper(builder[0], System.Globalization.CultureInfo.InvariantCulture);
                                PropertyResults result = PropertyResults.NotMyProperty;
                                object propertyValue = proxy.GetDefaultValue(builder.ToString(), out result);
                                if (PropertyResults.Ok == result)
                                {
                                    // A default of the wrong type is skipped instead of being
                                    // written.
                                    if ((propertyValue == null) || (field.FieldType.IsAssignableFrom(propertyValue.GetType())))
                                    {
                                        field.SetValue(persistObject, propertyValue);
                                    }
                                }
                            }
                        }
                    }
                }

                // The flag is set even when no proxy was found, so there is no retry.
                deviceDefaultsSet = true;
            }

            // The core always receives the device change, even when the defaults were already
            // applied.
            tagCore.SetDeviceDefaults(deviceType, subType);
        }

        /// <summary>
        /// Copies the properties into the new object.
        /// CAUTION: Always use the source object when calling methods or accessing property values.
        /// </summary>
        /// <param name="source">Source object.</param>
        /// <param name="initData">Initialization data necessary if source is null.</param>
        protected override void DoCopyProperties(IHmiObject source, IDictionary initData)
        {
            // First copy persist data
            if ((null != source) && (source.BaseHmiObject is HmiTag))
            {
                // References are reconnected when the copy crosses a context or a device, except
                // during migration copies.
                bool connect = (source.Context != this.Context);
                if (!connect)
                {
                    connect = (source.Device != this.Device);
                }

                if (connect && (null != copier) && (CopyTypes.MigrationCopy == copier.CopyType))
                {
                    connect = false;
                }

                persistObject.Initialize(((HmiTag)source.BaseHmiObject).TagPersistObject, connect);
            }

            if (null != initData)
            {
                persistObject.Initialize(initData);
            }

            // Second copy object state
            if (null == copier)
            {
                // New object or not migrating: Display name is always calculated automatically
                persistObject.DisplayName = HmiObjectHandle.Empty;
                // Without a copier the display name is cleared both in the persist object and
                // through the setter, so it is recalculated.
                this.DisplayName = HmiObjectHandle.Empty;
            }
        }

        /// <summary>
        /// Custom copy of reference.
        /// Use DoCopyReference() to copy references  in database in one or more transactions  (yet asynchron).
        /// </summary>
        /// <param name="copier">Copier to use.</param>
        /// <param name="source">Hmi object which is copied.</param>
        /// <param name="info">Property the referenced object is set to.</param>
        /// <param name="sourceReference">Original referenced object.</param>
        /// <param name="copyMode">Copy mode.</param>
        /// <param name="forceCopy">Force copy.</param>
        /// <returns>True, if handled, base is not called, false if base is called.</returns>
        protected override bool DoCopyReference(ICopier copier, IHmiObject source, IReferenceInfo info, IHmiObject sourceReference, Siemens.Welrator.Hmi.Utah.Common.Base.CopyModes copyMode, bool forceCopy)
        {
            // Bug476169: Custom copy of reference, when new parent does not have tag of the same name.
            if (copier.CopyType == CopyTypes.CopyPaste)
            {
                if (source.HmiType == TypeResolver.Tag)
                {
                    if (sourceReference.HmiType == TypeResolver.Tag)
                    {
                        // On paste, references to array elements, and structure members of a
                        // replace target, are handled here and not copied.
                        if (((IHmiTag)sourceReference).IsArrayElement || (((IHmiTag)source).IsStructure && ((IHmiTag)sourceReference).IsStructureElement && this.IsReplaceTarget))
                        {
                            return true;
                        }
                    }
                }
            }

            // All other cases
            return base.DoCopyReference(copier, source, info, sourceReference, copyMode, forceCopy);
        }

        /// <summary>
        /// Creates a new instance of a HmiObject persist object and returns it.
        /// </summary>
        /// <returns>New HmiObject persist object.</returns>
        protected override HmiObjectPersistObject GetHmiObjectPersistObject()
        {
            return new TagPersistObject();
        }

        /// <summary>
        /// Takes over all open references to the deleted object.
        /// Default behavior: The object itself is the base of the iteration.
        /// </summary>
        /// <param name="deletedObject">Object being deleted.</param>
        /// <param name="ignoreUniqueNames">Flag saying whether to ignore unique name constraints.</param>
        public override void TakeOverOpenReference(IHmiObject deletedObject, bool ignoreUniqueNames)
        {
            // BO265828: member tags in structure instance tags may have the same name without having unique names
            if (tagCore.IsChildTag(Parent))
            {
                // Structure members may share names, so uniqueness is not enforced for child tags.
                ignoreUniqueNames = true;
            }

            base.TakeOverOpenReference(deletedObject, ignoreUniqueNames);
            // Child references are taken over only for structures or tags with children.
            if (IsStructure || (ChildCount > 0))
            {
                TakeOverChildrenOpenReferences(deletedObject, ignoreUniqueNames);
            }
        }

        /// <summary>
        /// Service method to take over the open references to the child tags.
        /// </summary>
        /// <param name="refHmiObject">Reference hmi object</param>
        /// <param name="ignoreUniqueNames">Flag saying whether to ignore unique name constraints.</param>
        private void TakeOverChildrenOpenReferences(IHmiObject refHmiObject, bool ignoreUniqueNames)
        {
            // An empty GUID list stops here; a null list carries on.
            if (this.ChildGuids?.Length == 0)
            {
                return;
            }

            MemberSelector deletedChildrenSelector = new MemberSelector(
                new ExcludeFilter(allowCreate: false, allowDeleted: false, allowDestroyed: true),
                new ParentFilter(refHmiObject.Handle),
                "SortIndex ASC, LastModified DESC");

            // Only children that are actually deleted, among those under the old parent, are
            // candidates.
            List<HmiTag> deletedChildren = DAHelper.LoadObjects((IHmiObjectManagerDataAccess)this.Manager, deletedChildrenSelector, true) //We need the childs where the name is the same, not by ischild, because of multiple parents tag and so on
                .OfType<HmiTag>().Where(x => x.Deleted).ToList();

            MemberSelector currentChildrenSelector = new MemberSelector(
                new ExcludeFilter(allowCreate: true, allowDeleted: false, allowDestroyed: true),
                new ParentFilter(this.Handle),
                "SortIndex ASC, LastModified DESC");

            foreach (HmiTag childTag in DAHelper.LoadObjects((IHmiObjectManagerDataAccess)this.Manager, currentChildrenSelector, true).OfType<HmiTag>().ToList())
            {
                List<HmiTag> matchList;
                if (this.IsArray)
                {
                    // Array elements are matched by position and structure members by name,
                    // ignoring case.
                    matchList = deletedChildren.Where(t => t.SortIndex == childTag.SortIndex).ToList();
                }
                else
                {
                    matchList = deletedChildren.Where(t => string.Equals(t.Name, childTag.Name, StringComparison.OrdinalIgnoreCase)).ToList();
                }

                if (matchList.Count != 0)
                {
                    foreach (HmiTag child in matchList)
                    {
                        childTag.TakeOverOpenReference(child, ignoreUniqueNames);
                    }
                }
            }
        }

        /// <summary>
        /// Takes over all open references to an already deleted object.
        /// Default behavior: The object itself is the base of the iteration.
        /// </summary>
        /// <param name="newName">Name of (to be) deleted object.</param>
        /// <param name="ignoreUniqueNames">Flag saying whether to ignore unique name constraints .</param>
        public override void TakeOverOpenReference(string newName, bool ignoreUniqueNames)
        {
            // BO265828: member tags in structure instance tags may have the same name without having unique names
            if (tagCore.IsChildTag(Parent))
            {
                ignoreUniqueNames = true;
            }

            base.TakeOverOpenReference(newName, ignoreUniqueNames);
        }

        /// <summary>
        /// The possible replace target are determined by a MemberSelector with a property filter on Name and a device filter. Replacing objects must have the same parent and same HmiType.
        /// </summary>
        /// <param name="newName">New Name.</param>
        /// <returns>IList.</returns>
        protected override IList GetOpenReferenceMatchesByName(string newName)
        {
            IList retVal = base.GetOpenReferenceMatchesByName(newName);
            // When the base finds no match, the search falls back to the technological name:
            // folder path with "\", structure member with ".", the bare name at system folder
            // level.
            if (retVal == null || retVal.Count == 0)
            {
                IHmiObject parent = this.Parent.GetHmiBaseObject(this.Context);
                string technologicalName = string.Empty;
                if (parent is IHmiFolder)
                {
                    technologicalName = (((IHmiFolder)parent).GetSystemFolder() == (IHmiFolder)parent) ? newName : (parent.TechnologicalName + @"\" + newName);
                }
                else
                {
                    HmiTag tag = parent as HmiTag;
                    if (tag != null && tag.IsStructure)
                    {
                        technologicalName = parent.TechnologicalName + @"." + newName;
                    }
                    else
                    {
                        technologicalName = newName;
                    }
                }

                MemberSelector memberSelector = new MemberSelector(
                    new IMemberSelectorFilter[]
                    {
                        new ExcludeFilter(BoolOrUndefined.False, BoolOrUndefined.Undefined, BoolOrUndefined.True),
                        new TechnologicalNameFilter(technologicalName),
                        new DeviceFilter(this.Device, this.HmiType)
                    },
                    (string)null);
                retVal = DAHelper.LoadObjects((IHmiObjectManagerDataAccess)this.manager, memberSelector, true);
            }

            return retVal;
        }

        /// <summary>
        /// Renames the object.
        /// </summary>
        /// <param name="newName">  The new name of the object.</param>
        /// <param name="modifyName">  True, if the new name has to be tested or modified.</param>
        /// <param name="takeOverOpenReferences">  True, if an existing reference begin.</param>
        /// <returns>  The new name.</returns>
        public override string Rename(string newName, bool modifyName, bool takeOverOpenReferences)
        {
            string oldName = persistObject.Name;
            string retVal = base.Rename(newName, modifyName, takeOverOpenReferences);

            // Bug283907: Take over open reference if a child is renamed to another name.
            if ((!string.IsNullOrEmpty(retVal))
                && (oldName != retVal)
                && (!this.HasUniqueNames)
                && takeOverOpenReferences
                && !this.Deleted
                && this.IsStructureElement)
            {
                // Bug BO287012: Take over references otherwise if used as tag connections are lost
                this.TakeOverOpenReference(retVal, false);
            }

            return retVal;
        }

        /// <summary>
        /// Informs the object that a load is completed and it can finalize its state.
        /// </summary>
        /// <param name="firstTime">Flag whether object is freshly loaded.</param>
        public override void ObjectLoaded(bool firstTime)
        {
            base.ObjectLoaded(firstTime);
            if (Prototype)
            {
                deviceDefaultsSet = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the object should be placed in the clipboard
        /// if it is set by the user.
        /// </summary>
        public override bool CanCut
        {
            get
            {
                // Child tags cannot be cut, deleted, pasted or replaced on their own.
                return !tagCore.IsChildTag(this.Parent);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the object is allowed to be deleted.
        /// </summary>
        public override bool CanDelete
        {
            get
            {
                return !tagCore.IsChildTag(this.Parent);
            }
        }

        /// <summary>
        /// Gets a value indicating whether an object can be pasted by the user into a collection.
        /// </summary>
        public override bool CanPaste
        {
            get
            {
                return !tagCore.IsChildTag(this.Parent);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the object can be the target of a replace operation.
        /// </summary>
        public override bool CanReplace
        {
            get
            {
                return !tagCore.IsChildTag(this.Parent);
            }
        }

        /// <summary>
        /// Fix references stored in the hmi object to other objects in the same context.
        /// </summary>
        /// <param name="copier">Copier currently in use.</param>
        /// <param name="copyType">Copy type.</param>
        /// <param name="source">Original object.</param>
        /// <returns>True if all references were handled (either fixed or verified that they already pointed to a valid object).</returns>
        public override bool FixReferences(ICopier copier, CopyTypes copyType, IHmiObject source)
        {
            bool retVal = base.FixReferences(copier, copyType, source);
            if (retVal)
            {
                retVal = tagCore.FixReferences(copier, copyType);
            }

            return retVal;
        }

        /// <summary>
        /// Delivers any object specific data needed for debugging in the event log.
        /// </summary>
        /// <returns>Object specific data needed for debugging e.g. Guid and Name; default is Event specific Guid and "-" for the Name.</returns>
        public override object GetData()
        {
            return tagCore.GetData();
        }

        /// <summary>
        /// Compares an object based on specified copy mode.
        /// CAUTION: DoCompareObject and CompareObject accept any copier and copy type and should be used
        /// when the actual source needs to be compared with a target object. For check in/out CompareCheckout
        /// should be used.
        /// </summary>
        /// <param name="copier">The copier.</param>
        /// <param name="source">The object to compare to.</param>
        /// <param name="copyMode">Mode specifying which type of modification check is used.</param>
        /// <returns>
        ///   <c>True</c> if objects are identical; otherwise, <c>false</c>.
        /// </returns>
        public override bool CompareObject(Siemens.Welrator.Hmi.Utah.Common.Base.ICopier copier, IHmiObject source, CopyModes copyMode)
        {
            bool retVal = false;
            if (!tagCore.IsChildTag(this.Parent))
            {
                HmiTag sourceTag = source as HmiTag;
                // Migration checks on arrays and structures use the test-check mode.
                if (IsArray && (CopyTypes.NewObject == copier.CopyType) && (CopyModes.MigrationCheck == copyMode))
                {
                    retVal = base.CompareObject(copier, source, CopyModes.MigrationTestCheck); // bug 204594 - migration
                }
                else if (sourceTag != null && sourceTag.IsStructure && (CopyTypes.NewObject == copier.CopyType) && (CopyModes.MigrationCheck == copyMode))
                {
                    retVal = base.CompareObject(copier, source, CopyModes.MigrationTestCheck);
                }
                else
                {
                    retVal = base.CompareObject(copier, source, copyMode);
                }
            }
            else
            {
                // Child tags only compare attributes, not properties or references.
                retVal = base.CompareAttributes(source, copyMode); // do not compare properties and references - bug 204594 - migration
            }

            return retVal;
        }

        /// <summary>
        /// Standard Implementation.
        /// </summary>
        /// <param name="hmiObject">Object to compare with.</param>
        /// <returns>True if the two objects are equal.</returns>
        protected override bool DoCompareAttributes(IHmiObject hmiObject)
        {
            if (!tagCore.IsChildTag(this.Parent))
            {
                return base.DoCompareAttributes(hmiObject);
            }

            // Bug204594: do not compare for equality when comparing - otherwise equalStateMember is lost
            string name = Name;
            string name2 = hmiObject.Name;
            // Child tags compare by name only.
            return string.Equals(name, name2);
        }

        /// <summary>
        /// Returns a reader friendly information about the object.
        /// </summary>
        /// <returns>Info Text.</returns>
        public override string GetInfoText()
        {
            return tagCore.GetInfoText();
        }

        /// <summary>
        /// Method to check , if this object has children.
        /// </summary>
        /// <param name="hmiType">Children type</param>
        /// <returns>True if the object has children of the HMI type, false if not</returns>
        public override bool HasChildren(Type hmiType)
        {
            bool retVal = false;
            if (Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.IsTag(hmiType))
            {
                retVal = tagCore.HasChildren(hmiType);
            }
            else
            {
                retVal = base.HasChildren(hmiType);
            }

            return retVal;
        }

        /// <summary>
        /// Returns collection with child objects attached to this object.
        /// </summary>
        /// <param name="selector">Selection criteria</param>
        /// <param name="hmiType">Type of children</param>
        /// <returns>Collection with children</returns>
        public override IHmiObjectCollection GetChildCollection(IHmiObjectMemberSelector selector, Type hmiType)
        {
            IHmiObjectCollection retVal = null;
            if (Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.IsTag(hmiType))
            {
                retVal = tagCore.GetChildCollection(selector, hmiType);
            }
            else
            {
                retVal = base.GetChildCollection(selector, hmiType);
            }

            return retVal;
        }

        /// <summary>
        /// Gets whether the child access point is normally in object table or needs special rule.
        /// </summary>
        public override bool AddToParent
        {
            get
            {
                if (tagCore.IsChildTag(this.Parent))
                {
                    return true;
                }

                return base.AddToParent;
            }
        }

        /// <summary>
        /// Informs the object that an referred object was changed.
        /// </summary>
        /// <param name="refObject">Object firing the changed event.</param>
        /// <param name="propertyName">Name of changed property.</param>
        public void ReferredObjectChanged(IHmiObject refObject, string propertyName)
        {
            this.tagCore.ReferredObjectChanged(refObject, new ObjectChangedEventArgs(refObject, propertyName, null), 0);
        }

        /// <summary>
        /// Informs the object that an referred object was added.
        /// </summary>
        /// <param name="refObject">Object which is refering.</param>
        /// <param name="hmiObject">Object added.</param>
        public void ReferredObjectAdded(IHmiObject refObject, IHmiObject hmiObject)
        {
            // Arrays do not pass add and remove notifications to the core.
            if (!this.IsArray)
            {
                this.tagCore.ReferredObjectAdded(refObject, hmiObject);
            }
        }

        /// <summary>
        /// Informs the object that an referred object was removed.
        /// </summary>
        /// <param name="refObject">Object which is refering.</param>
        /// <param name="hmiObject">Object removed.</param>
        public void ReferredObjectRemoved(IHmiObject refObject, IHmiObject hmiObject)
        {
            if (!this.IsArray)
            {
                this.tagCore.ReferredObjectRemoved(refObject, hmiObject);
            }

            // The removed object's name is always freed in the device's default system folder,
            // arrays included.
            IHmiObject transientFolder = Manager.GetDefaultSystemFolder(this.Device);
            this.DatabaseNameService.FreeHmiObjectNames(this.HmiType, new string[] { hmiObject.TechnologicalName }.GetEnumerator(), new List<Guid> { ((ICachedObject)transientFolder).Id }.GetEnumerator());
        }

        /// <summary>
        /// Is called whenever a child object of this hmi object was changed.
        /// </summary>
        /// <param name="child">Child object firing the changed event.</param>
        /// <param name="args">Event arguments.</param>
        /// <param name="pendingNotifications">Number of outstanding notifications to expect in a row.</param>
        protected override void DoOnChildObjectChanged(object child, ObjectChangedEventArgs args, int pendingNotifications)
        {
            if (args != null)
            {
                this.tagCore.ReferredObjectChanged(child as IHmiObject, args, pendingNotifications);
            }

            IHmiText text = child as IHmiText;
            if ((text != null) && (args != null) && (args.PropertyName != null))
            {
                // A change to a language or to the text of the display name text is announced as a
                // DisplayName change.
                if (CultureInfoX.IsCultureName(args.PropertyName) || args.PropertyName == "Text")
                {
                    if (DisplayName.Equals(text.Handle))
                    {
                        OnObjectChanged("DisplayName", text.Handle);
                    }
                }
            }
        }

        /// <summary>
        /// Do something with a referred object changed event.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Event args of the event: Look for specific event args in the SubCases.</param>
        /// <param name="pendingNotifications">Number of outstanding notifications to expect in a row.</param>
        protected override void DoOnReferredObjectChanged(object sender, ObjectChangedEventArgs args, int pendingNotifications)
        {
            if (args != null)
            {
                tagCore.ReferredObjectChanged(sender as IHmiObject, args, pendingNotifications);
            }
        }

        /// <summary>
        /// Determines whether this object can convert to a given type.
        /// </summary>
        /// <param name="destContext">The context.</param>
        /// <param name="destType">Type of object to be converted to.</param>
        /// <returns>True when conversion is possible.</returns>
        public static bool IsConvertibleTo(ITypeDescriptorContext destContext, Type destType)
        {
            return Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.IsTag(destType);
        }

        /// <summary>
        /// Determines whether this object can convert to a given type.
        /// </summary>
        /// <param name="destContext">Destination context.</param>
        /// <param name="applicableTypes">Permissible types</param>
        /// <returns>True in case conversion is possible.</returns>
        public static bool IsConvertibleTo(ITypeDescriptorContext destContext, IList applicableTypes)
        {
            bool retVal = true;
            if (applicableTypes != null)
            {
                retVal = false;
                for (int i = 0; i < applicableTypes.Count; i++)
                {
                    if (Siemens.Welrator.Hmi.Utah.Common.Base.TypeResolver.IsTag(applicableTypes[i] as Type))
                    {
                        retVal = true;
                        break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Determines whether this object can convert to a given type.
        /// </summary>
        /// <param name="destContext">The context.</param>
        /// <param name="applicableTypes">type-string which is allowed in ApplicableType:HmiType list.</param>
        /// <returns>True if conversion is possible.</returns>
        public bool CanConvertTo(ITypeDescriptorContext destContext, IList applicableTypes)
        {
            return tagCore.CanConvertTo(destContext, applicableTypes);
        }

        /// <summary>
        /// Converts this instance to a specific type.
        /// </summary>
        /// <param name="destContext">The context.</param>
        /// <param name="applicableTypes">The applicable types.</param>
        /// <returns>The created object or the object if equal in existence.</returns>
        public HmiObjectHandle ConvertTo(ITypeDescriptorContext destContext, IList applicableTypes)
        {
            return tagCore.ConvertTo(destContext, applicableTypes);
        }

        /// <summary>
        /// Converts this instance to a specific type.
        /// </summary>
        /// <param name="destContext">The context.</param>
        /// <param name="destType">Destination type.</param>
        /// <returns>The created object or the object if equal in existence.</returns>
        public HmiObjectHandle ConvertTo(ITypeDescriptorContext destContext, Type destType)
        {
            return tagCore.ConvertTo(destContext, destType);
        }

        /// <summary>
        /// Converts this instance to a specific type.
        /// </summary>
        /// <param name="destContext">The context.</param>
        /// <param name="destType">The destination type.</param>
        /// <param name="destAlreadyExistMsg">If an equal host object exists, a message will appear to inform the user.</param>
        /// <returns>The previously created object or the object created now.</returns>
        public HmiObjectHandle ConvertTo(ITypeDescriptorContext destContext, Type destType, bool destAlreadyExistMsg)
        {
            // The flag for the already-exists message is not passed on to the core.
            return tagCore.ConvertTo(destContext, destType);
        }

        #region UndoHandling

        /// <summary>
        /// Gets or sets the undo state.
        /// </summary>
        [NotScan]
        [Browsable(false)]
        public UndoOperation UndoState
        {
            get
            {
                return tagCore.UndoState;
            }

            set
            {
                tagCore.UndoState = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns a member property collection filtered by given attributes.
        /// </summary>
        /// <param name="attributes">attributes to be used as filter</param>
        /// <returns>properties with matching attributes</returns>
        public override PropertyDescriptorCollection GetPropertyCollection(Attribute[] attributes)
        {
            return tagCore.GetPropertyCollection(attributes);
        }

        /// <summary>
        /// Filters the member event collection. This needs to be overridden because the HmiDeviceProxy only
        /// returns the events for the each HmiDevice (e.g. S7-400), but not the general events (e.g. ChangeValue,
        /// DataType, Connection) which must still be displayed.
        /// </summary>
        /// <param name="attributes">Object attributes to filter by.</param>
        /// <param name="proxyEvents">Event collection to attach the HmiObject event collection to.</param>
        /// <returns>Event collection filtered by given attributes.</returns>
        public override EventDescriptorCollection EventFilter(Attribute[] attributes, EventDescriptorCollection proxyEvents)
        {
            return tagCore.EventFilter(attributes, proxyEvents);
        }

        /// <summary>
        /// Calls PrepareModification of base implementations.
        /// This method is necessary because the method is declared protected.
        /// </summary>
        /// <returns>The lock type result.</returns>
        public LockTypes BasePrepareModification()
        {
            return base.PrepareModification();
        }

        /// <summary>
        /// Calls OnObjectChanged of base implementation.
        /// This method is necessary because the method is declared protected.
        /// </summary>
        /// <param name="propertyName">Property being changed.</param>
        /// <param name="oldValue">Old value.</param>
        public void BaseOnObjectChanged(string propertyName, object oldValue)
        {
            this.OnObjectChanged(propertyName, oldValue);
        }

        /// <summary>
        /// Calls OnObjectChanged of base implementation.
        /// This method is necessary because the method is declared protected.
        /// </summary>
        /// <param name="affectedCategory">The categories affected.</param>
        /// <param name="propertyName">Property being changed.</param>
        /// <param name="oldValue">Old value.</param>
        public void BaseOnObjectChanged(AffectedCategories affectedCategory, string propertyName, object oldValue)
        {
            this.OnObjectChanged(affectedCategory, propertyName, oldValue);
        }

        /// <summary>
        /// Calls OnObjectRenamed of base implementation.
        /// This method is necessary because the method is declared protected.
        /// </summary>
        /// <param name="oldName">Old name.</param>
        public void BaseOnObjectRenamed(string oldName)
        {
            this.OnObjectRenamed(oldName);
        }

        /// <summary>
        /// Raised, if backreference was added.
        /// </summary>
        /// <param name="handle">New referrer.</param>
        protected override void BackReferenceAdded(HmiObjectHandle handle)
        {
            base.BackReferenceAdded(handle);
            tagCore.BackReferenceAdded(handle);
        }

        /// <summary>
        /// Raised, if backref erence was removed.
        /// </summary>
        /// <param name="handle">Referrer removed.</param>
        protected override void BackReferenceRemoved(HmiObjectHandle handle)
        {
            base.BackReferenceRemoved(handle);
            tagCore.BackReferenceRemoved(handle);
        }

        /// <summary>
        /// Raised, if forwardreference was added.
        /// </summary>
        /// <param name="handle">New referred object.</param>
        protected override void ForwardReferenceAdded(HmiObjectHandle handle)
        {
            base.ForwardReferenceAdded(handle);
            tagCore.ForwardReferenceAdded(handle);
        }
    }
}
