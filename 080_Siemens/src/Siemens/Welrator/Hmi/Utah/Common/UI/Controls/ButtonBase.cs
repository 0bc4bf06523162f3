using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    /// <summary>
    /// 
    /// 
    /// ButtonBase is a custom baseclass implementing <see cref="IAutotestSupport" />  for adding autotest info
    /// </summary>
    [ToolboxBitmap(typeof(Button))]
    [DesignerCategory("None")]
    public class ButtonBase : System.Windows.Forms.ButtonBase, IAutotestSupport
    {
        /// <summary>
        /// Keeps the test id and info apart from the window handle, so both can be set before the
        /// handle exists.
        /// </summary>
        private TestInfoHolder testInfoHolder = new TestInfoHolder();
        #region ctor/dctor
        /// <summary>
        /// ctor
        /// </summary>
        public ButtonBase()
            : base()
        {

        }

        protected override void Dispose(bool fDisposing)
        {
            base.Dispose(fDisposing);
        }
        #endregion ctor/dctor
        #region IAutotestSupport Members

        /// <summary>
        /// Set autotest information 
        /// </summary>
        /// <param name="info">test information</param>
        public void SetAutotestInfo( string info )
        {
            testInfoHolder.TestInfoText = info;
        }
        /// <summary>
        /// Set Autotest Id
        /// </summary>
        /// <param name="id"> Automation Id</param>
        public void SetAutotestId( string id )
        {
            testInfoHolder.AutotestId = id;
        }
        #endregion

        #region Methods
        protected override void OnHandleCreated( EventArgs e )
        {
            base.OnHandleCreated( e );
            // Set after base creation so the handle is valid when handed over.
            testInfoHolder.Handle = Handle;
        }
        protected override void OnHandleDestroyed( System.EventArgs e )
        {
            // Cleared before the base tears down the handle, so the holder never keeps a stale
            // handle; a recreated handle is set again by OnHandleCreated.
            testInfoHolder.Handle = IntPtr.Zero;
            base.OnHandleDestroyed( e );
        }
        #endregion
    }
}
