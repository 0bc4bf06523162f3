using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
    #region Numerics stuff

    /// <summary>
    /// Stores a collection of controls.
    /// </summary>
    [UtahSerializable]
    public class ControlPropertiesCollection : ICollection, IList
    {
        /// <summary>
        /// Stores controls in the list
        /// </summary>
        private Control[] myControls;

        /// <summary>
        /// Stores the list we are working with
        /// </summary>
        private IList list;

        /// <summary>
        /// Default constructor.  
        /// </summary>
        public ControlPropertiesCollection()
        {
            // myControls is the only storage, and it is replaced by a new array on every add,
            // insert or remove. list points at this instance, so the public methods go through the
            // explicit IList members below.
            myControls = new Control[0];
            list = this;
        }

        //IList implementation
        /// <summary>
        /// Add to the collection.
        /// </summary>
        /// <param name="ctl">Control.</param>
        public int Add(Control ctl)
        {
            // Returns the new index. A null control is not added and -1 is returned.
            return list.Add(ctl);
        }

        /// <summary>
        /// Add a range of controls.
        /// </summary>
        /// <param name="ctl">Control array.</param>
        public void AddRange(Control[] ctl)
        {
            // Throws if ctl is null. Null entries are skipped by IList.Add.
            for (int i = 0; i < ctl.GetLength(0); i++)
            {
                list.Add(ctl[i]);
            }
        }

        /// <summary>
        /// Remove from the collection.
        /// </summary>
        /// <param name="ctl">Control.</param>
        public void Remove(Control ctl)
        {
            list.Remove(ctl);
        }

        /// <summary>
        /// Set the item in the collection.
        /// </summary>
        /// <param name="index">Index of the control.</param>
        /// <param name="ctl">Control.</param>
        public void SetAt(int index, Control ctl)
        {
            // Throws for an index outside 0..Count-1. A null control is ignored.
            list[index] = ctl;
        }

        /// <summary>
        /// Insert the item in the collection.
        /// </summary>
        /// <param name="index">Index of the control.</param>
        /// <param name="ctl">Control.</param>
        public void InsertAt(int index, Control ctl)
        {
            list.Insert(index, ctl);
        }

        /// <summary>
        /// Get the control for the specified index.
        /// </summary>
        public Control this[int index]
        {
            // Returns a new unparented Control for an empty collection or a bad index instead of
            // throwing. Each such call yields a different instance.
            get
            {
                //if there is a zero count, return an default instance, otherwise the caller will throw an error.
                if (list.Count == 0)
                {
                    return new Control();
                }
                if (index < 0 || index >= list.Count)
                {
                    return new Control();
                }
                return (Control) list[index];
            }
            set
            {
                // Out-of-range indices are ignored here. The IList setter also ignores null.
                if (index < list.Count && index > -1)
                {
                    list[index] = value;
                }
            }
        }

        /// <summary>
        /// Returns all of the controls in an array.
        /// </summary>
        /// <returns>Control[].</returns>
        public Control[] GetArray()
        {
            // The result is a new array, so changing it does not change the collection.
            var returnme = new Control[list.Count];
            list.CopyTo(returnme, 0);
            return returnme;
        }

        //ICollection implementation
    
        /// <summary>
        /// Copy the item to the index.
        /// </summary>
        /// <param name="array">Array.</param>
        /// <param name="index">Index.</param>
        void ICollection.CopyTo(Array array, int index)
        {
            myControls.CopyTo(array, index);
        }

        /// <summary>
        /// Count.
        /// </summary>
        int ICollection.Count
        {
            get { return myControls.GetLength(0); }
        }

        /// <summary>
        /// IsSynchronized.
        /// </summary>
        bool ICollection.IsSynchronized
        {
            get { return myControls.IsSynchronized; }
        }

        /// <summary>
        /// SyncRoot.
        /// </summary>
        object ICollection.SyncRoot
        {
            get { return myControls.SyncRoot; }
        }
        
        /// <summary>
        /// Add.
        /// </summary>
        /// <param name="value">Object.</param>
        /// <returns>System.Int32.</returns>
        int IList.Add(object value)
        {
            // The array grows by one on each add. Example: with 3 controls a 4-slot array is built
            // and 3 is returned. Non-Control values, including null, are rejected with -1.
            if (value is Control)
            {
                Control[] a = myControls;
                myControls = new Control[a.GetLength(0) + 1];
                for (int i = 0; i < a.GetLength(0); i++)
                {
                    myControls[i] = a[i];
                }
                myControls[a.GetLength(0)] = (Control) value;
                return a.GetLength(0);
            }
            return -1;
        }
        
        /// <summary>
        /// Clear
        /// </summary>
        void IList.Clear()
        {
            myControls = new Control[0];
        }

        /// <summary>
        /// Contains.
        /// </summary>
        /// <param name="value">Object.</param>
        /// <returns>System.Boolean.</returns>
        bool IList.Contains(object value)
        {
            for (int i = 0; i < myControls.GetLength(0); i++)
            {
                // Stored entries are never null, since only Control instances are ever stored, so
                // Equals can be called on them.
                if (myControls[i].Equals(value))
                {
                    return true;
                }
            }


            return false;
        }

        /// <summary>
        /// IndexOf.
        /// </summary>
        /// <param name="value">Object.</param>
        /// <returns>System.Int32.</returns>
        int IList.IndexOf(object value)
        {
            for (int i = 0; i < myControls.GetLength(0); i++)
            {
                if (myControls[i].Equals(value))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Inserts a value.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="value">Control.</param>
        void IList.Insert(int index, object value)
        {
            // index must be in 0..Count. Later entries move up one place: [A, B] with Insert(1, X)
            // gives [A, X, B]. Non-Control values are ignored.
            if (value is Control)
            {
                Control[] a = myControls;
                myControls = new Control[a.GetLength(0) + 1];
                for (int i = 0; i < index; i++)
                {
                    myControls[i] = a[i];
                }
                myControls[index] = (Control) value;
                for (int i = index; i < a.GetLength(0); i++)
                {
                    myControls[i + 1] = a[i];
                }
            }
        }
    
        /// <summary>
        /// Remove
        /// </summary>
        /// <param name="value">Object.</param>
        void IList.Remove(object value)
        {
            // Removes only the first entry equal to value. No match leaves the collection
            // unchanged.
            int index = -1;
            for (int i = 0; i < myControls.GetLength(0); i++)
            {
                if (myControls[i].Equals(value))
                {
                    index = i;
                    break;
                }
            }
            if (index != -1)
            {
                Control[] a = myControls;
                myControls = new Control[a.GetLength(0) - 1];
                for (int i = 0; i < index; i++)
                {
                    myControls[i] = a[i];
                }
                for (int i = index + 1; i < a.GetLength(0); i++)
                {
                    myControls[i - 1] = a[i];
                }
            }
        }

        /// <summary>
        /// Removes the value at the coresponding index.
        /// </summary>
        /// <param name="index">Index.</param>
        void IList.RemoveAt(int index)
        {
            // An out-of-range index is ignored.
            if (index > -1 && index < myControls.GetLength(0))
            {
                Control[] a = myControls;
                myControls = new Control[a.GetLength(0) - 1];
                for (int i = 0; i < index; i++)
                {
                    myControls[i] = a[i];
                }
                for (int i = index + 1; i < a.GetLength(0); i++)
                {
                    myControls[i - 1] = a[i];
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is fixed size].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is fixed size]; otherwise, <c>false</c>.
        /// </value>
        bool IList.IsFixedSize
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        bool IList.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Indexer.
        /// </summary>
        object IList.this[int index]
        {
            // Unlike the public indexer, this one throws on a bad index.
            get { return myControls[index]; }
            set
            {
                if (value is Control)
                {
                    myControls[index] = (Control) value;
                }
            }
        }

        //IEnumerable implementation 
        /// <summary>
        /// IEnumerable.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return myControls.GetEnumerator();
        }
    }
    #endregion

    #region DateTimePickerTypeContol               
    /// <summary>
    /// Control to change date and time properties.
    /// </summary>
    public class DateTimePickerTypeControl : UITypeControl
    {
        /// <summary>
        /// Default Constructor. 
        /// </summary>
        public DateTimePickerTypeControl()
        {
            // The editor is named as "type, assembly", so it is resolved by name from the Startup
            // assembly.
            CustomUITypeEditor = typeof(Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.DateTimePickerInPlaceEditor).FullName +
                                 ", Startup";
            InitializeForwardProperties();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">The Context, in which the TypeDescriptor is working</param>
        /// <param name="typePrototype">The <see cref="System.Type">Type</see> the PropertyDescriptor describes.<BR>
        /// Usable for deviating properties of a property in earlier types.
        /// </param>
        /// <param name="propertyName">Name of the property described by the PropertyDescriptor</param>
        public DateTimePickerTypeControl(IContext context, Type typePrototype, string propertyName)
            : base(context, typePrototype, propertyName)
        {
            CustomUITypeEditor = typeof(Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace.DateTimePickerInPlaceEditor).FullName +
                                 ", Startup";
            InitializeForwardProperties();
        }

        /// <summary>
        /// Initializes the logical settings.
        /// </summary>
        public virtual void InitializeForwardProperties()
        {
            // The patterns are taken from the UI culture once, at construction. A later culture
            // change does not affect this instance. For en-US the result is "M/d/yyyy h:mm tt".
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentUICulture;
            string dateTimePattern = cultureInfo.DateTimeFormat.ShortDatePattern + " " +
                                     cultureInfo.DateTimeFormat.ShortTimePattern;
            Hashtable properties = new Hashtable();
            properties["EditMask"] = dateTimePattern;
            properties["EditFormatString"] = dateTimePattern;
            properties["DisplayFormatString"] = dateTimePattern;
            properties["UseMaskAsDisplayFormat"] = true;
            // The calendar's time part uses the time pattern alone.
            properties["CalendarTimeEditMask"] = cultureInfo.DateTimeFormat.ShortTimePattern;
            properties["CalendarTimeEditFormatString"] = cultureInfo.DateTimeFormat.ShortTimePattern;

            ForwardProperties = properties;
        }

        /// <summary>
        /// Convert the object data to a general date and time string using the CurrentUICulture.
        /// </summary>
        /// <param name="propertyValueSource">Property source value.</param>
        protected override string ObjectDataToString(object propertyValueSource)
        {
            // "g" is the general short date plus short time pattern of the UI culture.
            // Non-DateTime values and formatting failures fall back to the base conversion.
            string dateString = string.Empty;
            try
            {
                if (propertyValueSource is DateTime)
                {
                    dateString =
                        ((DateTime) propertyValueSource).ToString("g", CultureInfo.CurrentUICulture.DateTimeFormat);
                    if (dateString == null)
                    {
                        dateString = propertyValueSource?.ToString();
                    }
                }
                else
                {
                    dateString = base.ObjectDataToString(propertyValueSource);
                }
            }
            catch (NotSupportedException nse)
            {
                ErrorService.AddMessageToLogFile(this, nse);
                //Format has just failed. Call ToString instead.
                dateString = base.ObjectDataToString(propertyValueSource);
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
                //Other errors should not happen, but if yes, then we try to call ToString
                dateString = base.ObjectDataToString(propertyValueSource);
            }
            return dateString;
        }

        /// <summary>
        /// Adds the date part of the current value to the (normaly) time only value.
        /// </summary>
        /// <param name="newPropertyValue">The new property value.</param>
        /// <param name="oldPropertyValue">old property value.</param>
        protected override void PreprocessingPropertyValue(ref object newPropertyValue, object oldPropertyValue)
        {
            // Acts only when both values are DateTime. Otherwise the new value passes through
            // unchanged.
            if (newPropertyValue == null || oldPropertyValue == null)
            {
                return;
            }

            DateTime newDateTimeValue;
            DateTime oldDateTimeValue;
            var editDateTime = newPropertyValue;
            if (editDateTime is DateTime time)
            {
                newDateTimeValue = time;
                if (oldPropertyValue is DateTime time1)
                {
                    oldDateTimeValue = time1;
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
            //One of the two datetime representants is not a date, so copy the date part
            if (newDateTimeValue.Date != oldDateTimeValue.Date && newDateTimeValue.TimeOfDay == TimeSpan.Zero &&
                oldDateTimeValue.TimeOfDay != TimeSpan.Zero)
            {
                // Applies only when the new value has another date at midnight and the old value
                // has a non-zero time. The new date is kept and the old time of day is added.
                // Example: old day 5 at 14:30, new day 7 at 00:00, gives day 7 at 14:30. A
                // deliberate midnight on a new date is therefore replaced by the old time.
                var newDate = newDateTimeValue.Date;
                var oldTime = oldDateTimeValue.TimeOfDay;
                newPropertyValue = newDate.Add(oldTime);
            }
        }
    }
    #endregion
               
    #region DropDownControl
    /// <summary>
    /// Shows an control as Drop Down.
    /// </summary>
    public class DropDownControl : IDisposable
    {
        #region private members

        private UITypeEditorHost uiTypeEditorHost;
        #endregion

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public DropDownControl()
        {
            uiTypeEditorHost = new UITypeEditorHost();
        }

        /// <summary>
        /// Gets or sets the drop down.
        /// </summary>
        /// <value>The drop down.</value>
        public Control DropDown { get; set; }

        /// <summary>
        /// Host for the control.
        /// </summary>
        public UITypeEditorHost UITypeEditorHost => uiTypeEditorHost;

        /// <summary>
        /// Shows a control as drop down.
        /// </summary>
        /// <param name="location">Drop down location.</param>
        /// <param name="correct">The size of the drop down element.</param>
        /// <param name="ownerForm">Form on which the drop down element should be inserted.</param>
        public void ShowDropDown(Point location, Point correct, Form ownerForm)
        {
            // A SystemException from positioning or showing is logged and not rethrown. Other
            // exceptions propagate.
            try
            {
                if (uiTypeEditorHost == null)
                {
                    uiTypeEditorHost = new UITypeEditorHost();
                }
                //Set the correct position into the host.
                uiTypeEditorHost.Left = location.X;
                uiTypeEditorHost.Top = location.Y;
                // correct carries the size: X is the width and Y is the height.
                uiTypeEditorHost.Height = correct.Y;
                uiTypeEditorHost.Width = correct.X;
                //Add the control in the host.
                var control = DropDown;
                // With no DropDown the host is positioned but nothing is shown.
                if (control != null)
                {
                    uiTypeEditorHost.DropDownControl(control, ownerForm);
                }
            }
            catch (SystemException se)
            {
                //Catch SystemException. Otherwise it would crash.
                ErrorService.AddMessageToLogFile(this, se);
            }
        }

        /// <summary>
        /// Disposes all resources used by this class.
        /// </summary>
        void IDisposable.Dispose()
        {
            // The class owns DropDown and disposes it as well, so the control must not be reused
            // afterwards. Dispose is reachable only through IDisposable.
            DropDown?.Dispose();
            uiTypeEditorHost?.Dispose();
        }
    }
    #endregion
}
