/*
 * Exposes a block's Title or Comment header text as an editable property for a property grid. The
 * getter reads the text from the block header, and the setter sends new values through the command
 * processor. The read-only, enable and validation members run their checks on the same object, so
 * one block's rules give one answer. Change handlers are kept in a private delegate; the first
 * subscriber on a block-source object also registers Update and Write notifications with the
 * notification service. Those notifications are released only when the last handler is removed,
 * and each one comes back through OnCoreTextChanged as a PropertyChanged event.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class PropertyAdapterCoreTextAttribute : PropertyAdapterCommon, IIecplPropertyAdapter, IPropertyAdapterExtend, IPropertyAdapter, IServiceProvider, IPropertyValidateValue, IAccessControlWhiteListProperty
    {
        #region constructor, destructor

        /// <summary>
        /// Stores the instance read-only flag separately from the base class's attribute read-only
        /// flag, because SetReadOnly may later change it; type drives the converter and editor
        /// lookups, and accessPrefix is compared in IsAccessValid.
        /// </summary>
        public PropertyAdapterCoreTextAttribute(ICoreObject coreBlock,
            string attributeName, Type type,
            String accessPrefix, bool readOnly)
            : base(coreBlock, attributeName, readOnly)
        {
            InstanceReadOnly = readOnly;
            m_Type = type;
            m_AccessPrefix = accessPrefix;
        }

        #endregion

        #region IIecplPropertyAdapter implementation

        /// <summary>
        /// Only IPropertyAdapter and IPropertyValidateValue are served, both by this instance;
        /// every other service type yields null.
        /// </summary>
        object System.IServiceProvider.GetService(System.Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Writes straight to the object's attribute by name, bypassing the command processor that
        /// the PropertyValue setter uses.
        /// </summary>
        void IPropertyAdapter.SetValueWithoutCommand(Object value)
        {
            ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(AttributeName, value);
        }

        object IPropertyAdapter.PropertyValue
        {
            get
            {
                // The checks run in order: a missing object gives an empty string, and an
                // unsupported object gives the "---" placeholder before any header is read.
                if (IECPLObject == null)
                {
                    return string.Empty;
                }

                if (PropertyAdapterCommonBase.IsSupported(IECPLObject) == false)
                {
                    return @"---";
                }

                // Any attribute name other than exactly "Title" or "Comment" reads as an empty
                // string.
                switch (AttributeName)
                {
                    case "Title":
                        return IECPLObject.Header.Title;
                    case "Comment":
                        return IECPLObject.Header.Comment;
                    default:
                        return string.Empty;
                }
            }
            set
            {
                // The change is wrapped in a command for a one-element list holding this adapter's
                // core object, rather than written directly.
                CommandProcessor.ExecuteSetPropertyCommand(this, value, new List<ICoreObject> { CoreObject });
            }
        }

        TypeConverter IPropertyAdapter.TypeConverter
        {
            get { return TypeDescriptor.GetConverter(m_Type); }
        }

        Object IPropertyAdapter.TypeEditor
        {
            get { return TypeDescriptor.GetEditor(m_Type, typeof(System.Drawing.Design.UITypeEditor)); }
        }

        bool IPropertyAdapter.ReadOnly
        {
            get
            {
                // A missing or unsupported object is reported read-only, so the grid never offers
                // editing for a value the getter shows as empty or "---".
                if (InstanceReadOnly || (IECPLObject == null) || (PropertyAdapterCommonBase.IsSupported(IECPLObject) == false))
                {
                    return true;
                }
                if (CoreObject.Context.IsReadOnly)
                {
                    return true;
                }

                // Attributes other than Title and Comment fall through to false once the general
                // checks pass.
                if (AttributeName.Equals("Title") || AttributeName.Equals("Comment"))
                {
                    if (IECPLObject.Kind == Welrator.Lang.Blocks.DOLExternal.BlockKind.DATA)
                    {
                        if ((IECPLObject.Blocktype != Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.GLOBDB)
                        || (((IDataBlock)IECPLObject).DatablockType.Type == Welrator.Lang.BlockHandling.DOLExternal.DatablockType.InstanceOfLibraryUserTypeStructureChangeProtected))
                        {
                            // non-global and change-protected data blocks are readonly
                            return true;
                        }
                    }

                    // A locked library-type instance is always read-only, and know-how protection
                    // locks the text too. For example, a protected function block returns true,
                    // while a global DB whose protection is system know-how protection returns
                    // false and stays editable.
                    return (IECPLObject.IsLockedInstanceOfLibraryUserType || (BlockLogicExtension.IsKnowHowProtectionActive(IECPLObject, false) && (IECPLObject.Blocktype != Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.GLOBDB || ((IBlockInternal)IECPLObject).IsSystemKnowHowProtected == false)));
                }
                return false;
            }
        }

        bool IPropertyAdapter.Browsable
        {
            get
            {
                return true;
            }
        }

        bool IPropertyAdapter.Enable
        {
            get
            {
                // A null object is not an IIECPLObject, so it takes this branch and the property
                // stays enabled; only a present but unsupported object is disabled.
                if (!(IECPLObject is IIECPLObject iecplObject))
                {
                    return true;
                }

                if (!PropertyAdapterCommonBase.IsSupported(iecplObject))
                {
                    return false;
                }
                return true;
            }
        }

        String IPropertyAdapter.PropertyName
        {
            get { return AttributeName; }
        }

        Object IPropertyAdapter.PropertyOwner
        {
            get { return CoreObject; }
        }

        Type IPropertyAdapter.PropertyType
        {
            get { return m_Type; }
        }

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add
            {
                // The same handler is added only once, so a repeated subscribe does not make it
                // fire twice.
                if ((m_PropertyChangedEvent == null) || (Array.IndexOf(m_PropertyChangedEvent.GetInvocationList(), value) < 0))
                {
                    m_PropertyChangedEvent += value;
                }

                // subscribe notification
                if (IecplNotificationService != null)
                {
                    // Any attribute other than "Comment" subscribes for Title changes.
                    IecplObjectChangeTypes changeTypes = IecplObjectChangeTypes.Title;
                    if (AttributeName.Equals("Comment"))
                    {
                        changeTypes = IecplObjectChangeTypes.Comment;
                    }
                    // Only block-source objects get notifications; for other objects the handler
                    // is stored but is raised only by explicit FirePropertyChangedEvent or
                    // SetReadOnly calls.
                    if (CoreObject.IsTypeOf(GeneralBlockSourceData.FullName))
                    {
                        // A value of -1 means not subscribed, so repeated adds register each
                        // notification type once, and one OnCoreTextChanged callback serves both.
                        if (m_SubscriptionUpdateId == -1)
                        {
                            m_SubscriptionUpdateId = IecplNotificationService.SubscribeForObject(NotificationType.Update, changeTypes, IECPLObject, OnCoreTextChanged);
                        }
                        if (m_SubscriptionWriteId == -1)
                        {
                            m_SubscriptionWriteId = IecplNotificationService.SubscribeForObject(NotificationType.Write, changeTypes, IECPLObject, OnCoreTextChanged);
                        }
                    }
                }
            }
            remove
            {
                if (m_PropertyChangedEvent != null)
                {
                    m_PropertyChangedEvent -= value;
                }

                // unsubscribe notification
                if (IecplNotificationService != null && m_PropertyChangedEvent == null)
                {
                    if (m_SubscriptionUpdateId != -1)
                    {
                        IecplNotificationService.UnsubscribeNotification(m_SubscriptionUpdateId);
                        // Resetting to -1 lets a later add subscribe again.
                        m_SubscriptionUpdateId = -1;
                    }
                    if (m_SubscriptionWriteId != -1)
                    {
                        IecplNotificationService.UnsubscribeNotification(m_SubscriptionWriteId);
                        m_SubscriptionWriteId = -1;
                    }
                }
            }
        }

        void IIecplPropertyAdapter.SetReadOnly(Boolean readOnly)
        {
            // When the attribute itself is read-only the instance flag cannot be changed, so the
            // property cannot be made editable from outside.
            if (AttributeReadOnly)
            {
                return;
            }

            // The visualization event fires only on a real change of the flag; setting the same
            // value again does nothing.
            if (InstanceReadOnly != readOnly)
            {
                InstanceReadOnly = readOnly;
                if (m_PropertyChangedEvent != null)
                {
                    m_PropertyChangedEvent(this, VisualizationChangedUpdateArgs);
                }
            }
        }

        #endregion

        #region IPropertyAdapterExtend

        MultiLanguageString IPropertyAdapterExtend.Caption
        {
            get
            {
                // Built once and cached, so later reads return the same instance; Title and
                // Comment captions come from the PropertiesNames resources.
                if (m_Caption == null)
                {
                    switch (AttributeName)
                    {
                        case "Title":
                            m_Caption = new MultiLanguageString(
                                "Title",
                                typeof(PropertiesNames));
                            break;
                        case "Comment":
                            m_Caption = new MultiLanguageString(
                                "Comment",
                                typeof(PropertiesNames));
                            break;
                        default:
                            m_Caption = new MultiLanguageString(string.Empty);
                            break;
                    }
                }
                return m_Caption;
            }
        }

        String IPropertyAdapterExtend.AccessPrefix
        {
            get
            {
                return m_AccessPrefix;
            }
            set
            {
                m_AccessPrefix = value;
            }
        }

        void IPropertyAdapterExtend.FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs)
        {
            // A null argument is replaced with the visualization-changed args, which is how
            // OnCoreTextChanged raises its event.
            m_PropertyChangedEvent?.Invoke(this, eventArgs ?? VisualizationChangedUpdateArgs);
        }

        bool IPropertyAdapterExtend.IsAccessValid(string accessPrefix)
        {
            // Access is valid only when the stored prefix and the requested one compare equal.
            return (m_AccessPrefix.CompareTo(accessPrefix) == 0);
        }

        /// <summary>
        /// Compile-time validation never reports anything for this property.
        /// </summary>
        bool IPropertyAdapterExtend.ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
        {
            message = null;
            return true;
        }

        #endregion

        #region IPropertyValidateValue

        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext,
            System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The error info is reset first, so a result left over from an earlier call does not
            // remain.
            SetErrorInfo(errorInfo, ErrorState.Information, null);

            // in case of Template or Global Include "not" validation is required cause values are only
            // allowed to be "read" and so no changes are allowed to be commit against the core
            if (!PropertyAdapterCommonBase.IsSupported(IECPLObject))
            {
                // this is really not supported so no validation at all.
                return true;
            }

            // unfortunatelly "AttributeReadOnly" property is not valid for this Validation type so calss specific code
            // has to be applied
            if (AttributeName == "Title" || AttributeName == "Comment")
            {
                // Title and Comment are accepted as typed, with no constraint check; the call only
                // adds the length or character hint for the text box.
                GetErrorInfo(ConstraintFailure.None, errorInfo);
                return true;
            }

            // ReadOnly scenarios are already catched by those cases outside of the
            // editor-executed  validation. Additional checks not needed here.
            if (inputValue is string stringInputValue)
            {
                // Constraints.Null marks that no lookup has run yet, so the constraint for this
                // object and attribute is fetched on first use and reused afterwards.
                if (m_Constraint == Constraints.Null)
                {
                    m_Constraint = Constraints.TryGetConstraint(this.IECPLObject, AttributeName);
                }
                if (m_Constraint != null)
                {
                    // Non-string input skips this check and is accepted.
                    ConstraintFailure failure = m_Constraint.Validate(stringInputValue);
                    GetErrorInfo(failure, errorInfo);
                    if (failure != ConstraintFailure.None)
                    {
                        return false;
                    }
                }
            }
            // no constraint was defined for this attribute
            return true;
        }

        private void GetErrorInfo(ConstraintFailure failure, IErrorInfo errorInfo)
        {
            // in default case it is ok.
            SetErrorInfo(errorInfo, ErrorState.Information, null);
            // A passing value in an editable Title or Comment field gets a Warning-state hint text
            // instead of plain information.
            if (failure == ConstraintFailure.None)
            {
                // but we can improve this and return also info on limitation in the textbox
                // we should tell it only if not ready only
                if (!((IPropertyAdapter)this).ReadOnly)
                {
                    if (AttributeName == "Title")
                    {
                        SetErrorInfo(errorInfo, ErrorState.Warning, GetMenuString("textBoxTitleTT"));
                    }
                    else if (AttributeName == "Comment")
                    {
                        SetErrorInfo(errorInfo, ErrorState.Warning, GetMenuString("textBoxCommentTT"));
                    }
                }
            }
            else
            {
                // A length failure passes the constraint's length limit for the message; other
                // failure kinds keep the Information state set above.
                if (failure == ConstraintFailure.MaximumLengthExceeded)
                {
                    SetErrorInfo(errorInfo, "BL_INVALID_CHARACTERS_LIMIT", Constraints.GetLengthConstraint(m_Constraint));
                }
                else if (failure == ConstraintFailure.InvalidCharacter)
                {
                    SetErrorInfo(errorInfo, "BL_INVALID_CHARACTERS_IN_STRING");
                }
            }
        }
        #endregion

        private void OnCoreTextChanged(NotificationType notificationType, IecplObjectChangeTypes iecplObjectChangeTypes, IIecplObjectChanges iecplObjectChanges)
        {
            // The property is refreshed when the change mask has the Title or the Comment bit,
            // whichever attribute this adapter is for.
            if ((iecplObjectChangeTypes & IecplObjectChangeTypes.Title) != 0 || (iecplObjectChangeTypes & IecplObjectChangeTypes.Comment) != 0)
            {
                ((IPropertyAdapterExtend)this).FirePropertyChangedEvent(null);
            }
        }

        #region private properties

        private INotificationServiceIecplObjects IecplNotificationService
        {
            get
            {
                // The service is resolved once and cached; if it resolves to null, the next access
                // tries again.
                return m_IecplNotificationService ?? (m_IecplNotificationService = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<INotificationServiceIecplObjects>(WorkingContext));
            }
        }

        #endregion

        #region fields

        private readonly System.Type m_Type;
        private String m_AccessPrefix;
        private MultiLanguageString m_Caption;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;
        private INotificationServiceIecplObjects m_IecplNotificationService;
        /// <summary>
        /// -1 means no subscription is held; these IDs are what UnsubscribeNotification needs.
        /// </summary>
        private int m_SubscriptionUpdateId = -1;
        private int m_SubscriptionWriteId = -1;
        /// <summary>
        /// Starts as the not-yet-looked-up marker that ValidateValue checks for.
        /// </summary>
        private IConstraint m_Constraint = Constraints.Null;
        #endregion
    }
}
