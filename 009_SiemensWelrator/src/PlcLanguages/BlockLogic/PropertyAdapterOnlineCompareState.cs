using static Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Adapter for the online compare state of a block. It reports a local value as an online
    /// attribute and relays change notifications from a related offline block.
    /// </summary>
    internal class PropertyAdapterOnlineCompareState : IPropertyAdapterExtend, IPropertyOnlineAccess
    {
        #region Construction and destruction

        /// <summary>
        ///  Constructor for PropertyAdapterOnlineCompareState
        /// </summary>
        /// <param name="iecplObject"></param>
        /// <param name="attributeName"></param>
        /// <param name="type"></param>
        /// <param name="readOnly"></param>
        public PropertyAdapterOnlineCompareState(IIECPLObject iecplObject, string attributeName, Type type, bool readOnly)
        {
            m_IecplObject = iecplObject;
            m_AttributeName = attributeName;
            m_Type = type;
            m_ReadOnly = readOnly;
        }
        #endregion
        #region IPropertyAdapter Members
        /// <summary>
        /// Will be fired, when the property is changed.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // A null handler is ignored entirely, so it neither registers nor triggers the
                // timestamp hookup.
                if (value == null)
                {
                    return;
                }

                // This is captured before the add, because after the add the field is no longer
                // null.
                bool firstRegistration = m_PropertyChangedEvent == null;
                // The same delegate is never added twice, so one remove always detaches it
                // completely.
                if ((m_PropertyChangedEvent == null) || (Array.IndexOf<Delegate>(m_PropertyChangedEvent.GetInvocationList(), value) < 0))
                {
                    m_PropertyChangedEvent += value;
                }
                // The timestamp adapter is hooked only on the first registration and only once,
                // because a non-null m_EventModifiedTimeStamp blocks a second hookup.
                if (firstRegistration && m_EventModifiedTimeStamp == null)
                {
                    if (m_IecplObject.CoreObject.IsTypeOf(OnlineObjectData.FullName))
                    {
                        // Only symbol-class blocks of an online object are linked to their offline
                        // counterpart's EventModifiedTimeStamp adapter.
                        if (m_IecplObject.Blocktype == Lang.Types.DOLExternal.TypeSystem.BlockClass.Symbol)
                        {
                            var lingFuncBlock = m_IecplObject.CoreObject.GetCommonService<ISplOnlineService>().FindOfflineObject(m_IecplObject.CoreObject);
                            if (lingFuncBlock != null)
                            {
                                m_EventModifiedTimeStamp = lingFuncBlock.TryGetPropertyAdapter("PlcLanguages.BlockLogic.PlusCodeBlock.EventModifiedTimeStamp");
                                if (m_EventModifiedTimeStamp != null)
                                {
                                    // Timestamp changes on the offline block are forwarded to this
                                    // adapter's subscribers, so the grid refreshes the compare
                                    // state.
                                    m_EventModifiedTimeStamp.PropertyChanged += new EventHandler<PropertyAdapterUpdateEventArgs>(this.EventModifiedTimeStampChanged);
                                }
                            }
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
                if (m_PropertyChangedEvent == null && m_EventModifiedTimeStamp != null)
                {
                    // A new delegate for the same target and method compares equal, so this
                    // detaches the handler added in the add accessor.
                    m_EventModifiedTimeStamp.PropertyChanged -= new EventHandler<PropertyAdapterUpdateEventArgs>(this.EventModifiedTimeStampChanged);
                    m_EventModifiedTimeStamp = null;
                }
            }
        }

        private void EventModifiedTimeStampChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            FirePropertyChangedEvent(e);
        }

        /// <summary>
        /// Set the new property value without any update.
        /// </summary>
        /// <param name="value">The new value.</param>
        public void SetValueWithoutCommand(object value)
        {
            IPropertyDirectAccess directAccess = m_IecplObject as IPropertyDirectAccess;
            if (directAccess != null)
            {
                directAccess.SetValueWithoutCommand(m_AttributeName, value);
            }
        }

        /// <summary>
        /// Returns true if the Property is read only.
        /// </summary>
        public bool ReadOnly
        {
            get { return m_ReadOnly; }
        }

        /// <summary>
        /// Returns the Type Editor instance.
        /// </summary>
        public object TypeEditor
        {
            get { return TypeDescriptor.GetEditor(m_Type, typeof(UITypeEditor)); }
        }

        /// <summary>
        /// Returns the property value.
        /// </summary>
        public object PropertyValue
        {
            get
            {
                object result = null;
                // Only OwnCompareState yields a value. Any other attribute name returns null.
                if (m_AttributeName == "OwnCompareState" && m_IecplObject.CoreObject != null)
                {
                    result = m_IecplObject.CoreObject.GetAttributeSet<IOnlineObjectData>().OwnCompareState;
                }
                return result;
            }
            set
            {
                // call Execute ... instead of set_Property, because of result is NA in offline mode
                m_IecplObject.CoreObject.GetCommonService<ICommandProcessor>().ExecuteSetPropertyCommand(this, value, new[] { m_IecplObject.CoreObject });
            }
        }

        /// <summary>
        /// Returns the TypeConverter instance.
        /// </summary>
        public TypeConverter TypeConverter
        {
            get { return TypeDescriptor.GetConverter(m_Type); }
        }

        /// <summary>
        /// Returns the property owner.
        /// This will return the research data object.
        /// </summary>
        public object PropertyOwner
        {
            get { return m_IecplObject; }
        }

        /// <summary>
        /// Returns the property type.
        /// </summary>
        public Type PropertyType
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Returns true if the Property is browsable.
        /// </summary>
        public bool Browsable
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the Property name.
        /// </summary>
        public string PropertyName
        {
            get { return m_AttributeName; }
        }

        /// <summary>
        /// returns the status of the Property is editable.
        /// </summary>
        public bool Enable
        {
            // Never editable in the grid, regardless of m_ReadOnly.
            get { return false; }
        }

        /// <summary>
        /// Gets the Service of the Specified type. If the service type is not found null value is returned.
        /// </summary>
        /// <param name="serviceType">Type of the service required</param>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            if (serviceType == typeof(IPropertyOnlineAccess))
            {
                return this;
            }
            return null;
        }
        #endregion
        #region IPropertyAdapterExtend Members

        /// <summary>
        /// FirePropertyChangedEvent is used to fired, when the property is changed.
        /// This method should handle all PropertyChangeEvents of the adapter!
        /// </summary>
        /// <param name="eventArgs">Update flags.</param>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            if (m_PropertyChangedEvent == null)
            {
                return;
            }

            m_PropertyChangedEvent(this, eventArgs ?? PropertyAdapterCommon.VisualizationChangedUpdateArgs);
        }

        /// <summary>
        /// Caption/display name.
        /// </summary>
        public MultiLanguageString Caption
        {
            get { return new MultiLanguageString(""); }
        }

        /// <summary>
        /// Indicates whether access to the underlying attribute is valid for the current context.
        /// </summary>
        /// <param name="accessPrefix">Current Access Kind</param>
        /// <returns>"true" if access is valid, "false" otherwise.</returns>
        public bool IsAccessValid(string accessPrefix)
        {
            // An ordinal-culture comparison; a null accessPrefix compares as greater, so it
            // returns false without throwing.
            return (m_AccessPrefix.CompareTo(accessPrefix) == 0);
        }

        /// <summary>
        /// Get and Set the AccessPrefix of the source object for attribute.Possible values are:
        /// PlcLanguages.BlockLogic.Offline, PlcLanguages.BlockLogic.Online and derived from those.
        /// </summary>
        public string AccessPrefix
        {
            get { return m_AccessPrefix; }
            set { m_AccessPrefix = value; }
        }

        /// <summary>
        /// Validates the value in the current context and a compile command is about to be run.
        /// Any issues identified are translated into error messages that are written to the output window.
        /// </summary>
        /// <param name="feedbackContext">Feedback Context</param>
        /// <param name="messageCell">message to be displayed in case of failure</param>
        /// <returns>"true" if successful, "false" otherwise</returns>
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            messageCell = null;
            return true;
        }
        #endregion

        #region Private Data
        private readonly bool m_ReadOnly;
        private readonly Type m_Type;
        private readonly string m_AttributeName;
        private readonly IIECPLObject m_IecplObject;
        private string m_AccessPrefix = "PlcLanguages.BlockLogic.Block";

        /// <summary>
        /// Decorated Event for property change notification
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;
        private IPropertyAdapter m_EventModifiedTimeStamp;
        #endregion

        #region IPropertyOnlineAccess Members
        void IPropertyOnlineAccess.AsyncGetAttribute()
        {
            if (m_PropertyChangedEvent != null)
            {
                // No asynchronous read takes place; subscribers are told right away that a value
                // can be fetched.
                m_PropertyChangedEvent(this, PropertyAdapterCommon.EmptyUpdateArgs);
            }
        }

        void IPropertyOnlineAccess.EndGetAttribute(object cookie)
        {
            return;
        }

        int IPropertyOnlineAccess.ErrorCode
        {
            get { return 0; }
        }

        int IPropertyOnlineAccess.ErrorServiceID
        {
            get { return 0; }
        }

        OnlineErrorState IPropertyOnlineAccess.ErrorState
        {
            get { return OnlineErrorState.ObjectValid; }
        }

        OnlineErrorState IPropertyOnlineAccess.GetAttribute(out object value)
        {
            // Always succeeds, because the value comes from local attribute data rather than from
            // the device.
            value = this.PropertyValue;
            return OnlineErrorState.ObjectValid;
        }

        void IPropertyOnlineAccess.Invalidate()
        {
            // Only classic online blocks are re-read; for other objects Invalidate does nothing.
            IClassicOnlineBlockInternal classicOnlineBlock = m_IecplObject as IClassicOnlineBlockInternal;
            if (classicOnlineBlock != null)
            {
                // StructView auto updates
                classicOnlineBlock.Read(OamBlockReadFlags.StructView);
            }
        }

        AttributeOrigin IPropertyOnlineAccess.Origin
        {
            get { return AttributeOrigin.Online; }
        }

        OnlineErrorState IPropertyOnlineAccess.SetAttribute(object value)
        {
            return OnlineErrorState.ObjectValid;
        }

        void IPropertyOnlineAccess.StartGetAttribute(out object cookie)
        {
            // A fixed dummy cookie, because EndGetAttribute ignores it.
            cookie = 1;
        }
        #endregion
    }
}
