using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTab;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
    /// <summary>
    /// Tab page whose content is hosted in an inner panel and which carries a value for the bind data model.
    /// </summary>
    public class PropertyTabPage: XtraTabPage
    {
        private Common.UI.Controls.Panel panel;

        /// <summary>
        /// String property display value for bind data model.
        /// </summary>
        public object BindPropertyValue { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public PropertyTabPage()
        {
            // All page content goes into this filling panel, which takes the theme background.
            panel = new Common.UI.Controls.Panel { Dock = DockStyle.Fill, BackColor = Common.UI.Theme.Colors.PropertyTabPage_BackColor};
            base.Controls.Add(panel);
        }

        /// <summary>
        /// Hides the base collection, so callers add children to the inner panel instead of to the
        /// page itself.
        /// </summary>
        public new Control.ControlCollection Controls
        {
            get
            {
                return panel.Controls;
            }
        }

        public new Color BackColor
        {
            get{
                return panel.BackColor;
            }
            set => panel.BackColor = value;
        }

    }
}
