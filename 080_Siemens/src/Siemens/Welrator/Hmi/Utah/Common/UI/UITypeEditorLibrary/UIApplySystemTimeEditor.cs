using System.Globalization;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Tag;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Reset-Action for DateTimeValues
    /// </summary>
    public class UIApplySystemTimeEditor : HmiUITypeEditor
    {
        #region Construction

        /// <summary>
        /// CTor for UIApplySystemTimeEditor
        /// </summary>
        public UIApplySystemTimeEditor()
        {
            // The modal style means the grid shows a button; pressing it stamps the time directly
            // without opening any editor control.
            editStyle = UITypeEditorEditStyle.Modal;
            borderStyle = BorderStyle.None;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Required. Overridden edit value to show control
        /// </summary>
        /// <param name="typeContext">Object containing additional information about
        /// the context</param>
        /// <param name="provider">Provides a connection between the property grid and the
        /// UITypeEditor so that the editor can send notification to the PropertyGrid
        /// </param>
        /// <param name="value">Current value of the object</param>
        public override object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
        {
            // On any other data type the incoming value is returned unchanged, so the button is a
            // no-op there.
            newValue = value;
            if (IsDateTime(typeContext))
            {
                // The invariant culture keeps the stamped string independent of the engineer's
                // regional settings, so it can be parsed back the same way everywhere.
                newValue = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            }
            return newValue;
        }

        /// <summary>
        /// True only when the edited instance supplies an IDataTypeInfoService reporting DateTime,
        /// TimeOfDay or Date; a null context or a missing service yields false.
        /// </summary>
        private bool IsDateTime(ITypeDescriptorContext context)
        {
            bool result = false;
            if (context != null && context.Instance is IServiceProvider)
            {
                // get the ServiceProvider
                IDataTypeInfoService serviceProvider = ((IServiceProvider)context.Instance).GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
                if (serviceProvider != null)
                {
                    // only Date and Time are allowed to set
                    InternalDataTypes internalType = (InternalDataTypes)serviceProvider.InternalDataType;
                    if (   internalType == InternalDataTypes.DateTime
                        || internalType == InternalDataTypes.TimeOfDay
                        || internalType == InternalDataTypes.Date)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
