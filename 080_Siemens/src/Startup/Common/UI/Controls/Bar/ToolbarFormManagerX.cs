/*
 * Wraps the DevExpress toolbar form manager so it can be used through IBarManagerX. Its
 * constructors only pass their arguments on to the base class.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars.ToolbarForm;
using DevExpress.XtraBars.ViewInfo;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Startup.Common.UI.Controls.Bar
{
    public class ToolbarFormManagerX : ToolbarFormManager, IBarManagerX
    {
        public ToolbarFormManagerX()
        {
        }

        public ToolbarFormManagerX(IContainer container)
            : base(container)
        {
        }

        public ToolbarFormManagerX(bool designTimeManager)
            : base(designTimeManager)
        {
        }

        #region IBarManagerX Members

        /// <summary>
        /// Both interface members forward to the inherited members of the same name, so code that
        /// holds only IBarManagerX can reach them.
        /// </summary>
        BarSelectionInfo IBarManagerX.SelectionInfo
        {
            get { return SelectionInfo; }
        }

        bool IBarManagerX.ProcessLinkAccelerator(Keys keyCode)
        {
            return ProcessLinkAccelerator(keyCode);
        }

        #endregion
    }
}
