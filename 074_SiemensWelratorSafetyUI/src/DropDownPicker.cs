using System;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Safety.UI.Resources;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Drop Down Object Picker control.
    /// </summary>
    /// <remarks>
    /// Exactly the same as <see cref="ObjectPickerControl"/>, except here we use the <see cref="OnOkay"/>
    /// and <see cref="OnCancel"/> events instead of the OnOkay and OnCancel explicit abstract methods.
    /// </remarks>
    internal class DropDownPicker : ObjectPickerControl
    {
        public event EventHandler<ObjectPickerSelectionEventArgs> OnOkay;

        public event EventHandler<EventArgs> OnCancel;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="objectPickerInterface">
        /// The Object Picker Interface.
        /// </param>
        /// <param name="acknowlegeArea">indicates wether there are buttons ok/cancel</param>
        /// <param name="estimatedEntries">indicates how many tree entries there will be</param>
        /// <param name="abstractAdapter">The adapter whose control width is used.</param>
        public DropDownPicker(IObjectPicker objectPickerInterface, bool acknowlegeArea, int estimatedEntries, AbstractAdapter abstractAdapter)
            : base(objectPickerInterface)
        {
            this.SuspendLayout();
            // Layout is suspended so width, height and DPI scaling are all applied in one pass.
            this.AcknowledgeArea = acknowlegeArea;

            // width is the same for both cases
            this.Width = abstractAdapter.Control.Width;
       
            // max height is 320, then we need scroll bars
            // the default entry height is 20, and we have 60 fix height for buttons etc.
            this.Height = 60 + Math.Min(260, estimatedEntries * 20);

            DpiAwarenessHelper.ApplyAutoScaleMode(this);
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Handles the OnOkay event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnOkButton(object sender, EventArgs e)
        {
            if (this.OnOkay != null)
            {
                // A selection that is not IBrowsable is passed on as null.
                var args = new ObjectPickerSelectionEventArgs(null, this.ObjectPickerInterface.SelectedValue as IBrowsable);

                this.OnOkay(sender, args);
            }
        }

        /// <summary>
        /// Handles the OnCancel event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnCancelButton(object sender, EventArgs e)
        {
            if (this.OnCancel != null)
            {
                this.OnCancel(sender, e);
            }
        }
    }
}
