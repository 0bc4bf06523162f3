using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Editor for boolean values
    /// </summary>
    public class UIBooleanEditor : HmiUITypeEditor
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the BooleanControl.
        /// </summary>
        public UIBooleanEditor() :
            base()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates the BooleanControl used to edit the value.
        /// </summary>
        /// <returns>bool control</returns>
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            // All editing behaviour lives in BooleanControl; this editor only supplies it to the
            // base class.
            return new BooleanControl();
        }
        #endregion
    }
}
