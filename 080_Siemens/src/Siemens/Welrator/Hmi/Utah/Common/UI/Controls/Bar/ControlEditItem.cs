/*
 * Wraps a repository editor as a DevExpress bar edit item that toolbar code handles as a resource:
 * ID maps onto the item's Name, ToolTipText onto Hint and Visible onto Visibility. Properties
 * marked XtraSerializableProperty are written to and read back from saved layouts. Setting
 * EditorType while no editor is attached builds one from the type name through CreateControl.
 * EditValue writes are wrapped so that failures are logged instead of thrown.
 */
using System;
using System.ComponentModel;
using DevExpress.Utils.Serializing;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using DevExpress.XtraEditors.Repository;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar
{
    public class ControlEditItem : BarEditItem, IButtonEditorResource, IResource
    {
        #region fields
        
        Type snapInType = null;  // the type of the snapin that defined this fixed control

        string snapInTypeName = string.Empty;
        string parentInternalName;

        /// <summary>
        /// Defaults to -1 until Position is assigned.
        /// </summary>
        int position = -1;

        /// <summary>
        /// Holds the editor type name reported by EditorType; null until that property is set.
        /// </summary>
        string controlName = null;

        #endregion

        #region IResource properties

        public string Text
        {
            get{return Caption;}
            set{}
        }
        public Type SnapInType
        {
            get { return snapInType; }
            set
            {
                if (value != snapInType) snapInType = value;
            }
        }

        [XtraSerializableProperty]
        public string SnapInTypeName        // type name only used for reset
        {
            get { return snapInTypeName; }
            set
            {
                snapInTypeName = value;
            }
        }

        public bool Visible
        {
            // Any visibility other than Never counts as visible, so an item shown only while
            // customizing also reports true.
            get
            {
                return Visibility != BarItemVisibility.Never;
            }
            set
            {
                if (value)
                {
                    Visibility = BarItemVisibility.Always;
                }
                else
                {
                    Visibility = BarItemVisibility.Never;
                }
            }
        }

        [XtraSerializableProperty]
        public string ID
        {
            // The ID is the bar item's Name, so lookups by internal name on the toolbar and
            // lookups by Name in the manager's item list find the same item.
            get { return Name; }
            set { if (Name != value) Name = value; }
        }

        [XtraSerializableProperty]
        public string ParentInternalName
        {
            get { return parentInternalName; }
            set
            {
                parentInternalName = value;
            }
        }

        [XtraSerializableProperty]
        public int Position
        {
            get { return position; }
            set { if (value != position) position = value; }
        }

        public ResourceType Type
        {
            get { return ResourceType.ButtonEditor; }
        }

        #endregion

        [XtraSerializableProperty]
        public string EditorType
        {
            get
            {
                // upon retrieval, you only get the name of the control
                return controlName;
            }
            set
            {
                controlName = value;
                // Only an assignment made while Edit is null builds an editor; later values
                // replace just the stored name, so EditorType and the attached editor can differ.
                if (Edit == null)
                {
                    Edit = CreateControl(value);
                }
            }
        }

        [XtraSerializableProperty]
        [Localizable(true)]
        public string ToolTipText
        {
            // Stored as the bar item's Hint; when the toolbar replaces an item with the same ID,
            // it copies this Hint into the new item.
            get { return base.Hint; }
            set { base.Hint = value; }
        }

        public void Release()
        {
            // Releases the item by disposing it through the component's Dispose(bool) path.
            Dispose(true);
        }

        public object GetEditValue()
        {
            return EditValue;
        }

        public void SetEditValue(object newValue)
        {
            // Any exception from the assignment is logged against this item and not rethrown, so
            // callers get no failure signal.
            try
            {
                EditValue = newValue;
            }
            catch (Exception ex)
            {
                ErrorService.AddMessageToLogFile(this, ex);
            }
        }

        private RepositoryItem CreateControl(string controlName)
        {
            RepositoryItem ri = null;
            if (!string.IsNullOrEmpty(controlName))
            {
                // Looks up the type by full name inside the assembly named Startup; for EditorType
                // "RepositoryItemSpinEditX" this asks for
                // Siemens.Welrator.Hmi.Utah.Common.UI.Controls.RepositoryItemSpinEditX there.
                System.Runtime.Remoting.ObjectHandle h = Activator.CreateInstance("Startup", "Siemens.Welrator.Hmi.Utah.Common.UI.Controls." + controlName);
                if (h != null)
                {
                    object returnObject = h.Unwrap();
                    // Only a BaseEdit yields an editor: its Properties create the matching
                    // repository item, which gets the default theme font and a fixed height. Any
                    // other object, or an empty name, leaves the result null.
                    BaseEdit be = returnObject as BaseEdit;
                    if (be != null)
                    {
                        ri = be.Properties.CreateRepositoryItem();
                        ri.Appearance.Font = FontMetrics.DefaultFont;
                        ri.AutoHeight = false;
                    }
                }
            }
            return ri;
        }

    }
}
