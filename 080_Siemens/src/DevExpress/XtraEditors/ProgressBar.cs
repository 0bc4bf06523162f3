/*
 * Presents an integer position kept within Properties.Minimum and Properties.Maximum and stored as
 * the editor's edit value. Every write goes through EditValueCore, which clamps it, so Position,
 * Increment and Decrement stay in range, while PerformStep wraps around instead. Changing a bound
 * drags the position along with it.
 */
namespace DevExpress.XtraEditors
{
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Persistent;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Drawing;
    [ToolboxItem(true)]
    public class ProgressBar : BaseEdit {
        public ProgressBar() : this(null) {}
        public ProgressBar(PersistentProgressBar p) : base(p) {}

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text {
            get {return base.Text;}
            set {base.Text = value;}
        }

        [DefaultValue(0)]
		[Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object EditValueCore {
            get {return base.EditValueCore;}
            set {
                // Only a boxed int is accepted; null or any other type, such as a long or the
                // string "5", becomes 0 before clamping. With Minimum 0 and Maximum 100, 150 is
                // stored as 100 and -3 as 0.
                int val = 0;
                if(value != null && value is int)
                    val = Convert.ToInt32(value);
                base.EditValueCore = CheckValueBounds(val);
            }
        }

        protected override void PropertiesChanged(object sender, PropertiesChangedEventArgs e) {
            // Only the bound named in the change is checked; raising Minimum above the position
            // moves the position up to it, and lowering Maximum below it moves it down.
            if(e.IsExists("Minimum") && Properties.Minimum > Position)
                Position = Properties.Minimum;
            if(e.IsExists("Maximum") && Properties.Maximum < Position)
                Position = Properties.Maximum;
            base.PropertiesChanged(sender, e);
        }
        protected override void SetupDefaultProperties() {
            base.SetupDefaultProperties();
            Properties.AutoHeight = false;
        }
        protected override void InitializeComponent() {
            base.InitializeComponent();
            editValue = 0;
        }
        protected override void CreateProperties() {
            this.PropertiesCore = new DevExpress.XtraEditors.Persistent.PersistentProgressBar();
        }
		[Category("Appearance"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter))]
		public new PersistentProgressBar Properties { // to create IntelliSense using another object type
			get { return base.Properties as PersistentProgressBar; }
            set { base.Properties = value; }
        }
        /// <summary>
        /// The sum is clamped, not wrapped: with Maximum 100, position 95 incremented by 10 ends at
        /// 100.
        /// </summary>
        public void Increment(int value) {
            Position += value;
        }
        public void Decrement(int value) {
            Position -= value;
        }
        [DefaultValue(0)]
        public int Position {
            get {return Convert.ToInt32(EditValue);}
            set {EditValueCore = value;}
        }
        public void PerformStep() {
            // Stepping past a bound wraps to the opposite one: with Minimum 0, Maximum 100 and
            // Step 10, position 95 gives 105 and so becomes 0; a negative step below Minimum jumps
            // to Maximum.
            int val = Position + Properties.Step;
            if(val > Properties.Maximum) val = Properties.Minimum;
            else if(val < Properties.Minimum) val = Properties.Maximum;
            Position = val;
        }
        int CheckValueBounds(int val) {
            if(val < Properties.Minimum) val = Properties.Minimum;
            if(val > Properties.Maximum) val = Properties.Maximum;
            return val;
        }
    }
}
