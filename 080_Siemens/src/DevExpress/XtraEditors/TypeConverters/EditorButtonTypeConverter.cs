/*
 * Turns an EditorButton into an InstanceDescriptor so the designer can write it as a constructor
 * call. ConvertTo sets one bit for each property that differs from its default, then picks the
 * constructor overload matching those bits. Caption, side, kind and glyph image each have short
 * overloads for their combinations; any other changed property selects the full eleven-argument
 * overload. Constructors are looked up on the runtime type of the value.
 */
namespace DevExpress.XtraEditors.TypeConverters {
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.ComponentModel.Design.Serialization;
	using System.Reflection;
	using System.Drawing;
	using System.Windows.Forms;
	using DevExpress.XtraEditors.Controls;

	public sealed class EditorButtonTypeConverter : ExpandableObjectConverter {
		public EditorButtonTypeConverter() {}
		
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
				DevExpress.XtraEditors.Controls.EditorButton eb = (DevExpress.XtraEditors.Controls.EditorButton)value;
				// Using the runtime type means a derived button class is written with its own
				// constructor of the same signature.
				Type type = value.GetType();
				ConstructorInfo cInfo = null;
				// Bits 1, 2, 4 and 8 stand for caption, IsLeft, Kind and glyph image; bits 16 to
				// 1024 stand for width, glyph alignment, shortcut, font, fore colour, back colour
				// and border style.
				int mask = 0;					
				object[] cInfoParams = null;
				Image image = null;
				if(eb.Caption != "") {
					mask |= 1;
				}
				if(eb.IsLeft) {
					mask |= 2;
				}
				if(eb.Kind != ButtonPredefines.Ellipsis) {
					mask |= 4;
				}
				// The image counts only for Glyph buttons; in other cases image stays null, even
				// in the full overload.
				if(eb.Image != null && eb.Kind == ButtonPredefines.Glyph) {
					mask |= 8;
					image = eb.Image;
				}
				if(eb.Width != -1) {
					mask |= 16;
				}
				if(eb.GlyphAlignment != HorizontalAlignment.Center) {
					mask |= 32;
				}
				if(eb.Shortcut != Keys.None) {
					mask |= 64;
				}
				// The font counts as changed when its name, size or style differs from
				// Control.DefaultFont.
				if(eb.Font.Name != Control.DefaultFont.Name || eb.Font.Size != Control.DefaultFont.Size || eb.Font.Style != Control.DefaultFont.Style) {
					mask |= 128;
				}
				if(eb.ForeColor != SystemColors.WindowText) {
					mask |= 256;
				}
				if(!eb.BackColor.IsEmpty) {
					mask |= 512;
				}
				if(eb.BorderStyle != DevExpress.XtraEditors.Controls.BorderStyles.Default) {
					mask |= 1024;
				}
				// Values 0 to 15 combine only the first four bits. For example, a captioned left
				// button gives 1 | 2 = 3, which selects (string, bool). A set Width adds 16, which
				// lands in the default branch.
				switch(mask) {
					case 0: cInfo = type.GetConstructor(new Type[] {});
						cInfoParams = null;
						break;
					case 1: cInfo = type.GetConstructor(new Type[] {typeof(String)});
						cInfoParams = new object[] {eb.Caption};
						break;
					case 2: cInfo = type.GetConstructor(new Type[] {typeof(Boolean)});
						cInfoParams = new object[] {eb.IsLeft};
						break;
					case 3: cInfo = type.GetConstructor(new Type[] {typeof(String), typeof(bool)});
						cInfoParams = new object[] {eb.Caption, eb.IsLeft};
						break;
					case 4: cInfo = type.GetConstructor(new Type[] {typeof(ButtonPredefines)});
						cInfoParams = new object[] {eb.Kind};
						break;
					case 5: cInfo = type.GetConstructor(new Type[] {typeof(String), typeof(ButtonPredefines)});
						cInfoParams = new object[] {eb.Caption, eb.Kind};
						break;
					case 6: cInfo = type.GetConstructor(new Type[] {typeof(Boolean), typeof(ButtonPredefines)});
						cInfoParams = new object[] {eb.IsLeft, eb.Kind};
						break;
					case 7: cInfo = type.GetConstructor(new Type[] {typeof(String),typeof(bool), typeof(ButtonPredefines)});
						cInfoParams = new object[] {eb.Caption, eb.IsLeft, eb.Kind};
						break;
					case 8: cInfo = type.GetConstructor(new Type[] {typeof(Image)});
						cInfoParams = new object[] {image};
						break;
					case 9: cInfo = type.GetConstructor(new Type[] {typeof(String), typeof(Image)});
						cInfoParams = new object[] {eb.Caption, image};
						break;
					case 10: cInfo = type.GetConstructor(new Type[] {typeof(bool), typeof(Image)});
						cInfoParams = new object[] {eb.IsLeft, image};
						break;
					case 11: cInfo = type.GetConstructor(new Type[] {typeof(String), typeof(bool), typeof(Image)});
						cInfoParams = new object[] {eb.Caption, eb.IsLeft, image};
						break;
					case 12: cInfo = type.GetConstructor(new Type[] { typeof(ButtonPredefines), typeof(Image)});
						cInfoParams = new object[] {eb.Kind, image};
						break;
					case 13: cInfo = type.GetConstructor(new Type[] { typeof(String), typeof(ButtonPredefines), typeof(Image) });
						cInfoParams = new object[] {eb.Caption, eb.Kind, image};
						break;
					case 14: cInfo = type.GetConstructor(new Type[] {typeof(Boolean), typeof(ButtonPredefines), typeof(Image)});
						cInfoParams = new object[] {eb.IsLeft, eb.Kind, image};
						break;
					case 15: cInfo = type.GetConstructor(new Type[] { typeof(String), typeof(bool), typeof(ButtonPredefines), typeof(Image)});
						cInfoParams = new object[] {eb.Caption, eb.IsLeft, eb.Kind, image};
						break;
					// Reached whenever any bit from 16 upward is set. Every property is then
					// passed, including the unchanged ones.
					default: cInfo = type.GetConstructor(
							 new Type[] {typeof(string), 
											typeof(bool), 
											typeof(ButtonPredefines),
											typeof(Image),
											typeof(int),
											typeof(HorizontalAlignment),
											typeof(Font),
											typeof(Color),
											typeof(Color),
											typeof(Keys),
											typeof(DevExpress.XtraEditors.Controls.BorderStyles)
										});
								cInfoParams = new object[] {eb.Caption,
															eb.IsLeft, 
															eb.Kind, 
															image,
															eb.Width,
															eb.GlyphAlignment,
															eb.Font,
															eb.ForeColor,
															eb.BackColor,
															eb.Shortcut,
															eb.BorderStyle
														 };
								break;
				}
				// When the runtime type has no constructor of the chosen signature, cInfo is null
				// and the base converter is used instead.
				if(cInfo != null) {
					return new InstanceDescriptor(cInfo, cInfoParams);
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
