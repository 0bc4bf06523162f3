/*
 * Binds a BitPattern64Control to a property adapter. It pushes the adapter's value and its enable,
 * read-only and browsable flags into the control, and hands user edits back to the base facade.
 * When an adapter is attached or its properties change, SetControlStateProperties and SetValue
 * copy adapter state into the control. SetValue raises m_IsCallFromSetValue while it writes
 * Control.Value, so the ValueChanged event that this write triggers is ignored rather than treated
 * as an edit. Only changes made while the flag is down reach ValidateSaveValue.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;

namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector
{
    internal sealed class BitPattern64ControlFacade : ControlFacade<BitPattern64Control>
    {
        public BitPattern64ControlFacade(BitPattern64Control pattern64Control)
            : base(pattern64Control)
        {
            // When the base was given no control, the constructor stops here, leaving all three
            // UseAdapter flags false and no ValueChanged handler attached.
            if (Control == null)
            {
                return;
            }
            // by default we want to use adaptor properties    
            UseAdapterBrowsable = true;
            UseAdapterEnable = true;
            UseAdapterReadOnly = true;

            Control.ValueChanged += Pattern64Control_ValueChanged;
        }

        /// <summary>
        /// Each UseAdapter flag decides whether SetControlStateProperties copies the matching
        /// adapter flag; clearing one leaves that control property to the caller.
        /// </summary>
        public bool UseAdapterBrowsable { get; set; }
        public bool UseAdapterEnable { get; set; }
        public bool UseAdapterReadOnly { get; set; }

        protected override void DetachControlEvents(BitPattern64Control control)
        {
            // Unsubscribes the handler added in the constructor, so the detached control no longer
            // reports edits to this facade.
            Control.ValueChanged -= Pattern64Control_ValueChanged;
            base.DetachControlEvents(control);
        }

        protected override void UpdateControlStateAfterPropertyChange(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Control state is refreshed before the base handling runs.
            SetControlStateProperties();
            base.UpdateControlStateAfterPropertyChange(sender, e);
        }

        protected override void UpdateControlValueFromPropertyAdapter(IPropertyAdapter adapter)
        {
            SetValue(Adapter.PropertyValue);
        }

        protected override void OnAdapterChanged(IPropertyAdapter oldAdapter, IPropertyAdapter newAdapter)
        {
            // The base runs first, so Adapter already refers to newAdapter when the control is
            // initialised below; with no new adapter the control is left unchanged.
            base.OnAdapterChanged(oldAdapter, newAdapter);
            if (Adapter != null)
            {
                //for initial setting of control properties which are not determined at the time 
                //when ControlFacade was created 
                //needed to work correctly!
                SetControlStateProperties();
                SetValue(Adapter.PropertyValue);
            }
        }

        /// <summary>
        /// True only while SetValue writes to the control; read by Pattern64Control_ValueChanged.
        /// </summary>
        private bool m_IsCallFromSetValue;

        private void Pattern64Control_ValueChanged(object sender, EventArgs e)
        {
            var item = Control.Value;

            // Writes made by SetValue come back through this event; skipping them keeps
            // adapter-driven updates from being passed to ValidateSaveValue as if they were edits.
            if (m_IsCallFromSetValue)
            {
                return;
            }

            ValidateSaveValue(item);
        }

        /// <summary>
        /// used to update control from the value of the property adapter
        /// </summary>
        /// <param name="value"></param>
        private void SetValue(object value)
        {
            // avoid event validation                                   
            m_IsCallFromSetValue = true;

            // value must be non-null because GetType is called on it; an exact BitPattern64 is
            // assigned directly, while any other type goes through the adapter's TypeConverter.
            if (value.GetType() == typeof(BitPattern64))
            {
                Control.Value = (BitPattern64)value;
            }
            else
            {
                // in EnumItem case
                var cultureinfo = System.Globalization.CultureInfo.CurrentCulture;
                ITypeDescriptorContext context = new PETypeDescriptorContext(null, Adapter);

                if (Adapter != null && Adapter.TypeConverter != null)
                {
                    var tpConv = Adapter.TypeConverter;
                    // If there is no converter, or it cannot produce a BitPattern64, the control
                    // keeps its previous value.
                    if (tpConv.CanConvertTo(context, typeof(BitPattern64)))
                    {
                        Control.Value = (BitPattern64)tpConv.ConvertTo(context, cultureinfo, value, typeof(BitPattern64));
                    }
                }
            }

            m_IsCallFromSetValue = false;
        }

        private void SetControlStateProperties()
        {
            if (UseAdapterEnable)
            {
                Control.Enabled = Adapter.Enable;
            }

            if (UseAdapterReadOnly)
            {
                Control.ReadOnly = Adapter.ReadOnly;
            }

            if (UseAdapterBrowsable)
            {
                Control.Visible = Adapter.Browsable;
            }
        }
    }
}
