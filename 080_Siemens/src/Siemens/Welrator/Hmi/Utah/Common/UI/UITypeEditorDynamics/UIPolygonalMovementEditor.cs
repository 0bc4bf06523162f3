/*
 * Provides an in-place property editor, UIPolygonalMovementEditor, that hosts a
 * PolygonalMovementControl panel with a tag combo box, Min and Max text boxes and a polygon grid.
 * Value maps straight onto the base SelectedObject. Each time the combo box opens, the control
 * asks the selected component's site for the tag manager, loads its objects and lists their names
 * after a leading "No Connection" entry. It then stores the tag manager as Value and raises the
 * value-changed event. In the property grid the editor paints only the dot-dot-dot bitmap.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorDynamics
{
	/// <summary>
	/// Summary description for PolygonalMovementControl.
	/// </summary>
	public class PolygonalMovementControl : UITypeEditorLibrary.TemplateUIEditorControl, IKeyPressed
	{
		/// <summary>
		/// Disposed together with this control when it is not null.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// The last Value seen by RaiseEvent, compared by reference, so the event fires only when
		/// Value is a different object.
		/// </summary>
		private object oldValue;
		private TextBox textBox1;
		private Label label1;
		private Label label2;
		private DataGridView dataGrid1;

		public event KeyEventHandler KeyPressed;

		/// <summary>
		/// Tag objects behind the combo items, with a placeholder at index 0 so that list index i
		/// matches combo item i.
		/// </summary>
		ArrayList list=new ArrayList();
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public PolygonalMovementControl()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.dataGrid1 = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox2
            // 
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox2.Location = new System.Drawing.Point(24, 96);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(72, 20);
            this.textBox2.TabIndex = 9;
            this.textBox2.Text = "0";
            // 
            // comboBox1
            // 
            this.comboBox1.Location = new System.Drawing.Point(24, 40);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(160, 21);
            this.comboBox1.TabIndex = 8;
            this.comboBox1.DropDown += new System.EventHandler(this.comboBox1_DropDown);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(24, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 16);
            this.label3.TabIndex = 10;
            this.label3.Text = "Tag/Expression";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(24, 72);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(56, 16);
            this.label4.TabIndex = 11;
            this.label4.Text = "Min";
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox1.Location = new System.Drawing.Point(120, 96);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(72, 20);
            this.textBox1.TabIndex = 12;
            this.textBox1.Text = "100";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(120, 72);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 16);
            this.label1.TabIndex = 13;
            this.label1.Text = "Max";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(232, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 16);
            this.label2.TabIndex = 14;
            this.label2.Text = "Polygon";
            // 
            // dataGrid1
            // 
            this.dataGrid1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGrid1.DataMember = "";
            this.dataGrid1.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(232, 40);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.Size = new System.Drawing.Size(120, 80);
            this.dataGrid1.TabIndex = 15;
            // 
            // PolygonalMovementControl
            // 
            this.Controls.Add(this.dataGrid1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Name = "PolygonalMovementControl";
            this.Size = new System.Drawing.Size(376, 160);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Handler exceptions are logged, not rethrown, and oldValue is updated in every case so
		/// the next call compares against the current Value.
		/// </summary>
		private void RaiseEvent()
		{
			try
			{
				if(oldValue!=Value)
				{
					EventArgs eargs=new EventArgs();
					RaiseValueChangedEvent(this,new EventArgs());
				}
			}
			catch (Exception ex)
			{
				ErrorService.AddMessageToLogFile(this,ex);
			}
			oldValue=Value;
		}



		/// <summary>
		/// Key events are passed on unchanged to KeyPressed subscribers of the IKeyPressed
		/// contract.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if(KeyPressed!=null)
				KeyPressed(sender,e);
		}

		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			if(KeyPressed!=null)
				KeyPressed(sender,e);
		}

		public override object Value
		{
			get{return SelectedObject;}
			set{SelectedObject=value;}
		}

		/// <summary>
		/// The tag list is rebuilt on every drop-down, so tags added in the meantime appear.
		/// </summary>
		private void comboBox1_DropDown(object sender, System.EventArgs e)
		{
			if(SelectedObject is IComponent)
			{
				IComponent ic=(IComponent)SelectedObject;
				// The component must be sited, because the manager host is looked up through its
				// Site.
				IManagerHost hom=ic.Site.GetService(typeof(IManagerHost)) as IManagerHost;
				HmiObjectManager tagManager = hom[".Tag.HmiTag"] as HmiObjectManager;
				if (tagManager != null)
				{
					IList list_tmp= DAHelper.LoadObjects(tagManager, MemberSelector.NoDeleted);
					if(list_tmp!=null)
					{
						// A read-only, fixed-size or non-ArrayList result is copied, because the
						// placeholder insert below needs a growable ArrayList; otherwise the
						// loaded list itself receives the placeholder.
						if(list_tmp.IsReadOnly||list_tmp.IsFixedSize||!(list_tmp is ArrayList))
							list=new ArrayList(list_tmp);
						else
							list=(ArrayList) list_tmp;
					}
					else
						list=new ArrayList();
				
					// With tags A and B, list becomes [Dummy, A, B] and the combo shows [No
					// Connection, A, B]; the loop starts at 1, so the placeholder is never cast to
					// IHmiObject.
					list.Insert(0,"Dummy");
					comboBox1.Items.Clear();
					comboBox1.Items.Add("No Connection");
					for(int i=1;i<list.Count;i++)
						comboBox1.Items.Add(((IHmiObject)list[i]).Name);
					// Value becomes the tag manager, not a chosen tag, and the event is raised
					// directly without the oldValue check.
					Value=tagManager;
					RaiseValueChangedEvent(this,new EventArgs());
				}
			}
		}

		
	}

	/// <summary>
	/// Summary description for UIPolygonalMovementEditor.
	/// </summary>
	public class UIPolygonalMovementEditor : UITypeEditorInPlace.UIInPlaceControlBase
    {

        /// <summary>
        /// Constructor.
        /// </summary>
        public UIPolygonalMovementEditor()
        {
            // set an own control, serach for an other control 
            EditorControl = new PolygonalMovementControl();
        }

        /// <summary>
        /// This edit method was overwritten
        /// </summary>
        public override object EditValue(ITypeDescriptorContext typeContext, IServiceProvider provider, object value)
        {
            // The context is stored first; base.EditValue then receives the instance's typeContext
            // member instead of the argument.
            SetContext(typeContext, provider);

            // show editor UI
            return base.EditValue(this.typeContext, provider, value);
        }

        /// <summary>
        /// Function makes a copy of the an editor.
        /// </summary>
        /// <returns>copied editor.</returns>
        public override Control Copy()
        {
            // Returns a new, blank control rather than copying the state of the current
            // EditorControl.
            return new PolygonalMovementControl();
        }

        /// <summary>
        /// Paint the value.
        /// </summary>
        /// <param name="e">Provides data for the PaintValue method of a System.Drawing.Design.UITypeEditor.</param>
        public override void PaintValue(PaintValueEventArgs e)
        {
            //paint the dot-dot-dot bitmap
            Graphics g = e.Graphics;

            if (e.Value != null)
                e.Value.GetType();
            // The bitmap is drawn at the cell origin and disposed right after;
            // GetPaintValueSupported returning true makes the grid call this.
            using (Bitmap bitmap = UITypeControl.UITypeControl.GetDotDotDotBitmap())
            {
                g.DrawImage(bitmap, 0, 0);
            }

        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

    }
}
