using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    /// Workaround for the bug with the animation and the PropertyGrid
    /// Firstly demonstrated in the PRODUKTIV-Scripting environment.
    /// </summary>
    public class PropertyGridAnimateWindowsProof : System.Windows.Forms.PropertyGrid
    {
        /// <summary>
        /// Message 0x317 is dropped before it reaches the base grid; all other messages pass
        /// through unchanged.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // WM_PRINT messages are ignored
            if (m.Msg != 0x317)
            {
                base.WndProc(ref m);
            }
        } // WndProc

        protected override object GetService(System.Type service)
        {
            // A sited selected component supplies services from its own site; otherwise the grid's
            // own services are used.
            if (SelectedObject is System.ComponentModel.IComponent)
            {
                System.ComponentModel.ISite site = ((System.ComponentModel.IComponent)SelectedObject).Site;
                if (null != site)
                {
                    return site.GetService(service);
                }
            }
            return base.GetService(service);
        } // GetService
    } // PropertyGridAnimateWindowsProof
}
