namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	using System;
    using System.ComponentModel.Design;
	using System.Windows.Forms;
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.UITypeEditor;

	/// <summary>
	/// Das CollectionEditor für Polylinen, basiert 
	/// auf den Standard CollectionEditor aus dem PropertyGrid
	/// </summary>
	public class PointsCollectionEditor : CollectionEditor
	{
		public PointsCollectionEditor(Type type) : base(type)
		{
		}

        protected override object SetItems(object editValue, object[] value)
        {
            // The result of the base collection editor is passed through unchanged, so edits
            // behave exactly as in the standard editor.
            object setItems = base.SetItems(editValue, value);

            return setItems;
        }

	}
}
