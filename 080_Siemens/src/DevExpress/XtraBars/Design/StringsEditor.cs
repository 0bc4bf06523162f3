/*
 * Edits a collection of strings in the standard collection editor, where each new item starts as
 * an empty string.
 */
namespace DevExpress.XtraBars.Design {
	using System;
	using System.Drawing.Design;
	using System.ComponentModel.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	
	using DevExpress.Utils.Design;
	using DevExpress.Utils;

   public class StringsEditor : CollectionEditor {
		public StringsEditor(Type t) : base(t) { }
		protected override Type	CreateCollectionItemType() {
			return typeof(string);
		}
		protected override object CreateInstance(Type itemType) {
			return "";
		}
	}
}
