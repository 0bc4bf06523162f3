/*
 * Holds design-time type converters for the editors. The two PickImage converters offer a
 * drop-down list of strings taken from the items of the PickImage being edited: the base class
 * lists each item's Description, and the subclass lists each item's Value by overriding the single
 * getVal hook. LookUpColumnInfoTypeConverter turns a LookUpColumnInfo into an InstanceDescriptor.
 * It picks the shortest constructor that can rebuild the column from the properties that differ
 * from their defaults.
 */
namespace DevExpress.XtraEditors.TypeConverters
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using DevExpress.Utils;
	using DevExpress.XtraEditors.Controls;
	using System.Reflection;
	using System.ComponentModel.Design.Serialization;

	public class PickImageItemsDescriptionsTypeConverter : StringConverter {
		/// <summary>
		/// Hook that gives the string listed for one item; returning null leaves that item out of
		/// the list.
		/// </summary>
		protected virtual string getVal(PickImageItem pii) {
			if(pii == null) return null;
			return pii.Description.ToString();
		}
		/// <summary>
		/// A list is offered only when the object being edited is a PickImage; any other instance
		/// gets no standard values.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return context.Instance is PickImage;
		}
		/// <summary>
		/// Collects the non-null getVal results in item order into a compacted array. Returns null
		/// when the instance is not a PickImage, when it has no items, or when every item yields
		/// null.
		/// </summary>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			PickImage pi = context.Instance as PickImage;
			if(pi != null) {
				string[] strs = new string[pi.Properties.Items.Count];
				int ind = 0, i = 0;
				string val = null;
				// ind counts only the kept strings, so after the loop strs may have unused
				// trailing slots.
				for(i = 0; i < pi.Properties.Items.Count; i++) {
					val = getVal(pi.Properties.Items[i]);
					if(val != null) {
						strs[ind] = val;
						ind++;
					}
				}
				string[] tmp;
				if(ind > 0) {
					tmp = new string[ind];
					// Only the first ind slots of strs hold values, so just those are copied into
					// tmp.
					Array.Copy(strs, tmp, ind);
					return new TypeConverter.StandardValuesCollection(tmp);
				}
			}
			return null;
		}
	}
	public class PickImageItemsValuesTypeConverter : PickImageItemsDescriptionsTypeConverter {
		protected override string getVal(PickImageItem pii) {
			// Items with no Value are skipped here, whereas the base version lists every non-null
			// item.
			if(pii == null || pii.Value == null) return null;
			return pii.Value.ToString();
		}
	}
	/// <summary>
	/// Lets a LookUpColumnInfo be written out as a constructor call by reporting InstanceDescriptor
	/// as a supported target.
	/// </summary>
	public sealed class LookUpColumnInfoTypeConverter : ExpandableObjectConverter {
		public override bool CanConvertTo (ITypeDescriptorContext context, Type destinationType) {
			if (destinationType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo (context, destinationType);
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (destinationType == null)
				throw new ArgumentNullException ("destinationType");
			if (destinationType == typeof (System.ComponentModel.Design.Serialization.InstanceDescriptor)) {
				// Assumes value is a LookUpColumnInfo; any other object makes this cast throw.
				LookUpColumnInfo lColumn = (LookUpColumnInfo)value;
				ConstructorInfo constr = null;
				int constrId = 0;
				object[] propValues = null;
				// Each property that differs from its default sets one bit: FieldName 1, Width
				// other than 5 sets 2, Caption 4, FormatType 8, FormatString 16, Visible false 32.
				if(lColumn.FieldName != "") { constrId = constrId | 1; }
				if(lColumn.Width != 5) { constrId = constrId | 2; }
				if(lColumn.Caption != "") { constrId = constrId | 4; }
				if(lColumn.FormatType != FormatType.None) { constrId = constrId | 8; }
				if(lColumn.FormatString != "") { constrId = constrId | 16; }
				if(lColumn.Visible == false) { constrId = constrId | 32; }
				// Only the bit patterns that match a constructor overload get a short form. For
				// example FieldName "Id" plus a Caption, with Width 5, gives 1|4 = 5, which is not
				// a listed case and so uses the full six-argument constructor.
				switch(constrId) {
					case 0:		// ()
						constr = typeof(LookUpColumnInfo).GetConstructor(new Type[]{});
						propValues = null;
						break;
					case 1:		// (System.String)
						constr = typeof(LookUpColumnInfo).GetConstructor(new Type[]{typeof(System.String)});
						propValues = new object[]{lColumn.FieldName};
						break;
					case 2:		// (System.Integer32)
						constr = typeof(LookUpColumnInfo).GetConstructor(new Type[]{typeof(System.Int32)});
						propValues = new object[]{lColumn.Width};
						break;
					case 3:		// (System.String, Sytem.Integer32)
						constr = typeof(LookUpColumnInfo).GetConstructor(new Type[]{typeof(System.String), typeof(System.Int32)});
						propValues = new object[]{lColumn.FieldName, lColumn.Width};
						break;
					case 7:		// (System.String, System.Integer32, System.String)
						constr = typeof(LookUpColumnInfo).GetConstructor(new Type[]{typeof(System.String), typeof(System.Int32), typeof(System.String)});
						propValues = new object[]{lColumn.FieldName, lColumn.Width, lColumn.Caption};
						break;
					case 15:		// (System.String, System.Integer32, System.String, FormatType)
						constr = typeof(LookUpColumnInfo).GetConstructor(new Type[]{typeof(System.String), typeof(System.Int32), typeof(System.String), typeof(DevExpress.XtraEditors.Controls.LookUpFormatType)});
						propValues = new object[]{lColumn.FieldName, lColumn.Width, lColumn.Caption, lColumn.FormatType};
						break;
					case 31:		// (System.String, System.Integer32, System.String, FormatType, System.String)
						constr = typeof(LookUpColumnInfo).GetConstructor(new Type[]{typeof(System.String), typeof(System.Int32), typeof(System.String), typeof(DevExpress.XtraEditors.Controls.LookUpFormatType), typeof(System.String)});
						propValues = new object[]{lColumn.FieldName, lColumn.Width, lColumn.Caption, lColumn.FormatType, lColumn.FormatString};
						break;
					// 39 is 1+2+4+32: field name, width, caption and hidden, with default format
					// settings.
					case 39:		// (System.String, System.Integer32, System.String, System.Boolean)
						constr = typeof(LookUpColumnInfo).GetConstructor(new Type[]{typeof(System.String), typeof(System.Int32), typeof(System.String), typeof(System.Boolean)});
						propValues = new object[]{lColumn.FieldName, lColumn.Width, lColumn.Caption, lColumn.Visible};
						break;
					default:		// (System.String, System.Integer32, System.String, FormatType, System.String, System.Boolean)
						constr = typeof(LookUpColumnInfo).GetConstructor(new Type[]{typeof(System.String), typeof(System.Int32), typeof(System.String), typeof(DevExpress.XtraEditors.Controls.LookUpFormatType), typeof(System.String), typeof(System.Boolean)});
						propValues = new object[]{lColumn.FieldName, lColumn.Width, lColumn.Caption, lColumn.FormatType, lColumn.FormatString, lColumn.Visible};
						break;
				}
				// If reflection finds no matching constructor, the value falls through to the base
				// conversion instead of producing a descriptor.
				if(constr != null)
					return new InstanceDescriptor (constr, propValues) ;
			}
			return base.ConvertTo (context, culture, value, destinationType);
		}
	}
}
