/*
 * Property editor whose only customization is the edit control: it supplies a CultureTextControl
 * and inherits the rest of its behaviour from HmiUITypeEditor.
 */
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// UICultureTextEditor
    /// </summary>
    public class UICultureTextEditor : HmiUITypeEditor
    {
        #region Construction
        /// <summary>
        /// CTor of the UICultureTextEditor
        /// </summary>
        public UICultureTextEditor()
            : base()
        {
        }
        #endregion 

        #region Methods
        /// <summary>
        /// Required method
        /// </summary>
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            // Each call returns a new control; nothing is cached in this class.
            return new CultureTextControl();
        }
        #endregion
    }
}
