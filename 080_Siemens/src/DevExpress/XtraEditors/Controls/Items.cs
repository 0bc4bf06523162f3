/*
 * Item lists and item types for combo-box style editors. ComboBoxItems stores ComboBoxItem
 * objects, can turn a string into an item through CreateFriendlyObject, and finds items by
 * description text or by value. PickImageItems adds an ImageList that is copied into each
 * PickImageItem on Add and again whenever the collection's ImageList changes. A plain ComboBoxItem
 * uses its description as its value, while PickImageItem keeps a separate value and an image
 * index. Items raise Changed with their index field and the property name when Description, Value
 * or ImageIndex is set to a different reference.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using DevExpress.Utils.Design;
using DevExpress.XtraEditors.TypeConverters;

namespace DevExpress.XtraEditors.Controls {
	using DevExpress.Utils;

	public class ComboBoxItems: XtraArrayList {
		public ComboBoxItem this[int index] {
			get { return base[index] as ComboBoxItem; }
			set { base[index] = value; }
		}
		/// <summary>
		/// Uses string Equals, so the match is ordinal and case-sensitive. Items whose description
		/// is not a string are skipped, and -1 means no match.
		/// </summary>
		public virtual int IndexOf(string description) {
			for(int i = 0; i < Count; i++) 
				if(this[i].Description is string && ((string)this[i].Description).Equals(description)) 
					return i;
			return -1;
		}
		public virtual int IndexByValue(object Value) {
			// A ComboBoxItem argument is matched by description: first by string equality, then by
			// reference. Items with a null description are skipped. Any other argument, null
			// included, is compared with each item's Value by reference or Equals, so null finds
			// the first item whose Value is null.
			if(Value != null && Value is ComboBoxItem) {
				for(int i = 0; i < Count; i++) {
					if(this[i].Description != null) {
						if(this[i].Description is string && ((ComboBoxItem)Value).Description is string &&
							((string)(this[i].Description)).Equals(((ComboBoxItem)Value).Description as string)) return i;
						if(this[i].Description == ((ComboBoxItem)Value).Description) return i;
					}
				}
			}
			else {
				for(int i = 0; i < Count; i++) if(this[i].Value == Value || (this[i].Value != null && this[i].Value.Equals(Value))) return i;
			}
			return -1;
		}

		protected virtual void AddRange(ComboBoxItem[] cbi) {
			base.AddRange(cbi);
		}
		/// <summary>
		/// A string becomes a new item with that text as its description. Anything that is neither
		/// a string nor a ComboBoxItem yields null.
		/// </summary>
		protected override object CreateFriendlyObject(object item) {
			ComboBoxItem	res = null;
			if(item is string) res = new ComboBoxItem(item as string);
			if(item is ComboBoxItem) res = item as ComboBoxItem;
			return res;
		}
	}

	public class PickImageItems: ComboBoxItems {
		private ImageList imageList;

		public PickImageItem this[int index] { 
			get { return base[index] as PickImageItem; } 
			set { base[index] = value; } 
		}

		/// <summary>
		/// Overwrites any image list the item already had with the collection's list before storing
		/// it.
		/// </summary>
		public override int Add(object pi) {
			if(pi is PickImageItem) (pi as PickImageItem).ImageList = ImageList;
			return base.Add(pi);
		}

		protected virtual void AddRange(PickImageItem[] pii) {
			for(int i = 0; i < pii.GetLength(0); i++) Add(pii[i]);
		}
		public ImageList ImageList {
			get { return imageList; }
			set {
				// The loop runs only for a different reference, and it reassigns the list on each
				// stored item.
				if(imageList != value) {
					imageList = value;
					for(int i = 0; i < Count; i++) this[i].ImageList = imageList;
				}
			}
		}
		protected override object CreateFriendlyObject(object item) {
			PickImageItem res = null;
			if(item is string) res = new PickImageItem(item as string);
			if(item is PickImageItem) res = item as PickImageItem;
			return res;
		}
	}

	[TypeConverter("DevExpress.XtraEditors.TypeConverters.ComboBoxItemTypeConverter, DevExpress.XtraEditors.Design"), DefaultProperty("Description")]
	public class ComboBoxItem {
		protected object description;
		internal int index;

		/// <summary>
		/// For a plain item the value is the description itself, and assignments are ignored.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public virtual object Value {
			get { return description; }
			set {
			}
		}
		[TypeConverter(typeof(StringConverter))]
		public virtual object Description {
			get { return description; }
			set {
				// Compares references, so an equal but distinct string still raises Changed.
				if(value != description) {
					description = value;
					RaiseChanged(index, "Description");
				}
			}
		}
		public event PropertiesChangedEventHandler Changed;
		protected void RaiseChanged(int index, string name) {
			if(Changed != null) Changed(this, new PropertiesChangedEventArgs(index, name));
		}
		public ComboBoxItem(): this(null) { }
		public ComboBoxItem(object desc) {
			Changed = null;
			// Starts at -1; it is the position reported in Changed events.
			index = - 1;
			this.description = desc;
		}
		public override string ToString() {
			if(description == null) return "";
			return description.ToString();
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class ListFields : Attribute
	{
		private string name;

		public ListFields(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}
	}
	
	[TypeConverter("DevExpress.XtraEditors.TypeConverters.PickImageItemTypeConverter, DevExpress.XtraEditors.Design"), DefaultProperty("Description")]
	public class PickImageItem: ComboBoxItem {
		/// <summary>
		/// Separate storage, so for this subclass Value no longer mirrors Description.
		/// </summary>
		private object _value;
		private ImageList imageList;
		private int imageIndex;

		[Editor("DevExpress.Utils.Editors.UIObjectEditor, DevExpress.Utils", typeof(UITypeEditor))]
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public override object Value {
			get { return this._value; }
			set {
				if(value != this._value) {
					this._value = value;
					RaiseChanged(index, "Value");
				}
			}
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ImageList ImageList {
			get { return imageList; }
			set { imageList = value; }
		}
		[Editor("DevExpress.Utils.Design.ImageIndexesEditor, DevExpress.Utils", typeof(UITypeEditor))]
		[ImageList("ImageList")]
		public int ImageIndex {
			get { return imageIndex; }
			set {
				if(value != this.imageIndex) {
					this.imageIndex = value;
					RaiseChanged(index, "ImageIndex");
				}
			}
		}
		/// <summary>
		/// Falls back from description to value, then to an empty string. For example, new
		/// PickImageItem((object)42, 3) has no description and displays "42".
		/// </summary>
		public override string ToString() {
			if(description == null) {
				if(_value == null) return "";
				return _value.ToString();
			}
			return description.ToString();
		}
		/// <summary>
		/// Inside this constructor, index is the image-index parameter, not the inherited position
		/// field; that field keeps -1 from the base constructor.
		/// </summary>
		public PickImageItem(string desc, object val, int index): base(desc) {
			_value = val;
			imageIndex = index;
		}
		public PickImageItem(object val, int index): this(null, val, index) {}
		public PickImageItem(string desc, int index): this(desc, null, index) {}
		/// <summary>
		/// An int argument binds here rather than to the object overload, so new PickImageItem(5)
		/// has image index 5 and a null value.
		/// </summary>
		public PickImageItem(int index): this(null, null, index) {}
		public PickImageItem(string desc, object val): this(desc, val, -1) {}
		public PickImageItem(object val): this(null, val, -1) {}
		public PickImageItem(string desc): this(desc, null, -1) {}
		public PickImageItem(): this(null, null, -1) {}
	}
}
