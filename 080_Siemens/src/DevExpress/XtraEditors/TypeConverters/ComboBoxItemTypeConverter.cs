/*
 * Lets the designer serialize a ComboBoxItem as a constructor call. ConvertTo uses the string
 * constructor when the item has a non-empty Description and the parameterless one otherwise. Other
 * target types, or a constructor that cannot be found, fall through to ExpandableObjectConverter.
 */
namespace DevExpress.XtraEditors.TypeConverters {
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.ComponentModel.Design.Serialization;
	using System.Reflection;
	using System.Windows.Forms;
	using DevExpress.XtraEditors.Controls;

	public sealed class ComboBoxItemTypeConverter : ExpandableObjectConverter {
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if(destinationType == typeof(InstanceDescriptor)) {
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {			
			if(destinationType == null) {
				throw new ArgumentNullException("destinationType");
			}
			if(destinationType == typeof(InstanceDescriptor)) {
				// The cast throws InvalidCastException when value is not a ComboBoxItem.
				DevExpress.XtraEditors.Controls.ComboBoxItem cbi = (DevExpress.XtraEditors.Controls.ComboBoxItem)value;
				ConstructorInfo cInfo;
				object[] cInfoParams;
			
				// A null or empty description counts as unset, so the item is rebuilt with the
				// parameterless constructor.
				if(cbi.Description != null && cbi.Description.ToString() != "") {
					cInfo = typeof(DevExpress.XtraEditors.Controls.ComboBoxItem).GetConstructor(new Type[] {typeof(string)});
					cInfoParams = new object[] {cbi.Description};
				}
				else {
					cInfo = typeof(DevExpress.XtraEditors.Controls.ComboBoxItem).GetConstructor(new Type[] {});
					cInfoParams = null;
				}
				if(cInfo != null) {
					return new InstanceDescriptor(cInfo, cInfoParams);
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
