/*
 * Lets the designer serialize a PickImageItem as a call to its constructor. ConvertTo returns an
 * InstanceDescriptor for the overload that takes description, value and image index. Other target
 * types, or a constructor that cannot be found, fall through to ExpandableObjectConverter.
 */
namespace DevExpress.XtraEditors.TypeConverters {
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.ComponentModel.Design.Serialization;
	using System.Reflection;
	using System.Windows.Forms;
	using DevExpress.XtraEditors.Controls;

	public sealed class PickImageItemTypeConverter : ExpandableObjectConverter {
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
				// The cast throws InvalidCastException when value is not a PickImageItem.
				DevExpress.XtraEditors.Controls.PickImageItem cbi = (DevExpress.XtraEditors.Controls.PickImageItem)value;
				ConstructorInfo cInfo = null;
				int mask = 0;
				object[] cInfoParams = null;
				// With mask fixed at 7, the switch selects the three-argument (string, object,
				// int) constructor. Description, value and image index are therefore all written,
				// whatever their values.
				mask = 7;
				// The cases follow the same bit scheme: 1 is description, 2 is value and 4 is
				// image index.
				switch(mask) {
					case 0 : cInfo = typeof(DevExpress.XtraEditors.Controls.PickImageItem).GetConstructor(new Type[] {});
							 cInfoParams = null;
							 break;
					case 1 : cInfo = typeof(DevExpress.XtraEditors.Controls.PickImageItem).GetConstructor(new Type[] {typeof(string)});
							 cInfoParams = new object[] {cbi.Description};
							 break;
					case 2 : cInfo = typeof(DevExpress.XtraEditors.Controls.PickImageItem).GetConstructor(new Type[] {typeof(object)});
							 cInfoParams = new object[] {cbi.Value};
							 break;
					case 3 : cInfo = typeof(DevExpress.XtraEditors.Controls.PickImageItem).GetConstructor(new Type[] {typeof(string), typeof(object)});
							 cInfoParams = new object[] {cbi.Description, cbi.Value};
							 break;
					case 4 : cInfo = typeof(DevExpress.XtraEditors.Controls.PickImageItem).GetConstructor(new Type[] {typeof(int)});
							 cInfoParams = new object[] {cbi.ImageIndex};
							 break;
					case 5 : cInfo = typeof(DevExpress.XtraEditors.Controls.PickImageItem).GetConstructor(new Type[] {typeof(string), typeof(int)});
							 cInfoParams = new object[] {cbi.Description, cbi.ImageIndex};
							 break;
					case 6 : cInfo = typeof(DevExpress.XtraEditors.Controls.PickImageItem).GetConstructor(new Type[] {typeof(object), typeof(int)});
							 cInfoParams = new object[] {cbi.Value, cbi.ImageIndex};
							 break;
					case 7 : cInfo = typeof(DevExpress.XtraEditors.Controls.PickImageItem).GetConstructor(new Type[] {typeof(string), typeof(object), typeof(int)});
							 cInfoParams = new object[] {cbi.Description, cbi.Value, cbi.ImageIndex};
							 break;
				}
				 
				// Constructors are looked up on PickImageItem itself, not on the runtime type, so
				// a derived item is written as a base PickImageItem.
				if(cInfo != null) {
					return new InstanceDescriptor(cInfo, cInfoParams);
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
