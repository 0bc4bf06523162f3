/*
 * Supplies designer type converters for bars, dock controls, dock windows, shortcuts and
 * paint-style names. Bar and shortcut values are turned into InstanceDescriptors, so generated
 * code rebuilds them through a matching public constructor. Where no constructor is found, the
 * value falls back to the base converter. The two component converters filter the property grid:
 * dock controls by property name, and dock windows by category. The shortcut converter offers a
 * cached list of standard shortcuts, and the paint-style converter lists the names of the editing
 * BarManager's styles.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using DevExpress.XtraBars.Controls;
using DevExpress.XtraBars.Customization.Helpers;
using System.ComponentModel.Design.Serialization;
using DevExpress.Utils;
using DevExpress.XtraBars.Design;

namespace DevExpress.XtraBars.TypeConverters {
	public sealed class BarTypeConverter : ExpandableObjectConverter {		
  	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
      if(destinationType == typeof(InstanceDescriptor)) return true;
	    return base.CanConvertTo (context, destinationType);
  	}
  
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if(destinationType == null) throw new ArgumentNullException("destinationType"); 
			// Only Bar values get a descriptor; any other value or target type goes to the base
			// converter.
			if(destinationType == typeof(InstanceDescriptor) && value is Bar) {
			  Bar bar = (Bar)value;
			  ConstructorInfo ci;
			  // The 13-argument overload with an Image is used only when a background image is
			  // set; otherwise the 12-argument one is used. In both, FloatLocation and FloatSize
			  // are packed into one Rectangle, and DockRow and DockCol into a Point with X as row
			  // and Y as column.
			  if(bar.BackgroundImage != null) {
				  ci = typeof(Bar).GetConstructor(new Type[] {
						typeof(BarManager), typeof(string), typeof(BarDockStyle), typeof(BarOptionFlags), typeof(Rectangle), 
						typeof(LinksInfo), typeof(Point), typeof(int), typeof(BarCanDockStyle), typeof(Color), 
						typeof(Image), typeof(int), typeof(int)});
				  if(ci != null) {
            return new InstanceDescriptor(ci, new object[] { 
							bar.Manager, bar.BarName, bar.DockStyle, bar.Options, new Rectangle(bar.FloatLocation, bar.FloatSize),
							bar.LinksPersistInfo, new Point(bar.DockRow, bar.DockCol), bar.Offset, bar.CanDockStyle, bar.BackColor,
							bar.BackgroundImage, bar.BarItemHorzIndent, bar.BarItemVertIndent} );
				  }
			  }
			  else {
				  ci = typeof(Bar).GetConstructor(new Type[] {
						typeof(BarManager), typeof(string), typeof(BarDockStyle), typeof(BarOptionFlags), typeof(Rectangle), 
						typeof(LinksInfo), typeof(Point), typeof(int), typeof(BarCanDockStyle), typeof(Color), 
						typeof(int), typeof(int)});
				  if(ci != null) {
					  return new InstanceDescriptor(ci, new object[] { 
							bar.Manager, bar.BarName, bar.DockStyle, bar.Options, new Rectangle(bar.FloatLocation, bar.FloatSize),
							bar.LinksPersistInfo, new Point(bar.DockRow, bar.DockCol), bar.Offset, bar.CanDockStyle, bar.BackColor,
							bar.BarItemHorzIndent, bar.BarItemVertIndent} );
				  }
			  }
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	public sealed class BarDockControlTypeConverter : ComponentConverter {
		/// <summary>
		/// Only properties whose Name appears in this array survive GetProperties.
		/// </summary>
		public static string[] validProp = new string[] { "BackColor", "BackgroundImage" };
    public BarDockControlTypeConverter(Type type) :  base(type) { }

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
			PropertyDescriptorCollection props = base.GetProperties (context, value, attributes);
      PropertyDescriptorCollection newCol = new PropertyDescriptorCollection(null);
      // Walks backwards, so the kept properties appear in reverse of the base collection's order.
      for(int n = props.Count - 1; n >= 0; n --) {
        PropertyDescriptor prop = props[n];
        if(Array.IndexOf(validProp, prop.Name) != -1) newCol.Add(prop);
      }
      return newCol;
		}
	}


  public sealed class DockWindowTypeConverter : ComponentConverter {
    public static string[] validCategories = new string[] { "DockWindow", "Appearance" };
    public DockWindowTypeConverter(Type type) :  base(type) { }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
      PropertyDescriptorCollection props = base.GetProperties (context, value, attributes);
      PropertyDescriptorCollection newCol = new PropertyDescriptorCollection(null);
      for(int n = props.Count - 1; n >= 0; n --) {
        PropertyDescriptor prop = props[n];
        // Design-time-only properties are kept whatever their category; others must be in
        // DockWindow or Appearance.
        if(prop.DesignTimeOnly || Array.IndexOf(validCategories, prop.Category) != -1) newCol.Add(prop);
      }
      return newCol;
    }
  }

	public class BarShortcutTypeConverter : TypeConverter {
    static StandardValuesCollection keysList;
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if(destinationType == typeof(InstanceDescriptor)) return true;
			if(destinationType == typeof(BarShortcut)) return true;
	    return base.CanConvertTo (context, destinationType);
    }
    
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if(destinationType == null) throw new ArgumentNullException("destinationType"); 
			// Converting a shortcut to BarShortcut returns the same object.
			if(destinationType == typeof(BarShortcut) && value is BarShortcut) return value as BarShortcut;
			if(destinationType == typeof(InstanceDescriptor) && value is BarShortcut) {
				BarShortcut shortcut = (BarShortcut)value;
				// A shortcut with IsExist false gets no constructor call and is handled by the
				// base converter.
				if(!shortcut.IsExist) return base.ConvertTo(context, culture, value, destinationType);
				ConstructorInfo ci;
				// Uses the two-key constructor when a second key is set. If that constructor is
				// missing, the code falls through to the one-key form and drops SecondKey.
				if(shortcut.SecondKey != Keys.None) {
					ci = typeof(BarShortcut).GetConstructor(new Type[] { typeof(Keys), typeof(Keys) });
					if(ci != null) {
						return new InstanceDescriptor(ci, new object[] { shortcut.Key, shortcut.SecondKey } );
					}
				}
				ci = typeof(BarShortcut).GetConstructor(new Type[] { typeof(Keys) });
				if(ci != null) {
					return new InstanceDescriptor(ci, new object[] { shortcut.Key } );
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
      return KeysList;
    } 

    /// <summary>
    /// Built on first access and then reused by every instance of this converter.
    /// </summary>
    public static StandardValuesCollection KeysList 
    {
      get {
        if(keysList != null) return keysList;
        keysList = CreateList();
        return keysList;
      }
    }

    /// <summary>
    /// The order is BarShortcut.Empty, then the string "(custom)", then one BarShortcut for each
    /// Shortcut enum member except None, in the order that reflection returns the fields.
    /// </summary>
    static StandardValuesCollection CreateList() {
      ArrayList arr = new ArrayList();
      arr.Add(BarShortcut.Empty);
      arr.Add("(custom)");
      foreach(FieldInfo fi in typeof(Shortcut).GetFields()) {
        // Enum members are public static fields; the filter skips the special-name instance field
        // that holds the underlying value.
        if(!fi.IsSpecialName && fi.IsStatic) {
          Shortcut sc = (Shortcut)fi.GetValue(null);
          if(sc != Shortcut.None) {
            arr.Add(new BarShortcut(sc));
          }
        }
      }
      return new StandardValuesCollection(arr);
    }
	}

  public class PaintStyleNameTypeConverter : TypeConverter {
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			// Returns null instead of a list when there is no context, or when the edited instance
			// is not a BarManager.
			if(context == null || context.Instance == null) return null;
			ArrayList list = new ArrayList();
			BarManager manager = context.Instance as DevExpress.XtraBars.BarManager;
			if(manager == null) return null;
			foreach(DevExpress.XtraBars.Styles.BarManagerPaintStyle style in manager.PaintStyles) list.Add(style.Name);
      return new StandardValuesCollection(list);
    } 
}
}
