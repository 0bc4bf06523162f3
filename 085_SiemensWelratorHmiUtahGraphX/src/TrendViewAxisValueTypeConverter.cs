namespace Siemens.Welrator.Hmi.Utah.GraphX
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.InteropServices;

    // Reference files
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditors;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
    using Siemens.Welrator.Hmi.Utah.GraphX.Render;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;

    /// <summary>
    /// Converts the Default TypeConverter of the Trend View for
    /// selecting a tag or typing a value as text in a inplace 
    /// dropdown control.
    /// 
    /// See Help for more.
    /// </summary>
    public class TrendViewAxisValueTypeConverter : HmiObjectHandleTypeConverter
    {
        #region Constructor
        /// <summary>
        /// TrendViewAxisValueTypeConverter
        /// </summary>
        public TrendViewAxisValueTypeConverter()
            : base(TypeResolver.Tag)
        {

        }

        #endregion

        #region ITypeConverter

        /// <summary>
        /// CanConvertFrom
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Both conversion directions accept the same set of source types, so anything this
            // converter produces can be fed back to it.
            if (sourceType == typeof(string))
            {
                return true;
            }

            if (sourceType == typeof(HmiObjectHandle))
            {
                return true;
            }

            if (sourceType == typeof(IHmiObject))
            {
                return true;
            }

            if (sourceType == TypeResolver.ConstValue)
            {
                return true;
            }

            if (sourceType == typeof(Siemens.Welrator.Hmi.Utah.Tag.IHmiConstValue))
            {
                return true;
            }

            if (sourceType == TypeResolver.Tag)
            {
                return true;
            }

            if (sourceType == typeof(Utah.Tag.IHmiTag))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }


        /// <summary>
        /// CanConvertTo
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            if (destinationType == typeof(HmiObjectHandle))
            {
                return true;
            }

            if (destinationType == typeof(IHmiObject))
            {
                return true;
            }

            if (destinationType == TypeResolver.ConstValue)
            {
                return true;
            }

            if (destinationType == typeof(Siemens.Welrator.Hmi.Utah.Tag.IHmiConstValue))
            {
                return true;
            }

            if (destinationType == TypeResolver.Tag)
            {
                return true;
            }

            if (destinationType == typeof(Utah.Tag.IHmiTag))
            {
                return true;
            }


            return base.CanConvertTo(context, destinationType);
        }


        /// <summary>
        /// ConvertFrom
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture,
                                                    object value)
        {
            // standard typeconverter: if the value is an ITypeConvertTo
            // object, then ask the object to convert it to the applicable type list.
            if (value is IHmiTypeConvertTo)
            {
                string typeToSelect;
                // The applicable type list comes from the base converter, which was built for the
                // tag type; the object decides whether it can become one of those types.
                IList types = base.GetApplicableTypes(context, out typeToSelect);

                IHmiTypeConvertTo convertTo = value as IHmiTypeConvertTo;
                if (convertTo.CanConvertTo(context, types))
                {
                    return convertTo.ConvertTo(context, types);
                }
            }

            if (value is HmiObjectHandle)
            {
                HmiObjectHandle handle = (HmiObjectHandle)value;

                // Const and Tag can be handled
                if ((handle.HmiType == TypeResolver.ConstValue)
                    || (handle.HmiType == TypeResolver.Tag))
                {
                    return value;
                }
            }
            else if (value is string)
            {
                // return HmiObjectHandle.Empty if undefined string is typed
                string undefined = this.GetUndefinedString(context);
                // An empty undefined text is skipped here, so an empty input string is not taken
                // as a request to clear the value.
                if (string.Empty != undefined)
                {
                    if ((string)value == undefined)
                    {
                        return HmiObjectHandle.Empty;
                    }
                }

                // at Tag or ConstValue use standard functionality
                HmiObjectHandle handle;
                // The base converter resolves the text to an existing tag by name; no handle (null)
                // means no match, taken as the empty handle, and the text is then treated as a
                // constant or a new tag.
                handle = (HmiObjectHandle)(base.ConvertFrom(context, culture, value) ?? HmiObjectHandle.Empty);

                // check if value is empty -> this means new ConstValue
                if (handle == HmiObjectHandle.Empty)
                {
                    // UtahContext is only valid after SetUtahContext, so this call must come
                    // before the null check and the service lookup.
                    base.SetUtahContext(context);

                    if (UtahContext != null)
                    {
                        // check if context an string value is there
                        if (context != null && ((string)value) != string.Empty)
                        {
                            IManagerHost manager = UtahContext.GetService(typeof(IManagerHost)) as IManagerHost;

                            // if the value is not a real number -> try to create new ConstValue
                            double dblValue;
                            string val = (string)value;
                            // The text is parsed in the UI culture because that is how ConvertTo
                            // shows constants; with German settings "1,5" parses as 1.5.
                            if (!double.TryParse(val, NumberStyles.Float, CultureInfo.CurrentUICulture, out dblValue))
                            {
                                //also try to create new Tag with this name
                                if (!TypeResolver.IsConstValue(GetSelectedHmiType(context)))
                                {
                                    IHmiObjects tagManager = manager != null ? manager[TypeResolver.Tag] : null;
                                    IHmiObject pRefObject = this.RefObject(context);

                                    if (tagManager != null && pRefObject != null)
                                    {
                                        HmiObjectHandle parent = tagManager.GetNearestParent(pRefObject);
                                        IHmiObject pObj = tagManager.CreateHmiObject(parent, val, null,
                                                                CopyOptions.TopLevel, Guid.Empty, null);
                                        // This leaves early, so non-numeric text never reaches the
                                        // const-value code below.
                                        return pObj != null ? pObj.Handle : HmiObjectHandle.Empty;
                                    }
                                }
                            }
                            // if the value contains a numeric value, ensure to set this value as the var value
                            // when creating a new ConstValue
                            else
                            {
                                // The number is stored in invariant form, so 1.5 is saved as "1.5"
                                // whatever the UI culture, and ConvertTo parses it back with
                                // InvariantCulture.
                                val = dblValue.ToString(CultureInfo.InvariantCulture);
                            }

                            IHmiObject pVar = null;

                            // check if a const value value was already set
                            // in this case, there should not be a new const value
                            // but we should use the existing const value

                            // in XP no default const value will be set
                            // but the empty handle can be used for the internal value as well
                            try
                            {
                                // An existing const value on the property is reused, so retyping a
                                // number does not create a new const object each time.
                                PropertyDescriptor pD = context.PropertyDescriptor;
                                if (pD != null)
                                {
                                    object subValue = pD.GetValue(context.Instance);
                                    if (subValue is HmiObjectHandle)
                                    {
                                        if (((HmiObjectHandle)subValue).HmiType == TypeResolver.ConstValue)
                                        {
                                            HmiObjectHandle varHandle = (HmiObjectHandle)subValue;

                                            // also empty handles are fine
                                            if (varHandle != HmiObjectHandle.Empty)
                                            {
                                                pVar = varHandle.GetHmiObject(UtahContext);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (System.SystemException /*ignore this exception */)
                            {
                            }

                            // CreateHmiObject() can return null if Value can't be converted
                            if (pVar == null && manager != null)
                            {
                                IHmiObjects constManager = manager[TypeResolver.ConstValue];

                                if (constManager != null)
                                {
                                    // The new const value is created under the edited object's
                                    // handle when there is one, otherwise with an empty parent
                                    // handle.
                                    if (context.Instance is IHmiObject)
                                        pVar = constManager.CreateHmiObject(((IHmiObject)context.Instance).Handle);
                                    else
                                        pVar = constManager.CreateHmiObject(HmiObjectHandle.Empty);

                                }
                            }

                            // If no const value could be created or found, the empty handle from
                            // the base converter is returned.
                            if (pVar != null && pVar is Siemens.Welrator.Hmi.Utah.Tag.IHmiConstValue)
                            {
                                ((Siemens.Welrator.Hmi.Utah.Tag.IHmiConstValue)pVar).InternalValue = val;
                                handle = pVar.Handle;
                            }
                        }
                    }
                }

                return handle;
            }

            // if value is an hmi object
            if (value is IHmiObject)
            {
                IHmiObject hmiObject = value as IHmiObject;
                if (hmiObject != null)
                {
                    if (hmiObject.HmiType == TypeResolver.ConstValue || hmiObject.HmiType == TypeResolver.Tag)
                    {
                        return hmiObject.Handle;
                    }
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Returns the HMI object behind the instance's site, or null when the instance is not a
        /// sited component or the site is not an IUtahSite.
        /// </summary>
        private IHmiObject RefObject(ITypeDescriptorContext context)
        {
            IHmiObject pRefObject = null;
            IComponent component = context.Instance as IComponent;
            if (component != null && component.Site != null)
            {
                IUtahSite utahSite = component.Site as IUtahSite;
                if (utahSite != null)
                    pRefObject = utahSite.HmiObject;
            }

            return pRefObject;

        }

        /// <summary>
        /// ConvertTo
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                                            Type destinationType)
        {
            if (value is HmiObjectHandle)
            {
                HmiObjectHandle handle = (HmiObjectHandle)value;

                // A handle asked for as a handle is returned as is, even when it is empty, without
                // resolving it.
                if (destinationType == typeof(HmiObjectHandle))
                {
                    return value;
                }
                else if (handle != HmiObjectHandle.Empty)
                {
                    base.SetUtahContext(context);
                    if (UtahContext != null)
                    {
                        IHmiObject heap = handle.GetHmiObject(UtahContext);

                        if (heap != null)
                        {
                            if ((destinationType == typeof(IHmiObject)) ||
                                (destinationType == TypeResolver.ConstValue) ||
                                (destinationType == typeof(Siemens.Welrator.Hmi.Utah.Tag.IHmiConstValue)) ||
                                (destinationType == TypeResolver.Tag) ||
                                (destinationType == typeof(Utah.Tag.IHmiTag))
                               )
                            {
                                return heap;
                            }
                            else if (destinationType == typeof(string))
                            {
                                // Const values are shown as their number and tags as their name;
                                // an empty handle falls through to the base converter.
                                if (handle.HmiType == TypeResolver.ConstValue)
                                {
                                    if (heap is Siemens.Welrator.Hmi.Utah.Tag.IHmiConstValue)
                                    {
                                        // show double value as current UI language because of the xaml too
                                        string val = ((Siemens.Welrator.Hmi.Utah.Tag.IHmiConstValue)heap).InternalValue;
                                        double dblValue;
                                        // Stored text is invariant; it is shown in the UI culture
                                        // to match parsing in ConvertFrom, so "1.5" appears as
                                        // "1,5" under a comma culture. Text that is not a number
                                        // is shown unchanged.
                                        if (double.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out dblValue))
                                        {
                                            val = dblValue.ToString(CultureInfo.CurrentUICulture);
                                        }
                                        return val;
                                    }

                                    return string.Empty;
                                }
                                else if (handle.HmiType == TypeResolver.Tag)
                                {
                                    return heap.Name;
                                }
                            }

                        }
                    }
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        #endregion


    }
}
