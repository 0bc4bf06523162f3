#region Using directives
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.Common.Base;

#endregion

namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
    public class YAxisListEditor : UIInPlaceControlBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public YAxisListEditor()
        {
            // Modal style applies only when there is a context instance; see GetEditStyle.
            this.editStyle = UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Method to create the popup-control
        /// </summary>
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            this.EditorControl = new YAxisListCtrl(true);
            return this.EditorControl;
        }

        public override object EditValue(ITypeDescriptorContext typeContext, System.IServiceProvider provider, object value)
        {
            // The base call stores the edited result in newValue, which is returned after the
            // control is released.
            base.EditValue(typeContext, provider, value);
            //Dispose the editor control if it is assigned
            YAxisListCtrl ctl = this.EditorControl as YAxisListCtrl;
            // The control is disposed after each edit and cleared, so the next edit creates a
            // fresh one through CreateEditorControl.
            if(ctl != null)
            {
                ctl.Dispose();
                this.EditorControl = null;
            }

            return newValue;
        }

        /// <summary>
        /// Method to create a copy of this type editor
        /// </summary>
        /// <returns>Returns a copy of this type editor</returns>
        public override Control Copy()
        {
            IHmiUITypeEditorControl ctrl = new YAxisListCtrl(true);
            ctrl.Context = this.UtahContext;
            return ctrl as Control;
        }

        /// <summary>
        /// Override Method of UITypeEditor
        /// </summary>
        /// <param name="context">ITypeDescriptorContext</param>
        /// <returns>New EditStyle</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Without a context or instance, the base style is used instead of Modal.
            if (context == null || context.Instance == null)
            {
                return base.GetEditStyle(context);
            }
            return this.editStyle;
        }
    }
}
