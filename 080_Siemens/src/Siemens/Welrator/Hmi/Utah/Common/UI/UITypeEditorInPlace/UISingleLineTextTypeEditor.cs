/*
 * UISingleLineTextTypeEditor edits text in place with a borderless SingleLineTextControl; the
 * constructor and Copy both pass false, so the copy is built the same way.
 */
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    public class UISingleLineTextTypeEditor : UIInPlaceControlBase
    {
        public UISingleLineTextTypeEditor()
            : base()
        {
            this.borderStyle = BorderStyle.None;
            this.EditorControl = new SingleLineTextControl(false);
        }

        /// <summary>
        /// Builds a new control with the same false argument as the constructor.
        /// </summary>
        public override Control Copy()
        {
            SingleLineTextControl sEmpty = new SingleLineTextControl(false);
            return sEmpty;
        }
    }
}
