/*
 * Holds the two string values of an HMI constant. The internal value is limited to 64 characters,
 * and a change notification is raised only when a value really changes. Changes to either value
 * are also forwarded to the parent object if it accepts child notifications. DoCopyProperties
 * fills the values from init data or from another constant, and the Properties override writes and
 * restores both values without the setters' checks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Base class for all HMI const implementations.
    /// </summary>
    [ExcludeFromAudit]
	[NonReusable]
    public class HmiConstValue : HmiObject, IHmiConstValue
    {
        #region fields

        private string internalValue;
        private string longValue;

        #endregion // #region fields

        #region constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public HmiConstValue() : base()
        {
			internalValue = string.Empty;
			longValue = string.Empty;
        }

        #endregion // #region constructor

		#region properties
		
		#region IHmiConstValue
		[Browsable(true)]
		public string InternalValue
		{
			get
			{
                return internalValue;
			}
			set
			{
                string newInternalValue = value;

                // Check wether the new internal value exceeds the maximum length
                if ((newInternalValue != null) &&
                    (newInternalValue.Length > 64))
                {
                    // Truncation happens before the comparison. A 70-character value keeps its
                    // first 64 characters and counts as unchanged if those equal the current
                    // value. Null passes through as is.
                    newInternalValue = newInternalValue.Substring(0, 64);
                }

                // Check whether value was changed
                if (!String.Equals(internalValue, newInternalValue))
                {
				    // PrepareModification is called before the field changes, and the old value is
				    // kept for OnObjectChanged.
				    PrepareModification();

                    string oldValue = internalValue;
                    internalValue = newInternalValue;
					
					OnObjectChanged("InternalValue", oldValue);
                }
            }
		}

        [Browsable(false)]
        public string LongValue
        {
			get
			{
                return longValue;
			}
			set
			{
                // LongValue has no length limit; otherwise it follows the same change check and
                // notification order as InternalValue.
                string newLongValue = value;

                // Check whether value was changed
                if (!String.Equals(longValue, newLongValue))
                {
				    PrepareModification();

                    string oldValue = longValue;
                    longValue = newLongValue;
					
					OnObjectChanged("LongValue", oldValue);
                }
            }
        }
		#endregion
		
		#endregion // #region properties

		#region service providing

        /// <summary>
        /// Get generic service
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns></returns>
        public object GetService(Type serviceType)
        {
            // Only a request for IHmiConstValue is served, by this object itself; any other type
            // gives null.
            if (serviceType == typeof(IHmiConstValue))
            {
                return this;
            }

            return null;
        }

		#endregion // #region service providing

        #region helpers
        /// <summary>
        /// Notifies the parent object that a value property was changed
        /// </summary>
        /// <param name="propertyName">Name of the changed property</param>
        /// <param name="oldValue">Previous value of the property</param>
        protected override void OnObjectChanged(string propertyName, object oldValue)
        {
            base.OnObjectChanged(propertyName, oldValue);

            // The base notification always runs. Forwarding to the parent is skipped while events
            // are suspended, for other properties, for an empty parent handle, or when the parent
            // lacks IHmiObjectParentNotification.
            if (!EventsSuspended)
            {
                if (("InternalValue" == propertyName) ||
                    ("LongValue" == propertyName))
                {
                    if (!Parent.IsEmpty)
                    {
                        IHmiObjectParentNotification parent = Parent.GetHmiBaseObject(Context) as IHmiObjectParentNotification;
                        if (parent != null)
                        {
                            parent.OnChildObjectChanged(this, new ObjectChangedEventArgs(this, propertyName, oldValue));
                        }
                    }
                }
            }
        }
		/// <summary>
		/// Copy properties of object
		/// </summary>
		/// <param name="source">Object source, if null initData must be present</param>
		/// <param name="initData">Init data, if null source must be present</param>
		protected override void DoCopyProperties(IHmiObject source, IDictionary initData)
		{
            string newInternalValue = null;
            string newLongValue = null;

		    // Initial values
		    if (initData != null)
		    {
		        // Init data takes precedence. A string InternalValue in it means the source is
		        // ignored, and LongValue then comes only from init data, becoming null if absent.
		        if (initData.Contains("InternalValue"))
		        {
		            newInternalValue = initData["InternalValue"] as String;
		        }
			    if (initData.Contains("LongValue"))
			    {
				    newLongValue = initData["LongValue"] as String;
			    }
		    }

		    // Copy properties
		    if (newInternalValue == null && source != null)
		    {
                // The source is used only when init data supplied no string InternalValue and the
                // source's base object is a constant.
                IHmiConstValue srcConst = source.BaseHmiObject as IHmiConstValue;
                if (srcConst != null)
                {
                    newInternalValue = srcConst.InternalValue;
				    newLongValue = srcConst.LongValue;
                }
		    }

            // Without any internal value nothing is copied, not even a LongValue present in init
            // data. The internal value is assigned directly, skipping truncation and notification,
            // while LongValue goes through its setter and notifies when it differs.
            if (newInternalValue != null)
            {
                this.internalValue = newInternalValue;
                this.LongValue = newLongValue;
            }
		}
        #endregion //helpers

        #region IHmiPersistObject

        /// <summary>
        /// Get/set properties
        /// </summary>
        [Browsable(false)]
        [NotScan]
        public override IHmiPersistObject Properties
        {
            get
            {
                // Both values are written into the persist object returned by the base getter,
                // under their property names.
                IHmiPersistObject persistObject = base.Properties;
                persistObject["InternalValue"] = internalValue;
                persistObject["LongValue"] = longValue;
                return persistObject;
            }
            set
            {
                base.Properties = value;
                // The values are cast to string, so a stored value of another type throws
                // InvalidCastException. They are assigned without truncation or notification, and
                // the additional properties are freed only after both have been read.
                internalValue = (string)value["InternalValue"];
				longValue = (string)value["LongValue"];
                value.FreeAdditionalProperties();
            }
        }
        #endregion // IHmiPersistObject
    }
}
