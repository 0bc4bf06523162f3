/*
 * Wraps a DevExpress bar edit item so the application can treat it as an editor-button resource,
 * mapping its serializable settings onto the item's Caption, Hint, Visibility and Width. Assigning
 * EditorType is the step that builds the embedded editor: the name becomes a type in the Controls
 * namespace, an instance is created from the "Startup" assembly, and a repository item is taken
 * from it. Values go in and out through EditValue. Errors on setting a value are logged, not
 * thrown. Release disposes the item.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using DevExpress.Utils;

using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Framework.GraphicsObjects;
using DevExpress.Utils.Serializing;
using DevExpress.Utils;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Framework.ReferenceTexts;
using Siemens.Welrator.Hmi.Utah.Framework.Texts;
using Siemens.Welrator.Hmi.Utah.Framework.Core;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    public class ControlEditItem : DevExpress.XtraBars.BarEditItem, IButtonEditorResource, IResource
    {
        #region implements IButtonEditorResource

        /// <summary>
        /// Reads the bar item's Caption. The setter discards its value, so the caption can only be
        /// changed through Caption itself.
        /// </summary>
        public string Text
        {
            get
            {
                return Caption;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Marked for XtraSerialization so the width is part of saved and restored layouts. It
        /// forwards to the base item's Width.
        /// </summary>
        [XtraSerializableProperty]
        public int Width
        {
            get { return base.Width; }
            set
            {
                base.Width = value;
            }
        }

        /// <summary>
        /// the type of the snapin where the button is from
        /// </summary>
        public Type SnapInType
        {
            get { return snapInType; }
            set
            {
                if (value != snapInType)
                {
                    snapInType = value;
                }
            }
        }

        /// <summary>
        /// the shortname of the SnapInType is needed for serialisation
        /// </summary>
        [XtraSerializableProperty]
        public string SnapInTypeName
        {
            get
            {
                return snapInTypeName;
            }
            set
            {
                snapInTypeName = value;
            }
        }

        /// <summary>
        /// visibility of the buttoneditor
        /// </summary>
        public bool Visible
        {
            get
            {
                // Only BarItemVisibility.Never reads as false. OnlyInCustomizing and Always both
                // read as true, so reading this value and writing it back turns OnlyInCustomizing
                // into Always.
                if (Visibility == DevExpress.XtraBars.BarItemVisibility.Never)
                {
                    return false;
                }

                else if (Visibility == DevExpress.XtraBars.BarItemVisibility.OnlyInCustomizing)
                {
                    return true;
                }

                else if (Visibility == DevExpress.XtraBars.BarItemVisibility.Always)
                {
                    return true;
                }

                else return true;
            }
            set
            {
                if (value)
                {
                    Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                }
                else
                {
                    Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
            }
        }

        /// <summary>
        /// item id needed for resource management
        /// </summary>
        [XtraSerializableProperty]
        public string ID
        {
            get { return id; }
            set
            {
                if (value != id)
                {
                    id = value;
                }
            }
        }

        /// <summary>
        /// needed for serialisation
        /// </summary>
        [XtraSerializableProperty]
        public string ParentInternalName
        {
            get
            {
                return parentInternalName;
            }
            set
            {
                parentInternalName = value;
            }
        }

        [XtraSerializableProperty]
        public int Position
        {
            get
            {
                return position;
            }
            set
            {
                if (value != position)
                {
                    position = value;
                }
            }
        }

        public ResourceType Type
        {
            // Fixed to editorbutton, so resource handling always classes this item as an editor
            // button, whatever editor it hosts.
            get { return ResourceType.editorbutton; }
        }

        /// <summary>
        /// name of the control
        /// </summary>
        [XtraSerializableProperty]
        public string EditorType
        {
            get
            {
                return controlName;
            }
            set
            {
                // The name is stored on every set. The editor is built only while Edit is still
                // null, so assigning a different name later does not replace the editor already
                // created.
                controlName = value;
                if (this.Edit == null)
                {
                    this.Edit = CreateControl(value);
                }
            }
        }

        /// <summary>
        /// tooltip text
        /// </summary>
        [XtraSerializableProperty]
        [Localizable(true)]
        public string ToolTipText
        {
            get
            {
                // The tooltip is held in the DevExpress Hint. It is marked Localizable, so
                // designer resources can supply it per culture.
                return Hint;
            }
            set
            {
                Hint = value;
            }
        }

        /// <summary>
        /// release the buttoneditor
        /// </summary>
        public void Release()
        {
            /* we cannot release the control so simply call Dispose*/
            Dispose(true);
        }

        public object GetEditValue()
        {
            return EditValue;
        }

        public void SetEditValue(object newValue)
        {
            // Any exception raised while assigning EditValue is written to the log through
            // ErrorService and swallowed, so callers get no failure signal and the previous value
            // may remain.
            try 
            { 
                EditValue = newValue; 
            } 
            catch (Exception ex) 
            { 
                ErrorService.AddMessageToLogFile((object)this, ex); 
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// creates a control of the type specified
        /// </summary>
        /// <param name="controlName">the name of the control you want to create.(e.g.TextBoxEdit)</param>
        /// <returns>RepositoryItem of that control</returns>
        private DevExpress.XtraEditors.Repository.RepositoryItem CreateControl(string controlName)
        {
            // create the underlying edit item
            object instance = null;

            // A null or empty name returns null. Edit then stays null, so a later EditorType
            // assignment tries again.
            if (controlName != null && controlName != string.Empty)
            {
                // Builds the full type name from the namespace prefix, e.g. "TextBoxEdit" becomes
                // "Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBoxEdit", loaded from the
                // "Startup" assembly. If no such type exists, Activator throws, and the exception
                // leaves the EditorType setter.
                System.Runtime.Remoting.ObjectHandle objHandle = System.Activator.CreateInstance("Startup", "Siemens.Welrator.Hmi.Utah.Common.UI.Controls." + controlName);
                if (objHandle != null)
                {
                    instance = objHandle.Unwrap();

                    // A full editor control (BaseEdit) is not used directly. Its Properties create
                    // a repository item, which is what BarEditItem.Edit needs. Any other instance
                    // is passed on as is.
                    DevExpress.XtraEditors.BaseEdit instanceEdit = instance as DevExpress.XtraEditors.BaseEdit;
                    if (instanceEdit != null)
                        instance = instanceEdit.Properties.CreateRepositoryItem();
                }
            }
            // The as-cast gives null for any object that is not a repository item, leaving Edit
            // unset.
            return instance as DevExpress.XtraEditors.Repository.RepositoryItem;
        }
        #endregion

        #region Fields
        /// <summary>
        /// type of the snapin where the barbutton is from
        /// </summary>
        private System.Type snapInType;
        private string parentInternalName;
        private string controlName;
        private string id;
        private string snapInTypeName = string.Empty;
        /// <summary>
        /// -1 stands for "no position assigned" until Position is set.
        /// </summary>
        private int position = -1;
        private string placeHolderType = string.Empty;

        #endregion
    }
}
